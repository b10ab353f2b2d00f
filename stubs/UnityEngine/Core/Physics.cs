// Stand-in for Unity's engine: plain physics. Colliders are spheres or boxes from their bounds, a Rigidbody
// moves by its velocity, forces and gravity, and overlapping pairs get OnTriggerEnter / OnCollisionEnter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal Rigidbody attachedRigidbody => gameObject.find_in_parents<Rigidbody>();

        // World bounds: a sphere (radius) or an axis-aligned box (half extents) around a center.
        internal abstract void shape(out Vector3 center, out Vector3 half, out float radius);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// For a rotated box the bounds are the axis-aligned box around it: a unit cube turned 45
        /// degrees about y gets half extents of about 0.71 on x and z instead of 0.5, so it
        /// overlaps sooner than Unity's oriented box.
        /// </summary>
        internal override void shape(out Vector3 c, out Vector3 half, out float radius)
        {
            c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            Quaternion r = transform.rotation;
            Vector3 ex = r * new Vector3(Math.Abs(size.x * s.x) * 0.5f, 0f, 0f);
            Vector3 ey = r * new Vector3(0f, Math.Abs(size.y * s.y) * 0.5f, 0f);
            Vector3 ez = r * new Vector3(0f, 0f, Math.Abs(size.z * s.z) * 0.5f);
            half = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x),
                Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
            radius = -1f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override void shape(out Vector3 c, out Vector3 half, out float r)
        {
            c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            half = new Vector3(r, r, r);
        }
    }

    public class Rigidbody : Component
    {
        [NonSerialized] Vector3 v = Vector3.zero, force = Vector3.zero;
        [NonSerialized] bool sleeping;
        bool kinematic;
        /// <summary>
        /// Unity exposes mass and useGravity as public Rigidbody properties; here they are internal
        /// fields, so other code can only use their defaults of 1 and true.
        /// </summary>
        internal float mass = 1f;
        internal bool use_gravity = true;

        public Vector3 velocity { get => v; set { v = value; sleeping = false; } }
        public bool isKinematic { get => kinematic; set { kinematic = value; sleeping = false; } }
        public void Sleep() { sleeping = true; v = Vector3.zero; }

        public void AddForce(Vector3 f, ForceMode mode)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: v += f / mass; break;
                case ForceMode.VelocityChange: v += f; break;
            }
        }

        /// <summary>
        /// Bodies are only moved by velocity, forces and gravity and are never pushed apart, so
        /// non-trigger colliders pass through each other, unlike Unity, which resolves the contact.
        /// </summary>
        internal void integrate(float dt)
        {
            if (kinematic || sleeping) { force = Vector3.zero; return; }
            v += (force + (use_gravity ? Physics.gravity : Vector3.zero)) * dt;
            force = Vector3.zero;
            transform.position += v * dt;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static HashSet<long> touching = new HashSet<long>();

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var r = new List<Collider>();
            foreach (var c in live_colliders())
            {
                c.shape(out var center, out var half, out float cr);
                if (cr >= 0f ? (center - position).sqrMagnitude <= (cr + radius) * (cr + radius) : sphere_box(position, radius, center, half))
                    r.Add(c);
            }
            return r.ToArray();
        }

        static List<Collider> live_colliders()
        {
            var r = new List<Collider>();
            foreach (var go in EngineLoop.objects.ToArray())
                if (EngineLoop.is_live(go))
                    foreach (var c in go.components)
                        if (c is Collider col && col.enabled) r.Add(col);
            return r;
        }

        static bool sphere_box(Vector3 p, float r, Vector3 c, Vector3 h)
        {
            float dx = Math.Max(Math.Abs(p.x - c.x) - h.x, 0f), dy = Math.Max(Math.Abs(p.y - c.y) - h.y, 0f), dz = Math.Max(Math.Abs(p.z - c.z) - h.z, 0f);
            return dx * dx + dy * dy + dz * dz <= r * r;
        }

        static bool overlap(Collider a, Collider b)
        {
            a.shape(out var ca, out var ha, out float ra);
            b.shape(out var cb, out var hb, out float rb);
            if (ra >= 0f && rb >= 0f) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
            if (ra >= 0f) return sphere_box(ca, ra, cb, hb);
            if (rb >= 0f) return sphere_box(cb, rb, ca, ha);
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y && Math.Abs(ca.z - cb.z) <= ha.z + hb.z;
        }

        // Once a frame, after LateUpdate: bodies and agents move, then pairs that start to overlap get their message.
        internal static void step(float dt)
        {
            var colliders = live_colliders();
            if (dt > 0f)
                foreach (var go in EngineLoop.objects.ToArray())
                    if (EngineLoop.is_live(go))
                        foreach (var c in go.components.ToArray())
                        {
                            if (c is Rigidbody body) body.integrate(dt);
                            else if (c is AI.NavMeshAgent agent && agent.enabled) agent.move(dt);
                        }
            var now = new HashSet<long>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody body_a = a.attachedRigidbody, body_b = b.attachedRigidbody;
                    if ((body_a == null && body_b == null) || ReferenceEquals(body_a, body_b) || !overlap(a, b)) continue;
                    long key = ((long)Math.Min(a.instance_id, b.instance_id) << 32) | (uint)Math.Max(a.instance_id, b.instance_id);
                    now.Add(key);
                    if (!touching.Contains(key)) enters.Add((a, b));
                }
            // Only the start of an overlap raises a message. Unity also sends OnTriggerStay,
            // OnTriggerExit, OnCollisionStay and OnCollisionExit, and this stub sends none of
            // these.
            touching = now;
            foreach (var (a, b) in enters)
            {
                if (!a || !b) continue;
                string message = a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
                // OnCollisionEnter gets null here, where Unity passes a Collision describing the
                // contact.
                a.gameObject.SendMessage(message, message == "OnTriggerEnter" ? b : null, SendMessageOptions.DontRequireReceiver);
                if (b) b.gameObject.SendMessage(message, message == "OnTriggerEnter" ? a : null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
