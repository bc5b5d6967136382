/*
 * Runs a debug panel that switches language, pack or variation, steps the time scale and opens the
 * activity selector; each selection reloads the active scene. The current pack and variation are
 * static, so they outlive that reload until ResetFields clears them, and SetPacks and
 * SetVariations fill the matching dropdowns. Any variation other than "None" or empty puts the
 * tool in motor mode, where next and previous cycle variations instead of packs. Arrow-key
 * shortcuts work only in debug builds.
 */
using System;
using System.Collections.Generic;
using Core.Others;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class UIDevToolComponent : UIComponent
    {
        [SerializeField]
        TMP_Dropdown _languagesDropDown;
        [SerializeField]
        TMP_Dropdown _packsDropDown;
        [SerializeField]
        TMP_Dropdown _variationsDropDown;
        [SerializeField]
        Button _activitySelectorButton;
        [SerializeField]
        Button _correctButton;
        [SerializeField]
        Button _skipBtn;
        [SerializeField]
        Button _incorrectButton;
        [SerializeField]
        Button _fillBarButton;
        [SerializeField]
        TextMeshProUGUI _statementField;
        [SerializeField]
        TextMeshProUGUI _sceneText;
        [SerializeField]
        TextMeshProUGUI _timeScaleText;
        [SerializeField]
        Button _timeScalePlusButton;
        [SerializeField]
        Button _timeScaleMinusButton;
        [SerializeField]
        Button _nextPackButton;
        [SerializeField]
        Button _previousPackButton;
        
        [SerializeField]
        GameObject _devToolPanel;
        
        readonly Vector3 _initialPanelPosition = Vector3.zero;

        bool _isPanelOpen;
        
        string _currentSceneName = string.Empty;

        /// <summary>
        /// Index into _timeScales; it starts at the 1x entry and wraps in both directions.
        /// </summary>
        int _timeScaleIndexCounter = 1;

        readonly float[] _timeScales = {0.4f, 1f, 5f};

        int _currentStatement;

        int _previousPackIndex;
        int _previousVariationIndex;

        /// <summary>
        /// -1 and "None" mean nothing is selected, which is the state ResetFields restores.
        /// </summary>
        static int _currentPack = -1;
        static string _currentVariation = "None";

        public Button CorrectButton => _correctButton;
        public Button SkipButton => _skipBtn;
        public Button FillBarButton => _fillBarButton;
        public Button IncorrectButton => _incorrectButton;

        public bool EnabledKeyboardShortCuts { get; set; } = true;

        public string CurrentVariation => _currentVariation;
        public string CurrentSceneName => _currentSceneName;
        public int CurrentPack => _currentPack;

        bool IsMotor => _currentVariation != "None" && !String.IsNullOrEmpty(_currentVariation);

        /// <summary>
        /// Appends options labelled 0 to packs-1 and selects currentPack. The listener is added
        /// only after that, so setting the initial value does not reload the scene.
        /// </summary>
        public void SetPacks(int packs, int currentPack)
        {
            for (int i = 0; i < packs; i++)
            {
                _packsDropDown.options.Add(new TMP_Dropdown.OptionData()
                {
                    image = null,
                    text = i.ToString()
                });
            }
            
            _previousPackIndex = _packsDropDown.value = _currentPack = currentPack;

            _packsDropDown.onValueChanged.AddListener(OnPackIsSelected);
        }

        /// <summary>
        /// Selects the first option equal to currentVariation. If none matches, the dropdown value
        /// and _previousVariationIndex stay as they were, though _currentVariation is still set.
        /// </summary>
        public void SetVariations(List<string> variations, string currentVariation)
        {
            var indexFound = -1;
            
            for (var i = 0; i < variations.Count; i++)
            {
                _variationsDropDown.options.Add(new TMP_Dropdown.OptionData()
                {
                    image = null,
                    text = variations[i]
                });
                
                if(indexFound == -1 && variations[i] == currentVariation)
                    indexFound = i;
            }

            _currentVariation = currentVariation;
            if (indexFound != -1)
                _previousVariationIndex = _variationsDropDown.value = indexFound;

            _variationsDropDown.onValueChanged.AddListener(OnVariationIsSelected);
        }
        
        public void SetCurrentStatement(int statement)
        {
            _currentStatement = statement;
            _statementField.text = statement.ToString();
            UpdateSceneText();
        }
        
        /// <summary>
        /// From index 2 (5x), plus wraps to index 0 (0.4x); from index 0, minus wraps to index 2.
        /// </summary>
        void ChangeTimeScale(bool addition)
        {
            _timeScaleIndexCounter += addition ? 1 : -1;

            if (_timeScaleIndexCounter > _timeScales.Length - 1)
                _timeScaleIndexCounter = 0;

            if (_timeScaleIndexCounter < 0)
                _timeScaleIndexCounter = _timeScales.Length - 1;
           
            Time.timeScale = _timeScales[_timeScaleIndexCounter];

            _timeScaleText.text = Time.timeScale.ToString();
        }

        /// <summary>
        /// Resets this component's local position to zero before showing the panel.
        /// </summary>
        public void OpenPanel()
        {
            transform.localPosition = _initialPanelPosition;
            _isPanelOpen = true;
            _devToolPanel.SetActive(true);
        }
        
        public void ClosePanel()
        {
            _isPanelOpen = false;
            _devToolPanel.SetActive(false);
        }

        public void TogglePanel()
        {
            if (_isPanelOpen)
            {
                ClosePanel();
                return;
            }
            OpenPanel();
        }

        /// <summary>
        /// Pack 2 with statement 5 gives "&lt;scene&gt;-P2-S5"; in motor mode the label is
        /// "&lt;scene&gt;-V&lt;variation&gt;".
        /// </summary>
        public void UpdateSceneText()
        {
            _sceneText.text = _currentSceneName;
            if (IsMotor)
                _sceneText.text += $"-V{_currentVariation}";
            else 
                _sceneText.text += $"-P{_currentPack}-S{_currentStatement}";
        }

        /// <summary>
        /// Goes past the last option back to index 0; the selection then reloads the scene.
        /// </summary>
        public void LoadNextPack()
        {
            if (IsMotor)
            {
                OnVariationIsSelected(_previousVariationIndex + 1 < _variationsDropDown.options.Count
                    ? _previousVariationIndex + 1
                    : 0);
                return;
            }

            OnPackIsSelected(_previousPackIndex + 1 < _packsDropDown.options.Count ? _previousPackIndex + 1 : 0);
        }

        /// <summary>
        /// Goes below index 0 to the last option.
        /// </summary>
        void LoadPreviousPack()
        {
            if (IsMotor)
            {
                if (_previousVariationIndex - 1 >= 0)
                    OnVariationIsSelected(_previousVariationIndex - 1);
                else
                    OnVariationIsSelected(_variationsDropDown.options.Count - 1);
                return;
            }
            
            if (_previousPackIndex - 1 >= 0)
                OnPackIsSelected(_previousPackIndex - 1);
            else
                OnPackIsSelected(_packsDropDown.options.Count - 1);
        }

        void ApplyListenersToPanel()
        {
            _timeScalePlusButton.onClick.AddListener(()  => ChangeTimeScale(true));
            _timeScaleMinusButton.onClick.AddListener(()  => ChangeTimeScale(false));
            _nextPackButton.onClick.AddListener(LoadNextPack);
            _previousPackButton.onClick.AddListener(LoadPreviousPack);
            _languagesDropDown.onValueChanged.AddListener(OnLanguageIsSelected);

            // Existing listeners on the activity selector are cleared so that only this scene load
            // runs; the other buttons only add listeners.
            _activitySelectorButton.onClick.RemoveAllListeners();
            _activitySelectorButton.onClick.AddListener(() => SceneLoader.LoadScene("ActivitySelectorReview"));
        }

        /// <summary>
        /// Labels are SystemLanguage enum names. The selection is the current language's index, or
        /// 0 if it is not listed.
        /// </summary>
        void SetImplementedLanguagesDropdown()
        {
            var currentLanguageIndex = 0;

            for (var i = 0; i < Definitions.Languages.IMPLEMENTED_LANGUAGES.Length; i++)
            {
                _languagesDropDown.options.Add(new TMP_Dropdown.OptionData()
                {
                    image = null,
                    text = Enum.GetName(typeof(SystemLanguage), Definitions.Languages.IMPLEMENTED_LANGUAGES[i])
                });
                
                if (Definitions.Languages.IMPLEMENTED_LANGUAGES[i] == LanguageManager.CurrentLanguage)
                    currentLanguageIndex = i;
            }

            _languagesDropDown.value = currentLanguageIndex;
        }

        void Awake()
        {
            // The language value is set before ApplyListenersToPanel attaches
            // OnLanguageIsSelected, so initializing it does not reload the scene.
            SetImplementedLanguagesDropdown();
            ApplyListenersToPanel();
            
            _currentSceneName = SceneManager.GetActiveScene().name;
            _timeScaleText.text = Time.timeScale.ToString();
        }

        void Start()
        {
            UpdateSceneText();
        }

        public void OnLanguageIsSelected(int selectedIndex)
        {
            // The dropdown index maps straight into IMPLEMENTED_LANGUAGES, which relies on the
            // options having been built in that order.
            LanguageManager.CurrentLanguage = Definitions.Languages.IMPLEMENTED_LANGUAGES[selectedIndex];
            SceneLoader.LoadScene(SceneManager.GetActiveScene().name);
        }

        void OnPackIsSelected(int selectedIndex)
        {
            _previousPackIndex = selectedIndex;
            _currentPack = selectedIndex;
            SceneLoader.LoadScene(SceneManager.GetActiveScene().name);
        }

        void OnVariationIsSelected(int selectedIndex)
        {
            _previousVariationIndex = selectedIndex;
            // The variation is stored as the option's label text.
            _currentVariation = _variationsDropDown.options[selectedIndex].text;
            SceneLoader.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void ResetFields()
        {
            _currentPack = -1;
            _currentVariation = "None";
        }
        
        void Update()
        {
            if (!Debug.isDebugBuild)
                return;

            if (!EnabledKeyboardShortCuts)
                return;
            
            if (Input.GetKeyDown(KeyCode.RightArrow))
                LoadNextPack();
            if (Input.GetKeyDown(KeyCode.LeftArrow))
                LoadPreviousPack();
            // Invokes the button's click event as if it had been pressed.
            if (Input.GetKeyDown(KeyCode.UpArrow))
                _correctButton.onClick?.Invoke();
            if (Input.GetKeyDown(KeyCode.DownArrow))
                _incorrectButton.onClick?.Invoke();
        }
    }
}
