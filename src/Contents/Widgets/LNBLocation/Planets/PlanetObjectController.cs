/*
 * Controls one planet on the number line. It holds the planet's number, places it along x from
 * that number, and moves its size through None, Mini, Normal, Big and Bigger. Each size change
 * stops the running tween and starts a coroutine that scales the core to 0, 1, 3, 5 or 10;
 * reaching 10 fades the planet out, and shrinking to 3 or 5 fades it back to the alphas read in
 * Start. Clicks select or deselect it through the shared A65Controller. Off-screen planets are
 * removed and destroyed, except the result planet, which is only shrunk away.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Mime;
using Contents.AppletControllers.A65;
using Contents.Widgets.LNBLocation.Controllers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.LNBLocation.Planets
{
    public class PlanetObjectController : MonoBehaviour
    {
        #region ATTRIBUTES
        
        #region TYPES

        /// <summary>
        /// Sizes in growth order; ChangePlanetStatePlus maps them to core scales 0, 1, 3, 5 and 10.
        /// </summary>
        public enum StateType
        {
            None,
            Mini,
            Normal,
            Big,
            Bigger,
        }
        #endregion

        [SerializeField] private PlanetController _planetController;
        [SerializeField] private PlanetColorController _planetColorController;
        [SerializeField] private LNBPoolingController _poolingController;
        
        [SerializeField] private float _planetNumber;
        
        [SerializeField] private A65Controller _a65Controller;
        [SerializeField] private LNBMovementController _movementController;
        [SerializeField] private LNBZoomController _zoomController;
        [SerializeField] private GameObject _outline;
        [SerializeField] private GameObject _handTutorialClcik;

        [SerializeField] private GameObject _corePlanet;
        [SerializeField] private GameObject _linesObject;

        [SerializeField] private Transform _firstPlanerReference;
        
        [SerializeField] private bool _isResultPlanet;

        #endregion

        #region VARIABLES
        
        /// <summary>
        /// Public so PlanetController can set it directly before a state change; NextState and
        /// PreviousState read it.
        /// </summary>
        public StateType _planetState;
        /// <summary>
        /// The state before the last ChangePlanetStatePlus, which PreviousState returns to from
        /// Bigger.
        /// </summary>
        private StateType _lastState;

        /// <summary>
        /// The size a planet grows to from None, either Normal or Mini as chosen at creation.
        /// </summary>
        private StateType _initState;

        /// <summary>
        /// The running scale tween; each state change stops it first, so only one runs at a time.
        /// </summary>
        private Coroutine _currentCoroutine;

        /// <summary>
        /// Alphas read in Start that LerpMinus restores after a Bigger fade-out.
        /// </summary>
        private Color _initialPlanetColor;
        private Color _initialPatternColor;
        private Color _initialCloudColor;
        private Color _initialShadowColor;
        #endregion

        #region ACCESSORS

        public float PlanetNumber
        {
            get => _planetNumber;
            set => _planetNumber = value;
        }

        public GameObject HandTutorial => _handTutorialClcik;

        public bool IsResultPlanet
        {
            get => _isResultPlanet;
            set => _isResultPlanet = value;
        }
        public StateType PlanetInitState => _initState;
        #endregion
        
        #region CUSTOM METHODS
        /// <summary>
        /// Clears this planet's outline and the shared selection, hides the submit button and its
        /// tutorial hand, and tells the zoom controller that nothing is marked.
        /// </summary>
        public void DeSelectPlanet()
        {
            _outline.SetActive(false);
            
            _a65Controller.SelectedPlanet = null;
            _a65Controller.SelectedResult = 0;
            
            _a65Controller.SubmitButton.gameObject.SetActive(false);
            if (_a65Controller.InTutorial) _a65Controller.SubmitButtonHand.SetActive(false);
            
            _zoomController.DeselectPlanet();
        }

        /// <summary>
        /// Toggles the outline first, then deselects whatever was selected. A second click on the
        /// selected planet therefore ends with its outline off and no selection, while a click on
        /// another planet moves the selection here.
        /// </summary>
        public void SelectedPlanet(GameObject outline)
        {
            // Faded Bigger planets ignore clicks, as do all planets while selection is locked and
            // any non-result planet during the tutorial.
            if (_planetState == StateType.Bigger) return;
            if (_planetController.CanSelectPlanet == false) return;
            
            if (_a65Controller.InTutorial && IsResultPlanet == false) return;
            
            if (_handTutorialClcik.activeSelf) _handTutorialClcik.SetActive(false);
            
            outline.SetActive(!outline.activeSelf);

            if (_a65Controller.SelectedPlanet != null)
                _a65Controller.SelectedPlanet.DeSelectPlanet();
            
            if (outline.activeSelf)
            {
                _a65Controller.SelectedPlanet = this;
                
                _a65Controller.SelectedResult = _planetNumber;
                _a65Controller.SubmitButton.gameObject.SetActive(true);
                
                if (_a65Controller.InTutorial) _a65Controller.SubmitButtonHand.SetActive(true);
                
                _zoomController.MarkSelectedPlanet(_planetNumber);
            }
        }

        /// <summary>
        /// Shrinks the planet to None; LerpMinus hides its lines at once and its core once scale 0
        /// is reached.
        /// </summary>
        public void DisablePlanet()
        {
            _corePlanet.SetActive(true);
            ChangePlanetStateMinus(StateType.None);
        }
        /// <summary>
        /// Puts the planet 50 units per interval to the right of the first post, e.g. first post
        /// 10, interval 5, number 17.5 gives 1.5 intervals, so 75 units right. Signed values keep
        /// the maths right for negative numbers too.
        /// </summary>
        public void SetPlanetPosition(LinePostController linePostController = null)
        {
            var percentage = (_planetNumber - _poolingController.TopLine.LinePosts[0].PostNumber) 
                             / (Mathf.Abs(_poolingController.TopLine.LinePosts[0].PostNumber) 
                                + _poolingController.IntervalNumber - Mathf.Abs(_poolingController.TopLine.LinePosts[0].PostNumber));
            
            gameObject.transform.localPosition = new Vector3(_poolingController.TopLine.LinePosts[0].transform.localPosition.x + 50f* percentage,
                gameObject.transform.localPosition.y,
                gameObject.transform.localPosition.z);
        }

        /// <summary>
        /// Inclusive check against the pool's real visible range.
        /// </summary>
        public bool InRange()
        {
            if (_planetNumber >= _poolingController.RealStartingNumber &&
                _planetNumber <= _poolingController.RealFinalNumber)
                return true;

            return false;
        }

        /// <summary>
        /// Blinks the outline by setting its alpha to sin(time) while time advances five units per
        /// second up to 15, so for about three seconds. It then hides the outline, restores full
        /// alpha, re-enables selection and leaves help mode.
        /// </summary>
        public IEnumerator MarkResultPlanet()
        {
            _outline.SetActive(true);
            
            var time = 0f;
            var selectionImage = _outline.GetComponent<Image>();
            var outlineColor = selectionImage.color;
            while (time < 15)
            {
                outlineColor.a = Mathf.Sin(time);
                selectionImage.color = outlineColor;
                time += Time.deltaTime * 5;
                yield return null;
            }
            _outline.SetActive(false);
            outlineColor.a = 1;
            selectionImage.color = outlineColor;
            
            _planetController.CanSelectPlanet = true;
            _a65Controller.InHelp = false;
        }

        public void SetInitialState(StateType type)
        {
            _initState = type;
        }
        /// <summary>
        /// Records the previous state for PreviousState, stops any running tween and starts
        /// LerpPlus toward the new state's scale; the core is reactivated so a planet shrunk to
        /// None can grow again.
        /// </summary>
        public void ChangePlanetStatePlus(StateType state)
        { 
            _lastState = _planetState;
            _corePlanet.SetActive(true);
            _planetState = state;
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }
            switch (_planetState)
            {
                case StateType.None:
                    _currentCoroutine = StartCoroutine(LerpPlus(0f));
                    break;
                case StateType.Mini:
                    _currentCoroutine = StartCoroutine(LerpPlus(1f));
                    break;
                case StateType.Normal:
                    _currentCoroutine = StartCoroutine(LerpPlus(3f));
                    break;
                case StateType.Big:
                    _currentCoroutine = StartCoroutine(LerpPlus(5f));
                    break;
                case StateType.Bigger:
                    _currentCoroutine = StartCoroutine(LerpPlus(10f));
                    break;
            };
        }

        public void ChangePlanetStateMinus(StateType state)
        {
            _corePlanet.SetActive(true);
            _planetState = state;
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }
            switch (_planetState)
            {
                case StateType.None:
                    _currentCoroutine = StartCoroutine(LerpMinus(0f));
                    break;
                case StateType.Mini:
                    _currentCoroutine = StartCoroutine(LerpMinus(1f));
                    break;
                case StateType.Normal:
                    _currentCoroutine = StartCoroutine(LerpMinus(3f));
                    break;
                case StateType.Big:
                    _currentCoroutine = StartCoroutine(LerpMinus(5f));
                    break;
            };
        }

        /// <summary>
        /// None grows to the initial state; Mini jumps to Big, Normal and Big go to Bigger, and
        /// Bigger stays. E.g. a Mini planet zoomed twice goes Mini, Big, Bigger.
        /// </summary>
        public StateType NextState()
        {
            if (IsResultPlanet)
            {
                print("Result");
            }
            
            if (_planetState == StateType.None) return _initState;
            switch(_planetState)
            {
                case StateType.Mini:
                    return StateType.Big;
                case StateType.Normal:
                    return StateType.Bigger;
                case StateType.Big:
                    return StateType.Bigger;
                default:
                    return _planetState;
            }
        }

        /// <summary>
        /// The inverse step for zooming back: Mini and Normal hide, Big returns to Mini, and Bigger
        /// returns to the state it grew from, e.g. Big after Mini, Big, Bigger.
        /// </summary>
        public StateType PreviousState()
        {
            switch(_planetState)
            {
                case StateType.Mini:
                    return StateType.None;
                case StateType.Normal:
                    return StateType.None;
                case StateType.Big:
                    return StateType.Mini;
                case StateType.Bigger:
                    return _lastState;
                default:
                    return _planetState;
            }
        }

        /// <summary>
        /// Result planets are only shrunk so ShowResultPlanet can regrow them later; other planets
        /// leave the list and are destroyed.
        /// </summary>
        private void DestroyPlanet()
        {
            if (IsResultPlanet == false)
            {
                _planetController.RemovePlanet(PlanetNumber);
                Destroy(gameObject);
            }
            else
            {
                DisablePlanet();
            }
        }
        #endregion

        #region CANONICAL METHODS

        private void Start()
        {
            _initialPlanetColor = _planetColorController.CircleImage.color;
            _initialPatternColor = _planetColorController.PatternImage.color;
            _initialShadowColor = _planetColorController.ShadowImage.color;
            _initialCloudColor = _planetColorController.CloudsImage.color;
        }

        /// <summary>
        /// Planets move with the line, and any planet more than 600 units to either side of its
        /// parent is cleaned up.
        /// </summary>
        void Update()
        {
            if (transform.localPosition.x < -600f || transform.localPosition.x > 600f)
            {
                DestroyPlanet();
            }
        }
        #endregion
        
        #region COROUTINE METHODS
        /// <summary>
        /// Lerps the core from its starting scale with elapsed seconds as the factor, so growth
        /// takes about one second. The loop stops once x reaches the target and the last line snaps
        /// the scale exactly; a target already reached returns at once.
        /// </summary>
        IEnumerator LerpPlus(float newScale)
        {
            float elapsedTime = 0f;
            var disperse = false;
            
            var core = _planetColorController.CircleImage.color;
            var clouds = _planetColorController.CloudsImage.color;
            var pattern = _planetColorController.PatternImage.color;
            var shadow = _planetColorController.ShadowImage.color;

            _linesObject.SetActive(true);

            // Shows the tutorial hand on the result planet while A65Controller reports the first
            // statement.
            if (_isResultPlanet && _a65Controller.IsFirstStatement)
                _handTutorialClcik.SetActive(true);
            
            // Growing to 10 hides the lines and fades all four images by one alpha unit per
            // second, so an alpha of 1 reaches 0 in about the time the growth takes.
            if (newScale == 10)
            {
                disperse = true;
                _linesObject.SetActive(false);
            }

            var scale = _corePlanet.transform.localScale;

            while (_corePlanet.transform.localScale.x < newScale)
            {
                _corePlanet.transform.localScale = Vector3.Lerp(scale, Vector3.one * newScale, elapsedTime);
                elapsedTime += Time.deltaTime;
                
                if (disperse)
                {
                    core.a -= Time.deltaTime;
                    clouds.a -= Time.deltaTime;
                    pattern.a -= Time.deltaTime;
                    shadow.a -= Time.deltaTime;

                    _planetColorController.CircleImage.color = core;
                    _planetColorController.CloudsImage.color = clouds;
                    _planetColorController.PatternImage.color = pattern;
                    _planetColorController.ShadowImage.color = shadow;
                }
                
                yield return new WaitForEndOfFrame();
            }

            _corePlanet.transform.localScale = Vector3.one * newScale;
            yield return null;
        }

        /// <summary>
        /// The lerp factor is elapsed time times 1.5, so shrinking takes about two thirds of a
        /// second.
        /// </summary>
        IEnumerator LerpMinus(float newScale)
        {
            var core = _planetColorController.CircleImage.color;
            var clouds = _planetColorController.CloudsImage.color;
            var pattern = _planetColorController.PatternImage.color;
            var shadow = _planetColorController.ShadowImage.color;

            var appear = false;
            
            // Shrinking to 0 hides the lines and tutorial hand now and the core at the end.
            if (newScale == 0)
            {
                _linesObject.SetActive(false);
                if (_handTutorialClcik.activeSelf) _handTutorialClcik.SetActive(false);
            }
            
            // Shrinking to Big or Normal, as when leaving Bigger, brings the lines back and raises
            // each alpha by one unit per second until it reaches its Start value.
            if (newScale == 5 || newScale == 3)
            {
                appear = true;
                _linesObject.SetActive(true);
            }
            
            float elapsedTime = 0f;
            var scale = _corePlanet.transform.localScale;
            
            while (_corePlanet.transform.localScale.x > newScale)
            {
                _corePlanet.transform.localScale = Vector3.Lerp(scale, Vector3.one * newScale, elapsedTime * 1.5f);
                elapsedTime += Time.deltaTime;

                if (appear)
                {
                    if (core.a < _initialPlanetColor.a)
                        core.a += Time.deltaTime;
                    
                    if (clouds.a < _initialCloudColor.a)
                        clouds.a += Time.deltaTime;
                    
                    if (pattern.a < _initialPatternColor.a)
                        pattern.a += Time.deltaTime;
                    
                    if (shadow.a < _initialShadowColor.a)
                        shadow.a += Time.deltaTime;
                    
                    _planetColorController.CircleImage.color = core;
                    _planetColorController.CloudsImage.color = clouds;
                    _planetColorController.PatternImage.color = pattern;
                    _planetColorController.ShadowImage.color = shadow;
                }

                yield return null;

            }

            _corePlanet.transform.localScale = Vector3.one * newScale;

            // Snaps the alphas to their Start values, since the per-frame increase can overshoot
            // or stop short when the scale loop ends.
            if (appear)
            {
                core.a = _initialPlanetColor.a;
                clouds.a = _initialCloudColor.a;
                pattern.a = _initialPatternColor.a;
                shadow.a = _initialShadowColor.a;
                _planetColorController.CircleImage.color = core;
                _planetColorController.CloudsImage.color = clouds;
                _planetColorController.PatternImage.color = pattern;
                _planetColorController.ShadowImage.color = shadow;
            }

            if (newScale == 0)
            {
                _corePlanet.SetActive(false);
            }

            yield return null;
        }
        #endregion
    }
}
