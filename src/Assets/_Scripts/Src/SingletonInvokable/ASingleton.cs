using UnityEngine;

/// <summary>
/// Base of the game's singletons: one live instance of T per type.
/// The instance registers itself in Awake; a second instance marks itself IsMarkedForDestroy and destroys its GameObject.
/// </summary>
public abstract class ASingleton<T> : MonoBehaviour where T : ASingleton<T>
{
    protected static T instance;

    protected ASingleton() { }

    public bool IsMarkedForDestroy { get; private set; }

    /// <summary> Whether an instance of T lives now (the registered one, or one found in the scene). </summary>
    public static bool HasInstance()
    {
        return FindInstance() != null;
    }

    /// <summary> The registered instance, else the one in the scene, else null. </summary>
    protected static T FindInstance()
    {
        if (instance == null)
        {
            T found = FindObjectOfType<T>();
            if (found != null && !found.IsMarkedForDestroy)
            {
                instance = found;
            }
        }
        return (instance != null) ? instance : null;
    }

    /// <summary> The instance in the scene, or a new GameObject holding T when there is none. </summary>
    protected static T FindOrCreateInstance()
    {
        T current = FindInstance();
        if (current == null)
        {
            GameObject container = new GameObject(typeof(T).Name);
            current = container.AddComponent<T>();
            if (instance == null)
            {
                instance = current;
            }
        }
        return current;
    }

    protected virtual void Awake()
    {
        if (instance != null && instance != this && !instance.IsMarkedForDestroy)
        {
            IsMarkedForDestroy = true;
            Destroy(gameObject);
            return;
        }
        instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
