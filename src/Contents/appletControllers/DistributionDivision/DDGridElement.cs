using System;
using Core.EventManager;
using MyBox;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils.Lerping;

namespace Contents.AppletControllers.DistributionDivision {
    /// <summary>
    /// The lerping component is required so _timeBasedLerping can be assigned; Initialize points it
    /// at the element transform.
    /// </summary>
    [RequireComponent(typeof(TimeBasedLerping))]
    public class DDGridElement : MonoBehaviour, IDDPointerHandler {
        #region Enums and Structs

        /// <summary>
        /// Sorting order range and sorting layer name for this element's canvases; the selected
        /// state uses the max order and the idle state uses the min.
        /// </summary>
        public readonly struct ElementCanvasParameters {
            public ElementCanvasParameters(int layerMinOrder, int layerMaxOrder, string layerName) {
                LayerMaxOrder = layerMaxOrder;
                LayerMinOrder = layerMinOrder;
                LayerName = layerName;
            }

            public int LayerMinOrder { get; }
            public int LayerMaxOrder { get; }
            public string LayerName { get; }
        }

        public enum StateType {
            Animation, Lerp, Selectable, Selected, Painted, Removed, Ghost
        }

        #endregion
        #region Fields
        
        [Header("Image references")]
        [SerializeField] private Image _selectionImage;
        [SerializeField] private Image _selectionOutline;
        [SerializeField] private Image _bodyImage;
        [SerializeField] private Image _ghostImage;

        [Header("Game object references")]
        [SerializeField] private GameObject _elementObject;
        
        [Header("Transform references")]
        [SerializeField] private Transform _bodyTransform;
        [SerializeField] private Transform _elementTransform;
        
        [Header("Others")]
        [SerializeField] private Animator _movementAnimator;
        [SerializeField] private Animator _effectsAnimator;
        [SerializeField] private TimeBasedLerping _timeBasedLerping;
        
        [Header("Canvases")]
        [SerializeField] private Canvas _selectionImageCanvas;
        [SerializeField] private Canvas _selectionOutlineCanvas;
        [SerializeField] private Canvas _bodyImageCanvas;

        private readonly Color _backgroundColor = new Color(.21f, .92f, .89f);
        private readonly Color _outlineBackgroundColor = new Color(.02f, .63f, .6f);
        private readonly Color _ghostImageColor = new Color(0.93396f, 0.87669f, 0.91564f, 1f);
        private readonly Color _ghostImageColorClear = new Color(0.854902f, 0.7568628f, 0.8235295f, 1f);
        private readonly Color _defaultBodyColor =  Color.white;
        
        private readonly int _shakeAnimationTrigger = Animator.StringToHash("Shake");
        private readonly int _moveAnimationHash = Animator.StringToHash("Move");

        private System.Collections.Generic.Dictionary<int, GridElementStateHandler> _stateHandlers;
        private GridElementStateHandler _currentStateHandler;
        private Vector3 _initialBodyPositionAnchor;
        private ElementCanvasParameters _canvasParameters;

        #endregion
        
        #region Properties
        
        /// <summary>
        /// Type of state of this element.
        /// </summary>
        public StateType CurrentState { get; private set; }

        /// <summary>
        /// Current identity number on the grid.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Parent grid controller that contains this element.
        /// </summary>
        public DDGridController GridController { get; private set; }
        
        public GameObject GameObject => _elementObject;
        
        /// <summary>
        /// This element selection state. Modifies the background color, outline color and UI layering order.
        /// </summary>
        public bool IsElementSelected {
            set {
                if (value) {
                    _selectionImage.color = _backgroundColor;
                    _selectionOutline.color = _outlineBackgroundColor;
                    // The body goes two above LayerMaxOrder, one above the order the selection image
                    // canvas gets, so the body is never drawn below the highlight.
                    _bodyImageCanvas.sortingOrder = _canvasParameters.LayerMaxOrder + 2;
                    SetCanvasesLayer(_canvasParameters.LayerMaxOrder);
                    return;
                }

                // Deselecting hides the highlight by making it transparent, not by disabling it.
                _selectionImage.color = _selectionOutline.color = Color.clear;
                _bodyImageCanvas.sortingOrder = _canvasParameters.LayerMinOrder;
                SetCanvasesLayer(_canvasParameters.LayerMinOrder);
            }
        }

        /// <summary>
        /// Whether the ghost image of this element is active or not.
        /// </summary>
        public bool IsGhostImageEnabled {
            set {
                if (value) {
                    _ghostImage.enabled = true;
                    _ghostImage.color = _ghostImageColor;
                    return;
                }

                _ghostImage.enabled = false;
            }
        }

        /// <summary>
        /// Whether the body image of this element is active or not.
        /// </summary>
        public bool IsBodyImageEnabled {
            set => _bodyImage.enabled = value;
        }

        /// <summary>
        /// Whether the movement animator of this element is active or not.
        /// </summary>
        public bool IsMovementAnimatorEnabled {
            set {
                if (value) {
                    _movementAnimator.enabled = true;
                    // The animator is enabled before the bool is set and disabled after it is
                    // cleared, so both parameter changes reach an active animator.
                    _movementAnimator.SetBool(_moveAnimationHash, true);
                    return;
                }
            
                _movementAnimator.SetBool(_moveAnimationHash, false);
                _movementAnimator.enabled = false;
            }
        }
        #endregion
        #region Initialization and Deinitialization
        
        /// <summary>
        /// Initializes component references for element management.
        /// </summary>
        /// <param name="gridController">Element grid controller.</param>
        /// <param name="id">Element numerical identifier.</param>
        /// <param name="canvasParams">Canvas order layer parameters.</param>
        public void Initialize(DDGridController gridController, int id, ElementCanvasParameters canvasParams) {
            Id = id;
            GridController = gridController;
            // The body's starting local position is saved so it can be restored after the robot
            // lerp or a reset.
            _initialBodyPositionAnchor = _bodyImage.transform.localPosition;
            // One handler per StateType value. A state left out of this table would throw
            // KeyNotFoundException in ChangeState.
            _stateHandlers = new System.Collections.Generic.Dictionary<int, GridElementStateHandler> {
                [((int) StateType.Animation)] = new GridElementAnimationState(this),
                [((int) StateType.Lerp)] = new GridElementLerpState(this),
                [((int) StateType.Selectable)] = new GridElementSelectableState(this),
                [((int) StateType.Selected)] = new GridElementSelectedState(this),
                [((int) StateType.Painted)] = new GridElementPaintedState(this),
                [((int) StateType.Removed)] = new GridElementRemovedState(this),
                [((int) StateType.Ghost)] = new GridElementGhostState(this)
            };
            _canvasParameters = canvasParams;
            // Runs after _canvasParameters is set, because the selection setter reads the layer
            // orders.
            SetInitialComponentState();
            _timeBasedLerping.Initialize(_elementTransform);
        }
        
        #endregion
        #region Public Methods
        
        /// <summary>
        /// Initiates the lerping action into the grid.
        /// </summary>
        /// <param name="target">Target height.</param>
        /// <param name="duration">Total traveling duration.</param>
        public void LerpIntoGrid(float target, float duration) => _timeBasedLerping.LerpElementYLocal(target, duration, null);

        /// <summary>
        /// Lerps into a target inside the shuttle.
        /// </summary>
        public void LerpIntoShuttle(Vector3 target, float duration) => _timeBasedLerping.LerpElementLocal(target, duration, OnElementFinishedShuttleLerp);

        ///<summary>
        ///Lerps body into the robot
        /// </summary>
        public void LerpBodyIntoRobot(Vector3 target, float duration) {
            // The lerper is switched to the body transform; OnElementFinishedRobotLerp switches it
            // back to the element transform.
            _timeBasedLerping.Initialize(_bodyTransform);
            _timeBasedLerping.LerpElement(target, duration, OnElementFinishedRobotLerp);
        }

        /// <summary>
        /// Changes the current state of this element.
        /// </summary>
        /// <param name="newState">New state of the element.</param>
        public void ChangeState(StateType newState) {
            var nextHandler = _stateHandlers[((int) newState)];
            // Re-entering the current state is ignored, so OnEnter and OnExit never run twice for
            // the same state.
            if (nextHandler is null) return;
            if (nextHandler == _currentStateHandler) return;
            // On the first change there is no previous handler, so no OnExit is called.
            _currentStateHandler?.OnExit();
            _currentStateHandler = nextHandler;
            // CurrentState is updated before OnEnter, so OnEnter sees the new state.
            CurrentState = newState;
            _currentStateHandler.OnEnter();
        }
        
        /// <summary>
        /// Sets the visual representation of this element either to enabled or disabled state.
        /// </summary>
        public void SetInitialComponentState() {
            // Only the two selection canvases get the layer name; the body canvas keeps its own
            // layer.
            _selectionImageCanvas.sortingLayerName = _selectionOutlineCanvas.sortingLayerName = _canvasParameters.LayerName;
            IsElementSelected = false;
            IsMovementAnimatorEnabled = false;
            IsBodyImageEnabled = true;
            _bodyImage.color = _defaultBodyColor;
            _bodyTransform.localPosition = _initialBodyPositionAnchor;
        }

        /// <summary>
        /// Plays the shake animation.
        /// </summary>
        public void Shake() {
            // The effects animator is enabled on demand, and nothing here disables it again.
            _effectsAnimator.enabled = true;
            _effectsAnimator.SetTrigger(_shakeAnimationTrigger);
        }

        /// <summary>
        /// Removes any ghost image animation.
        /// </summary>
        /// <remarks>Used in the ghost image functionality.</remarks>
        public void RemoveGhostImageAnimation() {
            _ghostImage.enabled = true;
            _ghostImage.color = _ghostImageColorClear;
        }

        /// <summary>
        /// Paints the current element with the parameter.
        /// </summary>
        /// <param name="color">Paint color.</param>
        public void Paint(Color color) => _bodyImage.color = color;

        /// <summary>
        /// Informs the conveyor belt handler that this element has arrived to its target position.
        /// </summary>
        public void OnConveyorBeltCompleted() => EventManager.TriggerEvent(new ElementCompletedConveyor(Id));

        #endregion
        #region Private Methods

        /// <summary>
        /// Notifies that this element has felt the lerp with the shuttle.
        /// </summary>
        private void OnElementFinishedShuttleLerp() => EventManager.TriggerEvent(new ElementArrivedToShuttlePositionEvent());
        
        /// <summary>
        /// Notifies that this element has felt the lerp into the robot.
        /// </summary>
        private void OnElementFinishedRobotLerp() {
           // Hides the body and moves it back to its start, then returns the lerper to the element
           // for the next grid or shuttle lerp.
           _bodyImage.enabled = false;
           _bodyTransform.localPosition = _initialBodyPositionAnchor;
           _timeBasedLerping.Initialize(_elementTransform);
        }
        
        /// <summary>
        /// Sets the sorting order of the selection canvases.
        /// </summary>
        /// <param name="layerOrder">Sorting order for the selection outline canvas.</param>
        private void SetCanvasesLayer(int layerOrder) {
            _selectionOutlineCanvas.sortingOrder = layerOrder;
            // The selection image is always drawn one order above its outline.
            _selectionImageCanvas.sortingOrder = _selectionOutlineCanvas.sortingOrder + 1;
        }
        
        #endregion
        #region Event and Input Handlers
        
        /// <summary>
        /// Pointer events before Initialize or before the first ChangeState are ignored.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData) => _currentStateHandler?.OnPointerEnter();
        public void OnPointerUp(PointerEventData eventData) => _currentStateHandler?.OnPointerUp();
        public void OnPointerDown(PointerEventData eventData) => _currentStateHandler?.OnPointerDown();

        #endregion
    }
}
