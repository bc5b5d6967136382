/*
 * Placeholder that fills a grid slot with the same interfaces as Cell but has no input field or
 * visuals. Every member either does nothing or returns a fixed value: it is never filled, reads as
 * 0, and reports the INVISIBLE type. InitializeCell only records its own GameObject and ignores
 * the scheme.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class InvisibleCell : MonoBehaviour, ICell, ISelectable, IModifiable
    {
        public GameObject GameObject { get; set; }

        private Vector2Int _coordinate;
        public Vector2Int Coordinate
        {
            get => _coordinate;
            set => _coordinate = value;
        }

        public int Column
        {
            set => _coordinate.x = value;
        }

        public int Row
        {
            set => _coordinate.y = value;
        }

        public bool IsFilled => false;
        public Cell.Type CellType => Cell.Type.INVISIBLE;

        /// <summary>
        /// Getter-only with no initializer, so this and the properties below always return their
        /// defaults: null for the reference and the string, and an all-zero colour for the colours.
        /// </summary>
        public CellBox CellBox { get; }

        public string FloatText { get; }

        public bool Correct { get; set; }

        public Color BackgroundColor { get; }

        public Color IncorrectBackgroundColor { get; }

        public void InitializeCell(RectangularMultiplicationModelScheme rectangularMultiplicationModel)
        {
            GameObject = gameObject;
        }

        public void SetStatusByStateType(bool active) { }
        public void InitializeInputField() { }
        public float GetNumber()
        {
            return 0;
        }
        public void SetNumber(float number) { }
        public void ManualSelect() { }
        public void ManualDeselect() { }
        public void SetInputFieldColorStatus(bool active) { }
        public void CorrectTextColor(bool correction) { }
        public void SetBackgroundColor(Color color, bool goBack = false)
        {
            return;
        }

        public void OnSelect(GameObject go) { }

        public void OnDeSelect(GameObject go) { }

        public void OnModify(string name) { }

        public void SetInteractable(bool active) { }

        public void SelectFeedback(bool status) { }
        public void SetOriginalColor() { }
    }
}
