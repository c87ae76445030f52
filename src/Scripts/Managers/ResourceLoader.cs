using UnityEngine;

/// <summary>
/// Loads the game's assets through AssetLoader: from the asset bundles or from the resources, with AssetBundleSettings' fallbacks.
/// </summary>
public static class ResourceLoader
{
    public static T LoadAsset<T>(string assetPath) where T : UnityEngine.Object
    {
        return AssetLoader.LoadAsset<T>(assetPath);
    }

    /// <summary> A new copy of the asset at assetPath (null when it can't be loaded). </summary>
    public static T LoadAndCloneAsset<T>(string assetPath) where T : UnityEngine.Object
    {
        return AssetLoader.LoadAndCloneAsset<T>(assetPath);
    }

    /// <summary> Forgets the loaded assets (on reset and between scenes). </summary>
    public static void ClearAssets()
    {
        AssetLoader.ClearCache();
    }
}
