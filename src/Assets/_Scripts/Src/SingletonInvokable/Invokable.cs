/*
 * Instantiates a prefab from a resource path and prefixes its name with "Invoked ". The generic
 * form also adds a component of type T when the object lacks one.
 */
using System.Linq;
using UnityEngine;

public static class Invokable
{
    public static GameObject ExecuteInvoke(string path)
    {
		GameObject container = ResourceLoader.LoadAndCloneAsset<GameObject>(path);
        if (container == null)
        {
            // A failed load is logged and null is returned.
            Debug.LogError("Couldn't load container from : " + path);
        }
        else
        {
            container.name = "Invoked " + container.name;
        }

        return container;
    }

    public static GameObject ExecuteInvoke<T> (string path) where T : MonoBehaviour
    {
        GameObject container = null;
        container = ExecuteInvoke(path);
        if (container != null && container.GetComponent<T>() == null)
        {
            container.AddComponent<T>();
        }
        return container;
    }
}
