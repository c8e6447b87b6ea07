// Stand-in for the Unity engine's physics, not the engine: bodies fall, bounce on the ground (y = 0) and off the
// fixed colliders, and every pair of overlapping colliders (axis-aligned boxes) gets the trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        bool kinematic;

        // Un cuerpo cinemático no tiene velocidad propia
        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; if (value) velocity = Vector3.zero; }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        /// <summary>
        /// Kinematic bodies still gain velocity here, unlike Unity, which ignores forces on them.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass * (mode == ForceMode.Force ? Engine.FIXED_FRAME : 1f);
        }

        /// <summary>
        /// Torque is divided by mass rather than the inertia tensor, with no time step, unlike
        /// Unity. Simulate never applies angularVelocity, so bodies never turn.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque / mass; }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual Vector3 Center { get { return Vector3.zero; } }
        internal virtual Vector3 Extents { get { return Vector3.zero; } }

        // Caja alineada con los ejes que envuelve la forma girada
        internal void GetBox(out Vector3 min, out Vector3 max)
        {
            // Every collider shape is reduced to this axis-aligned box for raycasts and contacts,
            // unlike Unity, which tests the true sphere, capsule or rotated box. A turned box
            // therefore fills more room than it does in Unity.
            Quaternion r = transform.rotation;
            Vector3 e = Extents, c = transform.TransformPoint(Center);
            Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
            Vector3 half = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                                       Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                                       Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = c - half;
            max = c + half;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 Center { get { return center; } }

        internal override Vector3 Extents
        {
            get
            {
                float h = Math.Max(height / 2f, radius);
                return new Vector3(direction == 0 ? h : radius, direction == 1 ? h : radius, direction == 2 ? h : radius);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 Center { get { return center; } }
        internal override Vector3 Extents { get { return new Vector3(radius, radius, radius); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override Vector3 Center { get { return center; } }
        internal override Vector3 Extents { get { return size / 2f; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 normal;
        public float distance;
    }

    public struct LayerMask
    {
        // Solo existe la capa "Default" (0)
        public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : -1; }
    }

    public static class Physics
    {
        const float GRAVITY = 9.81f;
        const float BOUNCE = 0.5f;
        const float ROLLING_FRICTION = 0.8f;
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Todos los colliders están en la capa "Default"
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            bool hit = false;
            if ((layerMask & 1) == 0) return false;
            foreach (Collider collider in Engine.All<Collider>())
            {
                if (collider.isTrigger) continue;
                collider.GetBox(out Vector3 min, out Vector3 max);
                float near = 0f, far = hitInfo.distance;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-6f)
                    {
                        if (o < min[i] || o > max[i]) far = -1f;
                        continue;
                    }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    if (Math.Min(t1, t2) > near) { near = Math.Min(t1, t2); axis = i; }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (axis < 0 || near > far) continue;
                float side = ray.direction[axis] > 0f ? -1f : 1f;
                Vector3 normal = axis == 0 ? new Vector3(side, 0f, 0f) : axis == 1 ? new Vector3(0f, side, 0f) : new Vector3(0f, 0f, side);
                hitInfo = new RaycastHit { normal = normal, distance = near };
                hit = true;
            }
            return hit;
        }

        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            List<Collider> colliders = Engine.All<Collider>();
            foreach (Rigidbody body in Engine.All<Rigidbody>())
            {
                Collider own = body.GetComponent<Collider>();
                if (body.isKinematic || own == null) continue;
                body.velocity.y -= GRAVITY * dt;
                body.position += body.velocity * dt;
                own.GetBox(out Vector3 min, out Vector3 max);
                // The plane y = 0 is ground for every body, though no collider stands there; Unity
                // has no implicit floor. Hits on this floor and on the fixed colliders rebound at
                // half speed, while Unity's default material does not bounce.
                if (min.y <= 0f)
                {
                    body.position += new Vector3(0f, -min.y, 0f);
                    body.velocity.y = body.velocity.y < -1f ? -body.velocity.y * BOUNCE : 0f;
                    if (body.velocity.y == 0f)
                    {
                        float slow = Math.Max(0f, 1f - ROLLING_FRICTION * dt);
                        body.velocity = new Vector3(body.velocity.x * slow, 0f, body.velocity.z * slow);
                    }
                }
                foreach (Collider wall in colliders)
                    if (!wall.isTrigger && wall.rigidbody == null && Overlap(own, wall)) Bounce(body, own, wall);
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.rigidbody == null && b.rigidbody == null) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    bool first = !touching.Contains((a, b));
                    // Triggers get only OnTriggerEnter, on the first frame of overlap, while Unity
                    // also sends OnTriggerStay and OnTriggerExit. No OnCollisionExit is sent when
                    // a pair separates either.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (!first) continue;
                        Engine.SendMessage(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendMessage(b.gameObject, "OnTriggerEnter", a);
                        continue;
                    }
                    Collision ab = Contact(a, b), ba = Contact(b, a);
                    if (first)
                    {
                        Engine.SendMessage(a.gameObject, "OnCollisionEnter", ab);
                        Engine.SendMessage(b.gameObject, "OnCollisionEnter", ba);
                    }
                    Engine.SendMessage(a.gameObject, "OnCollisionStay", ab);
                    Engine.SendMessage(b.gameObject, "OnCollisionStay", ba);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.GetBox(out Vector3 minA, out Vector3 maxA);
            b.GetBox(out Vector3 minB, out Vector3 maxB);
            return minA.x < maxB.x && maxA.x > minB.x && minA.y < maxB.y && maxA.y > minB.y && minA.z < maxB.z && maxA.z > minB.z;
        }

        // Saca el cuerpo de la pared por el eje de menor penetración y refleja su velocidad
        static void Bounce(Rigidbody body, Collider own, Collider wall)
        {
            own.GetBox(out Vector3 min, out Vector3 max);
            wall.GetBox(out Vector3 wallMin, out Vector3 wallMax);
            int axis = 0;
            float push = 0f;
            for (int i = 0; i < 3; i++)
            {
                float up = wallMax[i] - min[i], down = wallMin[i] - max[i];
                float p = up < -down ? up : down;
                if (i == 0 || Math.Abs(p) < Math.Abs(push)) { axis = i; push = p; }
            }
            Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            body.position += n * push;
            float v = Vector3.Dot(body.velocity, n);
            if (v * push < 0f) body.velocity -= n * (v * (1f + BOUNCE));
        }

        // La normal apunta desde el otro collider hacia este
        static Collision Contact(Collider self, Collider other)
        {
            self.GetBox(out Vector3 min, out Vector3 max);
            other.GetBox(out Vector3 otherMin, out Vector3 otherMax);
            Vector3 c = (min + max) / 2f;
            Vector3 point = new Vector3(Mathf.Clamp(c.x, otherMin.x, otherMax.x), Mathf.Clamp(c.y, otherMin.y, otherMax.y), Mathf.Clamp(c.z, otherMin.z, otherMax.z));
            Vector3 normal = c - point;
            if (normal.magnitude < 1e-5f) normal = c - (otherMin + otherMax) / 2f;
            Vector3 velocity = self.rigidbody != null ? self.rigidbody.velocity : Vector3.zero;
            Vector3 otherVelocity = other.rigidbody != null ? other.rigidbody.velocity : Vector3.zero;
            return new Collision
            {
                collider = other,
                rigidbody = other.rigidbody,
                contacts = new[] { new ContactPoint { point = point, normal = normal.normalized } },
                relativeVelocity = velocity - otherVelocity
            };
        }
    }
}
