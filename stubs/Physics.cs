// Stand-in of the game engine's physics and camera (UnityEngine): box colliders aligned to the
// world axes, overlap and ray queries, and a perspective camera. Not the engine: only the members
// that the game's scripts, the example and the tests call.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// The box stays aligned to the world axes and ignores the object's rotation, unlike Unity,
        /// where a box collider turns with its transform.
        /// </summary>
        internal Vector3 Min => transform.position + center - Half;
        internal Vector3 Max => transform.position + center + Half;
        Vector3 Half => new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) / 2f;
    }

    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// Only box colliders are ever found in this stub, whereas Unity's queries cover every
        /// collider type.
        /// </summary>
        static BoxCollider[] Live(int layerMask = ~0) => Engine.components
            .OfType<BoxCollider>()
            .Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
            .ToArray();

        static float[] Axes(Vector3 v) => new[] { v.x, v.y, v.z };

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Live().Where(c =>
        {
            float[] p = Axes(position), min = Axes(c.Min), max = Axes(c.Max);
            float squared = 0f;
            for (int i = 0; i < 3; i++)
            {
                float d = p[i] < min[i] ? min[i] - p[i] : p[i] > max[i] ? p[i] - max[i] : 0f;
                squared += d * d;
            }
            return squared <= radius * radius;
        }).ToArray<Collider>();

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => Live().Where(c =>
        {
            float[] min = Axes(c.Min), max = Axes(c.Max), lo = Axes(center - halfExtents), hi = Axes(center + halfExtents);
            for (int i = 0; i < 3; i++)
                if (lo[i] > max[i] || hi[i] < min[i]) return false;
            return true;
        }).ToArray<Collider>();

        /// <summary>
        /// Every layer is searched here, while Unity's overload without a mask leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(new Ray(origin, direction), maxDistance, ~0, out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray, maxDistance, layerMask, out hitInfo);

        /// <summary>The nearest box within the distance; a box that holds the origin is not hit.</summary>
        internal static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.PositiveInfinity;
            foreach (BoxCollider c in Live(layerMask))
            {
                float[] o = Axes(ray.origin), d = Axes(ray.direction), min = Axes(c.Min), max = Axes(c.Max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    inside &= o[i] >= min[i] && o[i] <= max[i];
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < min[i] || o[i] > max[i]) enter = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (inside || enter > exit || enter < 0f || enter > maxDistance || enter >= nearest) continue;
                nearest = enter;
                hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * enter, distance = enter };
            }
            return hitInfo.collider is not null;
        }
    }

    /// <summary>A perspective camera, 60 degrees vertical field of view, on a 1920 x 1080 screen,
    /// pixel (0,0) bottom left.</summary>
    public class Camera : Behaviour
    {
        const float Width = 1920f, Height = 1080f;
        static readonly float focal = Height / 2f / MathF.Tan(30f * MathF.PI / 180f);

        public float nearClipPlane = 0.3f;

        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Width / 2f + local.x / local.z * focal, Height / 2f + local.y / local.z * focal, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position, transform.rotation * new Vector3((position.x - Width / 2f) / focal, (position.y - Height / 2f) / focal, 1f));
    }
}
