// Plain stand-in for the Unity engine: layers, 2D bodies, colliders, overlap queries and trigger messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(ProjectSettings.LayerNames, layerName);
    }

    /// <summary>
    /// The project's layer names and which layers touch, read from Resources/ProjectSettings.json
    /// in the output folder: {"layers": [names by index], "layerCollisions": [[a, b], ...]}.
    /// </summary>
    static class ProjectSettings
    {
        static string[] layerNames;
        static int[] collisionMasks;

        public static string[] LayerNames
        {
            get
            {
                Load();
                return layerNames;
            }
        }

        public static int CollisionMask(int layer)
        {
            Load();
            return layer >= 0 && layer < 32 ? collisionMasks[layer] : 0;
        }

        static void Load()
        {
            if (layerNames != null)
                return;
            var names = new string[32];
            var masks = new int[32];
            Array.Fill(names, "");
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "ProjectSettings.json");
            if (!File.Exists(path))
            {
                Debug.LogError("project settings not found: " + path);
                names[0] = "Default";
                Array.Fill(masks, -1);
            }
            else
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
                int i = 0;
                foreach (JsonElement layer in doc.RootElement.GetProperty("layers").EnumerateArray())
                    names[i++] = layer.GetString() ?? "";
                foreach (JsonElement pair in doc.RootElement.GetProperty("layerCollisions").EnumerateArray())
                {
                    int a = Array.IndexOf(names, pair[0].GetString());
                    int b = Array.IndexOf(names, pair[1].GetString());
                    if (a < 0 || b < 0)
                    {
                        Debug.LogError("unknown layer in project settings: " + pair);
                        continue;
                    }
                    masks[a] |= 1 << b;
                    masks[b] |= 1 << a;
                }
            }
            collisionMasks = masks;
            layerNames = names;
        }
    }

    /// <summary>
    /// Moves by velocity and turns by angularVelocity (degrees/s) each fixed step. There is no
    /// gravity and no collision response: colliders only report triggers. Kinematic bodies keep
    /// their speeds (no drag, torque or sleeping).
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        // Box2D's angular sleep tolerance: a body turning slower than this, with no torque, stops.
        const float SleepAngularVelocity = 2f;

        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public bool simulated = true;

        bool hasMoveTarget;
        Vector2 moveTarget;
        float pendingTorque;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // Degrees about Z, kept in the transform.
        public float rotation { get => transform.rotation.angle; set => transform.rotation = new Quaternion(value); }

        // Mass times one square unit, as if the mass sat on a unit circle.
        public float inertia => mass;

        // Applied at the next fixed step.
        public void MovePosition(Vector2 target) => (hasMoveTarget, moveTarget) = (true, target);

        public void AddTorque(float torque) => pendingTorque += torque;

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                if (inertia > 0f)
                    angularVelocity += pendingTorque / inertia * dt * Mathf.Rad2Deg;
                angularVelocity *= 1f / (1f + dt * angularDrag);
                if (pendingTorque == 0f && Mathf.Abs(angularVelocity) < SleepAngularVelocity)
                    angularVelocity = 0f;
            }
            pendingTorque = 0f;
            if (hasMoveTarget)
            {
                hasMoveTarget = false;
                position = moveTarget;
            }
            else if (velocity.x != 0f || velocity.y != 0f)
                position += velocity * dt;
            if (angularVelocity != 0f)
                rotation += angularVelocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // The nearest Rigidbody2D on this object or a parent; none means a static collider.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        // World axis-aligned box of the collider.
        internal abstract void GetBox(out Vector2 min, out Vector2 max);

        internal virtual bool Contains(Vector2 p)
        {
            GetBox(out Vector2 min, out Vector2 max);
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// A rotated box is treated as the world-aligned box around its four corners, so its
        /// trigger overlaps and OverlapPoint hits cover more area than Unity's rotated shape.
        /// </summary>
        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            Vector2 half = size / 2f;
            for (int i = 0; i < 4; i++)
            {
                Vector2 corner = offset + new Vector2(i % 2 == 0 ? -half.x : half.x, i < 2 ? -half.y : half.y);
                Vector2 p = transform.TransformPoint(corner);
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector2 Center => transform.TransformPoint(offset);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            Vector2 c = Center;
            float r = WorldRadius;
            min = new Vector2(c.x - r, c.y - r);
            max = new Vector2(c.x + r, c.y + r);
        }

        internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static HashSet<long> overlapping = new HashSet<long>();

        public static int GetLayerCollisionMask(int layer) => ProjectSettings.CollisionMask(layer);

        // When several colliders contain the point, the one added last wins.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            for (int i = colliders.Count - 1; i >= 0; i--)
            {
                Collider2D c = colliders[i];
                if (IsLive(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(point))
                    return c;
            }
            return null;
        }

        static bool IsLive(Collider2D c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        internal static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            overlapping = new HashSet<long>();
        }

        // One fixed step: bodies move, then pairs that start to overlap send OnTriggerEnter2D.
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in bodies.ToArray())
            {
                if (!rb.destroyed && rb.simulated && rb.gameObject.activeInHierarchy)
                    rb.Step(dt);
            }

            var live = new List<Collider2D>();
            foreach (Collider2D c in colliders)
            {
                if (IsLive(c))
                    live.Add(c);
            }
            int n = live.Count;
            var mins = new Vector2[n];
            var maxs = new Vector2[n];
            var rbs = new Rigidbody2D[n];
            for (int i = 0; i < n; i++)
            {
                live[i].GetBox(out mins[i], out maxs[i]);
                rbs[i] = live[i].attachedRigidbody;
            }

            var now = new HashSet<long>();
            var enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D a = live[i];
                    Collider2D b = live[j];
                    if (rbs[i] == rbs[j] || (!a.isTrigger && !b.isTrigger))
                        continue;
                    if ((GetLayerCollisionMask(a.gameObject.layer) & (1 << b.gameObject.layer)) == 0)
                        continue;
                    if (!Overlaps(a, mins[i], maxs[i], b, mins[j], maxs[j]))
                        continue;
                    long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
                    now.Add(key);
                    if (!overlapping.Contains(key))
                        enters.Add((a, b));
                }
            }
            // A pair that stops overlapping just drops out of the set: no OnTriggerExit2D or
            // OnTriggerStay2D is ever sent in this stub, unlike Unity, which sends both.
            overlapping = now;

            foreach ((Collider2D a, Collider2D b) in enters)
            {
                SendEnter(a, b);
                SendEnter(b, a);
            }
        }

        // Strict overlap: touching edges do not count.
        static bool Overlaps(Collider2D a, Vector2 minA, Vector2 maxA, Collider2D b, Vector2 minB, Vector2 maxB)
        {
            if (minA.x >= maxB.x || minB.x >= maxA.x || minA.y >= maxB.y || minB.y >= maxA.y)
                return false;
            var ca = a as CircleCollider2D;
            var cb = b as CircleCollider2D;
            if (ca != null && cb != null)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (ca.Center - cb.Center).sqrMagnitude < r * r;
            }
            if (ca != null || cb != null)
            {
                CircleCollider2D circle = ca ?? cb;
                Vector2 min = ca != null ? minB : minA;
                Vector2 max = ca != null ? maxB : maxA;
                Vector2 c = circle.Center;
                var nearest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
                return (nearest - c).sqrMagnitude < circle.WorldRadius * circle.WorldRadius;
            }
            return true;
        }

        static void SendEnter(Collider2D self, Collider2D other)
        {
            if (!IsLive(self) || !IsLive(other))
                return;
            GameObject target = self.gameObject;
            EngineHost.SendTrigger(target, other);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != target)
                EngineHost.SendTrigger(rb.gameObject, other);
        }
    }
}
