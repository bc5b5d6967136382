/*
 * Shows the answer popup for each multiplication grid and checks the typed product against that
 * grid's correct value. The grid generator's FullGridCreatedEvent and MultiplicationSolvedEvent,
 * plus the global SubmitButtonClickedEvent, drive the flow once EnableListeners has been called. A
 * new grid picks one of two popup views by its vertical position, places it and fixes the
 * keyboard. A correct submit marks a grid solved and raises the solved event, which hides the
 * popup. In abstract mode the solved event also steps to the next grid through _currentGridsIndex.
 */
using System;
using System.Dynamic;
using Contents.Widgets.AreaMultiplication;
using Core.EventManager;
using MyBox;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMMultiplicationPopupController : IAMDisposable
    {
        private AMMultiplicationPopupView _multiplicationPopupViewTopArrow;
        private AMMultiplicationPopupView _multiplicationPopupViewBottomArrow;
        private AMGridGenerator _gridGenerator;
        /// <summary>
        /// Product the open popup is checked against; it is replaced each time a popup is shown.
        /// </summary>
        private float _correctValue;
        /// <summary>
        /// Index of the next grid that ShowNextMultiplicationPopup will open; Reset sets it back to
        /// 0.
        /// </summary>
        private int _currentGridsIndex;
        private bool _isAbstractMode;

        public AMMultiplicationPopupView CurrentlyUsingPopupView { get; private set; }

        /// <summary>
        /// Uses the applet's keyboard when an applet exists, otherwise looks up the object tagged
        /// "Keyboard" on every access.
        /// </summary>
        public NumericKeyBoard Keyboard =>
            _gridGenerator.WidgetController.Applet != null
                ? _gridGenerator.WidgetController.Applet.Keyboard
                : GameObject.FindGameObjectWithTag("Keyboard").GetComponent<NumericKeyBoard>();

        public AMMultiplicationPopupController(AMMultiplicationPopupView multiplicationPopupViewTopArrow,
            AMMultiplicationPopupView multiplicationPopupViewBottomArrow, AMGridGenerator gridGenerator,
            bool isAbstractModel = false)
        {
            _multiplicationPopupViewTopArrow = multiplicationPopupViewTopArrow;
            _multiplicationPopupViewBottomArrow = multiplicationPopupViewBottomArrow;
            _gridGenerator = gridGenerator;
            _isAbstractMode = isAbstractModel;

            // Both views start hidden until a grid asks for one.
            _multiplicationPopupViewTopArrow.Hide();
            _multiplicationPopupViewBottomArrow.Hide();
            _currentGridsIndex = 0;
        }

        public void EnableListeners()
        {
            _gridGenerator.FullGridCreatedEvent.AddListener(OnFullGridCreated);
            EventManager.AddListener<SubmitButtonClickedEvent>(OnSubmitButtonClicked);
            _gridGenerator.MultiplicationSolvedEvent.AddListener(OnMultiplicationSolved);
        }

        public void DisableListeners()
        {
            _gridGenerator.FullGridCreatedEvent.RemoveListener(OnFullGridCreated);
            EventManager.RemoveListener<SubmitButtonClickedEvent>(OnSubmitButtonClicked);
            _gridGenerator.MultiplicationSolvedEvent.RemoveListener(OnMultiplicationSolved);
        }

        public void Dispose()
        {
            DisableListeners();
        }

        /// <summary>
        /// For the abstract model type this also unsubscribes, so EnableListeners must be called
        /// again before reuse.
        /// </summary>
        public void Reset()
        {
            Hide();
            _currentGridsIndex = 0;

            if (_gridGenerator.WidgetController.ThisModelType == AMController.ModelType.Abstract)
            {
                DisableListeners();
            }
        }

        public void ShowMultiplicationPopup(AMFullGrid fullGrid)
        {
            // Grids not in the generator's current list are ignored, so nothing is shown for a
            // destroyed grid.
            if (_gridGenerator.CurrentGridList.Contains(fullGrid))
            {
                _correctValue = fullGrid.CorrectValue;

                CurrentlyUsingPopupView = FetchCorrectPopup(fullGrid);
                LocateView(fullGrid);
                // The last argument is the digit count of the answer, e.g. 12 x 7 = 84 gives "84"
                // and length 2.
                Show(fullGrid.WidthValue, fullGrid.HeightValue, _correctValue.ToString().Length);
                _gridGenerator.WidgetController.Applet?.SetSubmitButtonActive(true);
                EventManager.TriggerEvent(new MultiplicationPopupShownEvent(fullGrid));
            }
        }

        /// <summary>
        /// Opens grids one at a time in list order; after the last one is opened, the next call
        /// unsubscribes all listeners.
        /// </summary>
        public void ShowNextMultiplicationPopup()
        {
            if (_currentGridsIndex < _gridGenerator.CurrentGridList.Count)
            {
                ShowMultiplicationPopup(_gridGenerator.CurrentGridList[_currentGridsIndex]);
                _currentGridsIndex++;
            }
            else
            {
                DisableListeners();
            }
        }

        /// <summary>
        /// Only acts while a popup is open, and removes the newest grid (the last in the list), not
        /// necessarily the one the popup belongs to.
        /// </summary>
        public void UndoCurrentGrid()
        {
            if (CurrentlyUsingPopupView != null && CurrentlyUsingPopupView.IsVisible)
            {
                var gridIndex = _gridGenerator.CurrentGridList.Count - 1;
                _gridGenerator.DestroyGrid(_gridGenerator.CurrentGridList[gridIndex]);

                // With no grids left the base signs are rebuilt, deferred to the next frame by the
                // generator.
                if (_gridGenerator.CurrentGridList.Count == 0)
                {
                    _gridGenerator.CreateBaseSignsNextFrame();
                }

                Hide();
            }
        }

        private void OnFullGridCreated(AMFullGrid createdGrid)
        {
            ShowMultiplicationPopup(createdGrid);
        }

        private AMMultiplicationPopupView FetchCorrectPopup(AMFullGrid createdGrid)
        {
            AMMultiplicationPopupView result = null;

            // A grid whose centre is higher than the base grid's centre gets the bottom-arrow
            // view; equal or lower gets the top-arrow view.
            if (createdGrid.GridDefinition.GetCenterPoint().y >
                _gridGenerator.BaseGridDefinition.GetCenterPoint().y)
            {
                result = _multiplicationPopupViewBottomArrow;
            }
            else
            {
                result = _multiplicationPopupViewTopArrow;
            }

            return result;
        }

        private void LocateView(AMFullGrid createdGrid)
        {
            if (CurrentlyUsingPopupView != null)
            {
                Vector2 position = _gridGenerator.GetCenterFloatingPosition(createdGrid.GridDefinition);
                CurrentlyUsingPopupView.SetAnchorPosition(position);

                var totalHeight = _gridGenerator.BaseGridDefinition.GetWidth();
                // Mathf.Lerp clamps its factor to 0..1, so the offset stays in -1..1; e.g. y = 50
                // with a base width of 100 gives 0.
                var offset = Mathf.Lerp(-1, 1, position.y / totalHeight);
                CurrentlyUsingPopupView.SetHorizontalOffset(offset);
            }
        }

        private void Show(int width, int height, int resultLength)
        {
            if (CurrentlyUsingPopupView != null)
            {
                // The last argument is true when the widget controller is not in widget mode.
                CurrentlyUsingPopupView.Show(width, height, resultLength, !_gridGenerator.WidgetController.IsInWidgetMode);
                Keyboard.IsFixed = true;
            }
        }

        private void OnSubmitButtonClicked(SubmitButtonClickedEvent e)
        {
            // A ResultValue of -1 is not checked at all, so the submit does nothing.
            if (CurrentlyUsingPopupView != null && CurrentlyUsingPopupView.IsVisible &&
                CurrentlyUsingPopupView.ResultValue != -1)
            {
                if (CurrentlyUsingPopupView.ResultValue == _correctValue)
                {
                    // Marks the first grid in list order whose IsMultiplicationCorrect is still
                    // false, then lets the generator raise the solved event, which reaches
                    // OnMultiplicationSolved.
                    var correctGrid = _gridGenerator.CurrentGridList.Find(x => !x.IsMultiplicationCorrect);
                    correctGrid.IsMultiplicationCorrect = true;
                    correctGrid.OnSolvedMultiplication();
                    _gridGenerator.TriggerMultiplicationSolvedEvent();
                }
                else
                {
                    CurrentlyUsingPopupView.MarkResultAsError();
                    EventManager.TriggerEvent(new MultiplicationFailedEvent());
                }
            }
        }

        private void OnMultiplicationSolved()
        {
            Hide();
            if (_isAbstractMode)
            {
                ShowNextMultiplicationPopup();
            }

            // The statement counts as solved only when the base area is filled and a single grid
            // covers it.
            if (_gridGenerator.IsBaseAreaFilled() && _gridGenerator.CurrentGridList.Count == 1)
            {
                EventManager.TriggerEvent(new StatementSolvedEvent());
            }
        }

        private void Hide()
        {
            if (CurrentlyUsingPopupView != null)
            {
                CurrentlyUsingPopupView.Hide();
                // Releases the keyboard that Show fixed.
                Keyboard.IsFixed = false;
            }
        }
    }
}
