/*
 * Models one shape on the geoboard as a chain of GPVector2 edges, each linked to the next through
 * RightAdjacentVector. From that chain it derives vertices, geometry tests, area, the click
 * collider and the fill mesh. Init must run once first: it stores the root edge, the controller
 * and the polygon settings, and subscribes to the root edge's events. Later edges join through
 * OnAdjacentVectorIsCreated and leave through OnVectorIsDestroyed, which keeps _vectorsList in
 * step with the chain. Selection is held both in _isSelected and in the controller's
 * SelectedShapes collection, and it spreads to a linked parent and child shape. Static events tell
 * other code about creation, destruction and selection changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.AppletControllers.D3;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Tools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.Geopla.Shape
{
    public class GPShape : MonoBehaviour
    {
        #region CONSTANTS_FIELDS
        
        /// <summary>
        /// The two lookup helpers below scan these values through Enum.GetValues in ascending
        /// numeric order, so changing a value changes which kind they return.
        /// </summary>
        public enum PolygonTypes
        {
            none=0,
            triangle=1,
            square=2,
            rectangle=3,
            quadrilateral=4,
            pentagon=5,
            hexagon=6,
            heptagon=7,
            octagon=8,
            nonagon=9,
            decagon=10,
            trapezoid=11,
            rhombus=12,
            trapezius=13,
            parallelogram=14,
            concaveQuad=15,
            triangleAcutangle=16,
            triangleRectangle=17,
            triangleObtusangle=18,
            triangleIsosceles=19,
            triangleScalane=20,
            StraightSegment=21, 
            OpenPolygonalLine=22,
            ClosedPoligonalLine=23,
            NonOrthogonalSquare=24,
            NonOrthogonalRectangle=25,
            Circle=26,
            Ellipsis=27,
            triangleIsosclesRectangle = 28,
        }

        public static readonly Color DEFAULT_COLOR = Color.white;
        /// <summary>
        /// UpdateCollider pushes each vertex away from the vertex average by this factor, so a
        /// vertex 1 unit from that centre ends up 1.2 units from it.
        /// </summary>
        private const float COLLIDER_SCALE_FACTOR = 1.2f;
        
        #endregion
        #region SERIALIZED_FIELDS
        
        [SerializeField] private Transform _vertexsParent;
        [SerializeField] private Transform _vectorsParent;
        [SerializeField] private TextArea _textArea;
        [SerializeField] private PolygonCollider2D _collider;
        [SerializeField] private GPDeselectableZone _deselectableZone;
        [SerializeField] private GPLineController _lineController;
        [SerializeField] private GPShapeMeshRenderer _meshRendererController;
        [SerializeField] private GPColorsTool.MaterialAndColor _defaultMaterialAndColor;
        [SerializeField] private Canvas _shapeCanvas;
        
        #endregion
        #region FIELDS

        public delegate void GPShapeDelegate(GPShape gpShape);
        private CanvasGroup _canvasGroup;
        private PolygonTypes _polygonType = PolygonTypes.none;
        /// <summary>
        /// -1 is kept when Init gets no limit; this class only stores and exposes the value.
        /// </summary>
        private int _maxGPVertexs = -1;
        private bool _isSelected = false;
        private bool _isClosed = false;
        private bool _isInited = false;
        private Color _color = DEFAULT_COLOR;
        /// <summary>
        /// Handle to the running highlight. Highlight uses it to stop a run and restore colour and
        /// alpha, and HighlightCoroutine clears it when it ends.
        /// </summary>
        private Coroutine _highlightCoroutine = null;
        /// <summary>
        /// Colour saved by HighlightCoroutine before it switches to cyan, and restored when a
        /// highlight ends or is interrupted.
        /// </summary>
        private Color _highlightLastColor = DEFAULT_COLOR;
        /// <summary>
        /// Set by Deselect and cleared in the next LateUpdate, so it reads true only for the rest
        /// of the frame in which a deselect happened.
        /// </summary>
        private bool _isDeselecting = false;
        private GPShape _parentGPShape;
        private GPShape _childGPShape;
        /// <summary>
        /// True while any GPVertex anywhere is being dragged, because it follows the static drag
        /// events and not only this shape's vertices.
        /// </summary>
        private bool _movingVertex;
        /// <summary>
        /// Last value returned by CalculateAreaOfShape, returned again unchanged while a drag is in
        /// progress.
        /// </summary>
        private float _lastArea = 0;
        /// <summary>
        /// Edges of the shape; index 0 is the start of every walk that follows RightAdjacentVector.
        /// </summary>
        private List<GPVector2> _vectorsList = new List<GPVector2>();
        private GPColorsTool.MaterialAndColor _shapeMaterial;
        private bool _isSplittable =true;
        private bool _isDestructable = true;
        private bool _isSelectable = true;
        private GPVector2.Type _type;

        private GPGeoplaController _geoplaController;
        
        /// <summary>
        /// Counts live shapes: Awake raises it and uses it for the object's name, and OnDestroy
        /// lowers it, so a name can repeat after shapes are destroyed.
        /// </summary>
        private static int _shapesCount = 0;
        private static bool _showDistances = false;
        private static bool _showAngles = false;
        
        #endregion
        #region EVENTS

        /// <summary>
        /// These fire for every shape, so subscribers tell shapes apart by the argument; a handler
        /// stays attached until it is removed, independent of any shape's lifetime.
        /// </summary>
        public static event GPShapeDelegate OnGPShapeIsCreated;
        public static event GPShapeDelegate OnGPShapeIsDestroyed;
        public static event GPShapeDelegate OnGPShapeIsSelected;
        public static event GPShapeDelegate OnGPShapeIsDeSelected;
        
        /// <summary>
        /// Per-instance destroy event, raised in OnDestroy before the static OnGPShapeIsDestroyed.
        /// </summary>
        public event GPShapeDelegate OnDestroyEvent;

        #endregion
        #region PROPERTIES

        public GPShape ParentGPShape
        {
            get => _parentGPShape;
            set => _parentGPShape = value;
        }

        public GPShape ChildGPShape
        {
            get => _childGPShape;
            set => _childGPShape = value;
        }

        public Canvas ShapeCanvas
        {
            get => _shapeCanvas;
        }
        
        public GPColorsTool.MaterialAndColor MaterialAndColor
        {
            get => _shapeMaterial;
            set => _shapeMaterial = value;
        }
        
        public GPShapeMeshRenderer GPShapeMeshRendererController => _meshRendererController;

        public GPVector2.Type Type
        {
            get => _type;
            set => _type = value;
        }

        public GPColorsTool.MaterialAndColor DefaultMaterialAndColor
        {
            get => _defaultMaterialAndColor;
            set => _defaultMaterialAndColor = value;
        }

        /// <summary>
        /// UpdateMeshRendererPoints and UpdateCollider skip shapes with no edges and shapes of the
        /// yarn type.
        /// </summary>
        public bool IsNotCheckable =>  _vectorsList.Count <= 0 || _type == GPVector2.Type.yarn;

        /// <summary>
        /// Write-only; it pushes the same visibility to each edge's measure panel.
        /// </summary>
        public bool MeasurePanelVisibility
        {
            set
            {
                for (int i = 0; i < _vectorsList.Count; i++)
                {
                    _vectorsList[i].MeasurePanelVisibility = value;
                }
            }
        }
        
        public static bool ShowDistances
        {
            get => _showDistances;
            set => _showDistances = value;
        }
        
        public static bool ShowAngle
        {
            get => _showAngles;
            set => _showAngles = value;
        }
        
        /// <summary>
        /// An open chain of n edges has n+1 endpoints, while a closed one shares its last endpoint
        /// with the first. For example, 3 edges give 3 vertices when closed and 4 when open.
        /// </summary>
        public int VertexsCount => _isClosed ? _vectorsList.Count : _vectorsList.Count + 1;
        
        /// <summary>
        /// Compares each edge's Length with the one before it by exact float equality and stops at
        /// the first difference; zero or one edge gives true.
        /// </summary>
        public bool HasEqualSidesLength
        {
            get
            {
                bool condition = true;
                for (int i = 1; i < _vectorsList.Count && condition ; i++)
                {
                    condition = _vectorsList[i].Length == _vectorsList[i - 1].Length;
                }
                return condition;
            }
        }
        
        public bool IsSplittable => _isSplittable;

        public int SidesCount => _vectorsList.Count;
        
        public bool IsInited => _isInited;
        
        /// <summary>
        /// The getter reads the first edge's colour, so it needs at least one edge. The setter also
        /// keeps the colour in _color and applies it to each edge.
        /// </summary>
        public Color CurrentColor
        {
            get => _vectorsList[0].VectorColor;
            set
            {
                _color = value;
                for (int i = 0; i < _vectorsList.Count;i++)
                {
                    _vectorsList[i].VectorColor = value;
                }
            }
        }
        
        public bool IsDestructable
        {
            get => _isDestructable;
            set => _isDestructable = value;
        }

        public bool IsSelectable
        {
            get => _isSelectable;
            set => _isSelectable = value;
        }

        public bool IsDeselecting => _isDeselecting;

        public bool IsSelected => _isSelected;

        public Transform VertexsParent => _vertexsParent;
        
        public Transform VectorsParent => _vectorsParent;

        public bool IsClosed { get => _isClosed; set => _isClosed = value; }

        public bool IsRotated { get ; set; }

        public List<GPVector2> VectorsList => _vectorsList;

        public PolygonTypes PolygonType => _polygonType;

        #endregion
        #region PUBLIC_METHODS

        /// <summary>
        /// Walks the chain from the first edge through RightAdjacentVector, one step per edge, and
        /// writes the argument straight into each start vertex's Draggable.enabled, so true turns
        /// dragging on. Needs at least one edge.
        /// </summary>
        public void BlockVertexDrag(bool block)
        {
            var vector = _vectorsList[0];
            var i = 0;
            do
            {
                vector.A.Draggable.enabled = block;
                vector = vector.RightAdjacentVector;
                i++;
            } while (i < _vectorsList.Count);
        }

        /// <summary>
        /// Hides each vertex GameObject; for an open shape this includes the end point of the last
        /// edge.
        /// </summary>
        public void DeactivateVertices()
        {
            for (int i = 0; i < VertexsCount; i++)
            {
                var vertice = Vertices[i];
                vertice.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Lets the shape's canvas sort apart from its parent canvas. Layer and order are written
        /// even when overriding is switched off.
        /// </summary>
        public void OverrideSortingOnShape(bool isOverriding, string layer = "Activity", int sortingOrder = 0)
        {
            _shapeCanvas.overrideSorting = isOverriding;
            _shapeCanvas.sortingLayerName = layer;
            _shapeCanvas.sortingOrder = sortingOrder;
        }
        
        /// <summary>
        /// Sets only overrideSorting on each vertex's own canvas and leaves layer and order as they
        /// are.
        /// </summary>
        public void OverrideSortingOnVertices(bool isOverriding)
        {
            for (int i = 0; i < VertexsCount; i++)
            {
                var vertice = Vertices[i];
                vertice.Canvas.overrideSorting = isOverriding;
            }
        }
        
        public void DisableVerticesRaycast()
        {
            for (int i = 0; i < VertexsCount; i++)
            {
                Vertices[i].DisableRaycastTarget();
            }
        }
        
        public void EnableVerticesRaycast()
        {
            for (int i = 0; i < VertexsCount; i++)
            {
                Vertices[i].EnableRaycastTarget();
            }
        }
        
        /// <summary>
        /// True when all edges have the same length rounded to 2 decimals and every angle to the
        /// right-hand neighbour, rounded to whole degrees, equals the first angle found. For a
        /// square of side 1, every length is 1.00 and every neighbour angle is 90, so it returns
        /// true; a 1 by 2 rectangle fails on length.
        /// </summary>
        public bool ShapeIsRegular
        {
            get
            {
                var lengthDiffers = false;
                var angleDiffers = false;
                float currentAngle = -1f;
                // Outer loop stops at the first mismatch.
                for (int i = 0; i < _vectorsList.Count && !lengthDiffers && !angleDiffers; i++)
                {
                    var vector = _vectorsList[i];

                    var currentVectorPosition =
                        vector.B.transform.position - vector.A.transform.position;
                    
                    // Every other edge is compared with this one, so the lengths are checked
                    // pairwise across the whole shape.
                    for (int j = 0; j < _vectorsList.Count && !lengthDiffers; j++)
                    {
                        var vectorToIterate = _vectorsList[j];
                            
                        if(vector != vectorToIterate)
                        {
                            var vectorToIteratePosition =
                                vectorToIterate.B.transform.position - vectorToIterate.A.transform.position;
                            var currentLenght = (float)Math.Round(currentVectorPosition.magnitude,2);
                            var vectorToIterateLenght = (float)Math.Round(vectorToIteratePosition.magnitude,2);
                            
                            lengthDiffers = currentLenght != vectorToIterateLenght;
                        }
                    }

                    // Angle between the directions of this edge and the next edge. Only its
                    // equality across edges matters here.
                    float vectorAngle = 
                        Mathf.RoundToInt(Vector3.Angle((vector.RightAdjacentVector.B.transform.position -
                                                        vector.RightAdjacentVector.A.transform.position),
                            (currentVectorPosition)));

                    // -1 marks that no angle has been recorded yet; Vector3.Angle never returns a
                    // negative value.
                    if (currentAngle == -1)
                    {
                        currentAngle = vectorAngle;
                    }
                    else
                    {
                        angleDiffers = vectorAngle != currentAngle;                        
                        
                    }
                }

                return !lengthDiffers && !angleDiffers;
            }
        }
        
        /// <summary>
        /// Tests ordered pairs of distinct edges and returns true at the first pair pointing the
        /// same or the opposite way. The angle is rounded to whole degrees, so edges within about
        /// half a degree count as parallel.
        /// </summary>
        public bool HasTwoParallelSides
        {
            get
            {
                var hasTwoParallelSides = false;
                for (int i = 0; i < _vectorsList.Count && !hasTwoParallelSides; i++)
                {
                    var currentVector = _vectorsList[i];
                    for (int j = 0; j < _vectorsList.Count && !hasTwoParallelSides; j++)
                    {
                        var iterationVector = _vectorsList[j];
                        if(currentVector != iterationVector)
                        {
                            var angleBetweenVectors =
                                Mathf.Round(Vector3.Angle(currentVector.B.transform.position - currentVector.A.transform.position,
                                    (iterationVector.B.transform.position - iterationVector.A.transform.position)));

                            hasTwoParallelSides = angleBetweenVectors == 0 || angleBetweenVectors == 180;
                        }
                    }
                }

                return hasTwoParallelSides;
            }
        }
        
        /// <summary>
        /// World-space x and y of each edge's start point, plus the last edge's end point when the
        /// shape is open; the length equals VertexsCount. Needs at least one edge.
        /// </summary>
        public Vector2[] VertexPositions
        {
            get
            {
                var onlyClosedVertexs = new Vector2[VertexsCount];
                var i = 0;

                for (i = 0; i < _vectorsList.Count; i++)
                {
                    onlyClosedVertexs[i] = new Vector2(_vectorsList[i].A.transform.position.x,_vectorsList[i].A.transform.position.y) ;
                }

                // If shape is not closed, the last vertex is the Last vector end point
                if (!IsClosed) onlyClosedVertexs[i] = new Vector2(_vectorsList[i - 1].B.transform.position.x,_vectorsList[i - 1].B.transform.position.y);

                return onlyClosedVertexs;
            }
        }
        
        /// <summary>
        /// Same order as VertexPositions but returns the vertex objects, building a new array on
        /// each access.
        /// </summary>
        public GPVertex[] Vertices
        {
            get
            {
                var vertices = new GPVertex[VertexsCount];
                var i = 0;

                for (i = 0; i < _vectorsList.Count; i++)
                {
                    vertices[i] = _vectorsList[i].A;
                }

                // If shape is not closed, the last vertex is the Last vector end point
                if (!_isClosed) vertices[i] = _vectorsList[i - 1].B;

                return vertices;
            }
        }

        /// <summary>
        /// Needs exactly four positions. It compares side 0→1 with side 2→3 and side 1→2 with side
        /// 3→0, and each pair must round to 0 or 180 degrees. For example, with
        /// (0,0),(2,0),(3,1),(1,1), u=(2,0) and w=(-2,0) give 180, and v=(1,1) and z=(-1,-1) give
        /// 180, so the result is true.
        /// </summary>
        public bool IsParallelogram
        {
            get
            {
                var result = false;

                var n = VertexPositions;
                if (n.Length == 4)
                {
                    var u = n[1] - n[0];
                    var v = n[2] - n[1];
                    var w = n[3] - n[2];
                    var z = n[0] - n[3];

                    var angle1 = Mathf.Round(Vector3.Angle(u, w));
                    var angle2 = Mathf.Round(Vector3.Angle(v, z));

                    result = (angle1 == 0 || angle1 == 180) &&
                             (angle2 == 0 || angle2 == 180);
                }

                return result;
            }
        }

        public int MaxGPVertexs => _maxGPVertexs;
        public TextArea AreaText => _textArea;

        public bool MovingVertex => _movingVertex;

        public GPLineController LineController => _lineController;

        public GPVertex LastCreatedVertex { get; set; }

        /// <summary>
        /// Same toggle as OnVectorClick. Select and Deselect both return at once when the shape is
        /// not selectable.
        /// </summary>
        public void ToogleSelection()
        {
            if (IsSelected)
                Deselect();
            else
                Select();
        }
        
        /// <summary>
        /// When a limit is set (MaxSelectableShapes not -1) and already reached, every selected
        /// shape is deselected and only this one is added; that path neither selects the parent or
        /// child nor checks propagate. Otherwise the parent and child are selected with propagate
        /// false, so only the shape that started the chain raises OnGPShapeIsSelected.
        /// </summary>
        public void Select(bool propagate = true)
        {
            if (!_isSelectable)
                return;

            if (_geoplaController.MaxSelectableShapes != -1 &&
                _geoplaController.SelectedShapes.Count >= _geoplaController.MaxSelectableShapes)
            {
                // Copied with ToList because Deselect removes shapes from SelectedShapes while
                // this loop runs.
                var selectedShapes = _geoplaController.SelectedShapes.ToList();
                for (int i = 0; i < selectedShapes.Count; i++)
                {
                    selectedShapes[i].Deselect();
                }
                
                _geoplaController.SelectedShapes.Add(this);
                ManageSelection(true);

                OnGPShapeIsSelected?.Invoke(this);
            }
            else
            {
                _geoplaController.SelectedShapes.Add(this);
                
                // Runs before the parent and child calls, so their own IsSelected checks already
                // see this shape as selected and do not call back into it.
                ManageSelection(true);
                
                if(_parentGPShape != null && !_parentGPShape.IsSelected)
                    _parentGPShape.Select(false);

                if(_childGPShape != null && !_childGPShape.IsSelected)
                    _childGPShape.Select(false);
                
                if(propagate)
                    OnGPShapeIsSelected?.Invoke(this);
            }
        }

        /// <summary>
        /// Clears this shape's edges, then the linked parent and child, then raises
        /// OnGPShapeIsDeSelected. Only after that is the shape removed from SelectedShapes, so
        /// handlers still find it there. IsSelected is not checked first, so calling this on an
        /// unselected shape still raises the event.
        /// </summary>
        public void Deselect()
        {
            if (!_isSelectable)
                return;

            // Done first so the parent and child, when they deselect, see this shape as unselected
            // and do not call Deselect on it again.
            ManageSelection(false);
            
            if(_parentGPShape != null && _parentGPShape.IsSelected)
                _parentGPShape.Deselect();

            if(_childGPShape != null && _childGPShape.IsSelected)
                _childGPShape.Deselect();

            _isDeselecting = true;
            OnGPShapeIsDeSelected?.Invoke(this);

            if (_geoplaController.SelectedShapes.Contains(this))
            {
                _geoplaController.SelectedShapes.Remove(this);
            }
        }   
        
        /// <summary>
        /// Feeds the fill mesh with each edge's start point in local space, taken in chain order
        /// from the first edge. Does nothing for shapes with no edges, for yarn shapes, or while no
        /// material is set.
        /// </summary>
        public void UpdateMeshRendererPoints()
        {
            if (IsNotCheckable) return;
            
            if (MaterialAndColor.Material == null)
                return;
            
            var points = new Vector2[_vectorsList.Count];

            var _vector = _vectorsList[0];
            var i = 0;
            do
            {
                points[i] = (Vector2)_vector.A.transform.localPosition;
                _vector = _vector.RightAdjacentVector;
                i++;
            } while (i < _vectorsList.Count);

            _meshRendererController.UpdateMeshRenderer(points);
        }

        /// <summary>
        /// Assigns the stored material only when a mesh renderer is present.
        /// </summary>
        public void UpdateMeshRendererColor()
        {  
            if(GPShapeMeshRendererController.MeshRenderer != null)
                GPShapeMeshRendererController.MeshRenderer.material = _shapeMaterial.Material;
        }
        
        /// <summary>
        /// Builds the click collider from the chain in local space. With two or more edges, each
        /// start point is scaled away from their average by COLLIDER_SCALE_FACTOR. A single edge
        /// yields only one start point, so a thin four-point shape is built around the segment
        /// instead.
        /// </summary>
        public void UpdateCollider()
        {
            if(IsNotCheckable) return;
            
            var points = new Vector2[_vectorsList.Count];

            var _vector = _vectorsList[0];
            var averagePosition = Vector3.zero;

            for(int i = 0; i < _vectorsList.Count; i++)
            {
                averagePosition.x += _vector.A.transform.localPosition.x;
                averagePosition.y += _vector.A.transform.localPosition.y;
                _vector = _vector.RightAdjacentVector;
            }

            // Count is at least 1 here, because IsNotCheckable returned early on an empty list.
            averagePosition /= _vectorsList.Count;
            _vector = _vectorsList[0];
            if (_vectorsList.Count > 1)
            {
                for (int i = 0; i < _vectorsList.Count; i++)
                {
                    points[i] = (Vector2)((_vector.A.transform.localPosition - averagePosition) *
                                          COLLIDER_SCALE_FACTOR + averagePosition);
                    _vector = _vector.RightAdjacentVector;
                }
            }
            else
            {
                // Rotates the offset from the midpoint to A by 3 and -3 degrees, which lands near
                // A, and by 177 and 183 degrees, which lands near B. For A=(-1,0) and B=(1,0) this
                // gives about (-0.999,-0.052), (0.999,-0.052), (0.999,0.052) and (-0.999,0.052), a
                // narrow rectangle along the segment.
                points = new Vector2[4];
                // The midpoint of the segment replaces the average computed above.
                averagePosition = _vector.A.transform.localPosition + _vector.B.transform.localPosition;
                averagePosition /= 2;

                var RotPoint = _vector.A.transform.localPosition - averagePosition;
                for (int i = 0; i < 4; i++)
                {
                    float angle = 0f;
                    switch (i)
                    {
                        case 0:
                            angle = 3f * Mathf.Deg2Rad;
                            break;
                        case 1:
                            angle = 177f * Mathf.Deg2Rad;
                            break;
                        case 2:
                            angle = 183f * Mathf.Deg2Rad;
                            break;
                        case 3:
                            angle = -3f * Mathf.Deg2Rad;
                            break;
                    }

                    // Rotations angle in radians.
                    float ca = Mathf.Cos(angle);
                    float sa = Mathf.Sin(angle);
                    // Standard 2D rotation of RotPoint by angle; the next line moves the result
                    // back around the midpoint.
                    float rotRPX = ((RotPoint.x) * ca) - ((RotPoint.y) * sa);
                    float rotRPY = ((RotPoint.x) * sa) + ((RotPoint.y) * ca);
                    points[i] = new Vector2(rotRPX + averagePosition.x, rotRPY + averagePosition.y);
                }
            }
            
            _collider.points = points;
        }

        /// <summary>
        /// Restarting mid-highlight first restores the saved colour and full alpha, so the new run
        /// saves the real colour and not cyan.
        /// </summary>
        public void Highlight(int iterations = 2)
        {
            if(_highlightCoroutine != null)
            {
                StopCoroutine(_highlightCoroutine);
                CurrentColor = _highlightLastColor;
                _canvasGroup.alpha = 1f;
            }
            
            _highlightCoroutine = StartCoroutine(HighlightCoroutine(iterations));
        }
        
        public void DestroyGPShape()
        {
            // Unity runs OnDestroy, which does the cleanup and raises the destroy events.
            Destroy(gameObject);
        }

        /// <summary>
        /// A null material falls back to the default material. The colour goes to the edges and is
        /// also stored with the material.
        /// </summary>
        public void SetColor(Color color, Material material)
        {
            CurrentColor = color;
            _shapeMaterial.Material = (material == null) ? _defaultMaterialAndColor.Material : material;
            _shapeMaterial.Color = color;
            UpdateMeshRendererColor();
        }

        public void SetSplittable(bool isSplittable)
        {
            _isSplittable = isSplittable;
        }

        /// <summary>
        /// Same effect as DisableVerticesRaycast, with the count taken from Vertices.Length.
        /// </summary>
        public void DisableAllVerticesRayCast()
        {
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vertices[i].DisableRaycastTarget();
            }
        }
        
        #endregion
        #region PUBLIC_STATIC_METHODS

        /// <summary>
        /// Side count for the closed polygon kinds listed. Every other kind returns 0, including
        /// none, concaveQuad, the line kinds, Circle, Ellipsis, the NonOrthogonal kinds and
        /// triangleIsosclesRectangle.
        /// </summary>
        public static int PolygonTypeSides(PolygonTypes polygonType)
        {
            var result = 0;
            
            switch (polygonType)
            {
                case PolygonTypes.triangle:
                case PolygonTypes.triangleAcutangle:
                case PolygonTypes.triangleRectangle:
                case PolygonTypes.triangleObtusangle:
                case PolygonTypes.triangleIsosceles:
                case PolygonTypes.triangleScalane:
                    result = 3;
                    break;
                case PolygonTypes.square:
                case PolygonTypes.rectangle:
                case PolygonTypes.quadrilateral:
                case PolygonTypes.trapezoid:
                case PolygonTypes.rhombus:
                case PolygonTypes.trapezius:
                case PolygonTypes.parallelogram:
                    result = 4;
                    break;
                case PolygonTypes.pentagon:
                    result = 5;
                    break;
                case PolygonTypes.hexagon:
                    result = 6;
                    break;
                case PolygonTypes.heptagon:
                    result = 7;
                    break;
                case PolygonTypes.octagon:
                    result = 8;
                    break;
                case PolygonTypes.nonagon:
                    result = 9;
                    break;
                case PolygonTypes.decagon:
                    result = 10;
                    break;
            }

            return result;
        }
        
        /// <summary>
        /// Returns the first kind, in ascending numeric order, with more sides than the argument,
        /// or none. For example, 3 gives square (value 2, 4 sides) and 10 gives none.
        /// </summary>
        public static PolygonTypes GetPolygonTypeWithSidesLargerThan(int sidesLength)
        {
            var result = PolygonTypes.none;
            var array = Enum.GetValues(typeof(PolygonTypes));
            foreach (var v in array)
            {
                var i = (PolygonTypes) v;

                if (PolygonTypeSides(i) > sidesLength)
                {
                    result = i;
                    break;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Returns the first kind in numeric order whose side count is non-zero and below the
        /// argument. Any argument above 3 gives triangle; 3 or less gives none.
        /// </summary>
        public static PolygonTypes GetPolygonTypeWithSidesMinerThan(int sidesLength)
        {
            var result = PolygonTypes.none;
            var array = Enum.GetValues(typeof(PolygonTypes));
            foreach (var v in array)
            {
                var i = (PolygonTypes) v;

                if (PolygonTypeSides(i) > 0 && PolygonTypeSides(i) < sidesLength)
                {
                    result = i;
                    break;
                }
            }

            return result;
        }
        
        /// <summary>
        /// True when any entry of checkTypes appears in the list that
        /// PolygonTypeTree.FindPolygonTypes returns for polygonType; an empty checkTypes gives
        /// false.
        /// </summary>
        public static bool IsPolygonType(PolygonTypes[] checkTypes, PolygonTypes polygonType)
        {
            var result = false;
            var currentPolygonTypes = PolygonTypeTree.FindPolygonTypes(polygonType);
            for (int i = 0; i < checkTypes.Length; i++)
            {
                for (int j = 0; j < currentPolygonTypes.Count; j++)
                {
                    if (checkTypes[i] == currentPolygonTypes[j])
                    {
                        result = true;
                        break;
                    }
                }

                if (result)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Matches nine named four-sided kinds.
        /// </summary>
        public static bool IsQuadrilateral(PolygonTypes polygonType)
        {
            return polygonType == PolygonTypes.square ||
                   polygonType == PolygonTypes.rectangle ||
                   polygonType == PolygonTypes.trapezoid ||
                   polygonType == PolygonTypes.rhombus ||
                   polygonType == PolygonTypes.trapezius ||
                   polygonType == PolygonTypes.parallelogram ||
                   polygonType == PolygonTypes.concaveQuad ||
                   polygonType == PolygonTypes.NonOrthogonalRectangle ||
                   polygonType == PolygonTypes.NonOrthogonalSquare;
        }

        /// <summary>
        /// Matches six triangle kinds.
        /// </summary>
        public static bool IsTriangle(PolygonTypes polygonType)
        {
            return polygonType == PolygonTypes.triangle||
                   polygonType == PolygonTypes.triangleAcutangle||
                   polygonType == PolygonTypes.triangleIsosceles||
                   polygonType == PolygonTypes.triangleObtusangle||
                   polygonType == PolygonTypes.triangleRectangle||
                   polygonType == PolygonTypes.triangleScalane;
        }
        
        #endregion
        #region MONOBEHAVIOUR_METHODS

        /// <summary>
        /// LateUpdate runs after all Update calls, so clearing here limits IsDeselecting to the
        /// frame in which it was set.
        /// </summary>
        void LateUpdate()
        {
            if (_isDeselecting)
            {
                _isDeselecting = false;
            }
        }
        
        /// <summary>
        /// Names the object from the live-shape counter and subscribes to the static vertex drag
        /// events; OnDestroy undoes both.
        /// </summary>
        void Awake()
        {
            _shapesCount++;
            _canvasGroup = GetComponent<CanvasGroup>();
            name = "s" + _shapesCount;

            GPVertex.OnAnyGPVertexBeginDrag += VertexBeginDrag;
            GPVertex.OnAnyGPVertexEndDrag += VertexEndDrag;
        }

        private void VertexBeginDrag(GPVertex vertex)
        {
            _movingVertex = true;
        }
        
        private void VertexEndDrag(GPVertex vertex)
        {
            _movingVertex = false;
        }
        
        /// <summary>
        /// Removes the shape from the selection and unsubscribes the static handlers so those
        /// events stop calling into a destroyed object. It then raises the instance destroy event
        /// and the static one, in that order.
        /// </summary>
        private void OnDestroy()
        {
            _shapesCount--;
            
            // _geoplaController is still null if Init never ran.
            if(_geoplaController != null && _geoplaController.SelectedShapes.Contains(this))
            {
                _geoplaController.SelectedShapes.Remove(this);
            }
            
            GPVertex.OnAnyGPVertexBeginDrag -= VertexBeginDrag;
            GPVertex.OnAnyGPVertexEndDrag -= VertexEndDrag;
            
            OnDestroyEvent?.Invoke(this);
            OnGPShapeIsDestroyed?.Invoke(this);
        }

        /// <summary>
        /// Ignores clicks that land on UI. Otherwise it disables the deselectable zone for the
        /// current frame, then toggles the selection.
        /// </summary>
        private void OnMouseDown()
        {
            if (EventSystem.current.IsPointerOverGameObject())
                return;
            
             _deselectableZone.DisableDuringCurrentFrame();
             ToogleSelection();
        }

        #endregion
        #region PRIVATE_METHODS

        /// <summary>
        /// Registers edges reported by an existing edge, then reapplies the current selection state
        /// so the new edges match it.
        /// </summary>
        private void OnAdjacentVectorIsCreated(GPVector2[] vectors)
        {
            for (int i = 0; i < vectors.Length; i++)
            {
                _vectorsList.Add(vectors[i]);
                ManageListeners(vectors[i],true);
            }
            ManageSelection(_isSelected);
        }

        /// <summary>
        /// Unsubscribes from the removed edge so it no longer calls back, then reapplies the
        /// selection to the edges that remain.
        /// </summary>
        public void OnVectorIsDestroyed(GPVector2 vector)
        {
            _vectorsList.Remove(vector);
            ManageListeners(vector,false);
            ManageSelection(_isSelected);
        }
        
        public void OnVectorClick(GPVector2 vector)
        {
            if (_isSelected)
                Deselect();
            else 
                Select();
        }
        
        /// <summary>
        /// Sets only the flag and the edges' selected look; Select and Deselect maintain the
        /// controller's SelectedShapes.
        /// </summary>
        private void ManageSelection(bool select)
        {
            _isSelected = select;
            for (int i = 0; i < _vectorsList.Count; i++)
            {
                if (select)
                    _vectorsList[i].Select();
                else 
                    _vectorsList[i].Deselect();
            }
        }

        /// <summary>
        /// Adding and removing must stay paired: each edge is subscribed once, through Init or
        /// OnAdjacentVectorIsCreated, and released in OnVectorIsDestroyed.
        /// </summary>
        private void ManageListeners(GPVector2 vector, bool add)
        {
            if (add)
            {
                vector.OnClick += OnVectorClick;
                vector.OnAdjacentVectorIsCreated += OnAdjacentVectorIsCreated;
                vector.OnDestroyEvent += OnVectorIsDestroyed;
            }
            else
            {
                vector.OnClick -= OnVectorClick;
                vector.OnAdjacentVectorIsCreated -= OnAdjacentVectorIsCreated;
                vector.OnDestroyEvent -= OnVectorIsDestroyed;
            }
        }

        #endregion
        #region EXINIT_METHODS

        /// <summary>
        /// One-time setup; a second call throws. OnGPShapeIsCreated is raised last, so handlers see
        /// IsInited true and the root edge in place. Select and Deselect need the controller stored
        /// here, and the geometry members need the root edge.
        /// </summary>
        public void Init(GPVector2 root, GPGeoplaController geoplaController,
            PolygonTypes polygonType =PolygonTypes.none, bool isSplittable = true, int maxGPVertexs = -1)
        {
            if (_isInited)
                throw new Exception("Trying to init an alredy inited GPShape");

            _isSplittable = isSplittable;
            
            _polygonType = polygonType;

            _maxGPVertexs = maxGPVertexs;

            _vectorsList.Add(root);   
            
            ManageListeners(root,true);

            _geoplaController = geoplaController;
            
            _isInited = true;
            
            OnGPShapeIsCreated?.Invoke(this);
        }

        #endregion
        #region IENUMERATORS

        /// <summary>
        /// Saves the current colour and turns the edges cyan. Each iteration then fades the canvas
        /// group from opaque to transparent and back, each half taking about one second of unscaled
        /// time, so it also runs while Time.timeScale is 0. Two iterations take about 4 seconds.
        /// </summary>
        private IEnumerator HighlightCoroutine(int iterations)
        {
            _highlightLastColor = CurrentColor;
            CurrentColor = Color.cyan;
            for (int i = 0; i < iterations; i++)
            {
                var currentT = 0f;
                while (currentT < 1f)
                {
                    _canvasGroup.alpha = Mathf.Lerp(1f, 0, currentT);
                    currentT += Time.unscaledDeltaTime;
                    yield return null;
                }

                // Snaps to exactly 0, because the loop's last frame stops short of t = 1.
                _canvasGroup.alpha = 0;
                
                currentT = 0f;
                while (currentT < 1f)
                {
                    _canvasGroup.alpha = Mathf.Lerp(0, 1f, currentT);
                    currentT += Time.unscaledDeltaTime;
                    yield return null;
                }
            }

            // Clearing the handle tells Highlight that nothing is running.
            CurrentColor = _highlightLastColor;
            _highlightCoroutine = null;
        }

        #endregion
        #region AREA_CALCULATION

        /// <summary>
        /// Shoelace formula over the edge start points in chain order. Coordinates are rounded to 2
        /// decimals and divided by the grid's MinGPVertexDistance, so the area is in grid cells.
        /// For example, a cell (0,0),(1,0),(1,1),(0,1) gives u = 2 and v = 0, so the area is
        /// (2-0)/2 = 1. While any vertex is being dragged, the cached value is returned instead.
        /// </summary>
        public float CalculateAreaOfShape()
        {
            if (_movingVertex) return _lastArea;

            var currentArea = -1f;

            var u = (float)0;
            var v = (float)0;

            var vertices = new Vector2[VertexsCount];

            var currentVector = VectorsList[0];
            for(var i = 0 ; i < VectorsList.Count; i++)
            {

                vertices[i].x = (float)Math.Round(currentVector.A.transform.position.x, 2);
                vertices[i].y = (float)Math.Round(currentVector.A.transform.position.y, 2);
                currentVector = currentVector.RightAdjacentVector;
            }
            
            for(var rep = 0; rep < vertices.Length; rep++)
            {
                vertices[rep].x = vertices[rep].x / GPGridController.Instance.MinGPVertexDistance;
                vertices[rep].y = vertices[rep].y / GPGridController.Instance.MinGPVertexDistance;
            }
            
            for(var i = 0; i < vertices.Length; i++)
            {

                // The modulo wraps the last vertex back to the first, which closes the polygon.
                u = u + vertices[i].x * vertices[(i + 1) % vertices.Length].y;
                v = v + vertices[(i + 1) % vertices.Length].x * vertices[i].y;
                
            }

            currentArea = u - v;
            
            currentArea /= 2;
            
            currentArea = Utils.UtilFunctions.RoundToDecimalPoints(currentArea, 1);
            // The sign of the sum follows the winding order of the vertices, so only its magnitude
            // is kept.
            currentArea = Mathf.Abs(currentArea);
            currentArea = Utils.UtilFunctions.RoundToFraction(currentArea, 4, 2);

            
            _lastArea = Mathf.Abs(currentArea);
            return _lastArea;
        }
        
        #endregion
    }
}
