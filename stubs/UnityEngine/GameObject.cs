// Stand-in for Unity's UnityEngine.GameObject: components, active state with OnEnable/OnDisable, messages, Find; placeholder objects answer GetComponent with a new filled component (DESIGN.md rule 2).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's live components in a list whose first entry is its transform, and
    /// registers every new object with World as it is built. Lookups skip destroyed components, and
    /// whether an object is active comes from walking its parent chain. Messages go through
    /// Messages.Send to each live MonoBehaviour and log an error when RequireReceiver finds no
    /// receiver.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroyOnLoad;
        /// <summary>Stands in for missing scene/prefab content: GetComponent of a missing concrete component adds a filled one.</summary>
        internal bool isPlaceholder;
        /// <summary>Made by the placeholders for a component's field: that component's own part, not one the scene shares.</summary>
        internal bool madeForField;
        internal readonly int creationOrder;
        /// <summary>A loaded asset (Resources prefab): outside the world, never active, kept across scenes.</summary>
        internal bool isAsset;
        internal bool IsAsset { get { return transformInternal.root.gameObjectInternal.isAsset; } }
        static int creationCounter;
        Transform transformInternal;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            creationOrder = ++creationCounter;
            this.name = name;
            // Every object here gets a RectTransform, even one outside any canvas, whereas Unity
            // gives a new GameObject a plain Transform.
            transformInternal = new RectTransform();
            transformInternal.gameObjectInternal = this;
            components.Add(transformInternal);
            World.Register(this);
        }

        public Transform transform { get { return transformInternal; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return tagValue == tag; }

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || IsAsset) return false;
                for (var t = transformInternal; t != null; t = t.parentInternal)
                    if (!t.gameObjectInternal.activeSelfFlag) return false;
                return true;
            }
        }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            var before = World.ActiveSnapshot(this);
            activeSelfFlag = value;
            World.ApplyActivation(before);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return World.AddComponent(this, componentType, true); }

        internal IEnumerable<Component> LiveComponents { get { return components.Where(c => !c.destroyed); } }

        Component FindOwn(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

        internal Component PlaceholderAnswer(Type type)
        {
            if (!isPlaceholder || destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
            return AddComponent(type);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        /// <summary>
        /// On a placeholder, a concrete component type with no live match is added and returned, so
        /// this gives no null there; Unity's GetComponent returns null and adds nothing.
        /// </summary>
        public Component GetComponent(Type type) { return FindOwn(type) ?? PlaceholderAnswer(type); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return LiveComponents.OfType<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(LiveComponents.OfType<T>()); }
        public Component[] GetComponents(Type type) { return LiveComponents.Where(type.IsInstanceOfType).ToArray(); }

        IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transformInternal.children.ToArray())
                foreach (var g in child.gameObjectInternal.SelfAndDescendants(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var g in SelfAndDescendants(includeInactive))
            {
                var c = g.FindOwn(type);
                if (c != null) return c;
            }
            // When no object in the walk has the type, a placeholder adds the component to itself
            // and returns it, where Unity returns null.
            return PlaceholderAnswer(type);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            // Unity returns the object's own components even when it is inactive.
            return SelfAndDescendants(true).Where(g => includeInactive || g.activeInHierarchy || g == this).SelectMany(g => g.LiveComponents.OfType<T>()).ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return SelfAndDescendants(true).Where(g => includeInactive || g.activeInHierarchy || g == this).SelectMany(g => g.LiveComponents.Where(type.IsInstanceOfType)).ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// Inactive objects on the parent chain are searched too, while Unity's
        /// GetComponentInParent without includeInactive skips inactive objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (var t = transformInternal; t != null; t = t.parentInternal)
            {
                var c = t.gameObjectInternal.FindOwn(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = transformInternal; t != null; t = t.parentInternal)
                if (includeInactive || t.gameObjectInternal.activeInHierarchy) list.AddRange(t.gameObjectInternal.LiveComponents.OfType<T>());
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed && Messages.Send(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (var t = transformInternal; t != null; t = t.parentInternal)
                foreach (var mb in t.gameObjectInternal.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed && Messages.Send(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in SelfAndDescendants(false).ToArray())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed && Messages.Send(mb, methodName, parameter)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                bool absolute = name.StartsWith("/");
                var parts = name.Trim('/').Split('/');
                foreach (var go in World.LiveObjects().Where(g => g.activeInHierarchy && g.name == parts[0] && (!absolute || g.transform.parentInternal == null)))
                {
                    var t = go.transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.FindDirect(parts[i]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return World.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return World.LiveObjects().FirstOrDefault(g => g.tagValue == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return World.LiveObjects().Where(g => g.tagValue == tag && g.activeInHierarchy).ToArray(); }

        /// <summary>A placeholder object standing in for missing prefab/scene content (DESIGN.md rule 2).</summary>
        internal static GameObject CreatePlaceholder(string name)
        {
            return new GameObject(name) { isPlaceholder = true };
        }
    }
}
