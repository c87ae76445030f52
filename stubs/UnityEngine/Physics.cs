// Stand-in for Unity's physics (Collider and its shapes, Rigidbody, Physics, Ray, RaycastHit): colliders are their world bounding boxes; raycasts test those boxes, and overlapping trigger boxes get OnTriggerEnter/Stay/Exit each frame. No forces are simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get
            {
                Rigidbody rb = rigidbody;
                if (rb != null) return rb.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    public class Collider : Component
    {
        /// <summary>
        /// Trigger pairs are checked once per frame after the update, and only after the Collider
        /// class is first used; Unity checks them on its fixed physics step instead.
        /// </summary>
        static Collider() { World.AfterUpdate += Physics.StepTriggers; }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public Material sharedMaterial { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody[] rbs = t.gameObject.GetComponents<Rigidbody>();
                    if (rbs.Length > 0) return rbs[0];
                }
                return null;
            }
        }

        // local box of the shape (center, size) before the transform
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                if (t == null) return new Bounds(LocalCenter, LocalSize);
                Vector3 s = t.lossyScale;
                Quaternion r = t.rotation;
                Vector3 center = t.position + r * Vector3.Scale(LocalCenter, s);
                Vector3 half = Vector3.Scale(LocalSize, s) * 0.5f;
                // extents of the rotated box
                Vector3 ax = r * new Vector3(half.x, 0f, 0f), ay = r * new Vector3(0f, half.y, 0f), az = r * new Vector3(0f, 0f, half.z);
                Vector3 ext = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(center, ext * 2f);
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            float d;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance) return false;
            hitInfo.m_Collider = this;
            hitInfo.distance = d;
            hitInfo.point = ray.GetPoint(d);
            // The normal is just the reversed ray direction here, not the normal of the face that
            // was hit as Unity reports it.
            hitInfo.normal = -ray.direction;
            return true;
        }

        internal bool IsLive { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize
        {
            get
            {
                // a sphere scales with the largest axis of the transform
                Vector3 s = transform != null ? transform.lossyScale : Vector3.one;
                float m = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                float d = 2f * radius;
                return new Vector3(s.x == 0f ? 0f : d * m / Math.Abs(s.x), s.y == 0f ? 0f : d * m / Math.Abs(s.y), s.z == 0f ? 0f : d * m / Math.Abs(s.z));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1; // 0 X, 1 Y, 2 Z
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize
        {
            get
            {
                float d = 2f * radius, h = Math.Max(height, d);
                return direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
            }
        }
    }

    /// <summary>
    /// No mesh is held here, so the bounds are the default unit box at the transform, whereas Unity
    /// uses the mesh itself.
    /// </summary>
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// The transform moves at once here; Unity applies MovePosition and MoveRotation during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        /// <summary>
        /// Velocity changes the moment this is called; Unity gathers forces and applies them on the
        /// next physics step. Example with mass 2: an Impulse of (4,0,0) adds (2,0,0), while the
        /// default Force mode adds (2,0,0) scaled by fixedDeltaTime.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / m; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force / m * Time.fixedDeltaTime; break;
            }
        }
        /// <summary>
        /// Torque is dropped here, so angularVelocity never changes from it, unlike in Unity.
        /// </summary>
        public void AddTorque(Vector3 torque) { }
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        /// <summary>
        /// WakeUp does nothing, and IsSleeping below is simply "velocity is zero", whereas Unity
        /// tracks sleep in the physics engine and uses a sleep threshold.
        /// </summary>
        public void WakeUp() { }
        public bool IsSleeping() { return velocity == Vector3.zero; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        private static readonly bool[,] s_IgnoredLayers = new bool[32, 32];
        private static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return;
            s_IgnoredLayers[layer1, layer2] = ignore;
            s_IgnoredLayers[layer2, layer1] = ignore;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_IgnoredLayers[layer1 & 31, layer2 & 31]; }

        private static long PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }
        public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) s_IgnoredPairs.Add(PairKey(collider1, collider2)); else s_IgnoredPairs.Remove(PairKey(collider1, collider2));
        }

        private static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.IsLive) list.Add(c);
            return list;
        }

        private static bool Hits(Collider c, Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) return false;
            return c.Raycast(ray, out hit, maxDistance);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                RaycastHit h;
                if (Hits(c, ray, maxDistance, layerMask, queryTriggerInteraction, out h)) hits.Add(h);
            }
            // Hits come back nearest first here; Unity's RaycastAll makes no promise about order,
            // so code that relies on this order may behave differently in Unity.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layermask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit h;
            return Raycast(ray, out h, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit h;
            return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var list = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && (queryTriggerInteraction == QueryTriggerInteraction.Ignore || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) continue;
                if (c.bounds.SqrDistance(position) <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }

        // ---- triggers: pairs whose boxes overlap, one of them a trigger, one with a Rigidbody (as Unity requires) ----
        private struct Pair { public Collider a, b; }
        private static Dictionary<long, Pair> s_Touching = new Dictionary<long, Pair>();

        internal static void StepTriggers()
        {
            List<Collider> live = LiveColliders();
            var now = new Dictionary<long, Pair>();
            if (live.Count > 1)
            {
                var bounds = new Bounds[live.Count];
                var bodies = new Rigidbody[live.Count];
                for (int i = 0; i < live.Count; i++) { bounds[i] = live[i].bounds; bodies[i] = live[i].attachedRigidbody; }
                for (int i = 0; i < live.Count; i++)
                    for (int j = i + 1; j < live.Count; j++)
                    {
                        Collider a = live[i], b = live[j];
                        if (!a.isTrigger && !b.isTrigger) continue;
                        if (bodies[i] == null && bodies[j] == null) continue;
                        if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                        if (s_IgnoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31]) continue;
                        long key = PairKey(a, b);
                        if (s_IgnoredPairs.Contains(key)) continue;
                        if (!bounds[i].Intersects(bounds[j])) continue;
                        now[key] = new Pair { a = a, b = b };
                    }
            }
            Dictionary<long, Pair> before = s_Touching;
            s_Touching = now;
            foreach (var kv in now)
                Send(kv.Value, before.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key) && kv.Value.a != null && kv.Value.b != null)
                    Send(kv.Value, "OnTriggerExit");
        }

        private static void Send(Pair p, string message)
        {
            SendTo(p.a, p.b, message);
            SendTo(p.b, p.a, message);
        }

        private static void SendTo(Collider self, Collider other, string message)
        {
            if (self == null || other == null) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go && self != null && other != null)
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
