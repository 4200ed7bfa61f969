// Stand-in for the Unity engine's physics: box colliders, raycasts, falling rigidbodies and triggers (no Unity code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A box at its transform's position, as large as the transform's lossy scale.
    public class Collider : Component
    {
        public bool enabled = true;

        internal bool Live => enabled && !destroyed && gameObject.live && gameObject.activeInHierarchy;

        internal void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position, s = transform.lossyScale;
            // The box ignores rotation and any collider centre or size and comes only from
            // position and scale, unlike Unity's BoxCollider, which uses its center, size and the
            // transform's rotation.
            var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    public class BoxCollider : Collider { }

    // Moves without collision: the game clips its moves against the voxels itself.
    public class CharacterController : Collider
    {
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // The nearest live collider on the ray, leaving out any whose box holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            var d = direction.normalized;
            bool found = false;
            foreach (var c in Engine.comps)
            {
                if (!(c is Collider col) || !col.Live) continue;
                col.Box(out var min, out var max);
                if (Inside(origin, min, max)) continue;
                float near = 0, far = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, min.x, max.x, ref near, ref far) || !Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
                    || !Slab(origin.z, d.z, min.z, max.z, ref near, ref far) || near > maxDistance) continue;
                if (found && near >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = col, point = origin + d * near, distance = near };
                found = true;
            }
            return found;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            near = Math.Max(near, t1);
            far = Math.Min(far, t2);
            return near <= far;
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Box(out var amin, out var amax);
            b.Box(out var bmin, out var bmax);
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        // One fixed step: rigidbodies fall and move, then overlapping colliders get their trigger calls.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var all = Engine.comps.ToArray();
            foreach (var c in all)
                if (c is Rigidbody rb && !rb.isKinematic && !rb.destroyed && rb.gameObject.activeInHierarchy)
                {
                    // Gravity is a fixed 9.81 downward and moving bodies never collide with
                    // anything, unlike Unity, which uses Physics.gravity and resolves contacts.
                    rb.velocity.y -= 9.81f * dt;
                    rb.transform.position += rb.velocity * dt;
                }

            var cols = all.OfType<Collider>().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Any overlapping live pair on different objects gets trigger calls, whether
                    // or not either is a trigger or has a rigidbody, and OnTriggerExit is never
                    // sent, unlike Unity.
                    if (!a.Live || !b.Live || (object)a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    if (!a.Live || !b.Live) continue;
                    Send(a, "OnTriggerStay", b);
                    Send(b, "OnTriggerStay", a);
                }
            touching = now;
        }

        static void Send(Collider self, string method, Collider other)
        {
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && !b.destroyed) Engine.Call(b, method, other);
        }

        internal static void Reset() => touching.Clear();
    }
}
