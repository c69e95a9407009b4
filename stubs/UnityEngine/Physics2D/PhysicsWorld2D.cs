// Stand-in for the Unity engine (headless): the 2D physics step run at each fixed step.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A small deterministic solver for axis-aligned boxes and circles, run on Engine.PhysicsStep
    /// (units: metres, seconds, kilograms; angles in degrees):
    /// 1. each body: v += (gravity·gravityScale + F/m)·dt, ω += τ/I·dt, then drag v /= 1 + drag·dt
    ///    (same for ω with angularDrag), then constraints;
    /// 2. substeps (so that no body moves more than 5 cm in one): solid contacts between a body and
    ///    a static collider or another body get sequential impulses at one contact point (no
    ///    interpenetration; restitution max(bounciness) when approaching faster than 1 m/s; Coulomb
    ///    friction sqrt(f1·f2), which also spins bodies free to rotate, so a ball rolls), then the
    ///    bodies move (transform.position / rotation) and overlaps are pushed apart;
    /// 3. messages: OnCollisionEnter2D on the first step two solid colliders touch (within 1 cm),
    ///    OnTriggerExit2D / OnTriggerEnter2D when a trigger stops / starts touching any collider;
    ///    each to the collider's object and to its body's object when that is another one.
    /// Static colliders (no Rigidbody2D in their parents) never touch each other; nor do colliders
    /// of one body, pairs given to IgnoreCollision and layers given to IgnoreLayerCollision.
    /// </summary>
    internal static class PhysicsWorld2D
    {
        private const float Skin = 0.01f;               // touching distance for messages
        private const float Slop = 0.001f;              // closer than this counts as in contact for bouncing
        private const float Margin = 0.1f;              // contacts are solved from this distance
        private const float RestitutionThreshold = 1f;  // slower approaches do not bounce
        private const float MaxMovePerSubstep = 0.05f;
        private const int MaxSubsteps = 16, VelocityIterations = 8, PositionIterations = 3;

        private static readonly List<Collider2D> _colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> _bodies = new List<Rigidbody2D>();
        private static readonly HashSet<long> _ignored = new HashSet<long>();
        private static readonly HashSet<int> _ignoredLayers = new HashSet<int>();
        private static Dictionary<long, Pair> _touching = new Dictionary<long, Pair>();
        private static Dictionary<long, Pair> _triggers = new Dictionary<long, Pair>();
        private static Dictionary<long, float> _closing = new Dictionary<long, float>();
        private static bool _hooked;

        private sealed class Pair
        {
            public Collider2D A, B;
            public Rigidbody2D BodyA, BodyB;
            public bool Trigger;
            public long Key;
        }

        private sealed class Contact
        {
            public Pair P;
            public Manifold M;
            public Vector2 RelativeVelocity;            // vA - vB at the contact point, before solving
            public Vector2 LinearVelocity;              // vA - vB of the bodies, before solving
            public Vector2 Ra, Rb;                      // contact point from each body's position
            public float InvIa, InvIb;
            public float Restitution, Friction, Target, Pn, Pt;
        }

        private struct Manifold
        {
            public Vector2 Normal;                       // from A toward B
            public float Separation;                     // negative when overlapping
            public Vector2 Point;
        }

        internal static void Register(Collider2D c) { _colliders.Add(c); Hook(); }
        internal static void Register(Rigidbody2D b) { _bodies.Add(b); Hook(); }

        private static void Hook()
        {
            if (_hooked) return;
            _hooked = true;
            Engine.PhysicsStep += Step;
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        internal static void SetIgnored(Collider2D a, Collider2D b, bool ignore)
        {
            if (a == null || b == null) return;
            if (ignore) _ignored.Add(Key(a, b)); else _ignored.Remove(Key(a, b));
        }

        private static int LayerKey(int a, int b) { return a < b ? a * 32 + b : b * 32 + a; }

        internal static void SetLayersIgnored(int a, int b, bool ignore)
        {
            if (ignore) _ignoredLayers.Add(LayerKey(a, b)); else _ignoredLayers.Remove(LayerKey(a, b));
        }

        // ---- the step ----

        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            if (dt <= 0f) return;
            _colliders.RemoveAll(c => c == null);
            _bodies.RemoveAll(b => b == null);

            var bodies = new List<Rigidbody2D>();
            foreach (var b in _bodies) if (b.Simulated) bodies.Add(b);
            var shapes = new List<Collider2D>();
            var owner = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (var c in _colliders)
            {
                if (!c.enabled || c.gameObject == null || !Engine.IsLive(c.gameObject)) continue;
                shapes.Add(c);
                owner[c] = c.attachedRigidbody;
            }

            // 1. velocities
            float maxSpeed = 0f;
            var invI = new Dictionary<Rigidbody2D, float>();
            foreach (var b in bodies)
            {
                invI[b] = b.InvInertia;
                Vector2 v = b.velocity + (Physics2D.gravity * b.gravityScale + b._force * b.InvMass) * dt;
                float w = b.angularVelocity + b._torque * invI[b] * Mathf.Rad2Deg * dt;
                b._force = Vector2.zero; b._torque = 0f;
                v *= 1f / (1f + dt * Mathf.Max(0f, b.drag));
                w *= 1f / (1f + dt * Mathf.Max(0f, b.angularDrag));
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
                if ((b.constraints & RigidbodyConstraints2D.FreezeRotation) != 0) w = 0f;
                b.velocity = v; b.angularVelocity = w;
                maxSpeed = Mathf.Max(maxSpeed, v.magnitude);
            }

            // pairs that may touch: at least one body, not the same body, not ignored (pair or layers)
            var solid = new List<Pair>();
            var triggerPairs = new List<Pair>();
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Collider2D a = shapes[i], b = shapes[j];
                    Rigidbody2D ba = owner[a], bb = owner[b];
                    if (ba == null && bb == null) continue;
                    if (ba != null && ReferenceEquals(ba, bb)) continue;
                    long key = Key(a, b);
                    if (_ignored.Contains(key)) continue;
                    if (_ignoredLayers.Count > 0 && _ignoredLayers.Contains(LayerKey(a.gameObject.layer, b.gameObject.layer))) continue;
                    var p = new Pair { A = a, B = b, BodyA = ba, BodyB = bb, Trigger = a.isTrigger || b.isTrigger, Key = key };
                    (p.Trigger ? triggerPairs : solid).Add(p);
                }
            }

            // 2. substeps
            int n = Mathf.Clamp(Mathf.CeilToInt(maxSpeed * dt / MaxMovePerSubstep), 1, MaxSubsteps);
            float h = dt / n;
            var touching = new Dictionary<long, Pair>();
            var firstContact = new Dictionary<long, Contact>();
            for (int s = 0; s < n; s++)
            {
                var contacts = new List<Contact>();
                var closing = new Dictionary<long, float>();
                foreach (var p in solid)
                {
                    Manifold m = Collide(p.A, p.B);
                    if (m.Separation > Margin) continue;
                    contacts.Add(Prepare(p, m, h, closing, invI));
                }
                _closing = closing;
                for (int it = 0; it < VelocityIterations; it++)
                    foreach (var c in contacts) SolveVelocity(c);

                foreach (var b in bodies) Move(b, h);

                for (int it = 0; it < PositionIterations; it++)
                    foreach (var c in contacts) PushApart(c);

                foreach (var c in contacts)
                {
                    Manifold m = Collide(c.P.A, c.P.B);
                    if (m.Separation > Skin) continue;
                    if (!touching.ContainsKey(c.P.Key)) { touching[c.P.Key] = c.P; c.M = m; firstContact[c.P.Key] = c; }
                }
            }

            var triggers = new Dictionary<long, Pair>();
            foreach (var p in triggerPairs)
                if (Collide(p.A, p.B).Separation <= Skin) triggers[p.Key] = p;

            // 3. messages (exits, then enters)
            var previousTouching = _touching;
            var previousTriggers = _triggers;
            _touching = touching;
            _triggers = triggers;
            foreach (var kv in previousTriggers)
            {
                if (triggers.ContainsKey(kv.Key)) continue;
                Send(kv.Value.A, kv.Value.BodyA, "OnTriggerExit2D", kv.Value.B);
                Send(kv.Value.B, kv.Value.BodyB, "OnTriggerExit2D", kv.Value.A);
            }
            foreach (var kv in touching)
            {
                if (previousTouching.ContainsKey(kv.Key)) continue;
                Contact c = firstContact[kv.Key];
                Pair p = kv.Value;
                Send(p.A, p.BodyA, "OnCollisionEnter2D", MakeCollision(p.A, p.BodyA, p.B, p.BodyB, c.M.Point, -c.M.Normal, c.LinearVelocity));
                Send(p.B, p.BodyB, "OnCollisionEnter2D", MakeCollision(p.B, p.BodyB, p.A, p.BodyA, c.M.Point, c.M.Normal, -c.LinearVelocity));
            }
            foreach (var kv in triggers)
            {
                if (previousTriggers.ContainsKey(kv.Key)) continue;
                Send(kv.Value.A, kv.Value.BodyA, "OnTriggerEnter2D", kv.Value.B);
                Send(kv.Value.B, kv.Value.BodyB, "OnTriggerEnter2D", kv.Value.A);
            }
        }

        // ---- contact solving ----

        internal static float AutoInertia(Rigidbody2D b)
        {
            if (b == null || b.gameObject == null) return 1f;
            // Inertia is taken about the transform position; Unity's 2D physics takes it about the
            // body's centre of mass, so colliders offset to one side give a different value here.
            Vector2 centre = b.transform.position;
            float area = 0f, sum = 0f;
            foreach (var c in b.GetComponentsInChildren<Collider2D>())
            {
                if (c.isTrigger || !c.enabled || !ReferenceEquals(c.attachedRigidbody, b)) continue;
                float a, k;
                var circle = c as CircleCollider2D;
                if (circle != null) { float r = circle.WorldRadius(); a = Mathf.PI * r * r; k = r * r * 0.5f; }
                else { Vector2 h = ((BoxCollider2D)c).HalfExtents(); a = 4f * h.x * h.y; k = (h.x * h.x + h.y * h.y) / 3f; }
                float d2 = (c.WorldCenter() - centre).sqrMagnitude;
                area += a; sum += a * (k + d2);
            }
            return area > 0f ? b.mass * sum / area : 1f;
        }

        private static Vector2 Vel(Rigidbody2D b) { return b != null ? b.velocity : Vector2.zero; }

        private static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        /// <summary>Velocity of the body's point at offset r (ω in degrees per second).</summary>
        private static Vector2 VelAt(Rigidbody2D b, Vector2 r)
        {
            if (b == null) return Vector2.zero;
            float w = b.angularVelocity * Mathf.Deg2Rad;
            return b.velocity + new Vector2(-w * r.y, w * r.x);
        }

        /// <summary>Inverse mass per axis (0 on a frozen axis, 0 for a static collider).</summary>
        private static Vector2 InvMass(Rigidbody2D b)
        {
            if (b == null) return Vector2.zero;
            float im = b.InvMass;
            return new Vector2((b.constraints & RigidbodyConstraints2D.FreezePositionX) != 0 ? 0f : im,
                               (b.constraints & RigidbodyConstraints2D.FreezePositionY) != 0 ? 0f : im);
        }

        private static float EffectiveInvMass(Contact c, Vector2 dir)
        {
            Vector2 ia = InvMass(c.P.BodyA), ib = InvMass(c.P.BodyB);
            float ra = Cross(c.Ra, dir), rb = Cross(c.Rb, dir);
            return dir.x * dir.x * (ia.x + ib.x) + dir.y * dir.y * (ia.y + ib.y) + c.InvIa * ra * ra + c.InvIb * rb * rb;
        }

        private static void ApplyImpulse(Contact c, Vector2 impulse)
        {
            Rigidbody2D a = c.P.BodyA, b = c.P.BodyB;
            if (a != null)
            {
                Vector2 i = InvMass(a);
                a.velocity -= new Vector2(impulse.x * i.x, impulse.y * i.y);
                a.angularVelocity -= c.InvIa * Cross(c.Ra, impulse) * Mathf.Rad2Deg;
            }
            if (b != null)
            {
                Vector2 i = InvMass(b);
                b.velocity += new Vector2(impulse.x * i.x, impulse.y * i.y);
                b.angularVelocity += c.InvIb * Cross(c.Rb, impulse) * Mathf.Rad2Deg;
            }
        }

        /// <summary>
        /// A contact still apart closes its gap in this substep without bouncing; the approach speed is
        /// remembered so that the bounce on the next substep uses it.
        /// </summary>
        private static Contact Prepare(Pair p, Manifold m, float h, Dictionary<long, float> closing, Dictionary<Rigidbody2D, float> invI)
        {
            var c = new Contact { P = p, M = m };
            if (p.BodyA != null) { c.Ra = m.Point - (Vector2)p.BodyA.transform.position; float ia; c.InvIa = invI.TryGetValue(p.BodyA, out ia) ? ia : p.BodyA.InvInertia; }
            if (p.BodyB != null) { c.Rb = m.Point - (Vector2)p.BodyB.transform.position; float ib; c.InvIb = invI.TryGetValue(p.BodyB, out ib) ? ib : p.BodyB.InvInertia; }
            c.RelativeVelocity = VelAt(p.BodyA, c.Ra) - VelAt(p.BodyB, c.Rb);
            c.LinearVelocity = Vel(p.BodyA) - Vel(p.BodyB);
            c.Restitution = Mathf.Max(p.A.Bounciness, p.B.Bounciness);
            c.Friction = Mathf.Sqrt(Mathf.Max(0f, p.A.Friction * p.B.Friction));
            float vn = -Vector2.Dot(c.RelativeVelocity, m.Normal);     // (vB - vA)·n, negative = closing
            float approach = vn, earlier;
            if (_closing.TryGetValue(p.Key, out earlier) && earlier < approach) approach = earlier;
            if (m.Separation > Slop && vn * h < -m.Separation)
            {
                c.Target = -m.Separation / h;
                closing[p.Key] = approach;
            }
            else if (m.Separation <= Slop && approach < -RestitutionThreshold && c.Restitution > 0f) c.Target = -c.Restitution * approach;
            else c.Target = m.Separation > 0f ? -m.Separation / h : 0f;
            return c;
        }

        private static void SolveVelocity(Contact c)
        {
            Pair p = c.P;
            Vector2 n = c.M.Normal, t = new Vector2(-n.y, n.x);
            float kn = EffectiveInvMass(c, n);
            if (kn <= 0f) return;
            float vn = Vector2.Dot(VelAt(p.BodyB, c.Rb) - VelAt(p.BodyA, c.Ra), n);
            float pn = Mathf.Max(c.Pn + (c.Target - vn) / kn, 0f);
            ApplyImpulse(c, n * (pn - c.Pn));
            c.Pn = pn;

            float kt = EffectiveInvMass(c, t);
            if (kt <= 0f) return;
            float vt = Vector2.Dot(VelAt(p.BodyB, c.Rb) - VelAt(p.BodyA, c.Ra), t);
            float limit = c.Friction * c.Pn;
            float pt = Mathf.Clamp(c.Pt - vt / kt, -limit, limit);
            ApplyImpulse(c, t * (pt - c.Pt));
            c.Pt = pt;
        }

        private static void Move(Rigidbody2D b, float h)
        {
            Transform tr = b.transform;
            Vector2 v = b.velocity;
            if (v.x != 0f || v.y != 0f)
            {
                Vector3 pos = tr.position;
                tr.position = new Vector3(pos.x + v.x * h, pos.y + v.y * h, pos.z);
            }
            if (b.angularVelocity != 0f)
            {
                Vector3 e = tr.eulerAngles;
                tr.rotation = Quaternion.Euler(e.x, e.y, e.z + b.angularVelocity * h);
            }
        }

        private static void PushApart(Contact c)
        {
            Manifold m = Collide(c.P.A, c.P.B);
            if (m.Separation >= 0f) return;
            Vector2 ia = InvMass(c.P.BodyA), ib = InvMass(c.P.BodyB), n = m.Normal;
            float wa = n.x * n.x * ia.x + n.y * n.y * ia.y, wb = n.x * n.x * ib.x + n.y * n.y * ib.y;
            if (wa + wb <= 0f) return;
            float depth = -m.Separation;
            if (wa > 0f) Shift(c.P.BodyA, n * (-depth * wa / (wa + wb)));
            if (wb > 0f) Shift(c.P.BodyB, n * (depth * wb / (wa + wb)));
        }

        private static void Shift(Rigidbody2D b, Vector2 d)
        {
            Transform tr = b.transform;
            Vector3 pos = tr.position;
            tr.position = new Vector3(pos.x + d.x, pos.y + d.y, pos.z);
        }

        // ---- geometry ----

        private static Manifold Collide(Collider2D a, Collider2D b)
        {
            var ca = a as CircleCollider2D; var cb = b as CircleCollider2D;
            var ba = a as BoxCollider2D; var bb = b as BoxCollider2D;
            if (ba != null && bb != null) return BoxBox(ba, bb);
            if (ca != null && cb != null) return CircleCircle(ca, cb);
            if (ca != null && bb != null) { Manifold m = BoxCircle(bb, ca); m.Normal = -m.Normal; return m; }
            if (ba != null && cb != null) return BoxCircle(ba, cb);
            return new Manifold { Separation = float.MaxValue };
        }

        private static float Sign(float v) { return v < 0f ? -1f : 1f; }

        private static Manifold BoxBox(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2 ca = a.WorldCenter(), ha = a.HalfExtents(), cb = b.WorldCenter(), hb = b.HalfExtents();
            Vector2 d = cb - ca;
            float ox = ha.x + hb.x - Mathf.Abs(d.x), oy = ha.y + hb.y - Mathf.Abs(d.y);
            var m = new Manifold();
            if (ox < oy) { m.Normal = new Vector2(Sign(d.x), 0f); m.Separation = -ox; }
            else { m.Normal = new Vector2(0f, Sign(d.y)); m.Separation = -oy; }
            float x0 = Mathf.Max(ca.x - ha.x, cb.x - hb.x), x1 = Mathf.Min(ca.x + ha.x, cb.x + hb.x);
            float y0 = Mathf.Max(ca.y - ha.y, cb.y - hb.y), y1 = Mathf.Min(ca.y + ha.y, cb.y + hb.y);
            m.Point = new Vector2((x0 + x1) * 0.5f, (y0 + y1) * 0.5f);
            return m;
        }

        private static Manifold CircleCircle(CircleCollider2D a, CircleCollider2D b)
        {
            Vector2 ca = a.WorldCenter(), cb = b.WorldCenter();
            float ra = a.WorldRadius(), rb = b.WorldRadius();
            Vector2 d = cb - ca;
            float dist = d.magnitude;
            var m = new Manifold();
            m.Normal = dist > 1e-6f ? d / dist : new Vector2(0f, 1f);
            m.Separation = dist - ra - rb;
            m.Point = ca + m.Normal * (ra + m.Separation * 0.5f);
            return m;
        }

        /// <summary>Normal from the box toward the circle.</summary>
        private static Manifold BoxCircle(BoxCollider2D box, CircleCollider2D circle)
        {
            Vector2 cb = box.WorldCenter(), hb = box.HalfExtents(), c = circle.WorldCenter();
            float r = circle.WorldRadius();
            var q = new Vector2(Mathf.Clamp(c.x, cb.x - hb.x, cb.x + hb.x), Mathf.Clamp(c.y, cb.y - hb.y, cb.y + hb.y));
            Vector2 d = c - q;
            float dist = d.magnitude;
            var m = new Manifold();
            if (dist > 1e-6f)
            {
                m.Normal = d / dist;
                m.Separation = dist - r;
                m.Point = q;
            }
            else
            {
                // centre inside the box: leave through the nearest face
                float dx = hb.x - Mathf.Abs(c.x - cb.x), dy = hb.y - Mathf.Abs(c.y - cb.y);
                if (dx < dy) { m.Normal = new Vector2(Sign(c.x - cb.x), 0f); m.Separation = -(dx + r); m.Point = new Vector2(cb.x + m.Normal.x * hb.x, c.y); }
                else { m.Normal = new Vector2(0f, Sign(c.y - cb.y)); m.Separation = -(dy + r); m.Point = new Vector2(c.x, cb.y + m.Normal.y * hb.y); }
            }
            return m;
        }

        // ---- messages ----

        private static Collision2D MakeCollision(Collider2D self, Rigidbody2D selfBody, Collider2D other, Rigidbody2D otherBody,
                                                 Vector2 point, Vector2 normalTowardSelf, Vector2 relativeVelocity)
        {
            var cp = new ContactPoint2D
            {
                point = point, normal = normalTowardSelf, collider = other, otherCollider = self,
            };
            return new Collision2D
            {
                collider = other, otherCollider = self, rigidbody = otherBody, otherRigidbody = selfBody,
                relativeVelocity = relativeVelocity, contacts = new[] { cp },
            };
        }

        /// <summary>To the collider's object, and to its body's object when that is another one.</summary>
        private static void Send(Collider2D self, Rigidbody2D body, string message, object arg)
        {
            GameObject go = self != null ? self.gameObject : null;
            if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            GameObject bodyGo = body != null ? body.gameObject : null;
            if (bodyGo != null && !ReferenceEquals(bodyGo, go)) bodyGo.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
