// Stand-in for Unity's 2D physics, handing on to Aether.Physics2D. Each fixed step every enabled
// solid Collider2D of an active object is a fixture of its object's body: dynamic when the object
// has a non-kinematic Rigidbody2D, kinematic with a kinematic one, static without. Bodies follow
// their transforms, the world steps, dynamic bodies move their transforms back, and touching pairs
// get OnCollisionEnter2D/Exit2D. Triggers and Raycast are shape tests of this file's own, as Unity
// reports triggers also between kinematic and static colliders, which Aether never pairs.
using System.Collections.Generic;
using System.Linq;
using nkast.Aether.Physics2D.Dynamics;
using AVector2 = nkast.Aether.Physics2D.Common.Vector2;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly World world = new World(new AVector2(0, -9.81f));
        static readonly Dictionary<GameObject, (Body body, string shape, Vector3 placed)> bodies = new Dictionary<GameObject, (Body, string, Vector3)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> triggering = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The object's own Rigidbody2D, without adding one to a placeholder as GetComponent would.</summary>
        static Rigidbody2D RigidbodyOf(GameObject go) => go.components.OfType<Rigidbody2D>().FirstOrDefault(r => !r.destroyed);

        internal static void Register(Collider2D collider) { lock (colliders) colliders.Add(collider); }

        /// <summary>An enabled collider of an active object; one made for an empty field (Placeholders) stands for nothing in the scene.</summary>
        static bool Live(Collider2D c) => !c.destroyed && c.gameObject != null && !c.gameObject.destroyed && !c.gameObject.isMadeForField && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>The collider's shape in the world: a circle (radius > 0) or an axis-aligned box.</summary>
        static (Vector2 center, float radius, Vector2 half) Shape(Collider2D c)
        {
            var t = c.transform;
            var scale = t.lossyScale;
            var center = (Vector2)t.TransformPoint(c.offset);
            if (c is CircleCollider2D circle)
                return (center, circle.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)), Vector2.zero);
            var size = c is BoxCollider2D box ? box.size : Vector2.one;
            return (center, 0, new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) * 0.5f);
        }

        static bool Overlap((Vector2 center, float radius, Vector2 half) a, (Vector2 center, float radius, Vector2 half) b)
        {
            var (ca, ra, ha) = a;
            var (cb, rb, hb) = b;
            if (ra > 0 && rb > 0) return (ca - cb).sqrMagnitude < (ra + rb) * (ra + rb) - 1e-6f;
            if (ra > 0 || rb > 0)
            {
                var (cc, r, bc, h) = ra > 0 ? (ca, ra, cb, hb) : (cb, rb, ca, ha);
                var d = cc - new Vector2(Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y));
                return d.sqrMagnitude < r * r - 1e-6f;
            }
            return Mathf.Abs(ca.x - cb.x) < ha.x + hb.x && Mathf.Abs(ca.y - cb.y) < ha.y + hb.y;
        }

        internal static void Step(float dt)
        {
            List<Collider2D> live;
            lock (colliders)
            {
                colliders.RemoveAll(c => c.destroyed || c.gameObject == null || c.gameObject.destroyed);
                if (colliders.Count == 0 && bodies.Count == 0) return;
                live = colliders.Where(Live).ToList();
            }
            world.Gravity = new AVector2(gravity.x, gravity.y);
            SyncBodies(live.Where(c => !c.isTrigger));
            world.Step(dt);
            foreach (var pair in bodies)
            {
                var body = pair.Value.body;
                if (body.BodyType != BodyType.Dynamic) continue;
                var t = pair.Key.transform;
                var placed = new Vector3(body.Position.X, body.Position.Y, t.position.z);
                t.position = placed;
                bodies[pair.Key] = (body, pair.Value.shape, placed);
                var rb = RigidbodyOf(pair.Key);
                if (rb != null) rb.velocity = new Vector2(body.LinearVelocity.X, body.LinearVelocity.Y);
            }

            var nowTouching = new HashSet<(Collider2D, Collider2D)>();
            for (var contact = world.ContactList.Next; contact != world.ContactList; contact = contact.Next)
                if (contact.IsTouching && contact.Enabled && contact.FixtureA.Tag is Collider2D a && contact.FixtureB.Tag is Collider2D b)
                    nowTouching.Add((a, b));
            // Only enter and exit are reported; OnCollisionStay2D is never sent, unlike Unity,
            // which sends it on each step while the contact lasts.
            Report(touching, nowTouching, "OnCollisionEnter2D", "OnCollisionExit2D", true);
            touching = nowTouching;

            // Pairs with a trigger and a body among them, swept along x.
            var nowTriggering = new HashSet<(Collider2D, Collider2D)>();
            var items = live.Select(c => { var sh = Shape(c); float r = sh.radius > 0 ? sh.radius : sh.half.x;
                    return (c, sh, body: RigidbodyOf(c.gameObject) != null, min: sh.center.x - r, max: sh.center.x + r); })
                .OrderBy(i => i.min).ToList();
            for (int i = 0; i < items.Count; i++)
                for (int j = i + 1; j < items.Count && items[j].min < items[i].max; j++)
                {
                    var (a, b) = (items[i], items[j]);
                    if ((a.body || b.body) && (a.c.isTrigger || b.c.isTrigger) && a.c.gameObject != b.c.gameObject && Overlap(a.sh, b.sh))
                        nowTriggering.Add((a.c, b.c));
                }
            // As with collisions, OnTriggerStay2D is never sent, only the enter and exit messages.
            Report(triggering, nowTriggering, "OnTriggerEnter2D", "OnTriggerExit2D", false);
            triggering = nowTriggering;
        }

        /// <summary>Bodies for the objects with solid colliders, rebuilt when their shapes change;
        /// the others' bodies leave the world.</summary>
        static void SyncBodies(IEnumerable<Collider2D> solid)
        {
            var wanted = solid.GroupBy(c => c.gameObject).ToDictionary(g => g.Key, g => g.ToList());
            foreach (var gone in bodies.Keys.Where(go => !wanted.ContainsKey(go)).ToList())
            {
                world.Remove(bodies[gone].body);
                bodies.Remove(gone);
            }
            foreach (var pair in wanted)
            {
                var go = pair.Key;
                var rb = RigidbodyOf(go);
                var type = rb == null ? BodyType.Static : rb.isKinematic ? BodyType.Kinematic : BodyType.Dynamic;
                string shape = type + string.Concat(pair.Value.Select(c => { var s = Shape(c); return "|" + c.GetInstanceID() + ":" + s.radius + ":" + s.half + ":" + c.offset; }));
                var position = go.transform.position;
                if (!bodies.TryGetValue(go, out var known) || known.shape != shape)
                {
                    if (known.body != null) world.Remove(known.body);
                    // Each fixture is created with density 1, so a body's mass comes from its
                    // shape's area and Rigidbody2D.mass and drag are not read, unlike Unity, where
                    // both shape the motion.
                    var body = world.CreateBody(new AVector2(position.x, position.y), 0, type);
                    body.BodyType = type;
                    // Rotation is locked on every body whatever fixedAngle says, and
                    // angularVelocity is never applied, unlike Unity, where a dynamic Rigidbody2D
                    // turns unless its rotation is frozen.
                    body.FixedRotation = true;
                    body.IsBullet = type == BodyType.Dynamic;
                    foreach (var c in pair.Value)
                    {
                        var s = Shape(c);
                        var offset = new AVector2(s.center.x - position.x, s.center.y - position.y);
                        var fixture = s.radius > 0 ? body.CreateCircle(s.radius, 1, offset) : body.CreateRectangle(s.half.x * 2, s.half.y * 2, 1, offset);
                        fixture.Tag = c;
                    }
                    if (rb != null) body.LinearVelocity = new AVector2(rb.velocity.x, rb.velocity.y);
                    bodies[go] = (body, shape, position);
                    continue;
                }
                if (position != known.placed)
                {
                    known.body.Position = new AVector2(position.x, position.y);
                    bodies[go] = (known.body, shape, position);
                }
                if (type == BodyType.Dynamic)
                {
                    known.body.LinearVelocity = new AVector2(rb.velocity.x, rb.velocity.y);
                    // A gravityScale of 0 switches gravity off, and any other value acts as 1,
                    // unlike Unity, which multiplies gravity by gravityScale.
                    known.body.IgnoreGravity = rb.gravityScale == 0;
                }
            }
        }

        static void Report(HashSet<(Collider2D, Collider2D)> before, HashSet<(Collider2D, Collider2D)> now, string enter, string exit, bool collision)
        {
            foreach (var (a, b) in now.Where(p => !before.Contains(p) && !before.Contains((p.Item2, p.Item1))).ToList())
            {
                Send(a, b, enter, collision);
                Send(b, a, enter, collision);
            }
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList())
            {
                Send(a, b, exit, collision);
                Send(b, a, exit, collision);
            }
        }

        /// <summary>The message to every script of the collider's object, about the other collider.</summary>
        static void Send(Collider2D self, Collider2D other, string message, bool collision)
        {
            if (self.destroyed || self.gameObject == null || self.gameObject.destroyed || other.gameObject == null) return;
            // The Collision2D here keeps an empty contacts array and a zero relativeVelocity,
            // unlike Unity, which fills both in from the contact.
            object arg = collision ? new Collision2D { collider = other, otherCollider = self } : (object)other;
            foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb.enabled && !mb.destroyed) EngineHost.Call(mb, message, arg, true);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);

        /// <summary>The nearest collider along the ray; one that holds the origin is hit there, at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D { distance = distance };
            List<Collider2D> live;
            lock (colliders) live = colliders.Where(Live).ToList();
            foreach (var c in live)
            {
                var (center, radius, half) = Shape(c);
                float hit;
                if (radius > 0)
                {
                    var m = origin - center;
                    float b = Vector2.Dot(m, dir), q = m.sqrMagnitude - radius * radius;
                    if (q <= 0) hit = 0;
                    else if (b > 0 || dir == Vector2.zero) continue;
                    else { float disc = b * b - q; if (disc < 0) continue; hit = -b - Mathf.Sqrt(disc); }
                }
                else
                {
                    float near = 0, far = float.PositiveInfinity;
                    bool through = true;
                    for (int a = 0; a < 2 && through; a++)
                    {
                        float o = origin[a], d = dir[a], lo = center[a] - half[a], hi = center[a] + half[a];
                        if (Mathf.Abs(d) < 1e-6f) { through = o >= lo && o <= hi; continue; }
                        float t0 = (lo - o) / d, t1 = (hi - o) / d;
                        near = Mathf.Max(near, Mathf.Min(t0, t1));
                        far = Mathf.Min(far, Mathf.Max(t0, t1));
                        through = near <= far;
                    }
                    if (!through) continue;
                    hit = near;
                }
                if (hit < best.distance || best.collider == null && hit <= best.distance)
                    best = new RaycastHit2D { collider = c, point = origin + dir * hit, distance = hit };
            }
            return best;
        }
    }
}
