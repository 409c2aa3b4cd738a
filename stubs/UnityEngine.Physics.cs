// Stand-in for the Unity engine's physics (UnityEngine: Rigidbody, colliders, Collision, Physics).
// Not Unity's code: a plain physics, enough for the scripts' messages. Rigidbodies move by their
// velocity and gravity above a ground at y = 0 and bounce off the colliders they touch; a rigidbody's
// collider and a collider it touches get OnCollisionEnter (first frame) and OnCollisionStay (every
// frame of contact); a trigger box that a rigidbody's collider enters gets OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, useGravity = true;
        public float mass = 1, drag, bounciness = 0.5f;
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);
        public void AddTorque(Vector3 torque) => angularVelocity += torque / mass * Time.deltaTime;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        public Bounds bounds
        {
            get
            {
                Vector3 e = Extent();
                Vector3[] c = Enumerable.Range(0, 8).Select(i => transform.TransformPoint(Centre() + Vector3.Scale(e, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)))).ToArray();
                Vector3 min = new Vector3(c.Min(p => p.x), c.Min(p => p.y), c.Min(p => p.z)), max = new Vector3(c.Max(p => p.x), c.Max(p => p.y), c.Max(p => p.z));
                return new Bounds((min + max) / 2, max - min);
            }
        }
        internal abstract Vector3 Centre();
        internal abstract Vector3 Extent();
        // The point of this collider nearest to p (p itself when inside), and how far inside the surface it may lie.
        internal abstract Vector3 Closest(Vector3 p, out float radius);
        internal float Scale => Math.Max(transform.localScale.x, Math.Max(transform.localScale.y, transform.localScale.z));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Centre() => center;
        internal override Vector3 Extent() => Vector3.one * radius;
        internal override Vector3 Closest(Vector3 p, out float r) { r = radius * Scale; return transform.TransformPoint(center); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 Centre() => center;
        internal override Vector3 Extent() => new Vector3(radius, height / 2, radius);
        internal override Vector3 Closest(Vector3 p, out float r)
        {
            r = radius * Scale;
            float half = Math.Max(0, height / 2 - radius);
            Vector3 l = transform.InverseTransformPoint(p);
            return transform.TransformPoint(new Vector3(center.x, Mathf.Clamp(l.y, center.y - half, center.y + half), center.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 Centre() => center;
        internal override Vector3 Extent() => size / 2;
        internal override Vector3 Closest(Vector3 p, out float r)
        {
            r = 0;
            Vector3 l = transform.InverseTransformPoint(p), min = center - size / 2, max = center + size / 2;
            return transform.TransformPoint(new Vector3(Mathf.Clamp(l.x, min.x, max.x), Mathf.Clamp(l.y, min.y, max.y), Mathf.Clamp(l.z, min.z, max.z)));
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only "Default" is known (layer 0) and every other name gives -1, where Unity returns the
        /// index of any layer named in the project, built-in ones included.
        /// </summary>
        public static int NameToLayer(string name) => name == "Default" ? 0 : -1;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        const float Skin = 0.05f;

        static IEnumerable<Collider> Colliders() => Engine.Components.OfType<Collider>().Where(c => c.enabled);

        internal static void Step(float dt)
        {
            Collider[] all = Colliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                Rigidbody rb = a.attachedRigidbody;
                // A rigidbody whose collider is a box is neither moved nor pulled by gravity, and
                // gets messages only as the other collider, while Unity simulates box-shaped
                // bodies like any other.
                if (rb == null || a is BoxCollider) continue;
                if (!rb.isKinematic && dt > 0)
                {
                    rb.velocity += gravity * dt;
                    rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
                    rb.transform.position += rb.velocity * dt;
                    float spin = rb.angularVelocity.magnitude;
                    if (spin > 1e-4f) rb.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.rotation;
                    rb.angularVelocity *= Math.Max(0, 1 - dt);
                    a.Closest(Vector3.zero, out float r);
                    Vector3 p = rb.transform.position;
                    if (p.y < r) { rb.transform.position = new Vector3(p.x, r, p.z); if (rb.velocity.y < 0) rb.velocity.y = rb.velocity.y < -1 ? -rb.velocity.y * rb.bounciness : 0; }
                }
                foreach (Collider b in all)
                {
                    if (b.gameObject == a.gameObject) continue;
                    Vector3 centre = a.Closest(Vector3.zero, out float ra);
                    Vector3 near = b.Closest(centre, out float rb2);
                    Vector3 nearOnB = b is BoxCollider ? near : near + (centre - near).normalized * rb2;
                    Vector3 d = centre - near;
                    float gap = d.magnitude - ra - rb2;
                    if (gap > (b.isTrigger ? 0 : Skin)) continue;
                    if (b.isTrigger)
                    {
                        if (!touching.Contains((a, b))) { b.gameObject.SendMessage("OnTriggerEnter", a); a.gameObject.SendMessage("OnTriggerEnter", b); }
                        now.Add((a, b));
                        continue;
                    }
                    if (rb.isKinematic || a.isTrigger) continue;
                    Vector3 n = d.magnitude > 1e-5f ? d.normalized : Vector3.up;
                    if (gap < 0) rb.transform.position -= n * gap;
                    float into = Vector3.Dot(rb.velocity, n);
                    if (into < 0) rb.velocity -= n * into * (1 + rb.bounciness);
                    bool enter = !touching.Contains((a, b));
                    now.Add((a, b));
                    Send(b, a, rb, nearOnB, n, enter);
                    Send(a, b, rb, nearOnB, -n, enter);
                }
            }
            // Pairs that stop touching just drop out of the set: no OnCollisionExit or
            // OnTriggerExit is sent, unlike Unity.
            touching = now;
        }

        static void Send(Collider to, Collider other, Rigidbody rb, Vector3 point, Vector3 normal, bool enter)
        {
            var c = new Collision { collider = other, rigidbody = rb, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
            if (enter) to.gameObject.SendMessage("OnCollisionEnter", c);
            to.gameObject.SendMessage("OnCollisionStay", c);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            // layerMask is ignored and the ray is marched in steps of 0.05, so the hit point and
            // distance can lie up to one step past the surface; Unity filters by layer and hits
            // the surface exactly.
            for (float t = 0; t <= distance; t += 0.05f)
            {
                Vector3 p = ray.origin + ray.direction * t;
                foreach (Collider c in Colliders().Where(c => !c.isTrigger))
                {
                    Vector3 near = c.Closest(p, out float r);
                    if ((p - near).magnitude <= r + 1e-4f)
                    {
                        hit = new RaycastHit { point = p, distance = t, collider = c, normal = (p - near).magnitude > 1e-5f ? (p - near).normalized : -ray.direction };
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
