/*
 * Drives one traceable figure. MTController instantiates and places it, then calls Initialize,
 * UpdateSegmentsData, ReInitializeRenderer, SetInitialImages and ActivateAnimations in that order;
 * later it toggles IsFigureEnabled and calls Finish. Tracing is handled by the serialized trace
 * input, painter and geometry container. Depending on whether the figure may trace, the input
 * either reports completion as an OnFigureCompleted event carrying the figure's index, or runs the
 * incorrect sequence that fades and destroys the figure. While tracing is enabled, Update keeps
 * the brush direction refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Contents.Tools.TraceRenderer;
using Core.EventManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.AppletControllers.MotorTrace
{
    public class MTFigure : MonoBehaviour
    {
        [Serializable]
        public struct TraceImage
        {
            [SerializeField] private Image _image;
            public Image Image => _image;
        }

        [Serializable]
        public struct AnimationComponents
        {
            [SerializeField] private GameObject _animationObject;
            [SerializeField] private float _animationLength;
            public float AnimationLength => _animationLength;
            /// <summary>
            /// An animation counts as absent when no object is assigned, and callers then use a
            /// length of 0.
            /// </summary>
            public bool IsNull => _animationObject == null;
            public GameObject AnimationObject => _animationObject;
        }

        private const float INCORRECT_ANIMATION_LENGTH = 1F;
        /// <summary>
        /// This is the first geometry index repainted on reset, so index 0 is never painted by
        /// PaintFigureToLastSequence.
        /// </summary>
        private const int MIN_GEOMETRY_INDEX = 1;

        private readonly OnFigureEnded _onFigureEnded = new OnFigureEnded();
        private readonly OnFigureInstantiated _onFigureInstantiated = new OnFigureInstantiated();
        private readonly OnFigureFinishedAnimations _onFigureFinishedAnimations = new OnFigureFinishedAnimations();
        private readonly int _incorrectAnimationString = Animator.StringToHash("Incorrect");

        [Header("Trace Renderer Scripts")]
        [SerializeField] private GeometryContainerJallevia _geometryContainer;
        [SerializeField] private TracePainterJallevia _tracePainter;
        [SerializeField] private TraceInputJallevia _traceInput;
        [SerializeField] private TraceBrushMoverJallevia _traceBrushMover;
        [SerializeField] private TraceBrushJallevia _brush;
        
        [Header("Trace Renderer Elements")] 
        [SerializeField] private TraceImage _backgroundImage;
        [SerializeField] private TraceImage _traceImage;
        [SerializeField] private GameObject _dustEffect;
        [SerializeField] private MTDashedLineHandler _dashedLineHandler;

        [Header("Others")] 
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private Animator _incorrectAnimator;

        [Header("Custom components")]
        [SerializeField] private AnimationComponents _animation;
        private ImageCodeAnimations _imageCodeAnimations;

        private bool _lasDustEffectState;

        public GameObject GameObject => _gameObject;
        private int _figureIndex;

        private bool IsTraceEnabled
        {
            // True only while the input is enabled and the painter reports drawing enabled. The
            // setter changes the input alone.
            get => _traceInput.enabled && _tracePainter.DrawingEnabled;
            set => _traceInput.enabled = value;
        }

        private bool IsBrushAndFigureEnabled
        {
            set
            {
                _traceInput.enabled = value;
                _brush.gameObject.SetActive(value);
            }
        }

        public bool IsFigureEnabled
        {
            // The chained assignment sets IsBrushAndFigureEnabled first and then IsTraceEnabled to
            // the same value, so input and brush visibility end up matching.
            set => IsTraceEnabled = IsBrushAndFigureEnabled = value;
        }

        public float AnimationLength
        {
            get
            {
                if (!_animation.IsNull)
                    return _animation.AnimationLength;
                return 0F;
            }
        }


        // INITIALIZE
        public void Initialize(int index, bool isFigureAbleToTrace)
        {
            // The index must be set first, because InitializeTracing passes it to the brush mover
            // and the input.
            _figureIndex = index;
            
            InitializeObject();
            InitializeTracing(isFigureAbleToTrace);
            _dashedLineHandler.Initialize();
            // Figures start disabled, and the statement rule enables them once the fade-in is
            // over.
            IsFigureEnabled = false;
            
            // The event carries no figure index, so every registered figure shows or hides its
            // dust effect together. The listener is removed again in OnDestroy.
            EventManager.AddListener<OnPlayerIsDrawing>(OnTracePainterDrawCheck);
        }

        private void OnTracePainterDrawCheck(OnPlayerIsDrawing eventData)
        {
            _dustEffect.SetActive(eventData.IsDrawing);
        }

        public void ActivateAnimations()
        {
            _imageCodeAnimations.FadeToOpaque(_backgroundImage.Image , MTController.IMAGE_APPEAR_TIME_SECONDS);
            _imageCodeAnimations.FadeToOpaque(_brush.Image , MTController.IMAGE_APPEAR_TIME_SECONDS);
            // Both fades and the OnFigureFinishedAnimations event use the same 3 second time the
            // controller waits before unlocking.
            StartCoroutine(OnImageCodeAnimationsFinished());
        }

        private IEnumerator OnImageCodeAnimationsFinished()
        {
            yield return new WaitForSeconds(MTController.IMAGE_APPEAR_TIME_SECONDS);
            EventManager.TriggerEvent(_onFigureFinishedAnimations);
        }

        public void UpdateSegmentsData()
        {
            _geometryContainer.UpdateSegmentsData();
        }

        public void ReInitializeRenderer()
        {
            _tracePainter.Initialize();
            _tracePainter.ClearTexture();
            _traceInput.ResetAllTrace();
            _traceInput.SetBrushDirection();
        }

        public void SetInitialImages()
        {
            _backgroundImage.Image.enabled = true;
            IsTraceEnabled = false;
        }

        private void InitializeObject()
        {
            _imageCodeAnimations = new ImageCodeAnimations(this);
            GameObject.SetActive(true);
            
            EventManager.TriggerEvent(_onFigureInstantiated);
        }

        private void InitializeTracing(bool isFigureAbleToTrace)
        {
            _traceBrushMover.Init(_figureIndex);
            _traceInput.SetBrush(_brush.Transform);
            // Figures that may not trace get only the incorrect callback, while the others get the
            // completion and release callbacks.
            if (!isFigureAbleToTrace)
            {
                _traceInput.Initialize(FinishIncorrect);
                return;
            }
            
            _traceInput.Initialize(_figureIndex , OnAllGeometryFinishedCallback , ResetTraceToPreviousGeometry);
        }

        public void Finish(bool triggerAnimation = true)
        {
            IsTraceEnabled =  _backgroundImage.Image.enabled = false;
            _traceImage.Image.enabled = false;
            _brush.GameObject.SetActive(false);
            EventManager.TriggerEvent(_onFigureEnded);
            _dashedLineHandler.SetStateDashedLines(false);
            
            // Composition passes false here so that only its statement-level animation plays.
            // Combination keeps the default and shows this figure's own animation object.
            if (_animation.IsNull || !triggerAnimation)
                return;
            _animation.AnimationObject.SetActive(true);
        }

        private void FinishIncorrect()
        {
            IsTraceEnabled = _brush.Image.enabled = _traceImage.Image.enabled = false;
            _incorrectAnimator.SetTrigger(_incorrectAnimationString);
            StartCoroutine(DestroyElementAfter());
        }

        private IEnumerator DestroyElementAfter()
        {
            // Timeline: a 1 second wait for the incorrect animation, then a 1 second background
            // fade starts while the coroutine waits 1.5 seconds. This component's GameObject is
            // therefore destroyed 2.5 seconds after the failure.
            yield return new WaitForSeconds(INCORRECT_ANIMATION_LENGTH);
            _imageCodeAnimations.FadeToTransparent(_backgroundImage.Image , INCORRECT_ANIMATION_LENGTH);
            yield return new WaitForSeconds(INCORRECT_ANIMATION_LENGTH + .5F);
            Destroy(gameObject);
        }

        // This method must be called using an ACTION callback method when the player releases the drawing brush
        // This will reset all the drawing to the last segment
        private void ResetTraceToPreviousGeometry()
        {
            // Clears the painted texture and rewinds input progress, then repaints every segment
            // up to the current geometry so the completed part stays visible.
            ResetTracing();
            PaintFigureToLastSequence();
        }

        private void PaintFigureToLastSequence()
        {
            var currentSequence = _traceInput.CurrentGeometryIndex;
            var pointsToPaint = new List<Vector2>();
            
            // Example: with CurrentGeometryIndex 3, the points of geometries 1, 2 and 3 are joined
            // in that order and painted in one call. At 0 nothing is added.
            for (var i = MIN_GEOMETRY_INDEX; i <= currentSequence; i++)
            {
                pointsToPaint.AddRange(_geometryContainer.GetSegmentsDataPoints(i));
            }

            _tracePainter.PaintToCurrentSequence(pointsToPaint.ToArray());
        }

        private void ResetTracing()
        {
            _tracePainter.Initialize();
            _tracePainter.ClearTexture();
            _traceInput.SetTraceProgressToSequence();
        }

        private void Update()
        {
            if (!IsTraceEnabled) return;
            _traceInput.SetBrushDirection();
        }
        
        private void OnDestroy()
        {
            EventManager.RemoveListener<OnPlayerIsDrawing>(OnTracePainterDrawCheck);
        }

        private void OnAllGeometryFinishedCallback()
        {
            // MTController uses this index to find the figure in its list.
            EventManager.TriggerEvent(new OnFigureCompleted(_figureIndex));
        }

        public void ApplyPositionValuesToFigure(MTStatementComponents values)
        {
            var thisTransform = transform;
            thisTransform.localPosition = (Vector3) values.Position;
            // Rotation replaces only the z angle and keeps x and y from the prefab.
            var localEulerAngles = thisTransform.localEulerAngles;
            localEulerAngles.z = values.Rotation;
            thisTransform.localEulerAngles = localEulerAngles;
            
            // A size of exactly 1 leaves the prefab scale alone. Any other value, for example 1.5,
            // scales both this transform and the painter transform to (1.5, 1.5, 1.5).
            if (values.Size == 1)
                return;
            
            var newScale = Vector3.one * values.Size;
            _tracePainter.transform.localScale = thisTransform.localScale = newScale;
        } 
    }
}
