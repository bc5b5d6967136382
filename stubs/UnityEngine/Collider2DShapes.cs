// Stand-in for BoxCollider2D and PolygonCollider2D (Unity's 2D physics): no physics runs; the
// colliders keep their shape.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        public Vector2 offset { get; set; }
        /// <summary>The collider keeps one path: path 0 is its points.</summary>
        public void SetPath(int index, Vector2[] points) { if (index == 0) this.points = points; }
    }
}
