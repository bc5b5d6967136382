/*
 * Moves one number line, either from touch drags or from a UI Slider, by forwarding the input to
 * the shared LNBMovementController. In Touch mode the movement controller is found by the scene
 * object name "MovementController". In Slider mode the Slider on the same object is read every
 * frame and passed to Move, and it is set back to zero when a drag ends. ManualStart repeats
 * Start's setup so it can be run on demand. The class also holds per-line state that the zoom and
 * post controllers read, and it animates the width of the line's zoom mark.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Contents.AppletControllers.A65;

namespace Contents.Widgets.LNBLocation.Controllers
{
    public class LNBSliderController : MonoBehaviour, IDragHandler, IEndDragHandler
    {
        [SerializeField] private SlideType _slideType;
        [SerializeField] private LNBMovementController _movementController;
        [SerializeField] private List<LinePostController> _linePosts = new List<LinePostController>();
        [SerializeField] private Slider _slider;
        /// <summary>
        /// A negative inspector value is kept as it is; any other value is replaced with the
        /// movement controller's CurrentLine at startup.
        /// </summary>
        [SerializeField] private int _actualLine;
        [SerializeField] private Animator _sliderAnimator;
        [SerializeField] private RawImage _lineImage;
        [SerializeField] private A65Controller _a65Controller;
        [SerializeField] GameObject _tutorialHand;
        public Transform _lineTransform;
        public Transform _postsTransform;

        GameObject _zoomMark;

        /// <summary>
        /// UV rect 16 wide and 1 high. ResetImages restores it, and the zoom controller then copies
        /// it to the top image.
        /// </summary>
        Rect _initialUVRect = new Rect(0, 0, 16, 1);

        float _lineInterval;

        public LNBMovementController MovementController
        {
            get => _movementController;
            set => _movementController = value;
        }

        public RawImage LineImage { get => _lineImage; }
        public Animator Animator { get => _sliderAnimator; }
        /// <summary>
        /// Set to true on the copies that the zoom controller clones. LinePostController ignores
        /// left-limit triggers for posts on such lines.
        /// </summary>
        public bool IsHistorial { get; set; } = false;
        public List<LinePostController> LinePosts { get => _linePosts; }
        public GameObject ZoomMark { get => _zoomMark; set => _zoomMark = value; }
        public float LineInterval { get => _lineInterval; set => _lineInterval = value; }

        private enum SlideType
        {
            Touch,
            Slider
        }

        public void ManualStart()
        {
            if (_slideType == SlideType.Touch)
            {
                _movementController = GameObject.Find("MovementController").GetComponent<LNBMovementController>();
            }
            else if (_slideType == SlideType.Slider)
            {
                _slider = GetComponent<Slider>();
            }

            if (_actualLine >= 0)
            {
                _actualLine = _movementController.CurrentLine;
            }
        }

        public void ResetImages()
        {
            _lineImage.uvRect = _initialUVRect;
        }

        void Start()
        {
            if (_slideType == SlideType.Touch)
            {
                _movementController = GameObject.Find("MovementController").GetComponent<LNBMovementController>();
            }
            else if (_slideType == SlideType.Slider)
            {
                _slider = GetComponent<Slider>();
            }

            if (_actualLine >= 0)
            {
                _actualLine = _movementController.CurrentLine;
            }
        }

        void Update()
        {
            if (_slideType == SlideType.Slider)
            {
                // The slider value is sent every frame, so the lines keep moving while the handle
                // is held off zero. OnEndDrag puts it back to 0.
                _movementController.Move(_slider.value);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_slideType == SlideType.Touch)
            {
                // Any selected planet is deselected before the line moves.
                if (_a65Controller.SelectedPlanet != null)
                {
                    _a65Controller.SelectedPlanet.DeSelectPlanet();
                }

                // The direction sign and the distance are passed separately, with the distance as
                // half the drag magnitude. For example, delta.x = -30 gives MoveLine(-1, 15) and
                // delta.x = 30 gives MoveLine(1, 15). A zero horizontal delta moves nothing.
                if (eventData.delta.x < 0)
                {
                    _movementController.MoveLine(-1, -(eventData.delta.x / 2));
                }
                else if (eventData.delta.x > 0)
                {
                    _movementController.MoveLine(1, eventData.delta.x / 2);
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Cleared in both modes. This stops LinePostController.Update from recycling posts.
            _movementController.IsMoving = false;
            if (_slideType == SlideType.Slider)
            {
                _slider.value = 0;
                // The tutorial hand reappears only during the tutorial and only while the movement
                // controller still allows moves.
                if (_a65Controller.InTutorial && _movementController.MoveAllowed)
                {
                    _tutorialHand.SetActive(true);
                }
            }
        }

        public void SelfDeactivate()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// The target is one fifth of the current width when shrinking and five times it when
        /// growing, so a width of 100 goes to 20 or 500. Width is interpolated from the starting
        /// sizeDelta with t = elapsed * 1.5, so it reaches the target after about two thirds of a
        /// second. The final assignment sets the exact size.
        /// </summary>
        public IEnumerator ShrinkZoomMark(bool shrink)
        {
            var zoomRect = _zoomMark.GetComponent<RectTransform>();
            var newSize = 0f;

            if (shrink)
            {
                newSize = zoomRect.rect.width / 5;
            }
            else
            {
                newSize = zoomRect.rect.width * 5;
            }

            var initialMesures = zoomRect.sizeDelta;
            var elapsedTime = 0f;

            if (shrink)
            {
                while (zoomRect.rect.width > newSize)
                {
                    float x = Mathf.Lerp(initialMesures.x, newSize, (elapsedTime * 1.5f));

                    zoomRect.sizeDelta = new Vector2(x, initialMesures.y);

                    elapsedTime += Time.deltaTime;

                    yield return null;
                }
            }
            else
            {
                while (zoomRect.rect.width < newSize)
                {
                    float x = Mathf.Lerp(initialMesures.x, newSize, (elapsedTime * 1.5f));

                    zoomRect.sizeDelta = new Vector2(x, initialMesures.y);

                    elapsedTime += Time.deltaTime;

                    yield return null;
                }
            }

            zoomRect.sizeDelta = new Vector2(newSize, initialMesures.y);
        }

        public void SetZoomAllowed()
        {
            // During tutorial or help the zoom button is left as those flows set it.
            if (_a65Controller.InTutorial || _a65Controller.InHelp)
                return;

            _a65Controller.ZoomController.CheckZoomAllowed();
        }
    }
}
