/*
 * Routes the numeric grid toolbar actions to NumericGridLayoutController.Instance and enables or
 * disables its eight buttons. Every action first checks that the controller instance exists and
 * does nothing otherwise. The creator, rules, text and colour toggles act only when
 * CurrentGridLoaded is 0. Iteration acts when the value is 0 and creates random holes when it is
 * 1. Swap, clear and the multiplication-table toggle run on any grid.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.NumericGrid
{
    public class NumericGridButtonManager : MonoBehaviour
    {
        /// <summary>
        /// These fields are public as well as serialized, so other code can reach the buttons
        /// directly.
        /// </summary>
        [SerializeField] public Button _swapGridButton;
        [SerializeField] public Button _gridCreatorButton;
        [SerializeField] public Button _gridRuleButton;
        [SerializeField] public Button _gridTextToggleButton;
        [SerializeField] public Button _gridUncoloredTextToggleButton;
        [SerializeField] public Button _colorToggleButton;
        [SerializeField] public Button _iterationButton;
        [SerializeField] public Button _multiplicationTableToggleButton;

        /// <summary>
        /// Assigned in Awake; a later instance replaces it.
        /// </summary>
        private static NumericGridButtonManager _instance;

        public static NumericGridButtonManager Instance => _instance;

        /// <summary>
        /// Unlike UnlockButtons this has no null checks, so every button field must be assigned
        /// before it is called.
        /// </summary>
        public void LockButtons()
        {
            _swapGridButton.interactable = false;
            _gridCreatorButton.interactable = false;
            _gridRuleButton.interactable = false;
            _gridTextToggleButton.interactable = false;
            _gridUncoloredTextToggleButton.interactable = false;
            _colorToggleButton.interactable = false;
            _iterationButton.interactable = false;
            _multiplicationTableToggleButton.interactable = false;
        }
        /// <summary>
        /// Skips unassigned buttons, so a layout missing some of them still unlocks the rest.
        /// </summary>
        public void UnlockButtons()
        {
            if (_swapGridButton != null)
            {
                _swapGridButton.interactable = true;
            }

            if (_gridCreatorButton != null)
            {
                _gridCreatorButton.interactable = true;
            }

            if (_gridRuleButton != null)
            {
                _gridRuleButton.interactable = true;
            }

            if (_gridTextToggleButton != null)
            {
                _gridTextToggleButton.interactable = true;
            }

            if (_gridUncoloredTextToggleButton != null)
            {
                _gridUncoloredTextToggleButton.interactable = true;
            }

            if (_colorToggleButton != null)
            {
                _colorToggleButton.interactable = true;
            }

            if (_iterationButton != null)
            {
                _iterationButton.interactable = true;
            }

            if (_multiplicationTableToggleButton != null)
            {
                _multiplicationTableToggleButton.interactable = true;
            }
        }
        public void SwapBetweenGrids()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                NumericGridLayoutController.Instance.SwapGrids();
            }
        }
        public void ToggleGridCreatorMenu()
        {
            if(NumericGridLayoutController.Instance != null)
            {
                // The creator menu only toggles while grid 0 is loaded; any other value ignores
                // the click.
                if(NumericGridLayoutController.Instance.CurrentGridLoaded == 0)
                {
                    NumericGridLayoutController.Instance.ToggleGridCreatorMenu();
                }
            }
        }
        public void ToggleGridRulesMenu()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                if (NumericGridLayoutController.Instance.CurrentGridLoaded == 0)
                {
                    NumericGridLayoutController.Instance.ToggleGridRulesMenu();
                }
            }
        }
        public void ToggleTextHideShow()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                if (NumericGridLayoutController.Instance.CurrentGridLoaded == 0)
                {
                    NumericGridLayoutController.Instance.ToggleTextHideShow();
                }
            }
        }
        public void ToggleUncoloredTextHideShow()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                if (NumericGridLayoutController.Instance.CurrentGridLoaded == 0)
                {
                    NumericGridLayoutController.Instance.ToggleUncoloredTextHideShow();
                }
            }
        }
        public void ToggleColorsHideShow()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                if (NumericGridLayoutController.Instance.CurrentGridLoaded == 0)
                {
                    NumericGridLayoutController.Instance.ToggleColorsHideShow();
                }
            }
        }
        /// <summary>
        /// A CurrentGridLoaded of 0 iterates, 1 creates random holes, and any other value does
        /// nothing.
        /// </summary>
        public void IterateInterrogation()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                if (NumericGridLayoutController.Instance.CurrentGridLoaded == 0)
                {
                    NumericGridLayoutController.Instance.IterateInterrogation();
                    // This return keeps the second check from running after the first branch, even
                    // if IterateInterrogation changes CurrentGridLoaded.
                    return;
                }

                if(NumericGridLayoutController.Instance.CurrentGridLoaded == 1)
                {
                    NumericGridLayoutController.Instance.CreateRandomHoles();
                }
            }
        }
        /// <summary>
        /// SoftReset runs on whichever grid is loaded, with no CurrentGridLoaded check.
        /// </summary>
        public void ClearCurrentGrid()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                NumericGridLayoutController.Instance.SoftReset();
            }
        }
        /// <summary>
        /// There is no grid check here, so the multiplication table toggles on either grid.
        /// </summary>
        public void ToggleMultiplicationTable()
        {
            if (NumericGridLayoutController.Instance != null)
            {
                NumericGridLayoutController.Instance.ToggleMultiplicationTable();
            }
        }
        /// <summary>
        /// Instance is only set once this Awake has run, so code reading it earlier sees null and
        /// the null checks above skip the action.
        /// </summary>
        private void Awake()
        {
            _instance = this;
        }
    }
}
