// Stand-in for Unity's 2D physics (plain replacement: circles and axis-aligned boxes, bounces, collision and trigger messages).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public PhysicsMaterial2D() { name = "PhysicsMaterial2D"; }
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;
        public float gravityScale = 1;
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        static int nextId;
        internal readonly int id = ++nextId;
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t; t = t.parent) { var rb = t.GetComponent<Rigidbody2D>(); if (rb) return rb; }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public class Collision2D
    {
        public GameObject gameObject;
        public Rigidbody2D rigidbody;
        public Collider2D collider, otherCollider;
        public Vector2 relativeVelocity;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        // World shape of one collider for this step; p moves with its body's substeps.
        sealed class Geo { public Collider2D c; public Rigidbody2D rb; public bool circle, dyn; public Vector2 p, h; public float r; }
        sealed class Pair { public Collider2D a, b; public bool trigger; public Vector2 va, vb; }

        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();
        static Dictionary<Rigidbody2D, List<Geo>> geosOf;
        static List<Geo> all;

        static bool Moves(Rigidbody2D rb) => rb && rb.simulated && rb.bodyType != RigidbodyType2D.Static;
        static bool Dynamic(Rigidbody2D rb) => rb && rb.simulated && rb.bodyType == RigidbodyType2D.Dynamic;
        static Vector2 Vel(Rigidbody2D rb) => Moves(rb) ? rb.velocity : Vector2.zero;
        static float Bounce(Collider2D c) => c.sharedMaterial ? c.sharedMaterial.bounciness : 0;
        static long Key(Collider2D a, Collider2D b) => a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;

        /// <summary>
        /// Builds axis-aligned shapes from position and scale only, so rotation is ignored, whereas
        /// Unity turns boxes and offsets with the transform.
        /// </summary>
        static Geo Make(Collider2D c, Rigidbody2D rb)
        {
            Transform t = c.transform;
            Vector3 s = t.lossyScale, pos = t.position;
            var g = new Geo { c = c, rb = rb, dyn = Dynamic(rb), p = new Vector2(pos.x + c.offset.x * s.x, pos.y + c.offset.y * s.y) };
            if (c is CircleCollider2D cc)
            {
                g.circle = true;
                g.r = Mathf.Abs(cc.radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                g.h = new Vector2(g.r, g.r);
            }
            else if (c is BoxCollider2D bc)
            {
                g.h = new Vector2(Mathf.Abs(bc.size.x * s.x) / 2, Mathf.Abs(bc.size.y * s.y) / 2);
                g.r = Mathf.Min(g.h.x, g.h.y);
            }
            else return null;
            return g;
        }

        public static void Simulate(float step)
        {
            geosOf = new Dictionary<Rigidbody2D, List<Geo>>(ReferenceEqualityComparer.Instance);
            all = new List<Geo>();
            var live = new HashSet<int>();
            foreach (Collider2D c in EngineHost.All<Collider2D>())
            {
                if (!c.enabled) continue;
                live.Add(c.id);
                Rigidbody2D rb = c.attachedRigidbody;
                if (rb && !rb.simulated) continue;
                Geo g = Make(c, rb);
                if (g == null) continue;
                all.Add(g);
                if (rb == null) continue;
                if (!geosOf.TryGetValue(rb, out var list)) geosOf[rb] = list = new List<Geo>();
                list.Add(g);
            }

            var now = new Dictionary<long, Pair>();
            var order = new List<Pair>();
            var bodies = new List<Rigidbody2D>();
            foreach (Rigidbody2D rb in EngineHost.All<Rigidbody2D>())
                if (Moves(rb)) { if (rb.bodyType == RigidbodyType2D.Kinematic) bodies.Insert(0, rb); else bodies.Add(rb); }

            foreach (Rigidbody2D rb in bodies)
            {
                if (!rb || !rb.gameObject.activeInHierarchy) continue;
                bool dyn = rb.bodyType == RigidbodyType2D.Dynamic;
                if (dyn) rb.velocity += gravity * (rb.gravityScale * step);
                geosOf.TryGetValue(rb, out var own);
                float size = float.MaxValue;
                if (own != null) foreach (Geo g in own) if (g.r > 0) size = Mathf.Min(size, g.r);
                float dist = rb.velocity.magnitude * step;
                int n = size == float.MaxValue ? 1 : Mathf.Clamp((int)System.Math.Ceiling(dist / (0.5f * size)), 1, 16);
                for (int k = 0; k < n; k++)
                {
                    Move(rb, rb.velocity * (step / n));
                    if (!dyn || own == null) continue;
                    foreach (Geo a in own)
                        foreach (Geo b in all)
                        {
                            if (ReferenceEquals(b.rb, rb) || !Touch(a, b, out Vector2 normal, out float pen)) continue;
                            long key = Key(a.c, b.c);
                            if (!now.ContainsKey(key))
                            {
                                var p = new Pair { a = a.c, b = b.c, trigger = a.c.isTrigger || b.c.isTrigger, va = Vel(a.rb), vb = Vel(b.rb) };
                                now[key] = p;
                                order.Add(p);
                            }
                            if (a.c.isTrigger || b.c.isTrigger) continue;
                            Resolve(a, b, normal, pen);
                            if (b.dyn) Settle(b.rb);
                        }
                }
            }

            // A pair whose collider was disabled gets no Exit message here, whereas Unity by
            // default sends the exit callbacks when a collider is disabled.
            var exits = new List<Pair>();
            foreach (var kv in touching)
                if (!now.ContainsKey(kv.Key) && kv.Value.a && kv.Value.b && live.Contains(kv.Value.a.id) && live.Contains(kv.Value.b.id))
                    exits.Add(kv.Value);
            var enters = new List<Pair>();
            foreach (Pair p in order) if (!touching.ContainsKey(Key(p.a, p.b))) enters.Add(p);
            touching = now;
            geosOf = null;
            all = null;

            foreach (Pair p in enters) Send(p, true);
            foreach (Pair p in exits) { p.va = Vel(p.a.attachedRigidbody); p.vb = Vel(p.b.attachedRigidbody); Send(p, false); }
        }

        static void Send(Pair p, bool enter)
        {
            // Only Enter and Exit messages are sent, whereas Unity also sends OnCollisionStay2D
            // and OnTriggerStay2D on each step that the contact lasts.
            string msg = (p.trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
            for (int side = 0; side < 2; side++)
            {
                Collider2D self = side == 0 ? p.a : p.b, other = side == 0 ? p.b : p.a;
                if (!self || !other || !self.gameObject.activeInHierarchy) continue;
                object arg = other;
                if (!p.trigger)
                    arg = new Collision2D
                    {
                        gameObject = other.gameObject, collider = other, otherCollider = self, rigidbody = other.attachedRigidbody,
                        relativeVelocity = side == 0 ? p.vb - p.va : p.va - p.vb
                    };
                self.gameObject.SendMessage(msg, arg);
            }
        }

        // A body shoved by another dynamic one is kept out of the solid static and kinematic colliders.
        static void Settle(Rigidbody2D rb)
        {
            foreach (Geo a in geosOf[rb])
                if (!a.c.isTrigger)
                    foreach (Geo b in all)
                        if (!b.dyn && !b.c.isTrigger && Touch(a, b, out Vector2 normal, out float pen)) Resolve(a, b, normal, pen);
        }

        static void Move(Rigidbody2D rb, Vector2 d)
        {
            if (d.x == 0 && d.y == 0) return;
            rb.transform.position += new Vector3(d.x, d.y, 0);
            if (geosOf != null && geosOf.TryGetValue(rb, out var own)) foreach (Geo g in own) g.p += d;
        }

        // Overlap of a and b; normal points from b towards a, pen is the depth (negative within the contact skin).
        static bool Touch(Geo a, Geo b, out Vector2 normal, out float pen)
        {
            normal = Vector2.zero;
            pen = 0;
            Vector2 d = a.p - b.p;
            float skin = 1e-4f * (a.r + b.r) + 1e-6f;
            if (Mathf.Abs(d.x) > a.h.x + b.h.x + skin || Mathf.Abs(d.y) > a.h.y + b.h.y + skin) return false;
            if (a.circle && b.circle)
            {
                float l = d.magnitude;
                pen = a.r + b.r - l;
                normal = l > 1e-6f ? d / l : new Vector2(0, 1);
            }
            else if (a.circle || b.circle)
            {
                Geo c = a.circle ? a : b, box = a.circle ? b : a;
                Vector2 q = c.p - box.p;
                if (Mathf.Abs(q.x) <= box.h.x && Mathf.Abs(q.y) <= box.h.y)
                {
                    float px = box.h.x - Mathf.Abs(q.x), py = box.h.y - Mathf.Abs(q.y);
                    if (px < py) { pen = px + c.r; normal = new Vector2(Mathf.Sign(q.x), 0); }
                    else { pen = py + c.r; normal = new Vector2(0, Mathf.Sign(q.y)); }
                }
                else
                {
                    Vector2 e = q - new Vector2(Mathf.Clamp(q.x, -box.h.x, box.h.x), Mathf.Clamp(q.y, -box.h.y, box.h.y));
                    float l = e.magnitude;
                    pen = c.r - l;
                    normal = e / l;
                }
                if (!a.circle) normal = -normal;
            }
            else
            {
                float px = a.h.x + b.h.x - Mathf.Abs(d.x), py = a.h.y + b.h.y - Mathf.Abs(d.y);
                if (px < py) { pen = px; normal = new Vector2(Mathf.Sign(d.x), 0); }
                else { pen = py; normal = new Vector2(0, Mathf.Sign(d.y)); }
            }
            return pen > -skin;
        }

        // Pushes a (a dynamic body's collider) out of b and bounces the approaching velocity off the normal.
        static void Resolve(Geo a, Geo b, Vector2 normal, float pen)
        {
            bool both = b.dyn;
            if (pen > 0)
            {
                if (both) { Move(a.rb, normal * (pen / 2)); Move(b.rb, normal * (-pen / 2)); }
                else Move(a.rb, normal * pen);
            }
            // Only the part of the velocity along the normal changes, so there is no friction,
            // whereas Unity slows sliding bodies by their materials' friction.
            float vn = Vector2.Dot(a.rb.velocity - Vel(b.rb), normal);
            if (vn >= 0) return;
            float e = -vn < 1f ? 0 : Mathf.Max(Bounce(a.c), Bounce(b.c));
            // Two dynamic bodies split the push-out and the impulse equally, as if they had equal
            // mass, whereas Unity weighs both by each body's mass.
            if (both) { Vector2 j = normal * (-(1 + e) * vn / 2); a.rb.velocity += j; b.rb.velocity -= j; }
            else a.rb.velocity -= normal * ((1 + e) * vn);
        }
    }
}
