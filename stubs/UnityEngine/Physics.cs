// Stand-in for the Unity engine's physics, kept plain: bodies move by their velocity, spheres and axis-aligned boxes overlap, rays hit the nearest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 Center { get { return transform.position; } }
        internal virtual Vector3 Extents { get { return Vector3.zero; } }
        internal virtual float Radius { get { return 0; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center { get { return transform.position + transform.rotation * center; } }
        internal override float Radius { get { return radius; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center { get { return transform.position + transform.rotation * center; } }
        /// <summary>
        /// Box extents ignore the object's rotation and scale here, and a sphere's radius ignores
        /// scale, while Unity turns and scales both shapes with their transform.
        /// </summary>
        internal override Vector3 Extents { get { return size * 0.5f; } }
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        internal static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in World.Objects())
            {
                if (go.activeInHierarchy) { list.AddRange(Array.FindAll(go.GetComponents<Collider>(), c => c.enabled)); }
            }
            return list;
        }

        static Rigidbody Body(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                Rigidbody rb = t.GetComponent<Rigidbody>();
                if (rb) { return rb; }
            }
            return null;
        }

        /// <summary>Closest point of a collider's shape to p.</summary>
        static Vector3 Closest(Collider c, Vector3 p)
        {
            Vector3 d = p - c.Center, e = c.Extents;
            if (c is SphereCollider) { return d.magnitude <= c.Radius ? p : c.Center + d.normalized * c.Radius; }
            return c.Center + new Vector3(Mathf.Clamp(d.x, -e.x, e.x), Mathf.Clamp(d.y, -e.y, e.y), Mathf.Clamp(d.z, -e.z, e.z));
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is BoxCollider && b is BoxCollider)
            {
                Vector3 d = a.Center - b.Center, e = a.Extents + b.Extents;
                return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
            }
            if (a is BoxCollider) { Collider t = a; a = b; b = t; }
            return (Closest(b, a.Center) - a.Center).magnitude <= a.Radius;
        }

        /// <summary>
        /// Only velocity moves a body here, with no gravity, angular velocity, drag or pushing
        /// apart on contact, unlike Unity's physics, which applies them; touching bodies pass
        /// through each other.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in World.Objects())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (!rb || !go.activeInHierarchy || rb.isKinematic) { continue; }
                Vector3 v = rb.velocity;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) { v.x = 0; }
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) { v.y = 0; }
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) { v.z = 0; }
                go.transform.position += v * dt;
            }

            List<Collider> all = Colliders();
            Rigidbody[] bodies = all.ConvertAll(Body).ToArray();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || ra == rb || !Overlap(all[i], all[j])) { continue; }
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(all[i], all[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair)) { Contact(all[i], all[j], true); }
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in touching)
            {
                if (!now.Contains(pair)) { Contact(pair.Key, pair.Value, false); }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Contact(Collider a, Collider b, bool entering)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            // An earlier contact of this step may have switched one of them off.
            if ((!trigger && !entering) || !Live(a) || !Live(b)) { return; }
            Deliver(a, b, trigger, entering);
            Deliver(b, a, trigger, entering);
        }

        static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static void Deliver(Collider to, Collider other, bool trigger, bool entering)
        {
            object arg = trigger ? (object)other : new Collision { collider = other };
            string message = trigger ? (entering ? "OnTriggerEnter" : "OnTriggerExit") : "OnCollisionEnter";
            foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>()) { World.Send(b, message, arg); }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) { continue; }
                float d = Distance(c, origin, direction);
                if (d >= 0 && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + direction * d, distance = d };
                }
            }
            return found;
        }

        /// <summary>Distance along the ray to the shape, or -1 when it misses.</summary>
        static float Distance(Collider c, Vector3 o, Vector3 dir)
        {
            Vector3 m = o - c.Center;
            if (c is SphereCollider)
            {
                float b = Vector3.Dot(m, dir), q = m.sqrMagnitude - c.Radius * c.Radius;
                // A ray starting inside a shape hits it at distance 0 here, and the box case below
                // also gives 0, while Unity's Raycast does not detect colliders that contain its
                // origin.
                if (q <= 0) { return 0; }
                float disc = b * b - q;
                return b > 0 || disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
            }
            float tMin = 0, tMax = float.MaxValue;
            float[] om = { m.x, m.y, m.z }, dv = { dir.x, dir.y, dir.z }, ev = { c.Extents.x, c.Extents.y, c.Extents.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dv[i]) < 1e-8f)
                {
                    if (Math.Abs(om[i]) > ev[i]) { return -1; }
                    continue;
                }
                float t1 = (-ev[i] - om[i]) / dv[i], t2 = (ev[i] - om[i]) / dv[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) { return -1; }
            }
            return tMin;
        }
    }
}
