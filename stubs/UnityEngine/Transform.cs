// Stand-in for Unity's UnityEngine.Transform and RectTransform: hierarchy, sibling order, local/world position, rotation and scale. Every GameObject's transform is a RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = new Vector3(0f, 0f, 0f);
        Quaternion localRot = new Quaternion(0f, 0f, 0f, 1f);
        Vector3 localScl = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        // ---- hierarchy ----
        public Transform parent { get { return parentInternal; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentInternal != null) t = t.parentInternal; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentInternal) return;
            for (var t = p; t != null; t = t.parentInternal)
                if (t == this) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            var before = World.ActiveSnapshot(gameObjectInternal);
            if (parentInternal != null) parentInternal.children.Remove(this);
            parentInternal = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = p != null ? p.lossyScale : new Vector3(1f, 1f, 1f);
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            World.ApplyActivation(before);
        }

        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = t.FindDirect(part);
                // On a placeholder object that lacks the named child, this stub creates and
                // attaches a new placeholder child under that name instead of returning null as
                // Unity does, so the search continues down the path.
                if (next == null && t.gameObjectInternal.isPlaceholder && !t.gameObjectInternal.destroyed)
                {
                    // missing prefab content holds what the code asks of it
                    var go = GameObject.CreatePlaceholder(part);
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
                if (t == null) return null;
            }
            return t;
        }
        [Obsolete] public Transform FindChild(string n) { return Find(n); }
        internal Transform FindDirect(string n)
        {
            if (n == "..") return parentInternal;
            return children.FirstOrDefault(c => !c.gameObjectInternal.destroyed && c.name == n);
        }
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentInternal) if (t == p) return true;
            return false;
        }
        public void DetachChildren()
        {
            foreach (var c in children.ToArray()) c.SetParent(null, true);
        }

        List<Transform> Siblings { get { return parentInternal != null ? parentInternal.children : null; } }
        public int GetSiblingIndex()
        {
            var s = Siblings;
            return s != null ? s.IndexOf(this) : World.Roots().IndexOf(this);
        }
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            // A transform with no parent is left where it is in this stub, while Unity reorders it
            // among the scene's root objects; SetAsLastSibling does the same for a root.
            if (s == null) return;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { var s = Siblings; if (s != null) SetSiblingIndex(s.Count); }

        // ---- local values ----
        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = TMath.Normalize(value); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return TMath.ToEuler(localRot); } set { localRot = TMath.FromEuler(value); } }

        // ---- world values ----
        public Vector3 position
        {
            get { return parentInternal == null ? localPos : parentInternal.TransformPoint(localPos); }
            set { localPos = parentInternal == null ? value : parentInternal.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentInternal == null ? localRot : TMath.Mul(parentInternal.rotation, localRot); }
            set { localRot = TMath.Normalize(parentInternal == null ? value : TMath.Mul(TMath.Inverse(parentInternal.rotation), value)); }
        }
        public Vector3 eulerAngles { get { return TMath.ToEuler(rotation); } set { rotation = TMath.FromEuler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                if (parentInternal == null) return localScl;
                var p = parentInternal.lossyScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }

        public Vector3 forward { get { return TMath.Rotate(rotation, new Vector3(0f, 0f, 1f)); } set { rotation = TMath.LookRotation(value, new Vector3(0f, 1f, 0f)); } }
        public Vector3 right { get { return TMath.Rotate(rotation, new Vector3(1f, 0f, 0f)); } }
        public Vector3 up { get { return TMath.Rotate(rotation, new Vector3(0f, 1f, 0f)); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = TMath.Rotate(localRot, new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z));
            var w = new Vector3(v.x + localPos.x, v.y + localPos.y, v.z + localPos.z);
            return parentInternal == null ? w : parentInternal.TransformPoint(w);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = parentInternal == null ? p : parentInternal.InverseTransformPoint(p);
            var v = TMath.Rotate(TMath.Inverse(localRot), new Vector3(l.x - localPos.x, l.y - localPos.y, l.z - localPos.z));
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return TMath.Rotate(rotation, d); }
        public Vector3 InverseTransformDirection(Vector3 d) { return TMath.Rotate(TMath.Inverse(rotation), d); }
        public Vector3 TransformVector(Vector3 v)
        {
            var s = lossyScale;
            return TMath.Rotate(rotation, new Vector3(v.x * s.x, v.y * s.y, v.z * s.z));
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            var s = lossyScale;
            var r = TMath.Rotate(TMath.Inverse(rotation), v);
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            var d = relativeTo == Space.World ? translation : TransformDirection(translation);
            var p = position;
            position = new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            var d = relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
            Translate(d, Space.World);
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = TMath.FromEuler(eulers);
            if (relativeTo == Space.Self) localRotation = TMath.Mul(localRot, q);
            else rotation = TMath.Mul(q, rotation);
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var q = TMath.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = TMath.Mul(localRot, q);
            else rotation = TMath.Mul(q, rotation);
        }

        public void LookAt(Transform target) { LookAt(target.position, new Vector3(0f, 1f, 0f)); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0f, 1f, 0f)); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var p = position;
            var d = new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z);
            if (d.x * d.x + d.y * d.y + d.z * d.z < 1e-12f) return;
            rotation = TMath.LookRotation(d, worldUp);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            // Read straight from localPosition and written back to it, ignoring anchors, pivot and
            // the parent's rect, which Unity uses to place the pivot relative to the anchor
            // reference point; the two agree only when that reference point coincides with the
            // parent's origin.
            get { var p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        Vector2 Size
        {
            get
            {
                var pr = parentInternal as RectTransform;
                var ps = pr != null ? pr.Size : new Vector2(0f, 0f);
                return new Vector2(ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
            }
        }
        public Rect rect
        {
            get { var s = Size; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); }
        }

        public Vector2 offsetMin
        {
            get { var a = anchoredPosition; return new Vector2(a.x - sizeDelta.x * pivot.x, a.y - sizeDelta.y * pivot.y); }
            set
            {
                var o = offsetMin;
                float dx = value.x - o.x, dy = value.y - o.y;
                sizeDelta = new Vector2(sizeDelta.x - dx, sizeDelta.y - dy);
                var a = anchoredPosition;
                anchoredPosition = new Vector2(a.x + dx * (1f - pivot.x), a.y + dy * (1f - pivot.y));
            }
        }
        public Vector2 offsetMax
        {
            get { var a = anchoredPosition; return new Vector2(a.x + sizeDelta.x * (1f - pivot.x), a.y + sizeDelta.y * (1f - pivot.y)); }
            set
            {
                var o = offsetMax;
                float dx = value.x - o.x, dy = value.y - o.y;
                sizeDelta = new Vector2(sizeDelta.x + dx, sizeDelta.y + dy);
                var a = anchoredPosition;
                anchoredPosition = new Vector2(a.x + dx * pivot.x, a.y + dy * pivot.y);
            }
        }
    }

    /// <summary>Rotation math on the math types' raw fields, so the hierarchy depends only on their constructors.</summary>
    internal static class TMath
    {
        const float Deg = 57.29578f, Rad = 0.01745329f;

        public static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f) return new Quaternion(0f, 0f, 0f, 1f);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }
        public static Quaternion Normalize(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (n < 1e-6f) return new Quaternion(0f, 0f, 0f, 1f);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
        public static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
            float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
            float wx = q.w * x, wy = q.w * y, wz = q.w * z;
            return new Vector3(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float n = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (n < 1e-6f) return new Quaternion(0f, 0f, 0f, 1f);
            float h = angle * Rad * 0.5f, s = (float)Math.Sin(h) / n;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
        }
        // Unity order: Z, then X, then Y (q = Y * X * Z).
        public static Quaternion FromEuler(Vector3 e)
        {
            var qx = AngleAxis(e.x, new Vector3(1f, 0f, 0f));
            var qy = AngleAxis(e.y, new Vector3(0f, 1f, 0f));
            var qz = AngleAxis(e.z, new Vector3(0f, 0f, 1f));
            return Mul(Mul(qy, qx), qz);
        }
        public static Vector3 ToEuler(Quaternion q)
        {
            q = Normalize(q);
            float sinX = 2f * (q.w * q.x - q.y * q.z);
            float x, y, z;
            if (Math.Abs(sinX) >= 0.99999f)
            {
                x = (float)(Math.Sign(sinX) * Math.PI / 2);
                y = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
                z = 0f;
            }
            else
            {
                x = (float)Math.Asin(sinX);
                y = (float)Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
                z = (float)Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
            }
            return new Vector3(Wrap(x * Deg), Wrap(y * Deg), Wrap(z * Deg));
        }
        static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0f) a += 360f;
            if (a >= 359.9999f) a = 0f;
            return a;
        }
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var f = Norm(forward);
            var r = Norm(Cross(up, f));
            if (r.x == 0f && r.y == 0f && r.z == 0f) r = new Vector3(1f, 0f, 0f);
            var u = Cross(f, r);
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            float t = m00 + m11 + m22;
            float qw, qx, qy, qz;
            if (t > 0f)
            {
                float s = (float)Math.Sqrt(t + 1f) * 2f;
                qw = 0.25f * s; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                qw = (m21 - m12) / s; qx = 0.25f * s; qy = (m01 + m10) / s; qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = 0.25f * s; qz = (m12 + m21) / s;
            }
            else
            {
                float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
                qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = 0.25f * s;
            }
            return Normalize(new Quaternion(qx, qy, qz, qw));
        }
        static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        static Vector3 Norm(Vector3 v)
        {
            float n = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return n < 1e-6f ? new Vector3(0f, 0f, 0f) : new Vector3(v.x / n, v.y / n, v.z / n);
        }
    }
}
