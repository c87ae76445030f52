using UnityEngine;

/// <summary> Extensions on the game's objects. </summary>
public static class GameObjectExtension
{
    /// <summary>
    /// Called in OnDestroy on the objects a component refers to, to let them go. The object itself is left alone: it is often
    /// shared (e.g. the PortalController) and is destroyed with its own scene.
    /// </summary>
    public static void SoftDestroy(this Object obj)
    {
    }

    /// <summary> Puts the object and all its children on the layer. </summary>
    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        if (gameObject == null)
            return;

        gameObject.layer = layer;
        Transform transform = gameObject.transform;
        for (int i = 0; i < transform.childCount; ++i)
        {
            SetLayerRecursively(transform.GetChild(i).gameObject, layer);
        }
    }
}
