// Stand-in for missing scene/prefab content (DESIGN.md rules 1-2): fills a new component's null Object fields as the scene or prefab would have.
// A field named "...Prefab" gets a prefab placeholder asset (outside the scene, as Resources.Load gives), which the code instantiates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 6;
        static int depth;
        static readonly HashSet<Type> building = new HashSet<Type>();

        static readonly HashSet<Type> coreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject)
        };

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>Instance fields declared below the core engine classes, base classes included.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && !coreTypes.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
#pragma warning disable SYSLIB0050 // Unity serialization flags
            if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
#pragma warning restore SYSLIB0050
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

#pragma warning disable SYSLIB0050 // Unity serialization flags
        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0
                && t.Assembly != typeof(object).Assembly && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;
        }
#pragma warning restore SYSLIB0050

        /// <summary>Rule 1: each null public or [SerializeField] field of a UnityEngine.Object type gets what the scene/prefab would hold.</summary>
        internal static void Fill(Component comp)
        {
            if (depth >= MaxDepth) return;
            depth++;
            building.Add(comp.GetType());
            try
            {
                foreach (var f in Fields(comp.GetType()).ToList())
                {
                    if (!IsSerialized(f) || !ReferenceEquals(f.GetValue(comp), null)) continue;
                    // a [Serializable] class is never null once serialized (a resource holder's sprite pair)
                    if (IsSerializableClass(f.FieldType)) { f.SetValue(comp, Activator.CreateInstance(f.FieldType)); continue; }
                    if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    if (comp.destroyed || comp.gameObjectInternal == null) return;
                    var value = Make(f.FieldType, f.Name, comp.transform, comp);
                    if (value != null) f.SetValue(comp, value);
                }
            }
            finally
            {
                building.Remove(comp.GetType());
                depth--;
            }
        }

        static Object Make(Type ft, string fieldName, Transform owner, Component comp)
        {
            // a prefab the code instantiates is an asset, outside the scene
            if (fieldName.EndsWith("Prefab") && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters))
                return Resources.CreateBlank(ft, fieldName);
            if (ft == typeof(GameObject)) return Child(fieldName, owner);
            if (!typeof(Component).IsAssignableFrom(ft) || ft.ContainsGenericParameters) return null;
            if (!IsEngineType(ft))
            {
                // in a prefab (an asset), the prefab's own object of that type
                if (owner.gameObject.IsAsset)
                {
                    var own = owner.root.GetComponentsInChildren(ft, true).FirstOrDefault(o => o != comp);
                    if (own != null) return own;
                }
                // the scene's object of that type (a derived one for an abstract field), if there is one;
                // among several, the one named for the field (a scene object "SpecialStageMenu", or type "UserTopDialog" for "TopDialog", "TeamEditMenu" for "TeamEdit"), else one named for no other field,
                // for an abstract field the scene's own before those kept from earlier scenes
                var found = World.FindObjects(ft, false).OrderBy(o => ft.IsAbstract && ((Component)o).transform.root.gameObject.dontDestroyOnLoad).ToList();
                var others = Fields(comp.GetType()).Where(o => o.Name != fieldName && o.FieldType == ft).Select(o => o.Name).ToList();
                // a child made for another field of this component is that field's own object, not a shared one
                found.RemoveAll(o => ((Component)o).transform.parent == owner && others.Contains(((Component)o).gameObject.name));
                // a child made for a field of another component is that component's own part (its tweener, its gauge), not the scene's
                found.RemoveAll(o => ((Component)o).gameObject.madeForField);
                // a scene can't hold objects kept from earlier scenes (a kept loading dialog's tweener is not a battle's)
                if (!owner.root.gameObject.dontDestroyOnLoad) found.RemoveAll(o => ((Component)o).transform.root.gameObject.dontDestroyOnLoad);
                var existing = found.FirstOrDefault(o => o.name == fieldName && ((Component)o).gameObject != comp.gameObject) ?? found.FirstOrDefault(o => o.GetType().Name.EndsWith(fieldName))
                    ?? found.FirstOrDefault(o => o.GetType().Name == fieldName + "Menu")
                    ?? found.FirstOrDefault(o => !others.Any(n => o.GetType().Name.EndsWith(n)))
                    ?? found.FirstOrDefault();
                if (existing != null) return existing;
                if (building.Contains(ft)) return null;
            }
            if (ft.IsAbstract || ft.IsInterface) return null;
            if (typeof(Transform).IsAssignableFrom(ft)) return Child(fieldName, owner).transform;
            if (depth >= MaxDepth) return null;
            return World.AddComponent(Child(fieldName, owner), ft, true);
        }

        static GameObject Child(string name, Transform owner)
        {
            var go = GameObject.CreatePlaceholder(name);
            go.madeForField = true;
            go.transform.SetParent(owner, false);
            return go;
        }
    }
}
