/*
 * Lets a MonoSingleton be created on demand from a prefab path, returning the existing instance's
 * GameObject when one already exists.
 */
using UnityEngine;

public abstract class MonoSingletonInvokable<T> : MonoSingleton<T> 
    where T : MonoSingleton<T> 
{
    protected MonoSingletonInvokable() { }
        
    public static GameObject Invoke(string path)
    {
        if (HasInstance())
        {
            return GetInstance.gameObject;
        }
        GameObject result = Invokable.ExecuteInvoke<T>(path);
        return result;
    }
}
