using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset bundles the game holds: AssetBundleDownloader stores each downloaded bundle under the data folder and registers it here.
/// A bundle's content is opaque here (the game's assets can't be read from its bytes), so asking a bundle for an asset answers null
/// and AssetLoader falls back on the resources (AssetBundleSettings.FallbackOnResources).
/// </summary>
public static class AssetBundleManager
{
    /// <summary> A loaded bundle record. </summary>
    public class AssetBundleContainer
    {
        public AssetBundle Bundle;
        public string Path;

        public AssetBundleContainer(AssetBundle bundle, string path)
        {
            Bundle = bundle;
            Path = path;
        }
    }

    private static readonly Dictionary<string, AssetBundleContainer> LoadedBundles = new Dictionary<string, AssetBundleContainer>();

    /// <summary> Platform folder of the bundles (the game runs as its Android build). </summary>
    public static string GetCurrentPlatformFolderName()
    {
        // Always Android, whatever platform is running.
        return "Android";
    }

    /// <summary> Loads the bundle stored in the file at path and keeps it under bundleName. </summary>
    public static void RegisterBundle(string bundleName, string path)
    {
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        // On a load failure the error is logged and nothing is kept, so IsBundleLoaded stays false
        // for that name.
        if (bundle == null)
        {
            Debug.LogError("AssetBundleManager: no bundle file at " + path);
            return;
        }
        bundle.name = bundleName;
        // Registering the same name again replaces the earlier record.
        LoadedBundles[bundleName] = new AssetBundleContainer(bundle, path);
    }

    public static bool IsBundleLoaded(string bundleName)
    {
        return LoadedBundles.ContainsKey(bundleName);
    }

    public static AssetBundleContainer[] GetAllLoadedBundleContainers()
    {
        // Returns a copy, so callers cannot change the stored map through it.
        return new List<AssetBundleContainer>(LoadedBundles.Values).ToArray();
    }

    public static T GetAssetFromBundle<T>(string bundleName, string assetName) where T : UnityEngine.Object
    {
        return null;
    }

    public static AssetBundleRequest GetAssetFromBundleAsync<T>(string bundleName, string assetName) where T : UnityEngine.Object
    {
        return null;
    }

    public static UnityEngine.Object[] GetAllAssetsFromBundle<T>(string bundleName) where T : UnityEngine.Object
    {
        return null;
    }

    public static void UnloadAllAssetBundles()
    {
        foreach (AssetBundleContainer container in LoadedBundles.Values)
        {
            if (container.Bundle != null)
            {
                // Unload(false) releases the bundle but keeps any assets already loaded from it.
                container.Bundle.Unload(false);
            }
        }
        LoadedBundles.Clear();
    }
}
