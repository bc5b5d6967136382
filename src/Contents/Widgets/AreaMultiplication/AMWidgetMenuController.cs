/*
 * Drives the widget's side menu. Three buttons choose how the result panel over each grid is
 * shown, one opens the new-operation panel and one resets the board. Picking an option goes
 * through CurrentOptionType, which pushes the value to AMController and asks it to refresh.
 * RefreshInteractableOptions then disables the active option's button and enables the others.
 * Start wires every button's listener and disables the three option buttons until a refresh runs.
 * The configured default is applied once, by simulating a click on its button.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMWidgetMenuController : MonoBehaviour
    {
        public enum ResultPanelViewOptionType
        {
            Operands,
            Result,
            Hidden
        }

        [SerializeField] private Button _resultPanelOperandsOptionButton;
        [SerializeField] private Button _resultPanelResultOptionButton;
        [SerializeField] private Button _resultPanelHiddenOptionButton;
        [SerializeField] private Button _modifyOperationButton;
        [SerializeField] private Button _resetButton;

        [SerializeField] private ResultPanelViewOptionType _defaultResultOptionType;
        [SerializeField] private AMController _widgetController;
        [SerializeField] private AMNewOperationPanelController _newOperationPanelController;

        // Fields
        private List<Button> _resultPanelOptionButtons;

        private ResultPanelViewOptionType _currentOptionType;
        /// <summary>
        /// Setting this has side effects on AMController, and only the click handlers assign it.
        /// </summary>
        public ResultPanelViewOptionType CurrentOptionType
        {
            get { return _currentOptionType; }
            private set
            {
                _currentOptionType = value;
                _widgetController.ResultPanelViewOptionType = _currentOptionType;
                _widgetController.OnResultPanelViewOptionChanged();
            }
        }

        /// <summary>
        /// Keeps the default option from being clicked more than once per instance.
        /// </summary>
        private bool _hasSetDefaultOptionOnce;

        // Methods
        public void SetActiveMode(bool shouldEnable)
        {
            // Enabling also simulates a click on the modify button, which opens the new-operation
            // panel unless it is already visible.
            gameObject.SetActive(shouldEnable);
            RefreshInteractableOptions(false);

            if (shouldEnable)
            {
                _modifyOperationButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// With checkDefaultOption true and the flag unset, the default button's click runs its
        /// handler, which sets CurrentOptionType before the button states below are computed. The
        /// flag is set before the click, so this branch cannot run again.
        /// </summary>
        public void RefreshInteractableOptions(bool checkDefaultOption = false)
        {
            if (checkDefaultOption && !_hasSetDefaultOptionOnce)
            {
                _hasSetDefaultOptionOnce = true;

                switch (_defaultResultOptionType)
                {
                    case ResultPanelViewOptionType.Operands:
                        _resultPanelOperandsOptionButton.onClick.Invoke();
                        break;
                    case ResultPanelViewOptionType.Result:
                        _resultPanelResultOptionButton.onClick.Invoke();
                        break;
                    case ResultPanelViewOptionType.Hidden:
                        _resultPanelHiddenOptionButton.onClick.Invoke();
                        break;
                }
            }

            switch (CurrentOptionType)
            {
                case ResultPanelViewOptionType.Operands:
                    _resultPanelOperandsOptionButton.interactable = false;
                    _resultPanelResultOptionButton.interactable = true;
                    _resultPanelHiddenOptionButton.interactable = true;
                    break;
                case ResultPanelViewOptionType.Result:
                    _resultPanelOperandsOptionButton.interactable = true;
                    _resultPanelResultOptionButton.interactable = false;
                    _resultPanelHiddenOptionButton.interactable = true;
                    break;
                case ResultPanelViewOptionType.Hidden:
                    _resultPanelOperandsOptionButton.interactable = true;
                    _resultPanelResultOptionButton.interactable = true;
                    _resultPanelHiddenOptionButton.interactable = false;
                    break;
            }

            // Reset stays disabled while the new-operation panel is open.
            _resetButton.interactable = !_newOperationPanelController.IsVisible;
        }

        /// <summary>
        /// The next RefreshInteractableOptions call enables the two options that are not active.
        /// </summary>
        public void DisableInteractableOption()
        {
            _resultPanelOperandsOptionButton.interactable = false;
            _resultPanelHiddenOptionButton.interactable = false;
            _resultPanelResultOptionButton.interactable = false;
        }

        // Unity Defaults
        private void Start()
        {
            Init();
        }

        private void Init()
        {
            _resultPanelOptionButtons = new List<Button>
            {
                _resultPanelOperandsOptionButton,
                _resultPanelResultOptionButton,
                _resultPanelHiddenOptionButton
            };

            // Clearing listeners before adding them keeps a repeated Init from registering a
            // handler twice.
            _resultPanelOperandsOptionButton.onClick.RemoveAllListeners();
            _resultPanelOperandsOptionButton.onClick.AddListener(OnClickResultPanelOperandsOption);
            _resultPanelResultOptionButton.onClick.RemoveAllListeners();
            _resultPanelResultOptionButton.onClick.AddListener(OnClickResultPanelResultOption);
            _resultPanelHiddenOptionButton.onClick.RemoveAllListeners();
            _resultPanelHiddenOptionButton.onClick.AddListener(OnClickResultPanelHiddenOption);
            _modifyOperationButton.onClick.RemoveAllListeners();
            _modifyOperationButton.onClick.AddListener(OnClickModifyOperation);
            _resetButton.onClick.RemoveAllListeners();
            _resetButton.onClick.AddListener(OnClickResetButton);

            DisableInteractableOption();
        }

        // Actions
        public void OnClickModifyOperation()
        {
            // The guard keeps a second click from resetting the board while the panel is already
            // open. ResetToBase gets true here and false from the reset button.
            if (!_newOperationPanelController.IsVisible)
            {
                _widgetController.ResetToBase(true);
                _newOperationPanelController.SetVisibility(true);
                _widgetController.PartialBackgroundImage.gameObject.SetActive(false);
                _widgetController.GridBackgroundImage.gameObject.SetActive(false);
            }
        }

        public void OnClickResultPanelOperandsOption()
        {
            CurrentOptionType = ResultPanelViewOptionType.Operands;
            RefreshInteractableOptions();
        }

        public void OnClickResultPanelResultOption()
        {
            CurrentOptionType = ResultPanelViewOptionType.Result;
            RefreshInteractableOptions();
        }

        public void OnClickResultPanelHiddenOption()
        {
            CurrentOptionType = ResultPanelViewOptionType.Hidden;
            RefreshInteractableOptions();
        }

        public void OnClickResetButton()
        {
            // The null-conditional calls turn the reset into a no-op when no controller is
            // assigned.
            _widgetController?.ResetToBase(false);
            _widgetController?.GridGenerator.RefreshCandidateRakes();
        }
    }
}
