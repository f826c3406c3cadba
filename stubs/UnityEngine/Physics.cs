// Stand-in for the engine's physics (UnityEngine): box colliders turned with their transform, raycasts against
// them, a CharacterController that stands on the surface below it, trigger messages and plain rigidbodies.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Below = 4 }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> names = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 } };

        public int value;

        public static int NameToLayer(string layerName) { return names.TryGetValue(layerName, out int layer) ? layer : -1; }

        /// <summary>The host's side: names a layer, as the project settings do.</summary>
        public static void Define(int layer, string layerName) { names[layerName] = layer; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        Vector3 HalfExtents { get { return Vector3.Scale(size, transform.lossyScale) * 0.5f; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 e = HalfExtents;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2);
            }
        }

        /// <summary>Slab test in the box's own frame; a ray that starts inside does not hit it.</summary>
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - transform.TransformPoint(center));
            Vector3 d = inv * ray.direction;
            Vector3 e = HalfExtents;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (Mathf.Abs(o[i]) > e[i]) return false;
                    continue;
                }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    axis = i;
                    sign = d[i] > 0 ? -1 : 1;
                }
                tMax = Mathf.Min(tMax, far);
            }
            if (axis < 0 || tMin > tMax || tMin < 0 || tMin > maxDistance) return false;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            hit.distance = tMin;
            hit.point = ray.GetPoint(tMin);
            hit.normal = transform.rotation * n;
            hit.collider = this;
            return true;
        }
    }

    /// <summary>The terrain's collider gives its bounds; the ground the scripts ride on is made of box colliders.</summary>
    public class TerrainCollider : Collider
    {
        public override Bounds bounds
        {
            get
            {
                Terrain terrain = GetComponent<Terrain>();
                Vector3 size = terrain != null && terrain.terrainData != null ? terrain.terrainData.size : Vector3.zero;
                return new Bounds(transform.position + size * 0.5f, size);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class ControllerColliderHit
    {
        public CharacterController controller;
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public Vector3 moveDirection;
        public float moveLength;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    /// <summary>
    /// Moves without passing into the solid surface below it: after each move it is put on the highest solid
    /// surface under its centre when its feet are below it or within stepOffset above it while moving down.
    /// </summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center = Vector3.zero;
        public float stepOffset = 0.3f;

        readonly HashSet<Collider> inside = new HashSet<Collider>();

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2)); }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            Vector3 position = start + motion;
            isGrounded = false;
            collisionFlags = CollisionFlags.None;
            float foot = center.y - height * 0.5f;
            Ray down = new Ray(position + center + Vector3.up * height * 0.5f, Vector3.down);
            if (Physics.Raycast(down, out RaycastHit hit, height + stepOffset + Mathf.Abs(motion.y), ~0, false, this))
            {
                float gap = position.y + foot - hit.point.y;
                if (gap < 0 || (gap <= stepOffset && motion.y <= 0))
                {
                    position.y = hit.point.y - foot;
                    isGrounded = true;
                    collisionFlags = CollisionFlags.Below;
                }
            }
            transform.position = position;
            velocity = Time.deltaTime > 0 ? (position - start) / Time.deltaTime : Vector3.zero;
            if (isGrounded)
            {
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit
                {
                    controller = this, collider = hit.collider, point = hit.point, normal = hit.normal,
                    moveDirection = motion.normalized, moveLength = motion.magnitude
                }, SendMessageOptions.DontRequireReceiver);
            }
            UpdateTriggers();
            return collisionFlags;
        }

        void UpdateTriggers()
        {
            Bounds mine = bounds;
            HashSet<Collider> now = new HashSet<Collider>();
            foreach (Collider c in Physics.Colliders())
            {
                if (c.isTrigger && c != this && c.bounds.Intersects(mine) && Overlaps(c, mine)) now.Add(c);
            }
            foreach (Collider c in now)
            {
                if (inside.Add(c)) Touch("OnTriggerEnter", c);
            }
            foreach (Collider c in new List<Collider>(inside))
            {
                if (now.Contains(c)) continue;
                inside.Remove(c);
                if (c) Touch("OnTriggerExit", c);
            }
        }

        static bool Overlaps(Collider c, Bounds mine)
        {
            if (!(c is BoxCollider box)) return true;
            Vector3 local = Quaternion.Inverse(box.transform.rotation) * (mine.center - box.transform.TransformPoint(box.center));
            Vector3 e = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f + mine.extents;
            return Mathf.Abs(local.x) <= e.x && Mathf.Abs(local.y) <= e.y && Mathf.Abs(local.z) <= e.z;
        }

        void Touch(string message, Collider c)
        {
            gameObject.SendMessage(message, c, SendMessageOptions.DontRequireReceiver);
            c.gameObject.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static class Physics
    {
        internal static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
                }
            }
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(ray, out hitInfo, distance, layerMask, true, null);
        }

        /// <summary>The nearest hit among the colliders on the mask's layers; triggers are hit too, as in the engine.</summary>
        internal static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask, bool triggers, Collider ignore)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if (c == ignore || (!triggers && c.isTrigger) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, distance, out RaycastHit hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }
}
