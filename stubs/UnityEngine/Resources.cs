// Stand-in for Unity's UnityEngine.Resources and TextAsset (DESIGN.md rule 3): text assets are read from files under the output's Resources/ folder;
// the prefabs the host registers are built from their content; anything else missing comes back as a blank placeholder of the requested type named after its path (a GameObject placeholder for prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            var name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
        }

        static readonly Dictionary<string, KeyValuePair<KeyValuePair<string, Type>[], Action<GameObject>>> prefabs = new Dictionary<string, KeyValuePair<KeyValuePair<string, Type>[], Action<GameObject>>>();

        /// <summary>Host-facing: the content of a prefab that the game's scene objects hold (DESIGN.md: prefab content is the host's),
        /// each component by the path of its object in the prefab ("" the root, "Unit", "Unit/Rig"). Loading the path builds it as an asset:
        /// an object's components given together (each one's requirements met by the others), then filled (rule 1, the prefab's own objects first).
        /// A path may hold '*' for any name and '?' for any letter; content, when given, then puts in what the fields can't hold (lists, values).</summary>
        public static void RegisterPrefab(string path, KeyValuePair<string, Type>[] parts, Action<GameObject> content = null)
        {
            prefabs[path] = new KeyValuePair<KeyValuePair<string, Type>[], Action<GameObject>>(parts, content);
        }

        static string PrefabOf(string path)
        {
            return prefabs.Keys.FirstOrDefault(k => k == path || System.Text.RegularExpressions.Regex.IsMatch(path, "^" + System.Text.RegularExpressions.Regex.Escape(k).Replace("\\*", "[^/]*").Replace("\\?", "[^/]") + "$"));
        }

        static GameObject BuildPrefab(string path)
        {
            var prefab = prefabs[PrefabOf(path)];
            var root = new GameObject(Path.GetFileName(path)) { isPlaceholder = true, isAsset = true };
            var made = new List<Component>();
            foreach (var group in prefab.Key.GroupBy(p => p.Key))
            {
                var t = root.transform;
                foreach (var name in group.Key.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var next = t.FindDirect(name);
                    if (next == null) { next = new GameObject(name) { isPlaceholder = true }.transform; next.SetParent(t, false); }
                    t = next;
                }
                made.AddRange(World.AddComponents(t.gameObject, group.Select(p => p.Value).ToList()));
            }
            foreach (var c in made) Placeholders.Fill(c);
            if (prefab.Value != null) prefab.Value(root);
            return root;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            if ((type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && PrefabOf(path) != null)
            {
                Object built;
                if (!cache.TryGetValue(typeof(GameObject).FullName + ":" + path, out built) || !built) cache[typeof(GameObject).FullName + ":" + path] = built = BuildPrefab(path);
                o = type == typeof(GameObject) || type == typeof(Object) ? built : ((GameObject)built).GetComponent(type);
                if (o != null) cache[key] = o;
                return o;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var file = FindFile(path);
                if (file != null)
                {
                    o = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                    cache[key] = o;
                    return o;
                }
                if (type == typeof(TextAsset)) return null;
            }
            // A path with neither a file nor a registered prefab gives a new blank placeholder of
            // the type, where Unity's Resources.Load returns null for a missing asset.
            o = CreateBlank(type, Path.GetFileName(path));
            if (o != null) cache[key] = o;
            return o;
        }

        /// <summary>A blank asset of the type: a prefab placeholder (outside the world) for GameObject/components, else a new instance named after the asset.</summary>
        internal static Object CreateBlank(Type type, string name)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name) { isPlaceholder = true, isAsset = true };
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            if (type.IsAbstract)
            {
                var concrete = typeof(Object).Assembly.GetType(type.FullName + "2D");
                if (concrete == null || !type.IsAssignableFrom(concrete)) return null;
                type = concrete;
            }
            Object o = null;
            try
            {
                if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    o = (Object)Activator.CreateInstance(type, true);
                else if (type.GetConstructor(new[] { typeof(int), typeof(int) }) != null)
                    o = (Object)Activator.CreateInstance(type, 2, 2);
            }
            catch (Exception e) { Debug.LogWarning("Resources: cannot create a blank " + type.Name + ": " + e.Message); }
            if (o != null) o.name = name;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            // Types other than TextAsset or Object give an empty array in this stub, whereas Unity
            // returns every asset of that type found in the folder.
            if (systemTypeInstance != typeof(TextAsset) && systemTypeInstance != typeof(Object)) return new Object[0];
            var dir = Path.Combine(Root, path ?? "");
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => (Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once and the request is already complete when it is returned,
            // while Unity finishes the load over later frames.
            var r = new ResourceRequest { assetValue = Load(path, type) };
            r.Complete();
            return r;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var list = World.FindObjects(type, true).ToList();
            list.AddRange(cache.Values.Where(o => o && type.IsInstanceOfType(o) && !list.Contains(o)));
            return list.ToArray();
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed; the operation comes back already complete, unlike Unity, which
            // unloads assets no longer referenced.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
        /// <summary>
        /// Empty body: Unity frees the asset's memory, but this stub keeps it and its cached entry
        /// stays in place.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        internal static void ResetState() { cache.Clear(); }
    }
}
