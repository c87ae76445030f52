// Stand-in for Unity's Object.Instantiate (internal): copies the object tree and its components' serialized fields, remapping references inside the copied tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Copier
    {
        static readonly object NotCopied = new object();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObjectInternal;
            if (srcGo == null)
            {
                var asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>();
            GameObject copy;
            World.BeginDefer();
            try
            {
                copy = CloneTree(srcGo, map);
                foreach (var kv in map.ToList())
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
                copy.name = srcGo.name + "(Clone)";
                var st = srcGo.transform;
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                    if (worldStays && position == null)
                    {
                        copy.transform.position = st.position;
                        copy.transform.rotation = st.rotation;
                    }
                }
                else if (worldStays || position != null)
                {
                    copy.transform.localPosition = st.position;
                    copy.transform.localRotation = st.rotation;
                }
                if (position != null) copy.transform.position = position.Value;
                if (rotation != null) copy.transform.rotation = rotation.Value;
                ActivateTree(copy);
            }
            finally
            {
                World.EndDefer();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.isPlaceholder = src.isPlaceholder;
            go.madeForField = src.madeForField;
            go.activeSelfFlag = src.activeSelfFlag;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            var st = src.transform;
            var dt = go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            var sr = st as RectTransform;
            var dr = dt as RectTransform;
            if (sr != null && dr != null)
            {
                dr.anchorMin = sr.anchorMin;
                dr.anchorMax = sr.anchorMax;
                dr.pivot = sr.pivot;
                dr.sizeDelta = sr.sizeDelta;
            }
            foreach (var c in src.components.ToArray())
            {
                if (c.destroyed || c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                World.Attach(go, nc);
                var sb = c as Behaviour;
                if (sb != null) ((Behaviour)nc).enabled = sb.enabled;
                map[c] = nc;
            }
            foreach (var child in st.children.ToArray())
            {
                if (child.gameObjectInternal.destroyed) continue;
                var cc = CloneTree(child.gameObjectInternal, map);
                cc.transform.parentInternal = dt;
                dt.children.Add(cc.transform);
            }
            return go;
        }

        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) World.Activate(mb);
            foreach (var c in go.transform.children.ToArray()) ActivateTree(c.gameObjectInternal);
        }

        /// <summary>Game components: serialized fields (public or [SerializeField]); engine components: all their state.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            bool engine = Placeholders.IsEngineType(src.GetType());
            foreach (var f in Placeholders.Fields(src.GetType()))
            {
                if (f.IsLiteral) continue;
                if (!engine && !Placeholders.IsSerialized(f)) continue;
                var v = CopyValue(f.GetValue(src), map, 0);
                if (v == NotCopied)
                {
                    if (f.GetValue(dst) == null && !engine && IsCopyableClass(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(dst, Activator.CreateInstance(f.FieldType));
                    continue;
                }
                f.SetValue(dst, v);
            }
        }

        static bool IsUnityEvent(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (b.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        static bool IsCopyableClass(Type t)
        {
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
#pragma warning disable SYSLIB0050 // Unity serialization flags
            return (t.Attributes & TypeAttributes.Serializable) != 0 || Placeholders.IsEngineType(t);
#pragma warning restore SYSLIB0050
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int level)
        {
            if (v == null) return null;
            var o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            // a handler on an object of the copied tree (a tween's onFinished wired in the prefab) is the copy's
            var d = v as Delegate;
            // A plain delegate field bound to a single object of the copied tree is rebound to
            // that object's copy. Unity does not serialize delegates, so its clone keeps only what
            // the field's initializer gave.
            if (d != null && d.Target is Object && map.ContainsKey((Object)d.Target) && d.GetInvocationList().Length == 1)
                return Delegate.CreateDelegate(d.GetType(), map[(Object)d.Target], d.Method);
            if (v is Delegate || level > 7) return NotCopied;
            if (IsUnityEvent(t))
            {
                // listeners wired to the copied tree's own objects stand for the prefab's persistent calls: the copy calls its own;
                // others (runtime listeners) are not copied, as in Unity
                var calls = ((Events.UnityEventBase)v).m_Calls.Select(c => CopyValue(c, map, level + 1)).OfType<Delegate>().ToList();
                if (calls.Count == 0) return NotCopied;
                var copy = (Events.UnityEventBase)Activator.CreateInstance(t, true);
                copy.m_Calls.AddRange(calls);
                return copy;
            }
            var arr = v as Array;
            if (arr != null)
            {
                // An array of more than one dimension is returned as the same object, so the
                // source and the copy share it. Unity does not serialize such arrays, so in its
                // clone the field keeps whatever its own initializer made.
                if (arr.Rank != 1) return v;
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var e = CopyValue(arr.GetValue(i), map, level + 1);
                    na.SetValue(e == NotCopied ? null : e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                {
                    var e = CopyValue(item, map, level + 1);
                    if (e != NotCopied) nl.Add(e);
                }
                return nl;
            }
            if (!IsCopyableClass(t)) return NotCopied;
            object clone;
            try { clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            catch { return NotCopied; }
            // Every instance field of a nested class is copied, including private and
            // [NonSerialized] ones, and the constructor never runs. A field whose value cannot be
            // copied stays shared with the source, except that delegates become null. Unity's
            // clone gets only the serialized fields.
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var e = CopyValue(f.GetValue(v), map, level + 1);
                    f.SetValue(clone, e == NotCopied ? f.GetValue(v) is Delegate ? null : f.GetValue(v) : e);
                }
            return clone;
        }
    }
}
