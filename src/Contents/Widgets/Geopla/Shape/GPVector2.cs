/*
 * Represents one straight edge of a geoboard shape between vertices A and B. It is redrawn each
 * frame as a UI Image stretched from A to B, and it is linked to its neighbours as a chain or ring
 * through LeftAdjacentVector and RightAdjacentVector. CreateVector builds and initialises an edge,
 * while Split, AddRightVector and ExtendGPVector insert edges, rewire the links and announce them
 * through OnAdjacentVectorIsCreated. Event handlers on vertex A drive editing: dragging the wide
 * invisible listener splits a rubber edge, a failed drop or a double-click removes A, and for yarn
 * an attach-then-drag sequence pulls out a new segment. The listener flags track what is
 * subscribed on A, so A is meant to change only through its setter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Contents.Widgets.Geopla.Tools;
using Contents.Widgets.Geopla.Measure;

namespace Contents.Widgets.Geopla.Shape
{
    public class GPVector2 : MonoBehaviour
    {
        public delegate void GPVector2Delegate(GPVector2 gPVector2);
        public delegate void GPVector2ParamsDelegate(params GPVector2[] gPVector2);

        public struct RendererOptions
        {
            public Sprite image;
            public int lineWidth;
        }

        public enum Type
        {
            rubber = 0,
            yarn = 1,
        }

        /// <summary>
        /// Width of the invisible hit area, which is wider than the drawn line (12, or 7 for yarn)
        /// so the edge is easier to grab.
        /// </summary>
        private const int MAX_LISTENER_WIDTH = 45;
        private float _vectorLength = 0.0f;
        /// <summary>
        /// Shared by all instances: it is raised in Awake to name objects and lowered in OnDestroy,
        /// so names can repeat. With v1 to v3 alive, destroying one makes the next new edge v3
        /// again.
        /// </summary>
        private static int _vectorsCount;

        private Outline _imageOutline;
        private GPShape _shape;
        /// <summary>
        /// A is the vertex whose events this edge listens to, and B carries none of its handlers.
        /// </summary>
        public GPVertex _a;
        public GPVertex _b;
        private GPVector2 _leftAdjacentVector;
        private GPVector2 _rightAdjacentVector;
        private RectTransform _imageRectTransform;
        private RectTransform _listenerRectTransform;
        private Image _image;

        private RendererOptions _rendererOptions = new RendererOptions() { image = null, lineWidth = 12 };
        private Type _type = Type.rubber;
        /// <summary>
        /// Each listener flag records whether its handler is currently subscribed on A, so repeated
        /// subscribe or unsubscribe calls do nothing.
        /// </summary>
        private bool _isVectorInitialized = false;
        private bool _isListeningDrag = false;
        private bool _isListeningDoubleClick = false;
        private bool _isListeningYarnAttach = false;
        private bool _isListeningYarnDrag = false;

        private GPMeasurePanel _measurePanel = null;

        /// <summary>
        /// Set by Split when the vertex limit is passed, and cleared when the new vertex's drag
        /// ends.
        /// </summary>
        private bool _maxGPVertexsExceeded;

        /// <summary>
        /// Raised with one new edge, or with two when Split closes an open shape.
        /// </summary>
        public event GPVector2ParamsDelegate OnAdjacentVectorIsCreated;
        public event GPVector2Delegate OnClick;
        public event GPVector2Delegate OnDestroyEvent;

        public float Length { get { return _vectorLength; } }
        public bool MeasurePanelVisibility
        {
            // Reads false when there is no panel. The setter assumes InitMeasurePanel has already
            // created one.
            get { return _measurePanel == null ? false : _measurePanel.gameObject.activeSelf; } 
            set { _measurePanel.gameObject.SetActive(value); }
        }

        public Color VectorColor
        {
            get => VectorImage.color;
            // Recolours the whole edge: the line, both end vertices' attached colour and image,
            // and the measure panel if there is one.
            set
            {
                VectorImage.color = value;
                A.AttachedColor = value;
                A.AttachedImage.color = value;
                B.AttachedImage.color = value;
                B.AttachedColor = value;
                if (_measurePanel != null)
                {
                    _measurePanel.PanelColor = value;
                }
            }
        }

        public Type VectorType
        {
            get => _type;
            set => _type = value;
        }

        public Image VectorImage { get => _image; }

        public GPShape Shape { get => _shape; set => _shape = value; }

        public GPVertex A
        {
            get { return _a; }
            // Handlers are removed while _a still holds the old vertex, because the Manage methods
            // act on A. Only the drag-end and double-click handlers are re-added, so a caller
            // reusing a yarn edge must re-arm its yarn listeners itself. On a fresh edge every
            // flag is false, so the removals do nothing and the null A is never read.
            set
            {
                ManageGPVertexDragListeners(false);
                ManageGPVertexPointerDoubleClickListeners(false);

                ManageYarnDragListeners(false);
                ManageYarnAttachListeners(false);

                _a = value;

                ManageGPVertexDragListeners(true);
                ManageGPVertexPointerDoubleClickListeners(true);
            }
        }

        public GPVertex B
        {
            get { return _b; }
            set { _b = value; }
        }

        /// <summary>
        /// Set privately by the editing methods, which update both sides of each link together.
        /// </summary>
        public GPVector2 LeftAdjacentVector { get => _leftAdjacentVector; private set => _leftAdjacentVector = value; }

        public GPVector2 RightAdjacentVector { get => _rightAdjacentVector; private set => _rightAdjacentVector = value; }

        #region GPVector2Actions
        /// <summary>
        /// The new GameObject gets this component, whose Awake names it, and then a RectTransform.
        /// It is sorted first among its siblings.
        /// </summary>
        public static GPVector2 CreateVector(GPVertex vertexA, GPVertex vertexB, Transform parent, GPShape shape, GPColorsTool.MaterialAndColor materialAndColor, Type type, GPMeasurePanel measurePanel = null)
        {
            GameObject vectorObject = new GameObject();

            GPVector2 gpVector = vectorObject.AddComponent<GPVector2>();
            gpVector.gameObject.AddComponent<RectTransform>();
            gpVector.transform.SetParent(parent);
            gpVector.transform.position = parent.position;
            gpVector.transform.SetAsFirstSibling();
            gpVector.transform.localScale = Vector3.one;

            // With a shape, both vertices and the edge move under the shape's containers,
            // overriding parent. ParentGPShape is assigned even when shape is null.
            if (shape != null)
            {
                vertexA.transform.SetParent(shape.VertexsParent);
                vertexB.transform.SetParent(shape.VertexsParent);
                gpVector.transform.SetParent(shape.VectorsParent);
            }

            vertexA.ParentGPShape = shape;
            vertexB.ParentGPShape = shape;

            gpVector.InitVector(vertexA, vertexB, shape, materialAndColor.Color, type, measurePanel);

            return gpVector;
        }

        /// <summary>
        /// Handlers are removed before Destroy because Unity destroys the object only at the end of
        /// the frame. OnDestroy repeats the drag and double-click removals, which the flags turn
        /// into no-ops.
        /// </summary>
        public void DestroyVector()
        {
            ManageYarnAttachListeners(false);
            ManageYarnDragListeners(false);

            ManageGPVertexDragListeners(false);
            ManageGPVertexPointerDoubleClickListeners(false);

            Destroy(gameObject);
        }

        public void Select()
        {
            _imageOutline.enabled = true;
        }

        public void Deselect()
        {
            _imageOutline.enabled = false;
        }

        /// <summary>
        /// Inserts a new vertex N at splitPosition and gives it to its Draggable through
        /// ManualDrag. Each new edge is created from the current B before B is reassigned, so the
        /// statement order matters.
        /// </summary>
        public void Split(Vector3 splitPosition)
        {
            if (!_shape.IsSplittable)
            {
                return;
            }

            // Cloned from A so it looks like the existing vertices. CreateVector later moves it
            // under the shape's vertex container.
            GPVertex gpVertex = Instantiate(A, transform.parent);
            gpVertex.AttachedColor = A.AttachedColor;
            gpVertex.transform.position = splitPosition;
            gpVertex.ParentGPShape = _shape;

            gpVertex.Draggable.ManualDrag();
            gpVertex.EnableRaycastTarget();

            // Open shape with a single edge A→B: this edge becomes A→N, vector2 is N→B and vector1
            // is B→A, forming the closed ring A→N→B→A.
            if (!_shape.IsClosed)
            {
                GPVector2 vector1 = CreateVector(B, A, transform.parent, _shape, _shape.MaterialAndColor, VectorType, _measurePanel);
                GPVector2 vector2 = CreateVector(gpVertex, B, transform.parent, _shape, _shape.MaterialAndColor, VectorType, _measurePanel);

                B = gpVertex;
                LeftAdjacentVector = vector1;

                RightAdjacentVector = vector2;

                vector1.RightAdjacentVector = this;
                vector1.LeftAdjacentVector = vector2;

                vector2.LeftAdjacentVector = this;
                vector2.RightAdjacentVector = vector1;

                _shape.IsClosed = true;

                _shape.LastCreatedVertex = gpVertex;

                OnAdjacentVectorIsCreated?.Invoke(vector1, vector2);
            }
            else
            {
                // In a closed ring, X(A→B) followed by Y becomes X(A→N), then new(N→B), then Y,
                // and Y's left link moves to the new edge.
                GPVector2 newVector = CreateVector(gpVertex, B, transform.parent, _shape, _shape.MaterialAndColor, VectorType, _measurePanel);
                B = gpVertex;
                newVector.LeftAdjacentVector = this;
                newVector.RightAdjacentVector = RightAdjacentVector;
                RightAdjacentVector.LeftAdjacentVector = newVector;
                RightAdjacentVector = newVector;

                _shape.LastCreatedVertex = gpVertex;

                OnAdjacentVectorIsCreated?.Invoke(newVector);
            }

            // MaxGPVertexs of -1 means no limit. With a limit of 4, the split that creates a fifth
            // vertex disables the grid points until N's drag ends.
            if (_shape.MaxGPVertexs != -1 && _shape.VertexsCount > _shape.MaxGPVertexs)
            {
                _maxGPVertexsExceeded = true;
                GPGridController.Instance.DisableGPPoints();
                gpVertex.OnGPVertexEndDrag += OnSplitVertexDragEnd;
            }
        }

        /// <summary>
        /// Adds a right vertex to the Vector, if the shape of the vector is not closed, the it closes it
        /// </summary>
        /// <param name="otherVertex">A Vertex to be added on the right of the Vector</param>
        /// <param name="adjacentRightVector">Optional previous adjacent Vector to the right</param>
        public GPVector2 AddRightVector(GPVertex otherVertex, GPVector2 adjacentRightVector = null)
        {
            // Chaining an edge on the right always marks the shape closed, whether or not the ring
            // is actually completed.
            if (!_shape.IsClosed)
            {
                _shape.IsClosed = true;
            }

            GPVector2 newVector = CreateVector(B, otherVertex, transform.parent, _shape, _shape.MaterialAndColor, VectorType, _measurePanel);
            // Any existing right neighbour is replaced without being relinked, so this call fits
            // the rightmost edge of a chain. Passing adjacentRightVector joins the far end back,
            // which is how the generator closes a ring.
            RightAdjacentVector = newVector;

            newVector.LeftAdjacentVector = this;

            if (adjacentRightVector != null)
            {
                newVector.RightAdjacentVector = adjacentRightVector;
                adjacentRightVector.LeftAdjacentVector = newVector;
            }

            OnAdjacentVectorIsCreated?.Invoke(newVector);

            return newVector;
        }

        /// <summary>
        /// Grows a chain backwards. A clone of B placed at extendPosition becomes this edge's A,
        /// and the old A becomes the free end of a new edge, old A→clone, on the left. When reached
        /// from the yarn drag handler, that new edge listens for its own A to attach, so the active
        /// end moves to it.
        /// </summary>
        public void ExtendGPVector(Vector3 extendPosition)
        {
            GPVertex gpVertex = Instantiate(B, transform.parent);
            gpVertex.AttachedColor = B.AttachedColor;

            gpVertex.transform.position = extendPosition;

            GPVector2 gpVector = CreateVector(A, gpVertex, transform.parent, _shape, _shape.MaterialAndColor, VectorType, _measurePanel);
            A = gpVertex;

            // Only the double-click handler stays on the new A, because the drag-end handler the
            // setter just added is removed here.
            ManageGPVertexDragListeners(false);

            gpVertex.AttachedImage.transform.localEulerAngles = Vector3.zero;

            LeftAdjacentVector = gpVector;
            gpVector.RightAdjacentVector = this;

            OnAdjacentVectorIsCreated?.Invoke(gpVector);
        }
        #endregion

        #region MonoBehaviourCallbacks

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // Pre-increment, so the first edge is named v1.
            name = "v" + ++_vectorsCount;
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        private void Update()
        {
            UpdateVector();
        }

        /// <summary>
        /// Update is called every fixed framerate frame, if the MonoBehaviour is enabled.
        /// </summary>
        private void FixedUpdate()
        {
            if(LeftAdjacentVector != null)
            {
                // Gives A's angle drawer the corner at A (points A, B and the left neighbour's A),
                // with the shape's first listed edge as its root.
                Transform[] points = new Transform[3];
                points[0] = A.transform;
                points[1] = B.transform;
                points[2] = LeftAdjacentVector.A.transform;

                A.AngleDrawer.RootShapePoint = Shape.VectorsList[0];
                A.AngleDrawer.Points = points;
            }
        }

        /// <summary>
        /// This function is called when the MonoBehaviour will be destroyed.
        /// </summary>
        private void OnDestroy()
        {
            // Yarn listeners are not removed here; DestroyVector removes them.
            if (A != null)
            {
                ManageGPVertexPointerDoubleClickListeners(false);
                ManageGPVertexDragListeners(false);
            }

            _vectorsCount--;
            OnDestroyEvent?.Invoke(this);
        }
        #endregion

        #region EventHandlers

        private void OnImageDrag(BaseEventData data)
        {
            // Wired only for splittable rubber edges. The pointer's world position, at A's depth,
            // becomes the split point.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = A.transform.position.z;
            Split(mousePos);
        }

        private void OnImageClick(BaseEventData data)
        {
            OnClick?.Invoke(this);
        }

        #endregion

        /// <summary>
        /// Update the Vector state
        /// </summary>
        private void UpdateVector()
        {
            // While the shape is rotated, the edge keeps its last layout.
            if (_shape.IsRotated)
            {
                return;
            }

            // The image pivot is at its bottom centre, so placing it at A and setting its height
            // to the A–B distance makes it reach B.
            _imageRectTransform.position = A.transform.position;

            if (_shape.IsSplittable)
            {
                _listenerRectTransform.position = A.transform.position;
            }

            // Vector2.Angle is unsigned (0 to 180), so this sign picks the turn direction, and
            // Unity's positive z rotation is counter-clockwise. With A.up = (0,1), B directly left
            // gives 90 × 1 = 90 and the line points left; B directly right gives -90.
            float flipMultiplayer = B.transform.position.x < A.transform.position.x ? 1 : -1;

            float angle = Vector2.Angle(
                A.transform.up,
                B.transform.position - A.transform.position
            ) * flipMultiplayer;

            // Measured in the image's local space, so parent scaling does not distort the size.
            // Length is this value rounded.
            float height = (_imageRectTransform.InverseTransformPoint(B.transform.position) -
                _imageRectTransform.InverseTransformPoint(A.transform.position)).magnitude;

            _vectorLength = Mathf.Round(height);

            _imageRectTransform.sizeDelta = new Vector2(_rendererOptions.lineWidth, height);
            _imageRectTransform.localEulerAngles = new Vector3(0, 0, angle);

            if (_shape.IsSplittable)
            {
                _listenerRectTransform.sizeDelta = new Vector2(MAX_LISTENER_WIDTH, height);
                _listenerRectTransform.localEulerAngles = _imageRectTransform.localEulerAngles;
            }

            if (MeasurePanelVisibility)
            {
                int side = angle > 0 ? -1 : 1;

                _measurePanel.TargetRectTranform.localEulerAngles = new Vector3(0, 0, 90 * side);

                // Counts grid steps: a world distance of 150 with a MinGPVertexDistance of 50
                // displays 3.
                float units = (A.transform.position - B.transform.position).magnitude / GPGridController.Instance.MinGPVertexDistance;
                _measurePanel.SetMeasure(Mathf.RoundToInt(units));
            }

            // Only the first edge of a yarn chain turns A's image to follow the line.
            if (VectorType == Type.yarn && LeftAdjacentVector == null)
            {
                A.AttachedImage.transform.localEulerAngles = new Vector3(0, 0, angle + 90);
            }
        }

        private void InitImage()
        {
            // The line image never takes raycasts; all pointer input goes to the listener below.
            _image = new GameObject("VectorImage").AddComponent<Image>();
            _image.transform.SetParent(transform);
            _image.rectTransform.pivot = new Vector2(0.5f, 0);
            _image.transform.localScale = Vector3.one;
            _image.raycastTarget = false;
            _imageRectTransform = _image.rectTransform;

            _imageOutline = _image.gameObject.AddComponent<Outline>();
            _imageOutline.effectDistance = new Vector2(5.0f, 5.0f);
            _imageOutline.effectColor = new Color32(186, 207, 255, 255);

            // Only splittable shapes get the wide transparent listener that receives clicks and
            // drags; the visible line never takes raycasts.
            if (_shape.IsSplittable)
            {
                Image listenerImage = new GameObject("Listener").AddComponent<Image>();
                // An alpha of 0 makes the listener invisible while it still receives pointer
                // events.
                listenerImage.color = new Color(255, 255, 255, 0.0f);
                listenerImage.transform.SetParent(transform);
                listenerImage.rectTransform.pivot = new Vector2(0.5f, 0);
                listenerImage.transform.localScale = Vector3.one;
                listenerImage.rectTransform.sizeDelta = new Vector2(MAX_LISTENER_WIDTH, 0);
                listenerImage.rectTransform.anchoredPosition3D = new Vector3(0, 0, 0);
                _listenerRectTransform = listenerImage.rectTransform;

                EventTrigger eventTrigger = listenerImage.gameObject.AddComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerClick;
                entry.callback.AddListener(OnImageClick);
                eventTrigger.triggers.Add(entry);

                // Only rubber edges split on drag, while yarn edges just report clicks.
                if (VectorType == Type.rubber)
                {
                    entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.Drag;
                    entry.callback.AddListener(OnImageDrag);
                    eventTrigger.triggers.Add(entry);
                }
            }

            // Starts without the selection outline.
            Deselect();
        }

        private void OnGPVertexDragEnd(GPVertex gpVertex)
        {
            // A vertex dropped on an invalid position is removed, as long as the shape is
            // destructable.
            if (!gpVertex.IsLastPositionValid)
            {
                DestroyGPVertex(gpVertex.gameObject);
            }
        }

        /// <summary>
        /// Removes vertex A. When called from the handlers on A, the gpVertex argument is A's
        /// GameObject.
        /// </summary>
        private void DestroyGPVertex(GameObject gpVertex)
        {
            // If the shape is not destructable return
            if (!_shape.IsDestructable)
            {
                return;
            }

            switch (VectorType)
            {
                case Type.rubber:
                    // Rubber needs both neighbours. The left edge is stretched to this edge's B,
                    // bridging over A.
                    if (LeftAdjacentVector != null && RightAdjacentVector != null)
                    {
                        LeftAdjacentVector.B = B;

                        // In a triangle ring L→this→R→L, R's right neighbour is L, so removing a
                        // corner would leave two edges over the same two vertices. L is destroyed
                        // instead and R remains as a single open edge. In larger rings L and R are
                        // linked directly: in ring T→P→Q→S with A = P, L becomes T→Q next to R =
                        // Q→S.
                        if (LeftAdjacentVector != RightAdjacentVector.RightAdjacentVector)
                        {
                            LeftAdjacentVector.RightAdjacentVector = RightAdjacentVector;
                            RightAdjacentVector.LeftAdjacentVector = LeftAdjacentVector;
                        }
                        else
                        {
                            Destroy(LeftAdjacentVector.gameObject);

                            RightAdjacentVector.LeftAdjacentVector =
                            RightAdjacentVector.RightAdjacentVector = null;

                            _shape.IsClosed = false;
                        }

                        DestroyVector();
                        Destroy(gpVertex);
                    }
                    break;

                case Type.yarn:
                    // Yarn removes only at the free end, which is the first edge (no left
                    // neighbour) that has an edge after it. A is kept and moved onto B, R adopts
                    // it through its A setter, and the old B is destroyed, so the free end steps
                    // back one segment.
                    if (_rightAdjacentVector != null && LeftAdjacentVector == null)
                    {
                        GPVertex yarnLastVertex = B;
                        RightAdjacentVector.A = A;
                        A.transform.position = yarnLastVertex.transform.position;

                        RightAdjacentVector.LeftAdjacentVector = null;

                        // Re-armed by hand because the A setter does not restore yarn listeners.
                        RightAdjacentVector.ManageYarnDragListeners(true);

                        DestroyVector();
                        Destroy(yarnLastVertex.gameObject);
                    }
                    break;
            }
        }

        #region VectorInit

        private void ManageGPVertexDragListeners(bool listen)
        {
            // Each Manage method follows the same pattern: subscribe or unsubscribe one handler on
            // the current A, guarded by its flag.
            if (listen && !_isListeningDrag)
            {
                A.OnGPVertexEndDrag += OnGPVertexDragEnd;
                _isListeningDrag = true;
            }
            else if (!listen && _isListeningDrag)
            {
                A.OnGPVertexEndDrag -= OnGPVertexDragEnd;
                _isListeningDrag = false;
            }
        }

        private void ManageGPVertexPointerDoubleClickListeners(bool listen)
        {
            if (listen && !_isListeningDoubleClick)
            {
                A.Draggable.OnPointerDoubleClickEvent += DestroyGPVertex;
                _isListeningDoubleClick = true;
            }
            else if (!listen && _isListeningDoubleClick)
            {
                A.Draggable.OnPointerDoubleClickEvent -= DestroyGPVertex;
                _isListeningDoubleClick = false;
            }
        }

        private void ManageYarnAttachListeners(bool listen)
        {
            if (listen && !_isListeningYarnAttach)
            {
                A.OnGPVertexIsAttached += OnYarnGPVertexIsAttached;
                _isListeningYarnAttach = true;
            }
            else if (!listen && _isListeningYarnAttach)
            {
                A.OnGPVertexIsAttached -= OnYarnGPVertexIsAttached;
                _isListeningYarnAttach = false;
            }
        }

        private void ManageYarnDragListeners(bool listen)
        {
            if (listen && !_isListeningYarnDrag)
            {
                A.OnGPVertexBeginDrag += OnYarnGPVertexIsBeginDragging;
                _isListeningYarnDrag = true;
            }
            else if (!listen && _isListeningYarnDrag)
            {
                A.OnGPVertexBeginDrag -= OnYarnGPVertexIsBeginDragging;
                _isListeningYarnDrag = false;
            }
        }

        private void OnYarnGPVertexIsAttached(GPVertex gpVertex)
        {
            Debug.Log("Is attached");
            // One-shot: once A attaches, the edge waits for A to start a drag instead.
            ManageYarnAttachListeners(false);
            ManageYarnDragListeners(true);
        }

        private void OnYarnGPVertexIsBeginDragging(GPVertex gpVertex)
        {
            Debug.Log("Yarn vertex is dragging");
            // Also one-shot, and it is removed before extending, so the new left edge takes over
            // the listening.
            ManageYarnDragListeners(false);
            ExtendGPVector(gpVertex.transform.position);
        }


        private void InitVector(GPVertex vertexA, GPVertex vertexB, GPShape shape, Color vectorColor, Type type, GPMeasurePanel measurePanel = null)
        {
            // Each edge is initialised once, by CreateVector.
            if(_isVectorInitialized)
            {
                throw new Exception("Trying to init a vector that's alredy inited");
            }

            // Type and Shape are set before InitImage, which reads both to decide on the listener
            // and its drag handler.
            VectorType = type;

            // Init vertexs
            A = vertexA;
            B = vertexB;

            Shape = shape;

            // Init VectorImage and components
            InitImage();
            VectorImage.color = vectorColor;
            A.AttachedColor = vectorColor;
            B.AttachedColor = vectorColor;

            // For yarn, B is made undraggable, A waits to be attached, and the line is thinner
            // than the rubber default of 12.
            if (VectorType == Type.yarn)
            {
                B.AttachedImage.color = vectorColor;
                B.Draggable.IsDraggable = false;
                ManageYarnAttachListeners(true);
                _rendererOptions.lineWidth = 7;
            }

            if(measurePanel != null)
            {
                InitMeasurePanel(measurePanel, vectorColor);
            }

            _isVectorInitialized = true;

            // Runs now so the line is laid out before the first Update.
            UpdateVector();
        }

        private void InitMeasurePanel(GPMeasurePanel measurePanelTemplate, Color color)
        {
            // Only one panel per edge.
            if (_measurePanel != null)
            {
                return;
            }

            // Parented to the line image so it moves and turns with it. Its visibility follows the
            // shared GPShape.ShowDistances setting.
            _measurePanel = Instantiate(measurePanelTemplate, VectorImage.transform);
            _measurePanel.TargetRectTranform.localEulerAngles = new Vector3(0, 0, 90);
            _measurePanel.TargetRectTranform.anchoredPosition = Vector3.zero;
            _measurePanel.PanelColor = color;

            MeasurePanelVisibility = GPShape.ShowDistances;
        }

        #endregion

        private void OnSplitVertexDragEnd(GPVertex target)
        {
            // Unsubscribes first, so this handler runs once per split vertex.
            target.OnGPVertexEndDrag -= OnSplitVertexDragEnd;

            // Enable points again if the max amount of vertexs were exceeded
            if (_maxGPVertexsExceeded)
            {
                GPGridController.Instance.EnableGPPoints();
                _maxGPVertexsExceeded = false;
            }
        }
    }
}
