// Part of the stand-in for the Unity engine: plain physics. Sphere, box and capsule colliders in world space, Raycast
// and OverlapSphere, trigger/collision messages for overlapping colliders, particle hits along a playing particle
// system's forward, and bodies that move by their forces:
// each step a body that is not kinematic gains the forces added to it over its mass (and gravity, unless it rests on
// a solid collider without a body, which also stops it sinking; nothing bounces), is slowed by its drag and turns by
// its torque. Sleep stops it until the next force.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool on = true;
        // Switching a collider off drops its contacts: switched on again, it enters what it overlaps anew.
        public bool enabled { get => on; set { if (on && !value) Physics.switchedOff.Add(this); on = value; } }
        public bool isTrigger { get; set; }
        internal Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) if (t.go.GetComponent<Rigidbody>() is Rigidbody r) return r; return null; }
        }

        // Signed distance from a world point to the shape (negative inside); a bare Collider has no shape.
        internal virtual float Distance(Vector3 p) => float.PositiveInfinity;
        internal virtual Vector3 WorldCenter => transform.position;
        internal virtual float BoundingRadius => 0f;
        internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        internal override float BoundingRadius => Math.Abs(radius) * MaxAbs(transform.lossyScale);
        internal override float Distance(Vector3 p) => (p - WorldCenter).magnitude - BoundingRadius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        internal Vector3[] Axes { get { var r = transform.rotation; return new[] { r * new Vector3(1f, 0f, 0f), r * new Vector3(0f, 1f, 0f), r * new Vector3(0f, 0f, 1f) }; } }
        internal float[] Half { get { var s = Vector3.Scale(size, transform.lossyScale); return new[] { Math.Abs(s.x) / 2f, Math.Abs(s.y) / 2f, Math.Abs(s.z) / 2f }; } }
        internal override float BoundingRadius { get { var h = Half; return (float)Math.Sqrt(h[0] * h[0] + h[1] * h[1] + h[2] * h[2]); } }
        internal override float Distance(Vector3 p)
        {
            var d = p - WorldCenter; var ax = Axes; var h = Half;
            float outside = 0f, inside = float.NegativeInfinity;
            for (int i = 0; i < 3; i++)
            {
                float q = Math.Abs(Vector3.Dot(d, ax[i])) - h[i];
                if (q > 0) outside += q * q;
                inside = Math.Max(inside, q);
            }
            return outside > 0 ? (float)Math.Sqrt(outside) : inside;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;   // 0 X, 1 Y, 2 Z
        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        float WorldRadius { get { var s = transform.lossyScale; float[] a = { Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z) }; a[direction] = 0; return Math.Abs(radius) * a.Max(); } }
        internal (Vector3 a, Vector3 b, float r) Segment
        {
            get
            {
                var s = transform.lossyScale; float[] sc = { Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z) };
                float r = WorldRadius, half = Math.Max(0f, height * sc[direction] / 2f - r);
                var axis = transform.rotation * (direction == 0 ? new Vector3(1f, 0f, 0f) : direction == 1 ? new Vector3(0f, 1f, 0f) : new Vector3(0f, 0f, 1f));
                var c = WorldCenter;
                return (c - axis * half, c + axis * half, r);
            }
        }
        internal override float BoundingRadius { get { var (a, b, r) = Segment; return (b - a).magnitude / 2f + r; } }
        internal override float Distance(Vector3 p)
        {
            var (a, b, r) = Segment;
            var ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            float t = len2 == 0f ? 0f : Math.Clamp(Vector3.Dot(p - a, ab) / len2, 0f, 1f);
            return (p - (a + ab * t)).magnitude - r;
        }
    }

    public class Rigidbody : Component
    {
        bool kinematic;
        Vector3 force, torque, spin;

        public bool isKinematic { get => kinematic; set { kinematic = value; if (value) Sleep(); } }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 velocity { get; set; }
        public void AddForce(Vector3 force) => this.force += force;
        public void AddTorque(Vector3 torque) => this.torque += torque;
        public void Sleep() { velocity = spin = force = torque = Vector3.zero; }

        // One physics step of dt seconds.
        internal void Move(float dt, bool resting)
        {
            if (kinematic) return;
            var v = velocity + force * (dt / mass);
            // Gravity is fixed at 9.81 downward here; Unity takes it from Physics.gravity, which
            // scripts and project settings can change.
            if (useGravity && !resting) v = v + new Vector3(0f, -9.81f * dt, 0f);
            if (resting && v.y < 0f) v = new Vector3(v.x, 0f, v.z);
            velocity = v * Mathf.Clamp01(1f - drag * dt);
            spin = (spin + torque * (dt / mass)) * Mathf.Clamp01(1f - angularDrag * dt);
            force = torque = Vector3.zero;
            if (velocity != Vector3.zero) transform.position = transform.position + velocity * dt;
            if (spin != Vector3.zero) transform.rotation = Quaternion.Euler(spin * (dt * Mathf.Rad2Deg)) * transform.rotation;
        }
    }

    /// <summary>
    /// Carries only the other collider; Unity's Collision also gives contact points, relative
    /// velocity and impulse.
    /// </summary>
    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    /// <summary>
    /// Holds only point, normal and collider; Unity's RaycastHit also reports the hit distance,
    /// among other fields.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };

        /// <summary>
        /// Layer names come from this fixed table rather than from the project's layer settings as
        /// in Unity; a name not in the table gives -1.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
                                           "ALIEN", "ITEM", "PLAYER", "RAGDOLL", "SHELL" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();
        internal static HashSet<Collider> switchedOff = new HashSet<Collider>();   // since the last step

        internal static void Reset() { touching.Clear(); switchedOff.Clear(); }

        static List<Collider> all = new List<Collider>();
        static int allVersion = -1;

        static List<Collider> Live(int mask)
        {
            if (allVersion != EngineHost.version) { all = EngineHost.components.OfType<Collider>().ToList(); allVersion = EngineHost.version; }
            return all.Where(c => !c.destroyed && c.enabled && (mask & (1 << c.go.layer)) != 0 && c.go.activeInHierarchy && !c.go.IsPrefabPart).ToList();
        }

        // ---- queries ----
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Live(layerMask).Where(c => c.Distance(position) <= radius).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, out hitInfo, maxDistance, layerMask, true);

        // A ray that meets triggers too, or solid colliders only.
        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, bool triggers)
        {
            hitInfo = default;
            float len = direction.magnitude;
            if (len == 0f) return false;
            var dir = direction * (1f / len);
            // Rays stop at 100000 units even when maxDistance is infinite, whereas Unity's Raycast
            // has no such cap.
            double max = Math.Min(maxDistance, 1e5), best = double.PositiveInfinity;
            foreach (var c in Live(layerMask))
            {
                if (c.isTrigger && !triggers) continue;
                // broad phase: the ray passes near the bounding sphere
                var oc = c.WorldCenter - origin;
                float along = Math.Clamp(Vector3.Dot(oc, dir), 0f, (float)max);
                if ((oc - dir * along).magnitude > c.BoundingRadius + 1e-3f) continue;
                double? t = FirstContact(c, origin, dir, max);
                if (t.HasValue && t.Value < best)
                {
                    best = t.Value;
                    var p = origin + dir * (float)t.Value;
                    hitInfo = new RaycastHit { point = p, normal = Gradient(c, p), collider = c };
                }
            }
            return best < double.PositiveInfinity;
        }

        // The distance to a convex shape along a line is convex: find its minimum, then the first root before it.
        static double? FirstContact(Collider c, Vector3 o, Vector3 d, double max)
        {
            float F(double t) => c.Distance(o + d * (float)t);
            if (F(0) <= 0f) return null;   // starting inside a collider does not hit it
            double lo = 0, hi = max;
            for (int i = 0; i < 100 && hi - lo > 1e-5; i++)
            {
                double m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (F(m1) <= F(m2)) hi = m2; else lo = m1;
            }
            double tmin = (lo + hi) / 2;
            if (F(tmin) > 1e-4f) return null;
            double a = 0, b = tmin;
            for (int i = 0; i < 60; i++) { double m = (a + b) / 2; if (F(m) > 0f) a = m; else b = m; }
            return b;
        }

        static Vector3 Gradient(Collider c, Vector3 p)
        {
            const float e = 1e-3f;
            var g = new Vector3(
                c.Distance(new Vector3(p.x + e, p.y, p.z)) - c.Distance(new Vector3(p.x - e, p.y, p.z)),
                c.Distance(new Vector3(p.x, p.y + e, p.z)) - c.Distance(new Vector3(p.x, p.y - e, p.z)),
                c.Distance(new Vector3(p.x, p.y, p.z + e)) - c.Distance(new Vector3(p.x, p.y, p.z - e)));
            float l = g.magnitude;
            return l == 0f ? new Vector3(0f, 1f, 0f) : g * (1f / l);
        }

        // ---- overlap of two shapes ----
        static bool Overlaps(Collider a, Collider b)
        {
            if ((a.WorldCenter - b.WorldCenter).magnitude > a.BoundingRadius + b.BoundingRadius) return false;
            if (b is SphereCollider) (a, b) = (b, a);
            if (a is SphereCollider s) return b.Distance(s.WorldCenter) <= s.BoundingRadius;
            if (b is CapsuleCollider) (a, b) = (b, a);
            if (a is CapsuleCollider cap)
            {
                var (p, q, r) = cap.Segment;
                float F(double t) => b.Distance(p + (q - p) * (float)t);
                double lo = 0, hi = 1;
                for (int i = 0; i < 60; i++) { double m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3; if (F(m1) <= F(m2)) hi = m2; else lo = m1; }
                return F((lo + hi) / 2) <= r;
            }
            if (a is BoxCollider x && b is BoxCollider y) return BoxesOverlap(x, y);
            return false;
        }

        // Separating axis test of two oriented boxes.
        static bool BoxesOverlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] aa = a.Axes, ba = b.Axes; float[] ah = a.Half, bh = b.Half;
            var d = b.WorldCenter - a.WorldCenter;
            var axes = new List<Vector3>(aa.Concat(ba));
            foreach (var u in aa) foreach (var v in ba)
                axes.Add(new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x));
            foreach (var axis in axes)
            {
                if (Vector3.Dot(axis, axis) < 1e-8f) continue;
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++) { ra += ah[i] * Math.Abs(Vector3.Dot(aa[i], axis)); rb += bh[i] * Math.Abs(Vector3.Dot(ba[i], axis)); }
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }

        // ---- per-frame moves and contacts ----
        internal static void Step()
        {
            var cols = Live(~0);
            var bodies = cols.ToDictionary(c => c, c => c.attachedRigidbody);
            var statics = cols.Where(c => !c.isTrigger && bodies[c] == null).ToList();
            var solidsOf = cols.Where(c => !c.isTrigger && bodies[c] != null).ToLookup(c => bodies[c]);
            foreach (var body in EngineHost.components.OfType<Rigidbody>().ToArray())
            {
                if (body.destroyed || body.isKinematic || !body.go.activeInHierarchy || body.go.IsPrefabPart) continue;
                bool resting = solidsOf[body].Any(c => statics.Any(s => Overlaps(c, s)));
                // Bodies step once a frame by Time.deltaTime here; Unity moves them in its
                // fixed-timestep physics update, which can run zero or several times in one frame.
                body.Move(Time.deltaTime, resting);
            }
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[a], rb = bodies[b];
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || a.go == b.go) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
                    if (Overlaps(a, b)) now[(a, b)] = trigger;
                }
            var off = switchedOff;
            switchedOff = new HashSet<Collider>();
            foreach (var kv in now)
            {
                bool kept = touching.ContainsKey(kv.Key) && !off.Contains(kv.Key.Item1) && !off.Contains(kv.Key.Item2);
                Send(kv.Key.Item1, kv.Key.Item2, kv.Value, kept ? "Stay" : "Enter");
            }
            foreach (var kv in touching)
            {
                var (a, b) = kv.Key;
                // a vanished or switched-off collider sends nothing
                if (now.ContainsKey(kv.Key) || !cols.Contains(a) || !cols.Contains(b) || off.Contains(a) || off.Contains(b)) continue;
                Send(a, b, kv.Value, "Exit");
            }
            touching = now;
            Particles();
        }

        // A playing particle system with its emission on gives off emissionRate particles a second; each flies along
        // its forward for startLifetime units (a unit a second) and meets the first solid collider on its way, whose
        // object's scripts (and its body's) get OnParticleCollision with the system's object: one message a frame at most.
        static void Particles()
        {
            foreach (var ps in EngineHost.components.OfType<ParticleSystem>().ToArray())
            {
                if (ps.destroyed || !ps.isPlaying || !ps.emission.enabled || !ps.go.activeInHierarchy || ps.go.IsPrefabPart) continue;
                ps.due += ps.emissionRate * Time.deltaTime;
                if (ps.due < 1f) continue;
                ps.due -= (float)Math.Floor(ps.due);
                // Any playing system with emission on casts here; Unity sends OnParticleCollision
                // only when the system's collision module has collision messages switched on, and
                // also sends it to the particle system's own scripts, while this stub notifies
                // only the hit side.
                if (Cast(ps.transform.position, ps.transform.forward, out var hit, ps.startLifetime, ~0, false))
                    Notify(hit.collider, "OnParticleCollision", ps.go);
            }
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            if (self.destroyed || other.destroyed) return;
            Notify(self, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)other : new Collision(other));
        }

        // A message to the scripts on the collider's object and on its body's.
        static void Notify(Collider self, string method, object arg)
        {
            var targets = new List<GameObject> { self.go };
            var body = self.attachedRigidbody;
            if (body != null && body.go != self.go) targets.Add(body.go);
            foreach (var go in targets)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed) EngineHost.Call(mb, method, arg, true);
        }
    }
}
