// Stand-in for UnityEngine.Physics2D (Unity's 2D physics): no simulation; a ray is tested against
// the world rectangles of the active box colliders 2D on the layers asked for, nearest first.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                // The rectangle ignores the object's rotation, and the offset is added unscaled;
                // Unity rotates the box with its transform and scales the offset too.
                Vector2 center = (Vector2)box.transform.position + box.offset;
                Vector2 half = new Vector2(box.size.x * Mathf.Abs(box.transform.lossyScale.x), box.size.y * Mathf.Abs(box.transform.lossyScale.y)) / 2f;
                if (Intersect(origin, dir, center - half, center + half, out float at) && at <= distance)
                {
                    hits.Add(new RaycastHit2D { collider = box, distance = at, point = origin + dir * at });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        private static bool Intersect(Vector2 origin, Vector2 dir, Vector2 min, Vector2 max, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis], d = dir[axis];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < min[axis] || o > max[axis]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }
}
