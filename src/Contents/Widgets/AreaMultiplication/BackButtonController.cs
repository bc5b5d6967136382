/*
 * Shows and hides a back button that undoes the grid being worked on in the multiplication popup.
 * The constructor starts the button hidden and subscribes to its click, to
 * MultiplicationPopupShownEvent and to the generator's MultiplicationSolvedEvent. Dispose removes
 * the same three listeners. In the Abstract model neither ShowButton nor HideButton changes the
 * button, and in widget mode ShowButton never shows it.
 */
using Core.EventManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.AreaMultiplication
{
    public class BackButtonController : IAMDisposable
    {
        private AMController _widgetController;
        private Button _backButton;
        private readonly bool _isInWidgetMode;

        public BackButtonController(AMController widgetController, Button backButton, bool isInWidgetMode)
        {
            _widgetController = widgetController;
            _backButton = backButton;
            _isInWidgetMode = isInWidgetMode;

            _backButton.gameObject.SetActive(false);
            _backButton.onClick.AddListener(OnBackButtonClicked);
            EventManager.AddListener<MultiplicationPopupShownEvent>(OnMultiplicationPopupShown);
            // Every listener added here must be removed in Dispose, or it stays registered
            // afterwards.
            _widgetController.GridGenerator.MultiplicationSolvedEvent.AddListener(OnMultiplicationSolved);
        }

        public void Dispose()
        {
            _backButton.onClick.RemoveListener(OnBackButtonClicked);
            EventManager.RemoveListener<MultiplicationPopupShownEvent>(OnMultiplicationPopupShown);
            _widgetController.GridGenerator.MultiplicationSolvedEvent.RemoveListener(OnMultiplicationSolved);
        }

        public void ShowButton()
        {
            if (_widgetController.ThisModelType != AMController.ModelType.Abstract && !_isInWidgetMode)
            {
                _backButton.gameObject.SetActive(true);
            }
        }

        public void HideButton()
        {
            if (_widgetController.ThisModelType != AMController.ModelType.Abstract)
            {
                _backButton.gameObject.SetActive(false);
            }
        }

        private void OnMultiplicationPopupShown(MultiplicationPopupShownEvent e)
        {
            ShowButton();
        }

        private void OnMultiplicationSolved()
        {
            HideButton();
        }

        private void OnBackButtonClicked()
        {
            _widgetController.Applet.HelpController.HideHelp();
            // The undo happens before the grid count is read, so the drag tutorial returns only
            // when this undo left no committed grids.
            _widgetController.MultiplicationPopupController.UndoCurrentGrid();
            _widgetController.Applet.Keyboard.CloseAnimatedNumericKeyboard();
            _widgetController.Applet.SetSubmitButtonActive(false);

            _widgetController.RefreshCurrentStrategyStep();

            if (_widgetController.GridGenerator.CurrentGridList.Count == 0)
            {
                _widgetController.Applet.HelpController.ShowAnimatedDragTutorial();
            }

            HideButton();
        }
    }
}
