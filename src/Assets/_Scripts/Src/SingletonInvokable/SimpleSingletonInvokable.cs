/*
 * Same on-demand creation for SimpleSingleton types: return the existing instance's GameObject or
 * instantiate the prefab at the given path.
 */
using UnityEngine;

public abstract class SimpleSingletonInvokable<T> : SimpleSingleton<T> where T : SimpleSingleton<T>
{
    protected SimpleSingletonInvokable() { }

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
