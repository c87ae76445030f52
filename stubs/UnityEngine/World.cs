// Stand-in for Unity's object world (internal): the live GameObjects, life cycle dispatch, destroy queue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
        static int deferDepth;
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<GameObject, Type>> adding = new List<KeyValuePair<GameObject, Type>>();

        /// <summary>Engine-side per-frame work (animators...), run after Update, coroutines and invokes, before LateUpdate.</summary>
        internal static event Action AfterUpdate;
        internal static void RaiseAfterUpdate() { AfterUpdate?.Invoke(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static List<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && !g.IsAsset).ToList(); }
        internal static List<Transform> Roots() { return objects.Where(g => !g.destroyed && !g.IsAsset && g.transform.parentInternal == null).Select(g => g.transform).ToList(); }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            var list = new List<Object>();
            if (type == typeof(GameObject) || type == typeof(Object))
                list.AddRange(objects.Where(g => !g.destroyed && !g.IsAsset && (includeInactive || g.activeInHierarchy)));
            if (type != typeof(GameObject))
                foreach (var g in objects.ToArray())
                    if (!g.destroyed && !g.IsAsset && (includeInactive || g.activeInHierarchy))
                        list.AddRange(g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
            return list;
        }

        // ---- components and life cycle ----
        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            if (type == null || go == null || go.destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent: cannot add '" + type.Name + "' (not a concrete Component)");
                return null;
            }
            // a requirement met by a component being added already (A requires B requires A) is not added twice
            adding.Add(new KeyValuePair<GameObject, Type>(go, type));
            try
            {
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (req != null && !req.IsAbstract && go.components.All(c => c.destroyed || !req.IsInstanceOfType(c))
                            && !adding.Any(a => a.Key == go && req.IsAssignableFrom(a.Value)))
                            AddComponent(go, req, fill);
            }
            finally { adding.RemoveAt(adding.Count - 1); }
            var comp = (Component)Activator.CreateInstance(type, true);
            Attach(go, comp);
            if (fill) Placeholders.Fill(comp);
            var mb = comp as MonoBehaviour;
            if (mb != null && go.activeInHierarchy) Activate(mb);
            return comp;
        }

        /// <summary>Components an object holds together (a scene's or prefab's object): each one's requirements met by the others given;
        /// all are attached before any is woken; the caller fills them once the whole scene or prefab is there.</summary>
        internal static List<Component> AddComponents(GameObject go, IList<Type> types)
        {
            var made = new List<Component>();
            var before = go.components.ToList();
            foreach (var t in types) adding.Add(new KeyValuePair<GameObject, Type>(go, t));
            BeginDefer();
            try
            {
                foreach (var t in types)
                {
                    var c = go.components.FirstOrDefault(x => !x.destroyed && x.GetType() == t && !made.Contains(x)) ?? AddComponent(go, t, false);
                    if (c != null) made.Add(c);
                }
                // with those their requirements brought
                made.AddRange(go.components.Where(c => !before.Contains(c) && !made.Contains(c) && !(c is Transform)));
            }
            finally
            {
                adding.RemoveRange(adding.Count - types.Count, types.Count);
                EndDefer();
            }
            return made;
        }

        internal static void Attach(GameObject go, Component comp)
        {
            comp.gameObjectInternal = go;
            go.components.Add(comp);
            var mb = comp as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
        }

        internal static void BeginDefer() { deferDepth++; }
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            while (deferred.Count > 0)
            {
                var list = deferred.ToList();
                deferred.Clear();
                foreach (var mb in list)
                    if (!mb.destroyed && mb.gameObjectInternal.activeInHierarchy) Activate(mb);
            }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (deferDepth > 0) { if (!deferred.Contains(mb)) deferred.Add(mb); return; }
            if (mb.destroyed) return;
            if (!mb.awakened)
            {
                mb.awakened = true;
                Messages.Call(mb, "Awake");
                if (mb.destroyed || !mb.gameObjectInternal.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.onEnableCalled) EnableBehaviour(mb);
        }

        internal static void EnableBehaviour(MonoBehaviour mb)
        {
            if (mb.onEnableCalled) return;
            mb.onEnableCalled = true;
            Messages.Call(mb, "OnEnable");
            if (!mb.started && !mb.startQueued && !mb.destroyed) { mb.startQueued = true; pendingStarts.Add(mb); }
        }

        internal static void DisableBehaviour(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Messages.Call(mb, "OnDisable");
        }

        static void Deactivate(MonoBehaviour mb)
        {
            deferred.Remove(mb);
            Coroutines.StopAll(mb);
            DisableBehaviour(mb);
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveSnapshot(GameObject go)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            Collect(go, list);
            return list;
        }
        static void Collect(GameObject go, List<KeyValuePair<GameObject, bool>> list)
        {
            list.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
            foreach (var c in go.transform.children) Collect(c.gameObjectInternal, list);
        }
        internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var kv in before)
            {
                var go = kv.Key;
                if (go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    if (now) { if (go.activeInHierarchy) Activate(mb); }
                    else Deactivate(mb);
                }
            }
        }

        internal static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var list = pendingStarts.ToList();
                pendingStarts.Clear();
                foreach (var mb in list)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started) continue;
                    if (!mb.isActiveAndEnabled) continue; // queued again on its next OnEnable
                    mb.started = true;
                    Messages.CallStart(mb);
                }
            }
        }

        internal static void CallAll(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Call(mb, message);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f) { delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); return; }
            if (obj.destroyQueued) return;
            obj.destroyQueued = true;
            destroyQueue.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            for (int i = 0; i < delayedDestroys.Count; i++)
                if (delayedDestroys[i].Value <= Time.time + 1e-5f)
                {
                    var o = delayedDestroys[i].Key;
                    delayedDestroys.RemoveAt(i--);
                    if (!o.destroyed) QueueDestroy(o, 0f);
                }
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            var comp = obj as Component;
            if (comp == null) { obj.destroyed = true; return; }
            if (comp is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            var mb = comp as MonoBehaviour;
            if (mb != null) EndBehaviour(mb);
            comp.destroyed = true;
            comp.gameObjectInternal.components.Remove(comp);
            if (mb != null) behaviours.Remove(mb);
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            DisableBehaviour(mb);
            Coroutines.StopAll(mb);
            Invokes.Cancel(mb, null);
            deferred.Remove(mb);
            if (mb.awakened) Messages.Call(mb, "OnDestroy");
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            CollectTree(go, all);
            foreach (var g in all)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed) DisableBehaviour(mb);
            foreach (var g in all)
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed) EndBehaviour(mb);
            var t = go.transform;
            if (t.parentInternal != null) t.parentInternal.children.Remove(t);
            foreach (var g in all)
            {
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    var mb = c as MonoBehaviour;
                    if (mb != null) behaviours.Remove(mb);
                }
                g.destroyed = true;
                objects.Remove(g);
            }
        }
        static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.transform.children.ToArray()) CollectTree(c.gameObjectInternal, list);
        }

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad (scene change).</summary>
        internal static void DestroySceneObjects()
        {
            foreach (var root in Roots())
                if (!root.gameObjectInternal.dontDestroyOnLoad) DestroyNow(root.gameObjectInternal);
        }

        internal static void Reset()
        {
            // what an OnDisable/OnDestroy makes while the world goes (a singleton asked for again) goes too
            for (int pass = 0; pass < 5 && objects.Any(g => !g.destroyed && g.transform.parentInternal == null); pass++)
                foreach (var root in objects.Where(g => !g.destroyed && g.transform.parentInternal == null).ToList())
                    DestroyNow(root);
            objects.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            deferred.Clear();
            deferDepth = 0;
            Coroutines.Reset();
            Invokes.Reset();
        }
    }

    /// <summary>Finds message methods (Start, Update, OnLevelWasLoaded...) by reflection on any access level, base classes included; cached per type.</summary>
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>The message method: one taking the argument when wanted (hasArg), else one without parameters, searched from the type up.</summary>
        internal static MethodInfo Find(Type type, string name, bool hasArg = false)
        {
            Dictionary<string, MethodInfo> byName;
            if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo>();
            string key = hasArg ? name + "/1" : name;
            MethodInfo m;
            if (byName.TryGetValue(key, out m)) return m;
            if (hasArg) m = Search(type, name, 1);
            if (m == null) m = Search(type, name, 0);
            if (m == null && !hasArg) m = Search(type, name, 1);
            byName[key] = m;
            return m;
        }

        static MethodInfo Search(Type type, string name, int paramCount)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.ContainsGenericParameters);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Calls the message if the behaviour has it; exceptions are logged as Unity does. Returns whether it was found.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name, arg != null);
            if (m == null) return false;
            Invoke(mb, m, arg);
            return true;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
        }

        internal static void CallStart(MonoBehaviour mb) { Call(mb, "Start"); }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                    args = new[] { arg };
                }
                var result = m.Invoke(mb, args);
                if (m.ReturnType == typeof(System.Collections.IEnumerator) && result != null && !mb.destroyed && mb.gameObjectInternal.activeInHierarchy)
                    Coroutines.Start(mb, (System.Collections.IEnumerator)result, m.Name);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
            }
            catch (Exception e)
            {
                Debug.LogException(e, mb);
            }
            return null;
        }
    }
}
