// Stand-in for the Unity engine's physics, not the engine: plain axis-aligned boxes, bodies moved
// by their velocity, overlap messages and a simple character mover; written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None, FreezeRotation }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic, useGravity = true;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            // Velocity changes at once here, unlike Unity, which applies the force during the next
            // physics step.
            velocity += mode == ForceMode.Force ? force / mass * dt : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass : force;
        }

        /// <summary>
        /// The position is ignored, so no torque is added, unlike Unity's AddForceAtPosition.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
    }

    /// <summary>A box about the transform's position.</summary>
    public class Collider : Component
    {
        public Vector3 center, size = Vector3.one;
        public bool isTrigger;
        public PhysicMaterial material;
        internal virtual Vector3 Size => size;
        /// <summary>
        /// Colliders here are axis-aligned boxes that ignore the transform's rotation and scale,
        /// unlike Unity's.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position + center, Size);
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// The sphere is a cube of side twice the radius here, unlike Unity's round one.
        /// </summary>
        internal override Vector3 Size => Vector3.one * 2 * radius;
    }

    public class Collision
    {
        public readonly Collider collider;
        internal Collision(Collider other) { collider = other; }
        public GameObject gameObject => collider.gameObject;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// The capsule is a square-ended box here, and Move stops on each axis instead of sliding
        /// along surfaces as Unity's does.
        /// </summary>
        internal override Vector3 Size => new Vector3(2 * radius, height, 2 * radius);

        /// <summary>Moves along x, z, then y, stopping at the first solid collider on each axis.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var flags = CollisionFlags.None;
            var hits = new List<ControllerColliderHit>();
            Vector3 start = transform.position, pos = start, half = Size * 0.5f;
            var solids = Engine.All<Collider>().Where(c => !c.isTrigger && c.gameObject != gameObject).ToList();
            foreach (int i in new[] { 0, 2, 1 })
            {
                if (motion[i] == 0) continue;
                Vector3 from = pos;
                pos[i] += motion[i];
                foreach (var c in solids)
                {
                    Bounds b = c.bounds;
                    if (!Physics.Overlap(new Bounds(pos + center, Size), b) || Physics.Overlap(new Bounds(from + center, Size), b)) continue;
                    pos[i] = motion[i] > 0 ? b.min[i] - half[i] - center[i] : b.max[i] + half[i] - center[i];
                    flags |= i != 1 ? CollisionFlags.Sides : motion[i] < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                    hits.Add(new ControllerColliderHit { collider = c, point = b.ClosestPoint(pos + center) });
                }
            }
            transform.position = pos;
            velocity = (pos - start) / Time.deltaTime;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            foreach (var hit in hits) Engine.Send(gameObject, "OnControllerColliderHit", hit);
            return flags;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
            Cast(ray.origin, ray.direction, 0, maxDistance, out hitInfo);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(origin, direction.normalized, radius, maxDistance, out hitInfo);

        /// <summary>The nearest box on the way, each grown by the radius, skipping those that hold the origin.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = default;
            foreach (var c in Engine.All<Collider>())
            {
                var b = c.bounds;
                b.size += Vector3.one * 2 * radius;
                if (b.Contains(origin) || !Enter(b, origin, direction, out float t, out Vector3 normal) || t > maxDistance) continue;
                maxDistance = t;
                hitInfo = new RaycastHit { point = origin + direction * t - normal * radius, normal = normal, collider = c };
            }
            return hitInfo.collider != null;
        }

        static bool Enter(Bounds b, Vector3 o, Vector3 d, out float enter, out Vector3 normal)
        {
            enter = 0;
            normal = Vector3.zero;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; normal = Vector3.zero; normal[i] = d[i] > 0 ? -1 : 1; }
                exit = Math.Min(exit, t2);
            }
            return enter <= exit;
        }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            const float eps = 1e-4f;
            for (int i = 0; i < 3; i++)
                if (a.min[i] >= b.max[i] - eps || b.min[i] >= a.max[i] - eps) return false;
            return true;
        }

        /// <summary>
        /// Moves the bodies, then sends the messages of the boxes that overlap where one of them has a
        /// Rigidbody or is a CharacterController.
        /// </summary>
        internal static void Step()
        {
            foreach (var body in Engine.All<Rigidbody>().Where(r => !r.isKinematic))
            {
                if (body.useGravity) body.velocity += gravity * Time.fixedDeltaTime;
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            var colliders = Engine.All<Collider>().ToList();
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (Moves(a) || Moves(b)) && Overlap(a.bounds, b.bounds)) now.Add((a, b));
                }
            // No exit message is sent when a pair parts, unlike Unity's OnCollisionExit and
            // OnTriggerExit.
            var before = touching.ToList();
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in now)
            {
                bool fresh = !before.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    // Triggers get no OnTriggerStay on later steps, unlike Unity.
                    if (fresh) { Engine.Send(a.gameObject, "OnTriggerEnter", b); Engine.Send(b.gameObject, "OnTriggerEnter", a); }
                    continue;
                }
                Bounce(a, b);
                Bounce(b, a);
                string message = fresh ? "OnCollisionEnter" : "OnCollisionStay";
                Engine.Send(a.gameObject, message, new Collision(b));
                Engine.Send(b.gameObject, message, new Collision(a));
            }
        }

        static bool Moves(Collider c) => c is CharacterController || c.attachedRigidbody != null;

        /// <summary>
        /// Moves the body out of the other box along its face normal and turns back the velocity along
        /// it, scaled by the bounciness.
        /// </summary>
        static void Bounce(Collider self, Collider other)
        {
            var body = self.attachedRigidbody;
            if (body == null || body.isKinematic) return;
            Bounds s = self.bounds, o = other.bounds;
            int axis = 0;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float depth = Math.Min(s.max[i] - o.min[i], o.max[i] - s.min[i]);
                if (depth < least) { least = depth; axis = i; }
            }
            var n = Vector3.zero;
            n[axis] = s.center[axis] > o.center[axis] ? 1 : -1;
            var push = other.attachedRigidbody;
            body.transform.position += n * (push != null && !push.isKinematic ? least / 2 : least);
            float into = Vector3.Dot(body.velocity, n);
            // Only this collider's bounciness counts, unlike Unity, which by default averages both
            // materials' values.
            if (into < 0) body.velocity -= (1 + (self.material != null ? self.material.bounciness : 0)) * into * n;
        }
    }
}
