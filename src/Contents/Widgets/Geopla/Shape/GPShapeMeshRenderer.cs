/*
 * Builds and refreshes a flat filled mesh for a shape. Points are triangulated, placed at z = 0,
 * wrapped in a Mesh and shown through a MeshRenderer with the shape's material on a named sorting
 * layer. GenerateMeshRenderer has to run first, because it adds the MeshRenderer and MeshFilter
 * that UpdateMeshRenderer reuses. The shape generator calls the polygon overload with the
 * vertices' local positions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla.Shape
{
    public class GPShapeMeshRenderer : MonoBehaviour
    {
        private const string WIDGET_LAYER = "Widgets";
        private const string ACTIVITY_LAYER = "Activity";

        public MeshRenderer MeshRenderer { get; set; }
        public MeshFilter MeshFilter { get; set; }

        /// <summary>
        /// Two-point variant: it uses the local positions of two vertices and attaches the
        /// components to this object rather than to the shape. It falls back to the shape's default
        /// material when none is set.
        /// </summary>
        public void GenerateMeshRenderer(GPShape shape, GPVertex gpVertexA, GPVertex gpVertexB, string layer = ACTIVITY_LAYER)
        {
            Vector2[] vertexs = new Vector2[]{ gpVertexA.transform.localPosition, gpVertexB.transform.localPosition };
            Triangulator triangulator = new Triangulator(vertexs);
            int[] tris = triangulator.Triangulate();
            Vector3[] vertices = new Vector3[vertexs.Length];

            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new Vector3(vertexs[i].x, vertexs[i].y, 0);
            }

            Mesh mesh = CreateMesh(vertices, tris);

            MeshRenderer = gameObject.AddComponent(typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            MeshFilter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
            MeshFilter.mesh = mesh;

            MeshRenderer.material = shape.MaterialAndColor.Material != null ? shape.MaterialAndColor.Material : shape.DefaultMaterialAndColor.Material;
            MeshRenderer.sortingLayerName = layer;
        }

        /// <summary>
        /// Polygon variant: the components go on the shape's own GameObject, while the references
        /// are stored on this component. The material is used as given, with no fallback.
        /// </summary>
        public void GenerateMeshRenderer(GPShape shape, Vector2[] vertexs, string layer = ACTIVITY_LAYER)
        {
            Triangulator triangulator = new Triangulator(vertexs);
            int[] tris = triangulator.Triangulate();
            Vector3[] vertices = new Vector3[vertexs.Length];

            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new Vector3(vertexs[i].x, vertexs[i].y, 0);
            }

            Mesh mesh = CreateMesh(vertices, tris);

            MeshRenderer = shape.gameObject.AddComponent(typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            MeshFilter = shape.gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
            MeshFilter.mesh = mesh;

            MeshRenderer.material = shape.MaterialAndColor.Material;
            MeshRenderer.sortingLayerName = layer;
        }

        /// <summary>
        /// Returns without work until a GenerateMeshRenderer call has created the filter. Otherwise
        /// it builds a new mesh from the given points, and the renderer, material and layer stay as
        /// they were.
        /// </summary>
        public void UpdateMeshRenderer(Vector2[] myPoints)
        {
            if (MeshFilter == null)
            {
                return;
            }

            Triangulator triangulator = new Triangulator(myPoints);
            int[] tris = triangulator.Triangulate();
            Vector3[] vertices = new Vector3[myPoints.Length];

            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new Vector3(myPoints[i].x, myPoints[i].y, 0);
            }

            Mesh mesh = CreateMesh(vertices, tris);
            MeshFilter.mesh = mesh;
        }

        private Mesh CreateMesh(Vector3[] vertices, int[] indices)
        {
            // Vertices are assigned before triangles because Unity rejects indices that point past
            // the current vertex count.
            var mesh = new Mesh
            {
                vertices = vertices,
                triangles = indices
            };

            mesh.RecalculateNormals();
            // Fresh bounds keep culling correct after the points change.
            mesh.RecalculateBounds();

            return mesh;
        }
    }
}
