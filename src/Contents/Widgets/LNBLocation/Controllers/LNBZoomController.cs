/*
 * Carries out a zoom step on the number line. A trigger collider tracks which tagged post (left,
 * center or right) is under the zoom zone, and the zoom button uses that post to choose the new
 * range. On click the current slider line is cloned as a historical line and inserted at index 2
 * of the movement controller's lines. A zoom mark is placed on the clone, the pooling controller's
 * StartingNumber is set from the post, and the pooling, movement and animation steps run in a
 * fixed order. The zoom and back buttons follow ZoomCounter, ZoomLimit and the locked lines, and
 * static events report clicks, finished zooms and posts reaching the side triggers.
 */
using Contents.AppletControllers.A65;
using Contents.Widgets.LNBLocation.Planets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.Widgets.LNBLocation.Controllers
{
    public class LNBZoomController : MonoBehaviour
    {
        private const string TAG_LEFT_POST = "LNB/LeftPost";
        private const string TAG_CENTER_POST = "LNB/CenterPost";
        private const string TAG_RIGHT_POST = "LNB/RightPost";

        /// <summary>
        /// Target widths for the scope frame in StretchFrame and ReduceFrame.
        /// </summary>
        private const float MAX_SCOPE_WIDTH = 1125f;
        private const float MIN_SCOPE_WIDTH = 128f;

        [SerializeField] GameObject _zoomZoneMark;
        [SerializeField] Transform _bottomLineParent;
        [SerializeField] LNBPoolingController _poolingController;
        [SerializeField] LNBMovementController _movementController;
        /// <summary>
        /// CheckZoomAllowed disables zooming when ZoomCounter equals this value exactly.
        /// </summary>
        [SerializeField] int _zoomLimit;
        [SerializeField] int _zoomMaxLimit;
        [SerializeField] LNBSliderController _sliderLineController;
        [SerializeField] bool _zoomAllowed;
        [SerializeField] bool _backAllowed;
        [SerializeField] PlanetController _planetController;
        [SerializeField] A65Controller _a65Controller;
        [SerializeField] RawImage _topRawImage;
        [SerializeField] GameObject _zoomHandTutorial;
        [SerializeField] LNBZoomAnimationController _zoomAnimationController;
        [SerializeField] Button _zoomButton;
        [SerializeField] Button _backButton;
        [SerializeField] CanvasGroup _backButtonGroup;
        [SerializeField] CanvasGroup _zoomButtonGroup;
        [SerializeField] Canvas _zoomButtonCanvas;
        [SerializeField] RectTransform _scopeFrame;
        [SerializeField] GameObject _scopeCross;

        /// <summary>
        /// Zoom counts recorded when a zoom click ends help mode. Back is disabled while the
        /// current count is one above a recorded value.
        /// </summary>
        private List<int> _lockedLines = new List<int>();

        private Vector3 _initialPosition;

        /// <summary>
        /// The post collider currently inside this object's trigger, or null once it has left.
        /// </summary>
        private GameObject _actualPost;
        private GameObject _planetMark;
        private int _zoomCount;

        public LNBSliderController SliderLineController
        {
            get => _sliderLineController;
            set => _sliderLineController = value;
        }

        public int ZoomLimit
        {
            get => _zoomLimit;
            set => _zoomLimit = value;
        }

        public bool ZoomAllowed
        {
            get => _zoomAllowed;
            set
            {
                // Setting the same value again returns early and leaves the button visuals
                // unchanged.
                if (_zoomAllowed == value)
                {
                    return;
                }

                _zoomAllowed = value;
                _zoomButton.interactable = _zoomAllowed;
                
                if (_zoomAllowed)
                {
                    _zoomButtonGroup.alpha = 1;
                    // An enabled button is fully opaque with canvas sorting order 1. A disabled
                    // one is half transparent with order 0.
                    _zoomButtonCanvas.sortingOrder = 1;
                }
                else
                {
                    _zoomButtonGroup.alpha = 0.5f;
                    _zoomButtonCanvas.sortingOrder = 0;
                }
            }
        }

        public bool BackAllowed
        {
            get => _backAllowed;
            set
            {
                _backAllowed = value;
                _backButton.interactable = _backAllowed;
                if (_backAllowed)
                {
                    _backButtonGroup.alpha = 1;
                }
                else
                {
                    _backButtonGroup.alpha = 0.5f;
                }
            }
        }

        public GameObject ZoomHandTutorial { get => _zoomHandTutorial; }
        public int ZoomCounter { 
            get => _zoomCount;
            set 
            {
                _zoomCount = value;

                // During the tutorial the count changes, but the back button is left alone.
                if (_a65Controller.InTutorial) return;

                if (_zoomCount == 0)
                {
                    BackAllowed = false;
                }
                else
                {
                    BackAllowed = true;
                }
            }
        }

        public List<int> LockedLines { get => _lockedLines; }

        public static event Definitions.General.VoidDelegate OnZoomClick;
        public static event Definitions.General.VoidDelegate OnZoomDone;

        public static event LinePostController.PostDelegate OnRightColliderEnter;
        public static event LinePostController.PostDelegate OnLeftColliderEnter;

        public void CheckZoomAllowed()
        {
            if (_zoomCount == ZoomLimit)
            {
                ZoomAllowed = false;
            }
            else
            {
                ZoomAllowed = true;
            }

            // Example: help ends with a zoom at count 0, so 0 is recorded. After that zoom the
            // count is 1, so back is disabled.
            if (_lockedLines.Contains(_zoomCount - 1))
            {
                BackAllowed = false;
            }
        }

        /// <summary>
        /// tickQuantity reduces to IntervalNumber, because the two absolute-value terms cancel. The
        /// marker is placed to the right of the bottom line's first post by 50 local units times
        /// the fraction of an interval between the first post and the planet. Example: first post
        /// 10, interval 1, planet 10.4 gives a percentage of 0.4 and an offset of 20. The absolute
        /// values mean negative numbers are measured by magnitude. Only the most recent marker is
        /// kept in _planetMark.
        /// </summary>
        public void MarkSelectedPlanet(float planetNumber)
        {
            var planetMark = Instantiate(_zoomZoneMark, _sliderLineController._lineTransform);
            _planetMark = planetMark;

            planetMark.transform.localScale = new Vector3(0.1f, 1.1f, 1.1f);

            var tickQuantity = Mathf.Abs(_poolingController.BottomLine.LinePosts[0].PostNumber) + _poolingController.IntervalNumber - Mathf.Abs(_poolingController.BottomLine.LinePosts[0].PostNumber);
            var initialObjective = Mathf.Abs(_poolingController.BottomLine.LinePosts[0].PostNumber);
            var planetObjective = Mathf.Abs(planetNumber);
            var percentage = (planetObjective - initialObjective) / tickQuantity;

            planetMark.transform.localPosition = new Vector3(_poolingController.BottomLine.LinePosts[0].transform.localPosition.x + (50 * percentage), 0, 0);
        }

        /// <summary>
        /// Destroys the current marker, if there is one, and clears the planet selection held by
        /// A65Controller.
        /// </summary>
        public void DeselectPlanet()
        {
            if (_planetMark != null)
            {
                Destroy(_planetMark);
            }

            if (_a65Controller.SelectedPlanet != null)
            {
                _a65Controller.SelectedPlanet.DeSelectPlanet();
            }
        }

        void Start()
        {
            _initialPosition = transform.position;
        }

        public void OnButtonClick()
        {
            if (!ZoomAllowed)
            {
                return;
            }

            // With no post under the zoom zone the click does nothing.
            if (_actualPost != null)
            {
                // The tagged collider sits two levels below the object that holds its
                // LinePostController.
                var parentTransform = _actualPost.transform.parent.parent;
                var actualLinePostController = parentTransform.GetComponent<LinePostController>();
                var actualLineRect = parentTransform.GetComponent<RectTransform>().rect;

                if (_a65Controller.InHelp)
                {
                    _a65Controller.HelpEnd();                    
                    // The count is recorded before ZoomCounter++ below, so the locked value is the
                    // count the zoom started from.
                    _lockedLines.Add(ZoomCounter);
                }

                if (_zoomHandTutorial.gameObject.activeSelf)
                {
                    _zoomHandTutorial.gameObject.SetActive(false);
                }

                OnZoomClick?.Invoke();

                // Zoom is turned off at once and stays off until CheckZoomAllowed turns it back
                // on.
                ZoomAllowed = false;

                // The current line is cloned, flagged as historical and given the current interval
                // before the pooling controller changes the range.
                var prefabObjectController = Instantiate(_sliderLineController.gameObject, new Vector3(0, 200, 0), Quaternion.identity, _bottomLineParent).GetComponent<LNBSliderController>();

                prefabObjectController.LineInterval = _poolingController.IntervalNumber;
                prefabObjectController.IsHistorial = true;

                // This runs while StartingNumber still holds the old range start.
                _poolingController.AddLastNumbers();

                _zoomAnimationController.gameObject.SetActive(true);
                GameObject zoomMark = null;

                                
                // The new range start depends on the post's tag. Example with interval 10 and post
                // 40: a right post gives 40, a left post gives 30 and a center post gives 35. The
                // mark is moved half the post rect's width to the right or left, or left at the
                // center. If no tag matches, zoomMark stays null and StartingNumber is unchanged.
                if(_actualPost.CompareTag(TAG_RIGHT_POST))
                {
                    zoomMark = Instantiate(_zoomZoneMark, prefabObjectController._lineTransform);
                    zoomMark.transform.localPosition = parentTransform.localPosition + new Vector3(actualLineRect.width / 2, 0, 0);

                    _poolingController.StartingNumber = actualLinePostController.PostNumber;
                }
                else if(_actualPost.CompareTag(TAG_LEFT_POST))
                {
                    zoomMark = Instantiate(_zoomZoneMark, prefabObjectController._lineTransform);
                    zoomMark.transform.localPosition = parentTransform.localPosition - new Vector3(actualLineRect.width / 2, 0, 0);

                    _poolingController.StartingNumber = actualLinePostController.PostNumber - _poolingController.IntervalNumber;
                }
                else if(_actualPost.CompareTag(TAG_CENTER_POST))
                {
                    zoomMark = Instantiate(_zoomZoneMark, prefabObjectController._lineTransform);
                    zoomMark.transform.localPosition = parentTransform.localPosition;

                    _poolingController.StartingNumber = actualLinePostController.PostNumber - _poolingController.IntervalNumber / 2;
                }
                
                prefabObjectController.ZoomMark = zoomMark;
                _movementController._lines.Insert(2, prefabObjectController);

                // The line's UVs are reset first, so the top image takes the initial UV rect.
                _sliderLineController.ResetImages();
                _topRawImage.uvRect = _sliderLineController.LineImage.uvRect;

                _poolingController.ZoomChangeNumbers();

                SetZoomAnimationTexts();

                _poolingController.SetLastTopPostPositions();

                // CurrentLine is incremented after the numbers and top post positions are updated,
                // and before the post list and range change.
                _movementController.CurrentLine++;
                _poolingController.AddPostToList(false);
                _poolingController.ChangeRange(false);
                _movementController.StartLineAnim();

                _zoomAnimationController.IntervalZoom.SetActive(true);

                ZoomCounter++;

                // From the second zoom onward, the existing zoom marks are shrunk.
                if (ZoomCounter > 1)
                {
                    _movementController.ShrinkZoomMarks(true);
                }

                DeselectPlanet();
                _planetController.RepositionPlanets();

                OnZoomDone?.Invoke();                
            }
        }

        /// <summary>
        /// Builds the animation labels from RealStartingNumber and RealFinalNumber and passes them
        /// to SetTexts in that order, despite the variable names. Packs with the Exception trait
        /// format both numbers with the pack's numbersAfterComa decimals.
        /// </summary>
        private void SetZoomAnimationTexts()
        {
            var allowedNumbersAfterComa = _a65Controller.PackInfos[_a65Controller.CurrentPack].numbersAfterComa;

            var specialTrait = _a65Controller.PackInfos[_a65Controller.CurrentPack].specialTrait;

            var toNumber = UtilFunctions.NumberToString(_poolingController.RealStartingNumber);
            var fromNumber = UtilFunctions.NumberToString(_poolingController.RealFinalNumber);
            
            if(specialTrait == A65Controller.SpecialTrait.Exception)
            {
                toNumber = UtilFunctions.NumberToString(_poolingController.RealStartingNumber, allowedNumbersAfterComa);
                fromNumber = UtilFunctions.NumberToString(_poolingController.RealFinalNumber, allowedNumbersAfterComa);
            }

            _zoomAnimationController.SetTexts(toNumber, fromNumber);
        }

        void OnTriggerEnter(Collider other)
        {
            // A post that re-enters while it is already tracked is ignored, so the events fire
            // once per entry.
            if (_actualPost != other.gameObject)
            {
                _actualPost = other.gameObject;

                // Side events fire only in tutorial or help. A right post raises
                // OnRightColliderEnter and stops there, a left post raises OnLeftColliderEnter,
                // and a center post raises nothing.
                if ((_a65Controller.InTutorial || _a65Controller.InHelp) && _actualPost.CompareTag(TAG_RIGHT_POST))
                {
                    var linePost = _actualPost.transform.parent.parent.GetComponent<LinePostController>();

                    OnRightColliderEnter?.Invoke(linePost);

                    return;
                }

                if ((_a65Controller.InTutorial || _a65Controller.InHelp) && _actualPost.CompareTag(TAG_LEFT_POST))
                {
                    var linePost = _actualPost.transform.parent.parent.GetComponent<LinePostController>();

                    OnLeftColliderEnter?.Invoke(linePost);
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
            // Only the tracked post clears the field. A different post leaving, while posts
            // overlap, keeps the current one.
            if (_actualPost == other.gameObject)
            {
                _actualPost = null;
            }
        }

        /// <summary>
        /// Hides the cross, then widens the frame from its current width to 1125 with t = elapsed *
        /// 1.5, so it takes about two thirds of a second. At the end it sets the exact width.
        /// </summary>
        IEnumerator StretchFrame()
        {
            var initialMesures = _scopeFrame.sizeDelta;
            var elapsedTime = 0f;

            _scopeCross.SetActive(false);

            while (_scopeFrame.rect.width < MAX_SCOPE_WIDTH)
            {
                float x = Mathf.Lerp(initialMesures.x, MAX_SCOPE_WIDTH, (elapsedTime * 1.5f));
                _scopeFrame.sizeDelta = new Vector2(x, initialMesures.y);

                elapsedTime += Time.deltaTime;
                yield return null;
            }

            _scopeFrame.sizeDelta = new Vector2(MAX_SCOPE_WIDTH, initialMesures.y);
        }

        /// <summary>
        /// Narrows the frame to 128 in the same way and shows the cross only once the final width
        /// is set.
        /// </summary>
        IEnumerator ReduceFrame()
        {
            var initialMesures = _scopeFrame.sizeDelta;
            var elapsedTime = 0f;

            while (_scopeFrame.rect.width > MIN_SCOPE_WIDTH)
            {
                float x = Mathf.Lerp(initialMesures.x, MIN_SCOPE_WIDTH, (elapsedTime * 1.5f));
                _scopeFrame.sizeDelta = new Vector2(x, initialMesures.y);

                elapsedTime += Time.deltaTime;
                yield return null;
            }

            _scopeFrame.sizeDelta = new Vector2(MIN_SCOPE_WIDTH, initialMesures.y);
            _scopeCross.SetActive(true);
        }
    }
}
