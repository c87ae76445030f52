// Stand-in for Unity's UnityEngine.AssetBundle, its requests and Caching: a bundle holds its downloaded bytes; assets asked of it are blank placeholders named after them (DESIGN.md rule 3).
using System;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal readonly byte[] data;

        internal AssetBundle(string name, byte[] bytes) { this.name = name; data = bytes ?? new byte[0]; }

        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle("bundle", binary); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var r = new AssetBundleCreateRequest { bundle = LoadFromMemory(binary) };
            r.Complete();
            return r;
        }
        public static AssetBundle LoadFromFile(string path)
        {
            return System.IO.File.Exists(path) ? new AssetBundle(System.IO.Path.GetFileNameWithoutExtension(path), System.IO.File.ReadAllBytes(path)) : null;
        }

        /// <summary>
        /// Here Contains is true for any name, and GetAllAssetNames and LoadAllAssets give empty
        /// arrays. Unity answers from the bundle's actual contents.
        /// </summary>
        public bool Contains(string name) { return true; }
        public string[] GetAllAssetNames() { return new string[0]; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type) { return Resources.CreateBlank(type, System.IO.Path.GetFileName(name)); }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { assetValue = LoadAsset(name, type) };
            r.Complete();
            return r;
        }

        public Object[] LoadAllAssets() { return new Object[0]; }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public Object[] LoadAllAssets(Type type) { return new Object[0]; }

        /// <summary>
        /// The argument is ignored here. In Unity, true also destroys the assets loaded from the
        /// bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object assetValue;
        public Object asset { get { return assetValue; } }
        public Object[] allAssets { get { return assetValue != null ? new[] { assetValue } : new Object[0]; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle { get { return bundle; } }
    }

    public static class Caching
    {
        public static bool CleanCache() { return true; }
        public static bool ClearCache() { return true; }
    }
}
