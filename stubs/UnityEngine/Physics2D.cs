// Stand-in for Unity's 2D physics (colliders, rigidbodies, layer masks, ray and box casts, contact messages): not Unity.
// Every enabled collider is an axis-aligned box; only what the game's scripts and the example host call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Axis-aligned box collider: size and offset from its transform's position.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Vector2 offset;

        public Vector2 size = new Vector2(1f, 1f);

        internal Vector2 Min => (Vector2)transform.position + offset - size / 2f;

        internal Vector2 Max => (Vector2)transform.position + offset + size / 2f;
    }

    public class CapsuleCollider2D : Collider2D
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    /// <summary>
    /// Body moved by its velocity each physics step, slowed by drag.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public float mass = 1f;

        public float drag;

        public float angularDrag = 0.05f;

        public Vector2 velocity;

        private bool sleeping;

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            velocity += force / mass * Time.fixedDeltaTime;
            sleeping = false;
        }

        public void Sleep()
        {
            sleeping = true;
            velocity = Vector2.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        internal void Step(float deltaTime)
        {
            if (sleeping)
                return;
            transform.position += (Vector3)(velocity * deltaTime);
            velocity *= 1f / (1f + drag * deltaTime);
        }
    }

    /// <summary>
    /// A contact between two colliders, as the receiving object sees it.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public Vector2 centroid;
        public float distance;
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactFilter2D
    {
        public LayerMask layerMask;
        public bool useLayerMask;
    }

    /// <summary>
    /// Layer bit mask; layer names come from one table that the host sets, as Unity's project settings would.
    /// </summary>
    public struct LayerMask
    {
        private static string[] layerNames = { "Default" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>Sets the layer table: each name's index is its layer.</summary>
        public static void SetLayerNames(params string[] names)
        {
            layerNames = names;
        }

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(layerNames, layerName);
        }

        public static int GetMask(params string[] names)
        {
            return names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        #region Queries

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// Fills results with the hits that pass the filter, nearest first, and returns their count.
        /// </summary>
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = Mathf.Infinity)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, contactFilter.useLayerMask ? contactFilter.layerMask : ~0);
            int count = System.Math.Min(hits.Length, results.Length);
            System.Array.Copy(hits, results, count);
            return count;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            return BoxCastAll(origin, Vector2.zero, 0f, direction, distance, layerMask);
        }

        /// <summary>
        /// Sweeps an axis-aligned box (the angle is not used) and returns every collider it meets, nearest first.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                // The swept box meets the collider where its centre meets the collider grown by half the box.
                Vector2 min = c.Min - size / 2f, max = c.Max + size / 2f;
                float enter = 0f, exit = Mathf.Infinity;
                Vector2 normal = -direction;
                if (!Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit, ref normal, new Vector2(-1f, 0f))
                    || !Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit, ref normal, new Vector2(0f, -1f))
                    || enter > distance)
                    continue;

                Vector2 centroid = origin + direction * enter;
                Vector2 point = new Vector2(Mathf.Clamp(centroid.x, c.Min.x, c.Max.x), Mathf.Clamp(centroid.y, c.Min.y, c.Max.y));
                hits.Add(new RaycastHit2D { point = point, normal = normal, centroid = centroid, distance = enter, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>
        /// Narrows [enter, exit] to where a ray is between two planes of one axis; false if it never is.
        /// </summary>
        private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit, ref Vector2 normal, Vector2 minNormal)
        {
            if (direction == 0f)
                return origin > min && origin < max;

            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            Vector2 faceNormal = direction > 0f ? minNormal : -minNormal;
            if (t1 > t2)
                (t1, t2) = (t2, t1);
            if (t1 > enter)
            {
                enter = t1;
                normal = faceNormal;
            }
            exit = Mathf.Min(exit, t2);
            return enter < exit;
        }

        #endregion

        #region Simulation

        private static IEnumerable<Collider2D> Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);
        }

        /// <summary>
        /// Moves the bodies, then sends trigger and collision messages for every overlapping pair of colliders:
        /// Enter on the first frame they touch, Stay on every frame they touch.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                body.Step(deltaTime);

            Collider2D[] colliders = Colliders().ToArray();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || a.Min.x >= b.Max.x || b.Min.x >= a.Max.x || a.Min.y >= b.Max.y || b.Min.y >= a.Max.y)
                        continue;

                    touching.Add((a, b));
                    string kind = a.isTrigger || b.isTrigger ? "OnTrigger" : "OnCollision";
                    foreach (string phase in contacts.Contains((a, b)) ? new[] { "Stay2D" } : new[] { "Enter2D", "Stay2D" })
                    {
                        Engine.Send(a.gameObject, kind + phase, kind == "OnTrigger" ? b : new Collision2D { collider = b });
                        Engine.Send(b.gameObject, kind + phase, kind == "OnTrigger" ? a : new Collision2D { collider = a });
                    }
                }
            contacts = touching;
        }

        internal static void Clear()
        {
            contacts.Clear();
        }

        #endregion
    }
}
