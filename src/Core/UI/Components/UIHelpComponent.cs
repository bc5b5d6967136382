/*
 * Drives a help character that appears after a delay, runs its enter and disappear animations
 * through an Animator's "Enter" bool, and shows help text in one of three speech bubbles. Setting
 * CurrentState decides whether to start the delayed appear, ask the animator to leave, or force
 * everything off at once. The animation callbacks OnEnter, OnEntered, OnDisappearing and
 * OnDisappeared report progress back and take or release the component lock around each
 * transition. A flag set while the character is leaving lets a ready request made mid-animation
 * restart the appear once the disappear finishes. HideHelpComponent and ShowHelpComponent form a
 * counted pair that keeps the character and bubble invisible and unclickable while any caller
 * still holds it hidden.
 */
using static Definitions.General;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class UIHelpComponent : UIComponent
    {
        /// <summary>
        /// OnInputsAreSet accepts only this exact struct type as Inputs.
        /// </summary>
        [Serializable]
        public struct HelpInputs
        {
            [SerializeField] Character _character;

            public Character CharacterType { get { return _character; } }
        }

        public enum BafaradaType
        {
            Default = 0,
            Horizontal = 1,
            Vertical = 2,
        }

        public enum Character
        {
            pig
        }

        public enum State
        {
            disabled,
            notReady,
            ready
        }

        [SerializeField] private GameObject[] _characters;
        [SerializeField] private UIAutosizeComponent _defaultBafarada;
        [SerializeField] private UIAutosizeComponent _autosizeHelpText_vrt;
        [SerializeField] private UIAutosizeComponent _autosizeHelpText_hrz;

        /// <summary>
        /// Counts HelpVoice calls since the last entry or since the voice last played; reaching 5
        /// triggers the voice.
        /// </summary>
        private int _idleAnimationLoops;
        /// <summary>
        /// Set once the voice has played so it plays at most once per appearance; OnEntered clears
        /// it.
        /// </summary>
        private bool _voicePlayed;
        /// <summary>
        /// Number of HideHelpComponent calls not yet matched by ShowHelpComponent; the visuals
        /// change only on the 0-to-1 and 1-to-0 steps.
        /// </summary>
        private int _hiddingClients;
        private HelpInputs _inputs;

        /// <summary>
        /// Seconds AppearCoroutine waits before setting "Enter"; the wait is read when the
        /// coroutine starts, so a change through HelpAppearDelay affects only later appearances.
        /// </summary>
        private float _appearDelay = 6f;

        public enum AnimationState
        {
            entering,
            entered,
            disappearing,
            disappeared
        }

        /// <summary>
        /// Both start as disappeared so the first ready request takes the immediate appear path;
        /// the disabled branch checks _lastAnimationState to know whether a transition lock is
        /// still held.
        /// </summary>
        private AnimationState _currentAnimationState = AnimationState.disappeared;
        private AnimationState _lastAnimationState = AnimationState.disappeared;
        private State _currentState = State.notReady;
        /// <summary>
        /// When true, OnDisappeared starts a new delayed appear instead of deactivating the object;
        /// set when ready is requested while the character is still showing.
        /// </summary>
        private bool _appearCoroutineOnDisappearAnimationEnded;
        /// <summary>
        /// Pending AppearCoroutine, kept so any state change can stop it before it sets "Enter".
        /// </summary>
        private IEnumerator _helpCoroutine;
        private Animator _animator;
        private GameObject _helpPrefab;
        private Animator _targetAnimator;
        private Image[] _targetImages;

        private UIAutosizeComponent _currentBafarada;

        /// <summary>
        /// Captured in Awake and restored when the component is disabled.
        /// </summary>
        private Vector3 _initialPosition = Vector3.zero;


        /// <summary>
        /// Every assignment first stops a pending appear, so only the latest request can set
        /// "Enter". For ready, a fully disappeared character is activated and appears after
        /// _appearDelay; otherwise the animator is told to leave and the flag makes OnDisappeared
        /// schedule the appear afterwards. For notReady, a visible character is told to leave with
        /// the flag cleared so it ends deactivated, and an already disappeared one is deactivated
        /// at once.
        /// </summary>
        public State CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;

                if (_helpCoroutine != null)
                {
                    StopCoroutine(_helpCoroutine);
                }

                _helpCoroutine = null;

                switch (value)
                {
                    case State.ready:
                        if (_currentAnimationState == AnimationState.disappeared)
                        {
                            if (!gameObject.activeSelf)
                            {
                                gameObject.SetActive(true);
                            }
                            _helpCoroutine = AppearCoroutine();
                            StartCoroutine(_helpCoroutine);
                        }
                        else
                        {
                            _targetAnimator.SetBool("Enter", false);
                            _appearCoroutineOnDisappearAnimationEnded = true;
                        }

                        break;

                    case State.notReady:
                        if (_currentAnimationState != AnimationState.disappeared)
                        {
                            _targetAnimator.SetBool("Enter", false);
                            _appearCoroutineOnDisappearAnimationEnded = false;
                            break;
                        }
                        else if (gameObject.activeSelf)
                        {
                            gameObject.SetActive(false);
                        }
                        break;

                    // Any other state, here disabled, skips the animations: it deactivates
                    // immediately, resets position and animation state, and releases the lock an
                    // interrupted entering or disappearing transition still holds, because the
                    // reset ends that transition without its closing callback.
                    default:
                        if(_targetAnimator != null)
                        {
                            _targetAnimator.SetBool("Enter", false);
                        }
                        gameObject.SetActive(false);
                        if(_lastAnimationState == AnimationState.entering || _lastAnimationState == AnimationState.disappearing)
                        {
                            Unlock();
                        }
                        transform.position = _initialPosition;
                        _currentAnimationState = _lastAnimationState = AnimationState.disappeared;
                        break;
                }
            }
        }

        public float HelpAppearDelay
        {
            get { return _appearDelay; }
            set
            {
                _appearDelay = value;
            }
        }

        /// <summary>
        /// Starts with the default bubble, remembers the position to restore on disable, and tints
        /// every child Image for pointer feedback: 200 grey on hover, 180 on press, back to white
        /// on exit or release.
        /// </summary>
        private void Awake()
        {
            _currentBafarada = _defaultBafarada;
            _initialPosition = transform.position;
            _targetAnimator = GetComponent<Animator>();
            _targetImages = GetComponentsInChildren<Image>();
            OnPointerEnterEvent += () =>
            {
                foreach (Image img in _targetImages)
                {
                    img.color = new Color32(200, 200, 200, 255);
                }
            };

            OnPointerExitEvent += () =>
            {
                foreach (Image img in _targetImages)
                {
                    img.color = new Color32(255, 255, 255, 255);
                }
            };

            OnPointerDownEvent += () =>
            {
                foreach (Image img in _targetImages)
                {
                    img.color = new Color32(180, 180, 180, 255);
                }
            };

            OnPointerUpEvent += () =>
            {
                foreach (Image img in _targetImages)
                {
                    img.color = new Color32(255, 255, 255, 255);
                }
            };
        }

        /// <summary>
        /// Throws unless the runtime type of Inputs is exactly HelpInputs, then keeps a typed copy.
        /// </summary>
        protected override void OnInputsAreSet()
        {
            base.OnInputsAreSet();

            if (Inputs.GetType() != typeof(HelpInputs))
                throw new Exception("Invalid conversion!, input parameter must be Help inputs type");

            _inputs = (HelpInputs)Inputs;
        }

        /// <summary>
        /// After the delay, sets "Enter" to start the entering animation and clears _helpCoroutine
        /// so a later state change does not stop a finished routine.
        /// </summary>
        private IEnumerator AppearCoroutine()
        {
            yield return new WaitForSeconds(_appearDelay);
            _targetAnimator.SetBool("Enter", true);
            _helpCoroutine = null;
        }

        /// <summary>
        /// The entering animation has begun, so the lock is taken and held until OnEntered.
        /// </summary>
        public void OnEnter()
        {
            Lock();
            _currentAnimationState = _lastAnimationState = AnimationState.entering;
        }

        /// <summary>
        /// Releases the OnEnter lock and restarts the idle count and voice flag so HelpVoice can
        /// play once for this appearance.
        /// </summary>
        public void OnEntered()
        {
            Unlock();
            _currentAnimationState = _lastAnimationState = AnimationState.entered;
            _idleAnimationLoops = 0;
            _voicePlayed = false;
        }

        /// <summary>
        /// If entering never completed, the OnEnter lock is still held, so it is released before
        /// the disappear takes its own lock; from entered there is no lock to release.
        /// </summary>
        public void OnDisappearing()
        {
            if (_lastAnimationState != AnimationState.entered)
            {
                Unlock();
            }
            Lock();
            _currentAnimationState = _lastAnimationState = AnimationState.disappearing;
        }

        /// <summary>
        /// Releases the disappear lock, then either deactivates the object or, when ready was
        /// requested during the animation, clears the flag and starts a fresh delayed appear.
        /// </summary>
        public void OnDisappeared()
        { 
            Unlock();
            _currentAnimationState = _lastAnimationState = AnimationState.disappeared;

            if (!_appearCoroutineOnDisappearAnimationEnded)
            {
                gameObject.SetActive(false);
            }
            else
            {
                _appearCoroutineOnDisappearAnimationEnded = false;
                _helpCoroutine = AppearCoroutine();
                StartCoroutine(_helpCoroutine);
            }
        }

        /// <summary>
        /// Only the first call locks and makes every child Image, the bubble outline and its text
        /// fully transparent and unclickable; for example two hides followed by one show leave the
        /// count at 1 and the component still hidden.
        /// </summary>
        public void HideHelpComponent()
        {
            _hiddingClients++;
            if (_hiddingClients > 1)
            {
                return;
            }
            Lock();
            foreach (Image img in _targetImages)
            {
                img.color = new Color32(255, 255, 255, 0);
                img.raycastTarget = false;
            }
            _currentBafarada.OutlineImage.color = new Color32(255, 255, 255, 0);
            _currentBafarada.OutlineImage.raycastTarget = false;
            _currentBafarada.Text.color = new Color32(255, 255, 255, 0);
        }

        /// <summary>
        /// Undoes one HideHelpComponent; only when the count returns to 0 does it unlock and
        /// restore full opacity and raycasts.
        /// </summary>
        public void ShowHelpComponent()
        {
            _hiddingClients--;
            if (_hiddingClients != 0)
            { 
                return;
            }
            Unlock();
            foreach (Image img in _targetImages)
            {
                img.color = new Color32(255, 255, 255, 255);
                img.raycastTarget = true;
            }
            _currentBafarada.OutlineImage.color = new Color32(255, 255, 255, 255);
            _currentBafarada.OutlineImage.raycastTarget = true;
            _currentBafarada.Text.color = new Color32(255, 255, 255, 255);
        }

        /// <summary>
        /// On the fifth call and later, if the character has an expression animation controller and
        /// the voice has not played this appearance, plays it once and resets the count.
        /// </summary>
        public void HelpVoice()
        {
            _idleAnimationLoops++;
            if (_idleAnimationLoops >= 5 && GetComponent<UICharacterExpressionAnimationController>() != null && !_voicePlayed)
            {
                GetComponent<UICharacterExpressionAnimationController>().PlayCharacterVoice();
                _voicePlayed = true;
                _idleAnimationLoops = 0;
            }
        }

        /// <summary>
        /// Switches the bubble first so the new text is written into the bubble that ends up
        /// visible.
        /// </summary>
        public void ShowHelpText(string helpText, BafaradaType newBafaradaType)
        {
            ChangeBafarada(newBafaradaType);
            ShowHelpText(helpText);
        }

        public void ShowHelpText(string helpText)
        {
            _currentBafarada.Text.text = helpText;
        }

        /// <summary>
        /// Hides the current bubble, copies its text into the chosen one, shows that one and makes
        /// it current, so the text follows the switch. Choosing the current type hides and reshows
        /// the same bubble; an unknown value only logs an error and leaves the current bubble
        /// hidden.
        /// </summary>
        public void ChangeBafarada(BafaradaType newBafaradaType)
        {
            _currentBafarada.Hide();
            switch (newBafaradaType)
            {
                case BafaradaType.Default:
                    _defaultBafarada.Text.text = _currentBafarada.Text.text;
                    _defaultBafarada.Show();
                    _currentBafarada = _defaultBafarada;
                    break; 

                case BafaradaType.Horizontal:
                    _autosizeHelpText_hrz.Text.text = _currentBafarada.Text.text;
                    _autosizeHelpText_hrz.Show();
                    _currentBafarada = _autosizeHelpText_hrz;
                    break;

                case BafaradaType.Vertical:
                    _autosizeHelpText_vrt.Text.text = _currentBafarada.Text.text;
                    _autosizeHelpText_vrt.Show();
                    _currentBafarada = _autosizeHelpText_vrt;
                    break;

                default:
                    Debug.LogError("unknown bafaradatype :" + newBafaradaType.ToString());
                    break;
            }
        }
    }
}
