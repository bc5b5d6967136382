/*
 * Presents a help character chosen through HelpInputs: OnInputsAreSet instantiates that
 * character's animator prefab, subscribes to its click and animation events and activates it,
 * which has to happen before CurrentState is set because every state change drives that animator.
 * Each State maps by its number to an animator bool in _animationStateNames, and a switch turns
 * the previous bool off and the new one on, with the first move from disabled to idle delayed by
 * the inputs' appear time. ShowHelpText fills the baffle with translated or raw text, disables the
 * character and runs SpeakCoroutine, which plays the voice clips, hides the baffle after a
 * computed wait and raises OnFinishedSpeaking before an optional callback. Character clicks are
 * forwarded only while it is idle, unlocked and not mid-animation.
 */
using Core.UI.Others;
using static Definitions.General;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using static Core.UI.Components.UIHelpComponentPro;

namespace Core.UI.Components
{
    public class UIHelpComponentPro : UIComponent
    {
        public delegate void StatusIsChangedDelegate(State newState);
        public event StatusIsChangedDelegate OnStatusChanges;
        public event VoidDelegate OnCharacterClickEvent;
        public event VoidDelegate OnFinishedSpeaking;
        public event VoidDelegate OnSoundReadyToPlay;

        public event UnityAction OnCharacterAnimationEnds;

        public enum Character
        {
            graph = 0,
            logos = 1,
            solver = 2,
            link = 3
        }

        [Serializable]
        public struct HelpInputs
        {
            /// <summary>
            /// Index into _characterAnimators; OnInputsAreSet throws if it is not below that
            /// array's length.
            /// </summary>
            public Character _character;
            /// <summary>
            /// Seconds DelayedIdleAnimation waits before the first idle animation.
            /// </summary>
            public float _delayedAppearT;
        }

        [SerializeField] private Transform _charactersParent;
        [SerializeField] private UIBaffle _baffle;
        [SerializeField] private Animator[] _characterAnimators;
        [SerializeField] private Canvas _canvasComponent;

        private Animator _currentAnimator;
        private HelpInputs _inputs;

        /// <summary>
        /// This correspond to animation state indexes from help components (Disable, Idle, Speaking)
        /// </summary>
        private readonly string[] _animationStateNames = new string[] { "Disable", "Idle", "Speaking", "Idle" };
        /// <summary>
        /// Index of the bool currently set on the animator, or -1 before any animation has played,
        /// when there is nothing to clear.
        /// </summary>
        private int _lastAnimation = -1;

        private State _currentState;
        private State _lastState;

        private Coroutine _stateCoroutine;
        private Coroutine _audioCoroutine;

        private HelpCharacterAnimationController _helpCharacter;
        /// <summary>
        /// True between the character's animation start and end events; OnCharacterClick ignores
        /// clicks while it is set.
        /// </summary>
        private bool _isCharacterBeingAnimated;

        public enum State
        {
            disabled = 0,               // default state
            idle = 1,
            speaking = 2,
            nonSpeakingShowingHelp = 3
        }

        /// <summary>
        /// Stops any pending delayed idle animation before applying the new state, so an earlier
        /// delay cannot play an outdated animation. OnStatusChanges fires right away even when the
        /// idle animation is still waiting on its delay.
        /// </summary>
        public State CurrentState
        {
            get => _currentState;

            set
            {
                var lastState = _lastState = _currentState;
                _currentState = value;

                if (_stateCoroutine != null)
                    StopCoroutine(_stateCoroutine);

                if (lastState == State.disabled && value == State.idle) // First time helpComponent appears.
                {
                    _baffle.ManageVisibility(false);
                    _stateCoroutine = StartCoroutine(DelayedIdleAnimation());
                }
                else
                {
                    PlayCurrentStateAnimation();
                }

                OnStatusChanges?.Invoke(value);
            }
        }

        public Canvas Canvas { get => _canvasComponent; }
        public UIBaffle Baffle { get => _baffle; }




        public override void Lock()
        {
            base.Lock();
        }

        public override void Unlock()
        {
            base.Unlock();
        }

        /// <summary>
        /// Raises OnSoundReadyToPlay, shows the baffle with the requested layout and text, then
        /// forces the character to disabled, which plays the Disable animation and raises
        /// OnStatusChanges, before starting SpeakCoroutine. With shouldTranslateId false, textId is
        /// shown as it is and the coroutine does not wait for clips.
        /// </summary>
        public void ShowHelpText(string textId, string[] parameters = null, UIBaffle.BaffleType baffleType = UIBaffle.BaffleType.horizontal, Action onFinishedTalkingCallback = null, float postBaffleWaitTime = 0f, bool shouldTranslateId = true, float preBaffleWaitTime = 0f)
        {
            OnSoundReadyToPlay?.Invoke();
            _baffle.CurrentType = baffleType;
            _baffle.ManageVisibility(true);

            if (shouldTranslateId)
            {
                _baffle.SetTextTranslatorImmediate(textId, parameters);
            }
            else
            {
                _baffle.TargetTextTranslator.AttachedText.text = textId;
            }

            CurrentState = State.disabled;
            _audioCoroutine = StartCoroutine(SpeakCoroutine(onFinishedTalkingCallback, preBaffleWaitTime, postBaffleWaitTime, shouldTranslateId));
        }

        /// <summary>
        /// Stops the sound and any running speak routine, so that routine no longer hides the
        /// baffle or raises OnFinishedSpeaking and the callback.
        /// </summary>
        public void CheckPlayingCoroutine()
        {
            _baffle.TargetSoundTranslator.Stop();

            if (_audioCoroutine == null)
                return;

            StopCoroutine(_audioCoroutine);
        }

        public void DisableHelpText()
        {
            _baffle.ManageVisibility(false);
        }

        /// <summary>
        /// Of the four states only idle passes the guard, so a click counts only on an idle,
        /// unlocked character that is not mid-animation; it then disables the character before
        /// raising OnCharacterClickEvent.
        /// </summary>
        public void OnCharacterClick(HelpCharacterAnimationController helpController)
        {
            // No hagas nada si : La ayuda esta desactivada o  :  Si esta bloqueado      o    Si el personaje esta siendo animado
            if (_currentState == State.disabled || IsLocked || _isCharacterBeingAnimated || _currentState == State.speaking || _currentState == State.nonSpeakingShowingHelp)
            {
                return;
            }
            CurrentState = State.disabled;

            OnCharacterClickEvent?.Invoke();
        }

        public void OnCharacterAnimationStart(HelpCharacterAnimationController helpCharacter)
        {
            _isCharacterBeingAnimated = true;
        }

        public void OnCharacterAnimationEnd(HelpCharacterAnimationController helpCharacter)
        {
            _isCharacterBeingAnimated = false;
            OnCharacterAnimationEnds?.Invoke();
        }

        /// <summary>
        /// When translating, waits frame by frame for the clips, then plays them only if they have
        /// length and none is missing. Without a callback the baffle stays for the clip length plus
        /// one second but at least 10 seconds (a 4 s clip gives 10 s, a 12 s clip gives 13 s); with
        /// a callback it stays exactly the clip length. preBaffleWaitTime is added before hiding,
        /// and postBaffleWaiTime only delays the callback.
        /// </summary>
        private IEnumerator SpeakCoroutine(Action onFinishedTalkingCallback, float preBaffleWaitTime, float postBaffleWaiTime, bool searchClip = true)
        {
            if (searchClip)
            {
                while (!_baffle.TargetSoundTranslator.AreClipsLoaded)
                {
                    yield return null;
                }
            }

            float clipsDuration = _baffle.TargetSoundTranslator.ClipsDuration;
            float baffleVerticalWaitTime = Mathf.Max(clipsDuration + 1f, 10f);

            if (clipsDuration > 0f && !_baffle.TargetSoundTranslator.ThereIsMissingAudio())
            {
                _baffle.TargetSoundTranslator.Play();
            }

            float waitTime = onFinishedTalkingCallback != null ? clipsDuration : baffleVerticalWaitTime;

            yield return new WaitForSeconds(waitTime);
            yield return new WaitForSeconds(preBaffleWaitTime);
            _baffle.ManageVisibility(false);

            _stateCoroutine = null;
            OnFinishedSpeaking?.Invoke();

            if (onFinishedTalkingCallback != null)
            {
                yield return new WaitForSeconds(postBaffleWaiTime);
                onFinishedTalkingCallback.Invoke();
            }
        }

        /// <summary>
        /// Clears the previous state's bool and sets the one for _currentState; for example idle to
        /// speaking turns "Idle" off and "Speaking" on. Since nonSpeakingShowingHelp also maps to
        /// "Idle", moving between it and idle clears then sets the same bool, leaving it on.
        /// </summary>
        private void PlayCurrentStateAnimation()
        {
            string lastAnimationString;
            if (_lastAnimation != -1)
            {
                lastAnimationString = _animationStateNames[_lastAnimation];
                _currentAnimator.SetBool(lastAnimationString, false);
            }

            _lastAnimation = (int)_currentState;
            string animationString = _animationStateNames[_lastAnimation];
            _currentAnimator.SetBool(animationString, true);
        }

        /// <summary>
        /// Validates the inputs' type and character index, then creates the character, wires its
        /// events and activates it, in that order so the subscriptions exist before the instance is
        /// active.
        /// </summary>
        protected override void OnInputsAreSet()
        {
            base.OnInputsAreSet();

            if (Inputs.GetType() != typeof(HelpInputs))
                throw new Exception("Invalid conversion!, input parameter must be Help inputs type");

            _inputs = (HelpInputs)Inputs;
            var characterType = (int)_inputs._character;

            if (characterType >= _characterAnimators.Length)
                throw new Exception($"Character with id: {characterType} is not defined in character gameObject list");

            InstantiateAnimator(characterType);
            SetHelpCharacterCallbackEvents();
            ActivateAnimator();
        }

        private void InstantiateAnimator(int characterId)
        {
            // Each call creates a new instance under _charactersParent.
            _currentAnimator = Instantiate(_characterAnimators[characterId], _charactersParent);
        }

        private void SetHelpCharacterCallbackEvents()
        {
            _helpCharacter = _currentAnimator.gameObject.GetComponent<HelpCharacterAnimationController>();
            _helpCharacter.OnClickEvent += OnCharacterClick;
            _helpCharacter.OnAnimationStartEvent += OnCharacterAnimationStart;
            _helpCharacter.OnAnimationEndEvent += OnCharacterAnimationEnd;
        }

        private void ActivateAnimator()
        {
            _currentAnimator.gameObject.SetActive(true);
        }

        /// <summary>
        /// Runs only for the change from disabled to idle; the setter stops it if the state changes
        /// again before the delay ends.
        /// </summary>
        private IEnumerator DelayedIdleAnimation()
        {
            yield return new WaitForSeconds(_inputs._delayedAppearT);

            PlayCurrentStateAnimation();
            _stateCoroutine = null;
        }
    }
}
