using UnityEngine;

/// <summary>
/// Singleton that lives for the whole run: found in the scene or created on first use, and kept across scene loads.
/// </summary>
public abstract class MonoSingleton<T> : ASingleton<T> where T : MonoSingleton<T>
{
    protected MonoSingleton() { }

    public static T GetInstance
    {
        get { return FindOrCreateInstance(); }
    }

    protected override void Awake()
    {
        base.Awake();

        if (IsMarkedForDestroy)
            return;

        // as in Unity, only a root object can be kept across scene loads
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
