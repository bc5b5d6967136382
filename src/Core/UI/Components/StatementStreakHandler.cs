/*
 * Drives an animated combo bar on top of ComboLevelHandler. The handler holds the level and step,
 * and this component maps the level to a combo type with its multiplier, label and color.
 * Initialize must run first: it builds the three compositions, sizes the handler to their count,
 * restores the saved level and step, and shows the bar. OnCorrectResult and OnHelpCalled only
 * change the handler's numbers, and nothing on screen moves until UpdateVisuals starts the fill
 * coroutine. That coroutine compares the new combo type with the last recorded one to choose the
 * start fill, the effects, and whether the text and color change.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class StatementStreakHandler : MonoBehaviour
    {
        public enum ComboType { Normal, Double, Max }

        private const float FILL_TIME_IN_SECONDS = .5f;

        [SerializeField] private Image _comboBarImage;
        [SerializeField] private GameObject _parent;
        [SerializeField] private ParticleSystem _normalEffectCompleted;
        [SerializeField] private GameObject _maxMultiplierEffect;
        [SerializeField] private TextMeshProUGUI _multiplierText;
        [SerializeField] private StatementStreakFxHandler _streakFxHandler;

        private Dictionary<ComboType, CompositionReferences> _comboCompositions;
        private ComboLevelHandler _comboLevelHandler;
        private Coroutine _barFillCoroutine;
        /// <summary>
        /// One cached wait of 1 second (fill time plus half a second), reused every time before the
        /// bar starts moving.
        /// </summary>
        private readonly WaitForSeconds _fillBarLerpWaitTime = new WaitForSeconds(FILL_TIME_IN_SECONDS + .5f);
        private ComboType _lastComboType;
        private UnityAction _updateBarColors;

        public ComboType CurrentComboType { get; private set; }
        private CompositionReferences CurrentComboReferences => _comboCompositions[CurrentComboType];
        public float CurrentComboMultiplier => CurrentComboReferences.Multiplier;
        public int CurrentComboStep => _comboLevelHandler.CurrentStep;
        public bool HasReachedMaxMultiplier { get; private set; }
        public bool IsCurrentComboMax => CurrentComboType == ComboType.Max;
        /// <summary>
        /// These compare against the type saved by the latest UpdateCurrentCombo call. The reduced
        /// check relies on the enum order Normal &lt; Double &lt; Max.
        /// </summary>
        private bool HasLevelChanged => _lastComboType != CurrentComboType;
        private bool HasLevelBeenReduced => CurrentComboType < _lastComboType;

        /// <summary>
        /// Levels map to combo types by enum order, so saved levels must be 0 to 2.
        /// UpdateCurrentCombo runs twice during setup, leaving the last and current types equal, so
        /// the first UpdateVisuals compares against the restored type.
        /// </summary>
        public void Initialize(UIBarComponent.ComboBarValues comboBarValues, UnityAction updateBarColors)
        {
            HasReachedMaxMultiplier = comboBarValues.HasReachedMaxMultiplier;
            _updateBarColors = updateBarColors;

            InitializeCompositions();
            InitializeComboBar();
            InitializeFx();
            ApplyInitialComboBarValues(comboBarValues.CurrentComboMultiplier, comboBarValues.CurrentComboBarStep);
            EnableVisuals();
            InitializeVisuals();
        }

        private void InitializeCompositions()
        {
            _comboCompositions = new Dictionary<ComboType, CompositionReferences>
            {
                [ComboType.Normal] = new CompositionReferences(1f, "1", new Color(0.27f, 0.45f, 0.77f)),
                [ComboType.Double] = new CompositionReferences(1f, "2", new Color(0.93f, 0.49f, 0.19f)),
                [ComboType.Max] = new CompositionReferences(2f, "3", new Color(0.44f, 0.68f, 0.28f)),
            };
        }

        private void InitializeComboBar()
        {
            // Three compositions give a max level of 2, so the handler's levels 0, 1 and 2 cast to
            // Normal, Double and Max.
            _comboLevelHandler = new ComboLevelHandler(_comboCompositions.Count - 1);
        }

        private void InitializeFx()
        {
            _streakFxHandler.Initialize();
        }

        private void InitializeVisuals()
        {
            UpdateCurrentCombo();
            _comboBarImage.fillAmount = _comboLevelHandler.CurrentStepFillAmount;
            UpdateBarTextAndColor();
        }

        private void ApplyInitialComboBarValues(int currentMultiplier, int currentStep)
        {
            _comboLevelHandler.ForceInitialLevel(currentMultiplier, currentStep);
            UpdateCurrentCombo();
        }

        public void OnHelpCalled(bool isCalledByHelper)
        {
            _comboLevelHandler.Reduce(isCalledByHelper);
        }

        public void OnCorrectResult()
        {
            _comboLevelHandler.Add();
        }

        public void UpdateVisuals()
        {
            // Stopping a running fill makes the new one start from wherever the bar stopped, and
            // the combo type is recorded again.
            if (_barFillCoroutine != null)
                StopCoroutine(_barFillCoroutine);

            _barFillCoroutine = StartCoroutine(FillBarCoroutine());
        }

        private IEnumerator FillBarCoroutine()
        {
            UpdateCurrentCombo();

            // The bar jumps to its start value before the wait. Going from Normal step 3 to Double
            // step 0 starts at 1 and animates down to 0.
            float currentFill = _comboBarImage.fillAmount = GetPreviousCurrentFill();
            float targetFill = _comboLevelHandler.CurrentStepFillAmount;

            yield return _fillBarLerpWaitTime;

            OnProgressPlayFx(currentFill, targetFill);

            float time = 0f;
            while (time < 1f)
            {
                // Advances at 2 per second, so the fill takes about half a second. Mathf.Lerp
                // clamps t at 1, so the last frame lands exactly on the target.
                time += Time.deltaTime * (1 / FILL_TIME_IN_SECONDS);
                _comboBarImage.fillAmount = Mathf.Lerp(currentFill, targetFill, time);
                yield return null;
            }

            UpdateCompositionAndVisuals();
        }

        /// <summary>
        /// Picks one effect. A rising fill plays progress up. A falling fill with a type change
        /// plays either a full drop or a level up, since a rollover animates from 1 down. A falling
        /// fill with the same type plays a partial drop.
        /// </summary>
        private void OnProgressPlayFx(float currentFill, float targetFill)
        {
            if (currentFill == targetFill)
                return;

            if (currentFill < targetFill)
            {
                _streakFxHandler.OnBarProgressUp(IsCurrentComboMax, CurrentComboStep);
                return;
            }

            if (HasLevelChanged)
            {
                if (HasLevelBeenReduced)
                    _streakFxHandler.OnFullProgressDown();
                else
                    _streakFxHandler.OnBarLevelUp(IsCurrentComboMax);

                return;
            }

            _streakFxHandler.OnPartialProgressDown();
        }

        private float GetPreviousCurrentFill()
        {
            float toReturn = _comboBarImage.fillAmount;

            if (!HasLevelChanged)
                return toReturn;

            // An unchanged level keeps the current fill, and a rise always starts full. A drop
            // starts full only from an empty bar and otherwise from its current fill.
            return HasLevelBeenReduced ? toReturn == 0 ? 1f : toReturn : 1f;
        }

        private void UpdateCompositionAndVisuals()
        {
            // Calls the color callback at the end of every fill, whether or not the level changed,
            // then snaps the fill to its target.
            _updateBarColors();
            _comboBarImage.fillAmount = _comboLevelHandler.CurrentStepFillAmount;

            if (!HasLevelChanged)
                return;

            UpdateBarTextAndColor();

            // Text and color have already been updated above. A drop plays only the level-down
            // effect, and a rise plays the completion effects.
            if (HasLevelBeenReduced)
            {
                _streakFxHandler.OnLevelDown();
                return;
            }

            PlayEffects();
        }

        private void PlayEffects()
        {
            _maxMultiplierEffect.SetActive(IsCurrentComboMax);
            _normalEffectCompleted.Play();
        }

        private void UpdateBarTextAndColor()
        {
            _comboBarImage.color = CurrentComboReferences.BarColor;
            _multiplierText.text = CurrentComboReferences.Text;
            _maxMultiplierEffect.SetActive(IsCurrentComboMax);
        }

        private void UpdateCurrentCombo()
        {
            _lastComboType = CurrentComboType;
            // Saves the previous type before reading the new one. HasReachedMaxMultiplier stays
            // true once Max is reached, even after the combo drops back.
            CurrentComboType = (ComboType)_comboLevelHandler.CurrentLevel;

            if (CurrentComboType == ComboType.Max)
                HasReachedMaxMultiplier = true;
        }

        private readonly struct CompositionReferences
        {
            public float Multiplier { get; }
            public string Text { get; }
            public Color BarColor { get; }

            public CompositionReferences(float multiplier, string text, Color barColor)
            {
                Multiplier = multiplier;
                Text = text;
                BarColor = barColor;
            }
        }

        private void EnableVisuals()
        {
            _parent.SetActive(true);
        }
    }
}
