using Contents.Widgets.Geopla.Tools;
using UnityEngine;

namespace Contents.Widgets.Geopla.Shape.Instantiators
{
    /// <summary>
    /// Dependent vectors make rubber bands (closed shapes); independent ones make yarn (open
    /// lines).
    /// </summary>
    public enum Vector2Type
    {
        dependent,
        independent
    }

    /// <summary>
    /// A dispenser in the tools panel: dropping it on the board creates a two-vertex rubber band
    /// or yarn at the nearest grid point and the one beside it, then the dispenser is used up.
    /// A drop away from the board sends it back to its place.
    /// </summary>
    public class GPShapeInstantiator : GPTool
    {
        [SerializeField] private Vector2Type _vectorType = Vector2Type.dependent;

        private GPGeoplaController _geopla;
        private Vector3 _startPosition;
        private bool _isResponsive = true;

        public Vector2Type VectorType => _vectorType;
        public GPShape CreatedGPShape { get; private set; }
        public GPColorsTool.MaterialAndColor MaterialAndColor { get; set; }
        public bool IsSplittable { get; set; } = true;
        public int MaxGPVertexs { get; set; } = -1;

        public Color ImageColor
        {
            get => ToolImage != null ? ToolImage.color : Color.white;
            set { if (ToolImage != null) ToolImage.color = value; }
        }

        public void Init(GPGeoplaController geopla)
        {
            _geopla = geopla;
        }

        /// <summary>
        /// The dispenser can be dragged only while the board has a grid.
        /// </summary>
        public void ManageResponsive(bool unlocked)
        {
            _isResponsive = unlocked;
            if (Draggable != null) Draggable.IsDraggable = unlocked && !IsLocked;
        }

        public override void Lock()
        {
            base.Lock();
            ManageResponsive(_isResponsive);
        }

        public override void Unlock()
        {
            base.Unlock();
            ManageResponsive(_isResponsive);
        }

        private new void Awake()
        {
            base.Awake();
            _startPosition = transform.position;
            if (Draggable != null) Draggable.OnDragEndEvent += OnDropped;
        }

        private void OnDropped(GameObject dropped)
        {
            GPGridController grid = _geopla != null ? _geopla.Grid : GPGridController.Instance;
            GPPoint[] points = grid != null ? grid.GridGPPoints : null;
            int nearest = NearestPoint(points, transform.position);
            float spacing = grid != null ? grid.MinGPVertexDistance : 0f;
            if (nearest < 0 || ((Vector2)(points[nearest].transform.position - transform.position)).sqrMagnitude > spacing * spacing)
            {
                transform.position = _startPosition;
                return;
            }

            // The second vertex goes on the grid point closest to one spacing to the right.
            Vector2 first = points[nearest].transform.position;
            int second = NearestPoint(points, first + Vector2.right * spacing, nearest);
            Vector2[] positions = { first, points[second].transform.position };
            GPVector2.Type type = _vectorType == Vector2Type.dependent ? GPVector2.Type.rubber : GPVector2.Type.yarn;

            CreatedGPShape = _geopla.ShapeGenerator.Generate(positions, type, MaterialAndColor, GPShape.PolygonTypes.none,
                false, IsSplittable, true);

            UseTool();
            Destroy(gameObject);
        }

        private static int NearestPoint(GPPoint[] points, Vector2 position, int excluded = -1)
        {
            int nearest = -1;
            float nearestSqrDistance = float.MaxValue;
            for (int i = 0; points != null && i < points.Length; i++)
            {
                if (i == excluded || points[i].IsLocked) continue;
                float sqrDistance = ((Vector2)points[i].transform.position - position).sqrMagnitude;
                if (sqrDistance < nearestSqrDistance)
                {
                    nearestSqrDistance = sqrDistance;
                    nearest = i;
                }
            }
            return nearest;
        }
    }
}
