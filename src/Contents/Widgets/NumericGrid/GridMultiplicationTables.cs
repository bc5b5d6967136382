/*
 * Keeps at most one multiplication table active on the grid. SelectMultiplicationMethod adds the
 * chosen rule to NumericGridLayoutController, removing any earlier one first, and highlights that
 * table's image; choosing the active table again removes it and clears all highlights. The lock
 * and unlock methods switch the buttons' interactable state and clear the selection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.NumericGrid
{
    public class GridMultiplicationTables : MonoBehaviour
    {
        [SerializeField] private NumericGridLayoutController.Rule[] _multiplicationTables = default;

        /// <summary>
        /// A value of -1 means no table is selected; because the field is serialized, its inspector
        /// value is the starting state.
        /// </summary>
        [SerializeField] private int _currentMultiplication = -1;
        [SerializeField] private Image[] _multiplicationTablesImages = default;
        [SerializeField] private Image _multiplicationTablesSecondaryFirstImage = default;
        [SerializeField] private Image _multiplicationTablesSecondaryLastImage = default;
        [SerializeField] private Button[] _multiplicationTablesButtons = default;

        [SerializeField] private Color _selectionColor;

        private static GridMultiplicationTables _instance;
        public static GridMultiplicationTables Instance => _instance;

        /// <summary>
        /// The index must be valid for both _multiplicationTables and _multiplicationTablesImages.
        /// For example, with table 3 active, selecting 5 removes 3's table, adds 5's and recolours
        /// only image 5.
        /// </summary>
        public void SelectMultiplicationMethod(int index)
        {
            if (index == _currentMultiplication)
            {
                NumericGridLayoutController.Instance.RemoveMultiplicationTable();
                ResetColors();
                _currentMultiplication = -1;
                return;
            }

            if (_currentMultiplication != -1)
            {
                NumericGridLayoutController.Instance.RemoveMultiplicationTable();
            }

            NumericGridLayoutController.Instance.AddMultiplicationTable(_multiplicationTables[index]);
            ResetColors();
            _multiplicationTablesImages[index].color = _selectionColor;
            // The first and last tables, index 0 and 9, each light one extra image as well.
            if(index == 0)
            {
                _multiplicationTablesSecondaryFirstImage.color = _selectionColor;
            }
            else if(index == 9)
            {
                _multiplicationTablesSecondaryLastImage.color = _selectionColor;
            }
            _currentMultiplication = index;
        }
        /// <summary>
        /// Forgets the selection without removing the table from the controller. LockAllButtons
        /// performs that removal before calling ResetButtons.
        /// </summary>
        public void ResetSelection() => _currentMultiplication = -1;
        public void ResetColors()
        {
            for(int i = 0; i < _multiplicationTablesImages.Length; i++)
            {
                _multiplicationTablesImages[i].color = Color.white;
            }
            _multiplicationTablesSecondaryFirstImage.color = Color.white;
            _multiplicationTablesSecondaryLastImage.color = Color.white;
        }
        public void ResetButtons()
        {
            ResetColors();
            ResetSelection();
        }
        public void LockAllButtons()
        {
            if (_currentMultiplication != -1)
            {
                NumericGridLayoutController.Instance.RemoveMultiplicationTable();
            }
            // The active table is removed above, before ResetButtons forgets which one it was.
            ResetButtons();
            for (int i = 0; i < _multiplicationTablesButtons.Length; i++)
            {
                _multiplicationTablesButtons[i].interactable = false;
            }
        }
        public void UnlockAllButtons()
        {
            ResetButtons();
            for (int i = 0; i < _multiplicationTablesButtons.Length; i++)
            {
                _multiplicationTablesButtons[i].interactable = true;
            }
        }
        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Run from the component's inspector context menu to copy _selectionColor into every
        /// rule's _ruleColor.
        /// </summary>
        [ContextMenu("SetColor")]
        private void SetColorRules()
        {
            for (int i = 0; i < _multiplicationTables.Length; i++)
            {
                _multiplicationTables[i]._ruleColor = _selectionColor;
            }
        }
    }
}
