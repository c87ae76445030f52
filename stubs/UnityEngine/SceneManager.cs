// Stand-in for Unity's UnityEngine.SceneManagement: scenes are registered by the host (name -> root component types) and built on load.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded { get { return buildIndex >= 0; } }
        public string path { get { return name == null ? null : "Assets/Scenes/" + name + ".unity"; } }
        public bool IsValid() { return buildIndex >= 0; }
        public static bool operator ==(Scene a, Scene b) { return a.buildIndex == b.buildIndex; }
        public static bool operator !=(Scene a, Scene b) { return a.buildIndex != b.buildIndex; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).buildIndex == buildIndex; }
        public override int GetHashCode() { return buildIndex; }
    }

    public static class SceneManager
    {
        class Entry { public string name; public KeyValuePair<string, Type>[] roots; }
        static readonly List<Entry> scenes = new List<Entry>();
        static readonly List<KeyValuePair<int, AsyncOperation>> pending = new List<KeyValuePair<int, AsyncOperation>>();
        static int active = -1;

        /// <summary>Host-facing: registers a scene (build index = registration order, 0 first) and the root components it holds;
        /// each root type gets its own GameObject named after the type. Registering a name again replaces its roots.</summary>
        public static void Register(string scene, params Type[] roots)
        {
            Register(scene, roots.Select(t => new KeyValuePair<string, Type>(t.Name, t)).ToArray());
        }

        /// <summary>Host-facing: as above, each object given by its path in the scene ("Canvas/PortalController"):
        /// the last name is the object holding the component (the same object for a path given twice), the names before it its parents (objects of the scene made before it, else plain ones).</summary>
        public static void Register(string scene, KeyValuePair<string, Type>[] roots)
        {
            var e = scenes.FirstOrDefault(s => s.name == scene);
            if (e != null) e.roots = roots;
            else scenes.Add(new Entry { name = scene, roots = roots });
        }

        /// <summary>Raised when a scene is built, after its objects' Awake and OnEnable, before their Start.</summary>
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return active >= 0 ? 1 : 0; } }
        public static int sceneCountInBuildSettings { get { return scenes.Count; } }

        public static Scene GetActiveScene()
        {
            return active >= 0 ? new Scene(scenes[active].name, active) : new Scene(null, -1);
        }
        public static Scene GetSceneByBuildIndex(int index)
        {
            return index >= 0 && index < scenes.Count ? new Scene(scenes[index].name, index) : new Scene(null, -1);
        }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(IndexOf(sceneName)); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex); }
        public static void LoadScene(int sceneBuildIndex) { Queue(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(IndexOf(sceneName)); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(IndexOf(sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(sceneBuildIndex); }

        static int IndexOf(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        static AsyncOperation Queue(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                if (index >= scenes.Count) Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }

        /// <summary>End of frame: loads the queued scenes (an async load waits for allowSceneActivation, its progress staying at 0.9).</summary>
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var kv = pending[0];
                if (!kv.Value.allowSceneActivation)
                {
                    kv.Value.SetProgress(0.9f);
                    return;
                }
                pending.RemoveAt(0);
                Load(kv.Key);
                kv.Value.Complete();
            }
        }

        static void Load(int index)
        {
            World.DestroySceneObjects();
            active = index;
            Time.MarkLevelLoad();
            var created = new List<Component>();
            World.BeginDefer();
            try
            {
                var roots = scenes[index].roots;
                var seen = new HashSet<string>();
                foreach (var root in roots)
                {
                    // a path named again is the same object: its first mention brings all its components
                    if (!seen.Add(root.Key)) continue;
                    var path = root.Key.Split('/');
                    Transform parent = null;
                    for (int i = 0; i < path.Length - 1; i++)
                    {
                        var p = parent == null ? World.Roots().FirstOrDefault(t => t.name == path[i]) : parent.FindDirect(path[i]);
                        if (p == null) { p = new GameObject(path[i]) { isPlaceholder = true }.transform; p.SetParent(parent, false); }
                        parent = p;
                    }
                    var go = new GameObject(path[path.Length - 1]) { isPlaceholder = true };
                    if (parent != null) go.transform.SetParent(parent, false);
                    // the object's components, given together
                    created.AddRange(World.AddComponents(go, roots.Where(r => r.Key == root.Key).Select(r => r.Value).Where(t => t != null).ToList()));
                }
                foreach (var c in created) Placeholders.Fill(c);
            }
            finally
            {
                World.EndDefer();
            }
            foreach (var mb in World.behaviours.ToArray())
                if (!mb.destroyed && mb.gameObjectInternal.activeInHierarchy) Messages.Send(mb, "OnLevelWasLoaded", index);
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            pending.Clear();
            active = -1;
        }
    }
}
