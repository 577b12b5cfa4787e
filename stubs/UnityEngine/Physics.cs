// Stand-in for the game engine's physics: simple collider shapes (box, sphere, capsule, a terrain's
// ground plane) that Raycast, Linecast and OverlapSphere test with layer masks, and a Rigidbody
// that the frame loop moves by its velocity (with gravity) and that reports hits as OnCollisionEnter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
    }
    public struct ContactPoint { public Vector3 point, normal; }

    public abstract class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial material;
        internal readonly HashSet<Collider> ignored = new HashSet<Collider>();
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        /// <summary>Distance along a unit ray to the shape's surface, or -1.</summary>
        internal abstract float Hit(Vector3 o, Vector3 d, out Vector3 normal);
        internal abstract Vector3 Closest(Vector3 p);
    }
    public class PhysicMaterial : Object { }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// Bounds here are the scaled box centred on the collider's world centre and ignore the
        /// transform's rotation, unlike Unity, whose bounds is the world axis-aligned box that
        /// encloses the rotated collider.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
        internal override float Hit(Vector3 o, Vector3 d, out Vector3 normal)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f, c = transform.TransformPoint(center);
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 lo = inv * (o - c), ld = inv * d;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; float sign = 1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ld[i]) < 1e-9f) { if (Math.Abs(lo[i]) > s[i]) { normal = Vector3.zero; return -1; } continue; }
                float t1 = (-s[i] - lo[i]) / ld[i], t2 = (s[i] - lo[i]) / ld[i];
                float sg = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); sg = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                tmax = Math.Min(tmax, t2);
            }
            normal = Vector3.zero;
            if (tmax < Math.Max(tmin, 0)) return -1;
            Vector3 n = Vector3.zero; n[axis] = sign;
            normal = transform.rotation * n;
            return Math.Max(tmin, 0);
        }
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f, c = transform.TransformPoint(center);
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - c);
            for (int i = 0; i < 3; i++) l[i] = Mathf.Clamp(l[i], -s[i], s[i]);
            return c + transform.rotation * l;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        float R => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Max(Math.Abs(transform.lossyScale.y), Math.Abs(transform.lossyScale.z)));
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * R * 2);
        internal override float Hit(Vector3 o, Vector3 d, out Vector3 normal) => Physics.SphereHit(o, d, transform.TransformPoint(center), R, out normal);
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = transform.TransformPoint(center), v = p - c;
            return v.magnitude <= R ? p : c + v.normalized * R;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        internal void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 axis = Vector3.zero; axis[direction] = 1;
            // The radius always scales by the larger of the x and z scales, whatever the
            // direction, unlike Unity, which uses the two scale axes that are not the capsule's
            // direction.
            r = radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.z));
            float half = Math.Max(0, height * Math.Abs(transform.lossyScale[direction]) / 2 - r);
            Vector3 c = transform.TransformPoint(center), w = transform.rotation * axis;
            a = c - w * half; b = c + w * half;
        }
        public override Bounds bounds { get { Segment(out var a, out var b, out var r); var bo = new Bounds(a, Vector3.one * r * 2); bo.Encapsulate(b + Vector3.one * r); bo.Encapsulate(b - Vector3.one * r); return bo; } }
        internal override float Hit(Vector3 o, Vector3 d, out Vector3 normal)
        {
            Segment(out var a, out var b, out var r);
            return Physics.CapsuleHit(o, d, a, b, r, out normal);
        }
        internal override Vector3 Closest(Vector3 p)
        {
            Segment(out var a, out var b, out var r);
            Vector3 q = Physics.ClosestOnSegment(p, a, b), v = p - q;
            return v.magnitude <= r ? p : q + v.normalized * r;
        }
    }


    /// <summary>A terrain's collider: the ground plane at its transform's height, inside the
    /// rectangle that its terrainData's size spans from its position.</summary>
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;
        internal override float Hit(Vector3 o, Vector3 d, out Vector3 normal)
        {
            normal = Vector3.up;
            float h = transform.position.y;
            if (Math.Abs(d.y) < 1e-9f) return -1;
            float t = (h - o.y) / d.y;
            if (t < 0) t = o.y == h ? 0 : -1;
            Vector3 p = o + d * t - transform.position;
            return t < 0 || !terrainData || p.x < 0 || p.z < 0 || p.x > terrainData.size.x || p.z > terrainData.size.z ? -1 : t;
        }
        internal override Vector3 Closest(Vector3 p) => new Vector3(p.x, Math.Min(p.y, transform.position.y), p.z);
    }

    public class CharacterController : CapsuleCollider
    {
        public Vector3 velocity;
        /// <summary>
        /// Move only shifts the transform by the motion, with no collision test, and always returns
        /// None, unlike Unity, which stops the controller at colliders and reports the sides that
        /// were touched.
        /// </summary>
        public CollisionFlags Move(Vector3 motion) { transform.position += motion; velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero; return CollisionFlags.None; }
    }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            velocity += mode switch
            {
                ForceMode.Force => f / mass * Time.fixedDeltaTime,
                ForceMode.Acceleration => f * Time.fixedDeltaTime,
                ForceMode.Impulse => f / mass,
                _ => f
            };
        }
        /// <summary>
        /// The position is ignored, so no torque is added, unlike Unity, which also spins the body
        /// when the point is off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 f, Vector3 pos) => AddForce(f);
        /// <summary>
        /// The upwards modifier is ignored here, unlike Unity, which lifts the explosion's apparent
        /// centre by that amount.
        /// </summary>
        public void AddExplosionForce(float force, Vector3 pos, float radius, float upwards) => AddExplosionForce(force, pos, radius);
        /// <summary>
        /// The push is applied as an impulse that falls off linearly to zero at the radius, unlike
        /// Unity, whose default mode for this call is Force.
        /// </summary>
        public void AddExplosionForce(float force, Vector3 pos, float radius)
        {
            Vector3 d = transform.position - pos;
            if (d.magnitude < radius) AddForce(d.normalized * force * (1 - d.magnitude / radius), ForceMode.Impulse);
        }

        /// <summary>Called by the frame loop: moves by the velocity; the first collider in the way
        /// stops it and both objects get OnCollisionEnter.</summary>
        internal void Tick(float dt)
        {
            if (isKinematic || dt <= 0 || !gameObject.activeInHierarchy) return;
            if (useGravity) velocity += Physics.gravity * dt;
            // Drag and angular drag are never applied and angularVelocity never turns the body,
            // unlike Unity, which damps and rotates rigidbodies each physics step.
            Vector3 step = velocity * dt;
            float len = step.magnitude;
            if (len < 1e-7f) return;
            var own = GetComponentsInChildren<Collider>();
            if (detectCollisions && own.Length > 0 && Physics.Cast(transform.position, step / len, len, -1, out var hit, own))
            {
                transform.position = hit.point - step / len * 0.01f;
                var rel = velocity;
                velocity = Vector3.zero;
                gameObject.SendMessage("OnCollisionEnter", new Collision { collider = hit.collider, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = hit.point, normal = hit.normal } } }, SendMessageOptions.DontRequireReceiver);
                if (hit.collider) hit.collider.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = own[0], relativeVelocity = rel, contacts = new[] { new ContactPoint { point = hit.point, normal = -hit.normal } } }, SendMessageOptions.DontRequireReceiver);
                return;
            }
            transform.position += step;
        }
    }


    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        static IEnumerable<Collider> Colliders(int mask) =>
            Host.LiveComponents(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & mask) != 0);

        internal static bool Cast(Vector3 o, Vector3 d, float max, int mask, out RaycastHit hit, Collider[] ignore = null)
        {
            hit = default;
            float best = float.PositiveInfinity;
            d = d.normalized;
            foreach (var c in Colliders(mask))
            {
                if (ignore != null && (ignore.Contains(c) || ignore.Any(i => i.ignored.Contains(c)))) continue;
                float t = c.Hit(o, d, out var n);
                // a ray that starts inside a shape doesn't hit it (the ground still stops a body on it)
                if (t == 0 && !(c is TerrainCollider) && (c.Closest(o) - o).sqrMagnitude < 1e-8f) continue;
                if (t >= 0 && t <= max && t < best) { best = t; hit = new RaycastHit { point = o + d * t, normal = n, distance = t, collider = c }; }
            }
            return best < float.PositiveInfinity;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) => Cast(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers, out hit);
        public static bool Raycast(Ray ray, out RaycastHit hit, float max) => Cast(ray.origin, ray.direction, max, DefaultRaycastLayers, out hit);
        public static bool Raycast(Ray ray, out RaycastHit hit, float max, int mask) => Cast(ray.origin, ray.direction, max, mask, out hit);
        public static bool Raycast(Ray ray, float max) => Cast(ray.origin, ray.direction, max, DefaultRaycastLayers, out _);
        public static bool Raycast(Ray ray, float max, int mask) => Cast(ray.origin, ray.direction, max, mask, out _);
        public static bool Raycast(Vector3 o, Vector3 d) => Cast(o, d, float.PositiveInfinity, DefaultRaycastLayers, out _);
        public static bool Raycast(Vector3 o, Vector3 d, float max) => Cast(o, d, max, DefaultRaycastLayers, out _);
        public static bool Raycast(Vector3 o, Vector3 d, float max, int mask) => Cast(o, d, max, mask, out _);
        public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit hit) => Cast(o, d, float.PositiveInfinity, DefaultRaycastLayers, out hit);
        public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit hit, float max) => Cast(o, d, max, DefaultRaycastLayers, out hit);
        public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit hit, float max, int mask) => Cast(o, d, max, mask, out hit);
        public static bool Linecast(Vector3 a, Vector3 b) => Cast(a, b - a, (b - a).magnitude, DefaultRaycastLayers, out _);
        public static bool Linecast(Vector3 a, Vector3 b, int mask) => Cast(a, b - a, (b - a).magnitude, mask, out _);
        public static bool Linecast(Vector3 a, Vector3 b, out RaycastHit hit) => Cast(a, b - a, (b - a).magnitude, DefaultRaycastLayers, out hit);
        public static bool Linecast(Vector3 a, Vector3 b, out RaycastHit hit, int mask) => Cast(a, b - a, (b - a).magnitude, mask, out hit);
        public static Collider[] OverlapSphere(Vector3 p, float r) => OverlapSphere(p, r, AllLayers);
        /// <summary>
        /// Terrain colliders are never returned here, unlike Unity, which includes a terrain
        /// collider that the sphere touches.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 p, float r, int mask) =>
            Colliders(mask).Where(c => !(c is TerrainCollider) && (c.Closest(p) - p).magnitude <= r).ToArray();
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (!a || !b) return;
            if (ignore) { a.ignored.Add(b); b.ignored.Add(a); } else { a.ignored.Remove(b); b.ignored.Remove(a); }
        }

        internal static float SphereHit(Vector3 o, Vector3 d, Vector3 c, float r, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0) { normal = -d; return 0; }
            if (b > 0) return -1;
            float disc = b * b - cc;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            normal = (o + d * t - c).normalized;
            return Math.Max(t, 0);
        }
        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-9f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }
        internal static float CapsuleHit(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out Vector3 normal)
        {
            // march along the ray to the closest approach of the axis, then solve against that sphere
            float best = -1; normal = Vector3.zero;
            foreach (var c in new[] { a, b, ClosestOnSegment(o + d * Math.Max(0, Vector3.Dot(((a + b) * 0.5f) - o, d)), a, b) })
            {
                float t = SphereHit(o, d, c, r, out var n);
                if (t >= 0 && (best < 0 || t < best)) { best = t; normal = n; }
            }
            return best;
        }
    }
}
