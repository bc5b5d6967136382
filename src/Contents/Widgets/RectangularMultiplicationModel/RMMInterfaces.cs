/*
 * Contract for a cell in the rectangular multiplication model. The cell can be selected and
 * modified, and it exposes its grid position, a numeric value, an input field, a correctness flag
 * and background and text colour feedback.
 */
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public interface ICell : ISelectable, IModifiable
    {
        GameObject GameObject { get; set; }
        Vector2Int Coordinate { get; set; }
        /// <summary>
        /// Column and Row can only be written; position is read back through Coordinate.
        /// </summary>
        int Column { set; }
        int Row { set; }
        bool IsFilled { get; }
        Cell.Type CellType { get; }
        bool Correct { get; set; }
        CellBox CellBox { get; }
        string FloatText { get; }
        Color IncorrectBackgroundColor { get; }

        void InitializeCell(RectangularMultiplicationModelScheme rectangularMultiplicationModel);
        float GetNumber();
        /// <summary>
        /// The number is a float, and FloatText gives a read-only text form of the cell's value.
        /// </summary>
        void SetNumber(float number);
        void InitializeInputField();
        void ManualSelect();
        void ManualDeselect();
        void SetInputFieldColorStatus(bool active);
        void SetInteractable(bool active);
        void SelectFeedback(bool status);
        void CorrectTextColor(bool correction);
        /// <summary>
        /// goBack defaults to false, so a caller that passes only a colour gets the default
        /// behaviour.
        /// </summary>
        void SetBackgroundColor(Color color, bool goBack = false);
        void SetOriginalColor();
    }

    public interface IModifiable
    {
        void OnModify(string name);
    }

    public interface ISelectable
    {
        /// <summary>
        /// Both selection callbacks receive the GameObject involved.
        /// </summary>
        void OnSelect(GameObject go);
        void OnDeSelect(GameObject go);
    }
}
