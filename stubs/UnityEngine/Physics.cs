// Stand-in for UnityEngine.Physics (Unity's 3D physics): no simulation; a raycast is tested against
// the world bounds of the active box colliders and hits the nearest.
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            // Layers are not checked, so boxes on the Ignore Raycast layer are hit too, which
            // Unity's default mask leaves out.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled))
            {
                if (Intersect(ray, box.bounds, out float distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = box, distance = distance, point = ray.GetPoint(distance) };
                    found = true;
                }
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
            => Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end));

        private static bool Intersect(Ray ray, Bounds bounds, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis], direction = ray.direction[axis];
                float min = bounds.min[axis], max = bounds.max[axis];
                if (Mathf.Abs(direction) < 1e-8f)
                {
                    if (origin < min || origin > max) { distance = 0; return false; }
                    continue;
                }
                float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            // A ray that starts inside a box hits it at distance 0; Unity skips colliders the ray
            // starts in.
            distance = near;
            return near <= far;
        }
    }
}
