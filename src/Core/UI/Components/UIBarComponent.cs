/*
 * Animates a vertical progress bar that fills toward a target, activates three coins at 30%, 60%
 * and near-full, then plays a star sequence and empties. UpdateProgress sets the clamped target
 * (_nextProgress) and any overflow past 1 (_remainingProgress). Update lerps _currentProgress
 * toward the target each frame and resizes the bar image, then either carries the overflow into a
 * fresh fill via EmptyBarThenResume or raises OnProgressIsUpdatedEvent. After InitializeComboBar,
 * gains are scaled by the streak handler's multiplier and colours follow its combo state. While
 * the bar is not enabled, LockingUsers, held during the empty and star animations, blocks new
 * updates.
 */
using System;
using System.Collections;
using Definitions;
using static Definitions.General;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class UIBarComponent : UIComponent
    {
        /// <summary>
        /// Serialized settings supplied through Inputs; ApplyBarInputs copies them into the bar's
        /// own fields.
        /// </summary>
        [Serializable]
        public struct BarInputs
        {
            [SerializeField]
            float _lerpSpeed;

            [SerializeField]
            bool _fastBarAnimation;

            [SerializeField]
            bool _disableSound;
            
            public float LerpSpeed => _lerpSpeed;
            public bool FastBarAnimation => _fastBarAnimation;
            public bool DisableSound => _disableSound;
        }
        
        public event VoidDelegate OnProgressIsUpdatedEvent;
        public event VoidDelegate OnProgressIsUpdatingEvent;
        public event VoidDelegate OnForcedAnimationStarted;
        public event VoidDelegate OnAnimationStartedEvent;
        public event VoidDelegate OnAnimationEndedEvent;
            
        /// <summary>
        /// Seconds the Show animator flag may stay on before CheckBarAnimationState clears it;
        /// FastBarAnimation selects SHORT_SECONDS.
        /// </summary>
        const int SHORT_SECONDS = 3;
        const int LONG_SECONDS = 10;
        /// <summary>
        /// Bar height in UI units: MIN_BAR_HEIGHT is added as a base and the sum is clamped to
        /// MAX_BAR_HEIGHT. Progress 0.5 gives 282 + 65 = 347, and the bar is already full at about
        /// 0.885.
        /// </summary>
        const int MAX_BAR_HEIGHT = 564;
        const int MIN_BAR_HEIGHT = 65;
        const int MINIMAL_PROGRESS = 0;

        /// <summary>
        /// Progress levels at which Update activates coin 0 and coin 1.
        /// </summary>
        public const float FIRST_RANGE_PROGRESS = .3f;
        public const float SECOND_RANGE_PROGRESS = .6f;
        public const float MAX_PROGRESS = 1;
        
        const float BAR_ANIMATION_THRESHOLD = 0.005f;

        [Header("Progress bar")]
        [SerializeField]
        CoinUpgrader[] _coins;
        [SerializeField]
        Image _barImage;
        [SerializeField]
        Animator _animator;
        [SerializeField]
        AudioClip _normalStar;
        [SerializeField]
        AudioClip _topStar;
        [SerializeField]
        AudioClip _hideStar;

        [Header("Statement streak")]
        [SerializeField]
        StatementStreakHandler _statementStreakHandler;
        
        /// <summary>
        /// Update uses this as a time constant (deltaTime / _lerpSpeed), while EmptyBarAnimation
        /// uses it directly as a per-frame fraction. ApplyBarInputs overwrites it.
        /// </summary>
        float _lerpSpeed = .15f;
        /// <summary>
        /// _currentProgress is what is drawn, _nextProgress is the target clamped to 0..1, and
        /// _remainingProgress is the overflow past 1 that is applied after the bar empties.
        /// </summary>
        float _currentProgress;
        float _nextProgress;
        float _remainingProgress;

        bool _isUpdatingProgress;
        /// <summary>
        /// Stays true until the first star sequence ends; it selects the first-bar colour and gates
        /// the hide-star sound.
        /// </summary>
        bool _isFirstBar = true;
        bool _normalStarDone;
        
        /// <summary>
        /// Index of the next coin to activate, kept in 0..2 and reset to 0 by StarsAnimation.
        /// </summary>
        int _lastActiveCoin;
        readonly UIBarColors _barColors = new UIBarColors();

        /// <summary>
        /// Seconds the Show flag has been on.
        /// </summary>
        float _barCounter;

        /// <summary>
        /// Set during StarsAnimation so that the Show flag does not time out.
        /// </summary>
        bool _emptyAnimation;

        bool _enabled;

        bool _enabledSound;
        
        readonly int _showAnimationBool = Animator.StringToHash("Show");
        
        int _seconds;

        public int Stars
        {
            get
            {
                var totalAmountOfStars = 0;
                foreach (var coin in _coins)
                    totalAmountOfStars += coin.StarCounter;
                
                return totalAmountOfStars;
            }
        }

        /// <summary>
        /// Write-only. Enabling redraws the bar at its current progress and sets the Normal colour.
        /// Disabling only clears the flag, which lets LockingUsers block updates.
        /// </summary>
        public bool IsEnabled
        {
            set
            {
                _enabled = value;
                if (!_enabled)
                    return;
                
                UpdateProgressBarImage();
                _barImage.color = _barColors.Normal;
            }
        }

        public float TotalProgress { get; private set; }
        
        readonly WaitForSeconds _defaultDelayOnComplete = new WaitForSeconds(1.25f);
        readonly WaitForSeconds _defaultDelayOnCompleteStarAnimation = new WaitForSeconds(2.25f);

        /// <summary>
        /// Returns 1 until the combo bar is initialized; after that, the streak handler's combo
        /// type cast to int.
        /// </summary>
        public int CurrentMultiplier
        {
            get
            {
                if (!InitializedComboBar)
                    return 1;
                
                return (int)_statementStreakHandler.CurrentComboType;
            }
        }

        public bool HasReachedMaxMultiplier => _statementStreakHandler.HasReachedMaxMultiplier;

        bool CanAudioBePlayed => SoundManager.Instance != null && _enabledSound;

        bool IsStarAnimation { get; set; }

        bool CanBarBeAnimated
        {
            get
            {
                if (_enabled)
                    return true;
                return LockingUsers == 0;
            }
        }

        /// <summary>
        /// Delay for callers to wait after completion: 2.25 s during the star sequence and 1.25 s
        /// otherwise. Both are cached instances.
        /// </summary>
        public WaitForSeconds CurrentDelayTime => IsStarAnimation ? _defaultDelayOnCompleteStarAnimation : _defaultDelayOnComplete;

        bool InitializedComboBar { get; set; }

        protected override void OnInputsAreSet()
        {
            base.OnInputsAreSet();
            var barInputs = SetBarInputs();
            ApplyBarInputs(barInputs);
        }

        /// <summary>
        /// Checks that Inputs holds a BarInputs and unboxes it; any other type throws.
        /// </summary>
        BarInputs SetBarInputs()
        {
            if (Inputs.GetType() != typeof(BarInputs))
                throw new Exception("Invalid conversion!, input parameter must be BarInputs type");
            return (BarInputs)Inputs;
        }

        void ApplyBarInputs(BarInputs barInputs)
        {
            _lerpSpeed = barInputs.LerpSpeed;
            _seconds = barInputs.FastBarAnimation ? SHORT_SECONDS : LONG_SECONDS;
            _enabledSound = !barInputs.DisableSound;
            // Applying inputs turns combo mode off, so InitializeComboBar has to be called after
            // inputs are set.
            InitializedComboBar = false;
        }

        /// <summary>
        /// Loads the session's combo values into the streak handler, passing SetBarColor as its
        /// callback. It then subscribes UpdateVisuals to the updating and forced-animation events,
        /// adding a further subscription on each call.
        /// </summary>
        public void InitializeComboBar()
        {
            InitializedComboBar = true;
            ReadCurrentSessionValues();

            OnProgressIsUpdatingEvent += _statementStreakHandler.UpdateVisuals;
            OnForcedAnimationStarted += _statementStreakHandler.UpdateVisuals;
        }

        void ReadCurrentSessionValues()
        {
            _statementStreakHandler.Initialize(Core.Others.SessionController.ComboBarValues, SetBarColor);
        }

        /// <summary>
        /// Does nothing until the combo bar is initialized. Otherwise it notifies the handler and
        /// replays the Show animation without changing progress.
        /// </summary>
        public void OnHelpCalled(bool calledByHelper)
        {
            if (!InitializedComboBar)
                return;
            
            _statementStreakHandler.OnHelpCalled(calledByHelper);
            ForceBarAnimation();
        }
        
        public void OnCorrectResult()
        {
            if (!InitializedComboBar)
                return;
            
            _statementStreakHandler.OnCorrectResult();
        }

        /// <summary>
        /// Hides the coin. The hide-star sound plays only on the first bar and only before
        /// _normalStarDone is set, which means just during the first star sequence.
        /// </summary>
        void TriggerCoinAnimation(int coin)
        {
            _coins[coin].Hide();

            if (_normalStarDone || !_isFirstBar)
                return;
            
            if (CanAudioBePlayed)
                SoundManager.Instance.PlaySoundEffect(_hideStar);
        }

        /// <summary>
        /// Snapshot of the max flag, multiplier and combo step.
        /// </summary>
        public ComboBarValues GetCurrentComboBarValues() =>
            new ComboBarValues(HasReachedMaxMultiplier, CurrentMultiplier, _statementStreakHandler.CurrentComboStep);

        /// <summary>
        /// Immutable; the second constructor copies another instance field by field.
        /// </summary>
        public readonly struct ComboBarValues
        {
            public ComboBarValues(bool hasReachedMaxMultiplier, int currentComboMultiplier, int currentComboBarStep)
            {
                HasReachedMaxMultiplier = hasReachedMaxMultiplier;
                CurrentComboMultiplier = currentComboMultiplier;
                CurrentComboBarStep = currentComboBarStep;
            }

            public ComboBarValues(ComboBarValues comboBarValues)
            {
                HasReachedMaxMultiplier = comboBarValues.HasReachedMaxMultiplier;
                CurrentComboMultiplier = comboBarValues.CurrentComboMultiplier;
                CurrentComboBarStep = comboBarValues.CurrentComboBarStep;
            }

            public bool HasReachedMaxMultiplier { get; }
            public int CurrentComboMultiplier { get; }
            public int CurrentComboBarStep { get; }
        }

        /// <summary>
        /// Ignored while CanBarBeAnimated is false. The gain, scaled by the multiplier in combo
        /// mode, is added unclamped to TotalProgress, and then to the pending target if it is above
        /// 0 or to the drawn value otherwise. For example, current 0.8 with no target and additive
        /// 0.5 gives progress 1.3, target 1 and overflow 0.3.
        /// </summary>
        public void UpdateProgress(float additive)
        {
            if (!CanBarBeAnimated)
                return;
            
            if (InitializedComboBar)
                additive *= _statementStreakHandler.CurrentComboMultiplier;
            
            TotalProgress += additive;
            
            var progress = (_nextProgress > 0 ? _nextProgress : _currentProgress) + additive;
            var clampedProgress = Mathf.Clamp(progress, 0, 1f);

            _nextProgress = clampedProgress;
            _remainingProgress = progress - clampedProgress;

            // Only a positive gain starts the lerp in Update. The updating event fires when
            // updating begins, not on every call.
            if (additive > 0)
            {
                if (!_isUpdatingProgress)
                    OnProgressIsUpdatingEvent?.Invoke();
                _isUpdatingProgress = true;
                
            }

            // Shows the bar whenever the unclamped progress differs from what is drawn.
            if (_currentProgress != progress)
                _animator.SetBool(_showAnimationBool, true);
        }
        
        /// <summary>
        /// Stops any lerp in progress and shows the bar without changing progress; listeners such
        /// as the streak visuals refresh on OnForcedAnimationStarted.
        /// </summary>
        void ForceBarAnimation()
        {
            if (!CanBarBeAnimated)
                return;
            
            OnForcedAnimationStarted?.Invoke();
            _isUpdatingProgress = false;
            _animator.SetBool(_showAnimationBool, true);
        }

        public void ChangePauseBarColor(bool isPaused)
        {
            if (isPaused)
            {
                _barImage.color = _barColors.Pause;
                return;
            }
            
            SetBarColor();
        }
        
        /// <summary>
        /// Counts how long Show has been on and clears it once the count exceeds _seconds, except
        /// during the star sequence. If inputs were never applied, _seconds is 0 and Show clears on
        /// the next frame that has time pass.
        /// </summary>
        void CheckBarAnimationState()
        {
            if (_animator.GetBool(_showAnimationBool))
                _barCounter += Time.deltaTime;
            else if (_barCounter > 0)
                _barCounter = 0;

            if (!(_barCounter > _seconds) || _emptyAnimation)
                return;
            
            _animator.SetBool(_showAnimationBool, false);
            _barCounter = 0f;
        }

        void UpdateProgressBarImage()
        {
            var height = MAX_BAR_HEIGHT * _currentProgress;
            var currentWidth = _barImage.rectTransform.sizeDelta.x;
            var currentHeight = Mathf.Clamp(height + MIN_BAR_HEIGHT, 0, MAX_BAR_HEIGHT);
            
            _barImage.rectTransform.sizeDelta = new Vector2(currentWidth, currentHeight);
        }
        
        void Start()
        {
            UpdateProgressBarImage();
        }

        void SetBarColor()
        {
            _barImage.color = GetCurrentBarColor();
        }

        /// <summary>
        /// Uses the first-bar colour unless combo mode is initialized and the handler reports the
        /// max combo, in which case MaxLevel is used.
        /// </summary>
        Color GetCurrentBarColor()
        {
            var color = _barColors.GetFirstBarColor(_isFirstBar);
            
            if (!InitializedComboBar)
                return color;

            if (!_statementStreakHandler.IsCurrentComboMax)
                return color;

            return _barColors.MaxLevel;
        }

        void Update()
        {
            CheckBarAnimationState();
            
            if (!_isUpdatingProgress)
                return;
            
            // Lerping continues while the drawn value and the target differ by more than 0.00005;
            // after that the else branch snaps to the target.
            var thresholdPrecission = Mathf.Abs(_currentProgress - _nextProgress);
            const float minimunUpdatePrecision = 0.00005f;
            
            if (thresholdPrecission > minimunUpdatePrecision)
            {
                // With _lerpSpeed 0.15 and deltaTime 0.015, a tenth of the remaining gap closes
                // per frame; Min caps the fraction at 1.
                _currentProgress = Mathf.Lerp(_currentProgress, _nextProgress, Mathf.Min(Time.deltaTime / _lerpSpeed, 1f));
                UpdateProgressBarImage();
                
                // Coins activate in order, at most one per frame, with _lastActiveCoin capped at
                // 2.
                if (_lastActiveCoin == 0 && _currentProgress >= FIRST_RANGE_PROGRESS || _lastActiveCoin == 1 && _currentProgress >= SECOND_RANGE_PROGRESS)
                {
                    _coins[_lastActiveCoin].Active();
                    _lastActiveCoin = Mathf.Clamp(_lastActiveCoin + 1, 0, 2);
                    
                    if (CanAudioBePlayed)
                        SoundManager.Instance.PlaySoundEffect(_normalStar);
                }
                else if (_lastActiveCoin == 2 && _currentProgress >= .98f)
                {
                    _currentProgress = MAX_PROGRESS;
                    UpdateProgressBarImage();
                    _coins[_lastActiveCoin].Active();
                    _isUpdatingProgress = false;
                    _nextProgress = _remainingProgress = MINIMAL_PROGRESS;
                    
                    StartCoroutine(StarsAnimation());
                    return;
                }
            }
            else
            {
                // The target has been reached, so the bar snaps to it and up to one full bar of
                // overflow becomes the next target.
                _currentProgress = _nextProgress;
                UpdateProgressBarImage();
                
                var clampedRemainingProgress = Mathf.Clamp(_remainingProgress, 0, 1f);
                _nextProgress = clampedRemainingProgress;
                _remainingProgress -= clampedRemainingProgress;

                // When the new target is lower than the drawn value, the bar first empties and
                // then lerps up to that target from 0.
                if (clampedRemainingProgress != 0f && _currentProgress > _nextProgress)
                {
                    _isUpdatingProgress = false;
                    StartCoroutine(EmptyBarThenResume());
                    return;
                }
                
                // With no overflow left, the update is finished and listeners are notified.
                if (clampedRemainingProgress == 0f)
                {
                    _isUpdatingProgress = false;
                    OnProgressIsUpdatedEvent?.Invoke();
                }
            }
        }

        /// <summary>
        /// Shrinks the drawn value by a fixed _lerpSpeed fraction per frame, unscaled by deltaTime,
        /// while holding LockingUsers. With 0.15, each frame keeps 85%, so a value of 1 takes about
        /// 33 frames to reach 0.005.
        /// </summary>
        IEnumerator EmptyBarAnimation()
        {
            LockingUsers++;
            
            while (Mathf.Abs(_currentProgress) > BAR_ANIMATION_THRESHOLD)
            {
                _currentProgress = Mathf.Lerp(_currentProgress, MINIMAL_PROGRESS, _lerpSpeed);
                UpdateProgressBarImage();
                yield return null;
            }

            if (CanAudioBePlayed)
                SoundManager.Instance.PlaySoundEffect(_hideStar);
            
            LockingUsers--;
        }
        
        IEnumerator EmptyBarThenResume()
        {
            // Lerping resumes only after emptying, so the overflow fill starts from 0.
            yield return EmptyBarAnimation();
            _isUpdatingProgress = true;
        }

        /// <summary>
        /// Timed sequence: the top-star sound plays, the colour changes after 3 s, and 2.5 s later
        /// the bar empties in parallel while coins 1 and 0 hide 0.4 s apart. LockingUsers is held
        /// until 0.25 s after the last hide; then the first-bar flag clears and the completion
        /// events fire.
        /// </summary>
        IEnumerator StarsAnimation()
        {
            IsStarAnimation = true;
            _emptyAnimation = true;
            
            OnAnimationStartedEvent?.Invoke();

            if (CanAudioBePlayed)
                SoundManager.Instance.PlaySoundEffect(_topStar);

            LockingUsers++;

            yield return new WaitForSeconds(3f);
            
            ApplyBarImageColorToStarsAnimation();

            yield return new WaitForSeconds(2.5f);

            StartCoroutine(EmptyBarAnimation());
            TriggerCoinAnimation(1);

            yield return new WaitForSeconds(.4f);

            TriggerCoinAnimation(0);
            _normalStarDone = true;
            _lastActiveCoin = 0;

            yield return new WaitForSeconds(.25f);

            LockingUsers--;
            
            if (_isFirstBar)
                _isFirstBar = false;
            
            OnProgressIsUpdatedEvent?.Invoke();
            OnAnimationEndedEvent?.Invoke();
            _emptyAnimation = false;
            IsStarAnimation = false;
        }

        /// <summary>
        /// Uses MaxLevel only when combo mode is initialized and at max combo; otherwise Completed.
        /// </summary>
        void ApplyBarImageColorToStarsAnimation()
        {
            if (!InitializedComboBar)
            {
                _barImage.color = _barColors.Completed;
                return;
            }

            _barImage.color = _statementStreakHandler.IsCurrentComboMax
                ? _barColors.MaxLevel
                : _barColors.Completed;
        }
    }
}
