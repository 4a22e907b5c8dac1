// Stand-in for UnityEngine's physics: colliders as axis-aligned boxes, Rigidbody velocity, trigger and collision messages, Raycast; no gravity and no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }

    public class Collider : Component
    {
        [NonSerialized] bool enabledFlag = true;

        public bool isTrigger { get; set; }

        public bool enabled
        {
            get => enabledFlag;
            set => enabledFlag = value;
        }

        internal override bool IsEnabledForEvents => enabledFlag;

        internal bool Live => !isDestroyed && enabledFlag && owner.activeInHierarchy;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The collider's local box before the transform is applied.</summary>
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);

        /// <summary>World-space axis-aligned box around the transformed local box.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Transform t = transform;
                Vector3 min = local.min, max = local.max;
                var world = new Bounds(t.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    world.Encapsulate(t.TransformPoint(corner));
                }
                return world;
            }
        }

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// Unlike Unity, which tests a true sphere, this stub gives the sphere a cube of side 2 ×
        /// radius, so overlaps and raycasts also hit the cube's corners; radius 0.5 gives a 1 × 1 ×
        /// 1 box.
        /// </summary>
        internal override Bounds LocalBox => new Bounds(center, Vector3.one * radius * 2f);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0 = x, 1 = y, 2 = z.</summary>
        public int direction { get; set; } = 1;

        /// <summary>
        /// Unlike Unity's rounded capsule, this is a box: it is `height` long on the `direction`
        /// axis (never shorter than 2 × radius) and 2 × radius on the other two axes; radius 0.5
        /// and height 2 on y give 1 × 2 × 1.
        /// </summary>
        internal override Bounds LocalBox
        {
            get
            {
                float d = radius * 2f, h = Math.Max(height, d);
                return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
            }
        }
    }

    public class Rigidbody : Component
    {
        Vector3 v;

        public Vector3 velocity
        {
            get => v;
            set => v = value;
        }

        public bool isKinematic { get; set; }
        /// <summary>
        /// This flag is only stored; Integrate never adds gravity, whereas Unity applies
        /// Physics.gravity each fixed step when it is true.
        /// </summary>
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: v += force * Time.fixedDeltaTime / Math.Max(mass, 1e-6f); break;
                case ForceMode.Acceleration: v += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: v += force / Math.Max(mass, 1e-6f); break;
                default: v += force; break;
            }
        }

        /// <summary>
        /// Only the position moves; there is no angular velocity or rotation, so the FreezeRotation
        /// flags have no effect here, unlike in Unity.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic || !owner.activeInHierarchy) return;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if (drag > 0) v *= Math.Max(0f, 1f - drag * dt);
            if (v.sqrMagnitude > 0) transform.position += v * dt;
        }
    }

    /// <summary>
    /// This carries only the other collider; Unity's Collision also has contact points, relative
    /// velocity and impulse, none of which exist in this stub.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        internal static void Reset()
        {
            ignoredPairs.Clear();
            ignoredLayers.Clear();
            contacts.Clear();
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.instanceId < b.instanceId ? (a, b) : (b, a);

        public static void IgnoreCollision(Collider collider1, Collider collider2) => IgnoreCollision(collider1, collider2, true);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignoredPairs.Add(Key(collider1, collider2));
            else ignoredPairs.Remove(Key(collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(key);
            else ignoredLayers.Remove(key);
        }

        static bool IgnoredLayers(int layer1, int layer2) => ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        /// <summary>One fixed step: move the bodies, then send enter/stay/exit for overlapping pairs.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.AllComponents().OfType<Rigidbody>().ToList()) rb.Integrate(dt);

            List<Collider> live = Engine.AllComponents().OfType<Collider>().Where(c => c.Live).ToList();
            var boxes = live.Select(c => c.bounds).ToList();
            var bodies = live.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (IgnoredLayers(a.gameObject.layer, b.gameObject.layer) || ignoredPairs.Contains(Key(a, b))) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    now[Key(a, b)] = trigger;
                }

            var previous = contacts;
            contacts = now;
            foreach (var pair in now)
            {
                bool stay = previous.TryGetValue(pair.Key, out bool wasTrigger) && wasTrigger == pair.Value;
                Send(pair.Key.Item1, pair.Key.Item2, pair.Value, stay ? "Stay" : "Enter");
            }
            foreach (var pair in previous)
            {
                if (now.ContainsKey(pair.Key)) continue;
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                // A pair ends silently when one side was disabled or destroyed.
                if (a.Live && b.Live) Send(a, b, pair.Value, "Exit");
            }
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            if (trigger)
            {
                Deliver(a, "OnTrigger" + phase, b);
                Deliver(b, "OnTrigger" + phase, a);
            }
            else
            {
                Deliver(a, "OnCollision" + phase, new Collision { collider = b });
                Deliver(b, "OnCollision" + phase, new Collision { collider = a });
            }
        }

        /// <summary>To the collider's object and, when the body sits on a parent, to the body's object too.</summary>
        static void Deliver(Collider self, string message, object arg)
        {
            if (!self.Live) return;
            Deliver(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Deliver(body.gameObject, message, arg);
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && !c.isDestroyed) Engine.Message(c, message, arg, true);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        /// <summary>Nearest hit of the ray against the colliders' boxes; a box the ray starts in is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            if (direction.sqrMagnitude == 0) return false;
            var ray = new Ray(origin, direction);
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Engine.AllComponents().OfType<Collider>())
            {
                // Triggers are hit too, as queries do by default.
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (b.Contains(origin) || !b.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                found = true;
                Vector3 p = ray.GetPoint(d);
                hitInfo = new RaycastHit { point = p, distance = d, collider = c, normal = FaceNormal(b, p) };
            }
            return found;
        }

        static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 min = b.min, max = b.max;
            float[] gaps = { Math.Abs(p.x - min.x), Math.Abs(p.x - max.x), Math.Abs(p.y - min.y), Math.Abs(p.y - max.y), Math.Abs(p.z - min.z), Math.Abs(p.z - max.z) };
            int k = Array.IndexOf(gaps, gaps.Min());
            Vector3[] normals = { Vector3.left, Vector3.right, Vector3.down, Vector3.up, Vector3.back, Vector3.forward };
            return normals[k];
        }
    }
}
