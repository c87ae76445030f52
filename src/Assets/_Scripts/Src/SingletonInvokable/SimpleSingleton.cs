using UnityEngine;

/// <summary>
/// Singleton bound to its scene: found in the scene or created on first use, and gone with the scene.
/// </summary>
public abstract class SimpleSingleton<T> : ASingleton<T> where T : SimpleSingleton<T>
{
    protected SimpleSingleton() { }

    public static T GetInstance
    {
        get { return FindOrCreateInstance(); }
    }
}
