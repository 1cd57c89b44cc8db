// Stand-in for the engine's physics: plain boxes. A raycast finds the nearest enabled non-trigger
// box on an active object; trigger contacts are found each frame by Host.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Any collider other than BoxCollider is a single point in this stub, so Raycast skips it,
    /// while Unity hits its real shape.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal bool Live => enabled && owner.InScene && owner.activeInHierarchy;

        internal virtual void GetBounds(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }

        internal bool Overlaps(Collider other)
        {
            GetBounds(out Vector3 aMin, out Vector3 aMax);
            other.GetBounds(out Vector3 bMin, out Vector3 bMax);
            return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The box scaled and turned by its transform, as an axis-aligned box.</summary>
        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 middle = transform.TransformPoint(center);
            Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            float r = transform.worldAngleZ * Mathf.Deg2Rad;
            float cos = Math.Abs((float)Math.Cos(r));
            float sin = Math.Abs((float)Math.Sin(r));
            // Only the z angle turns the box, and the result is the axis-aligned box around it;
            // Unity tests the turned box itself, so corners can be hit here that Unity misses.
            var extent = new Vector3(Math.Abs(half.x) * cos + Math.Abs(half.y) * sin, Math.Abs(half.x) * sin + Math.Abs(half.y) * cos, Math.Abs(half.z));
            min = middle - extent;
            max = middle + extent;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;

        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (Collider c in Host.objects.SelectMany(go => go.components.OfType<Collider>()))
            {
                // Triggers are always skipped in this stub, while Unity's Raycast hits them by
                // default.
                if (!c.Live || c.isTrigger)
                {
                    continue;
                }
                c.GetBounds(out Vector3 min, out Vector3 max);
                // A box scaled to nothing, such as a button still popping in, is not hit.
                if (min.x >= max.x || min.y >= max.y || min.z >= max.z)
                {
                    continue;
                }
                if (Entry(ray, min, max, out float distance) && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider is not null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        // Where the ray enters the box; a ray that starts inside a box does not see it.
        private static bool Entry(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            float near = float.MinValue;
            float far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near > 0f;
        }
    }
}
