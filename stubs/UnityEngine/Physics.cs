// Stand-in for Unity's physics: 2D bodies and colliders (their simulation, Physics2D.cs, hands on
// to Aether.Physics2D) and the 3D Raycast the game uses to pick colliders under the pointer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
    public class BoxCollider : Collider { public Vector3 size { get; set; } = Vector3.one; public Vector3 center { get; set; } }

    public class Collider2D : Behaviour
    {
        public Collider2D() { Physics2D.Register(this); }
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }
    public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool fixedAngle { get; set; }
        /// <summary>
        /// There is no separate Static state: assigning Static sets isKinematic, so reading
        /// bodyType afterwards gives Kinematic, unlike Unity, which keeps Static as its own body
        /// type.
        /// </summary>
        public RigidbodyType2D bodyType { get => isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; set => isKinematic = value != RigidbodyType2D.Dynamic; }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass; }
        public void Sleep() { velocity = Vector2.zero; }
        public void WakeUp() { }
    }

    public struct ContactPoint2D { public Vector2 point { get; set; } public Vector2 normal { get; set; } }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform => collider?.transform;
    }

    public struct Ray2D
    {
        public Vector2 origin { get; set; }
        public Vector2 direction { get; set; }
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector2 GetPoint(float d) => origin + direction * d;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(origin, direction, out hit, float.PositiveInfinity);
        /// <summary>The nearest enabled box collider of an active object along the ray (boxes are axis-aligned).</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            var dir = direction.normalized;
            float best = maxDistance;
            foreach (var go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    var scale = box.transform.lossyScale;
                    var size = Vector3.Scale(box.size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                    var min = box.transform.TransformPoint(box.center) - size * 0.5f;
                    var max = min + size;
                    // Because near starts at 0, a ray that starts inside a box hits it at distance
                    // 0, unlike Unity's Physics.Raycast, which does not detect colliders that
                    // contain the ray's origin.
                    float near = 0, far = best;
                    bool inside = true;
                    for (int a = 0; a < 3 && inside; a++)
                    {
                        float o = origin[a], d = dir[a], lo = min[a], hi = max[a];
                        if (Mathf.Abs(d) < 1e-6f) { inside = o >= lo && o <= hi; continue; }
                        float t0 = (lo - o) / d, t1 = (hi - o) / d;
                        near = Mathf.Max(near, Mathf.Min(t0, t1));
                        far = Mathf.Min(far, Mathf.Max(t0, t1));
                        inside = near <= far;
                    }
                    if (!inside || near >= best) continue;
                    best = near;
                    hit = new RaycastHit { collider = box, point = origin + dir * near, distance = near };
                }
            }
            return hit.collider != null;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray.origin, ray.direction, out hit, maxDistance);
    }
}
