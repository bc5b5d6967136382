using System.Collections.Generic;
using UnityEngine;
using static Contents.Widgets.RectangularMultiplicationModel.Cell.Type;

namespace Contents.Widgets.RectangularMultiplicationModel 
{
    /// <summary>
    /// A vertical strip of the area-model grid that owns its cell instances; the scheme addresses
    /// cells by column index and row index within this list.
    /// </summary>
    public class Column : MonoBehaviour
    {
        /// <summary>
        /// Row index equals list position, so removing a cell shifts the rows after it until
        /// SetCellRows is called.
        /// </summary>
        private List<ICell> _cells = new List<ICell>();
        private int _columnNumberId;
        private RectangularMultiplicationModelScheme _rectangularMultiplicationModelScheme;

        public int ColumnNumberId
        {
            get => _columnNumberId;
        }
        
        public bool PartialColumn { set; get; }

#region CreationFunctions

        //  Initializes the column and its cells
        public void InitializeColumn(RectangularMultiplicationModelScheme rectangularMultiplicationModel, int columnNumber)
        {
            _rectangularMultiplicationModelScheme = rectangularMultiplicationModel;
            _columnNumberId = columnNumber;

            // Only cells already added are renumbered, and each is initialized again with the
            // scheme set just above.
            for (int i = 0; i < _cells.Count; i++)
            {
                _cells[i].Row = i;
                _cells[i].InitializeCell(_rectangularMultiplicationModelScheme);
            }
        }

        
        //  Creates a specific column with the specified cells
        public void CreateSpecificColumn(GameObject[] cellObjects)
        {
            foreach (GameObject cellObject in cellObjects)
            {
                AddRow(cellObject);   
            }
        }

        //  Adds a cell to the column
        public void AddRow(GameObject cellModel)
        {
            ICell cell = Instantiate(cellModel, transform).GetComponent<ICell>();
            // The coordinate uses the current column id and count, so AddRow must run after the
            // column id is set for the x value to be right.
            cell.Coordinate = new Vector2Int(_columnNumberId, _cells.Count);
            // This runs before InitializeColumn has stored the scheme, so the scheme passed here
            // can be null for cells created first.
            cell.InitializeCell(_rectangularMultiplicationModelScheme);
            _cells.Add(cell);
        }

        //  Removes a cell from the column
        public void RemoveRow(int numRow)
        {
            // An index at or past the count is logged and ignored; a negative index is not caught
            // here and throws in the list access.
            if (_cells.Count <= numRow)
            {
                Debug.LogError("Tried to remove an inexisting row.");
                return;
            }

            // The cell is deselected before its object is destroyed so no selection points at a
            // destroyed cell.
            _cells[numRow].ManualDeselect();
            Destroy(_cells[numRow].GameObject);
            _cells.RemoveAt(numRow);
        }

        //  Sets the column ID
        public void SetNumColumn(int numberColumn)
        {
            _columnNumberId = numberColumn;
            foreach (ICell cell in _cells)
            {
                cell.Column = numberColumn;
            }
        }

        //  Sets the row number of cells
        public void SetCellRows(int numberRow)
        {
            // Renumbers from the given row to the end, for use after RemoveRow; rows before it
            // keep their index.
            for (int i = numberRow; i < _cells.Count; i++)
            {
                _cells[i].Row = i;
            }
        }
#endregion

#region CompletenessValidationFunctions

        //  Checks if all cells of the requested type are filled or not
        public bool CheckFilledCells(Cell.Type type, bool filled)
        {
            foreach (ICell cell in _cells)
            {
                // For filled true, this returns false at the first unfilled cell of the type; for
                // filled false, it returns true at the first filled one. A column with no cell of
                // the type returns the value of filled.
                if (cell.CellType == type && cell.IsFilled != filled)
                {
                    return !filled; //  We want the opposite if the requested type does not meet the condition min 1 time
                }
            }

            return filled; //  Arrived at the end
        }
        
        //  Checks if the cell is filled
        public bool CheckFilledCell(int numberRow)
        {
            return _cells[numberRow].IsFilled;
        }

        //  Checks if any cell of the requested type is filled
        public bool CheckAnyFilledCell(Cell.Type type)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type && cell.IsFilled)
                {
                    return true;
                }
            }

            return false;
        }

        //  Checks if the type of cell exists in this column
        public bool ContainsCellType(Cell.Type type)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type)
                {
                    return true;
                }
            }

            return false;
        }
#endregion     

#region PostProcessFeedbackFunctions     
        //  Check passed cells
        //  After post checking correctness

        //  Checks if all cells of the requested type are correct or not
        public bool CheckCorrectCells(Cell.Type type)
        {
            foreach (ICell cell in _cells)
            {
                // A column with no cell of the type counts as all correct.
                if (cell.CellType == type && cell.Correct == false)
                {
                    return false;
                }
            }

            return true;
        }
        
        //  Checks if the cell is correct
        public bool CheckCorrectCell(int numberRow)
        {
            return _cells[numberRow].Correct;
        }

        public bool CheckCellType(int row, Cell.Type type)
        {
            return _cells[row].CellType == type;
        }

        //  Sets the status of the cell color of the cells of the column
        public void SetCellsInputFieldColorStatus(bool status, Cell.Type type)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type)
                {
                    cell.SetInputFieldColorStatus(status);
                }
            }
        }

        //  Sets the background color to red to highlight an error
        public void SetCellIncorrectBackgroundColor(int rowNumber, bool goBack = false)
        {
            _cells[rowNumber].SetBackgroundColor(_cells[rowNumber].IncorrectBackgroundColor, goBack);
        }

        //  Sets the background color to red to highlight an error to all cells of a type
        public void SetCellsIncorrectBackgroundColor(Cell.Type type, bool goBack = false)
        {
            for (int i = 0; i < _cells.Count; i++)
            {
                if (CheckCellType(i, type))
                {
                    // Correct cells get their original color back instead of keeping an earlier
                    // error highlight.
                    if (_cells[i].Correct) //  If the cell is correct, leave it as it was
                    {
                        _cells[i].SetOriginalColor();
                    }
                    else
                    {
                        SetCellIncorrectBackgroundColor(i, goBack);
                    }
                }
            }
        }

        //  Sets the background color of the cells to a normal color
        public void SetCellsNormalBackgroundColor(Cell.Type type)
        {
            for (int i = 0; i < _cells.Count; i++)
            {
                if (CheckCellType(i, type))
                {
                    _cells[i].SelectFeedback(false);
                }
            }
        }

        public void SetCellCorrect(int rowNumber, bool correct)
        {
            _cells[rowNumber].Correct = correct;
        }

        //  Sets the correctness of all cells of the requested type
        public void SetCellsCorrect(Cell.Type type, bool correct)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type)
                {
                    cell.Correct = correct;
                }
            }
        }
        
        //  Sets the text color to green or red by its correctness
        public void CorrectCellsTextColor(Cell.Type type)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type)
                {
                    cell.CorrectTextColor(cell.Correct);
                }
            }
        }

        //  Sets the text color of the requested cell to green or red
        public void CorrectCellTextColor(int numRow, bool correction)
        {
            _cells[numRow].CorrectTextColor(correction);
        }

        //  Sets the cell color to the requested color
        public void SetCellBackgroundColor(int numRow, Color color)
        {
            _cells[numRow].SetBackgroundColor(color, false);
        }

        //  Sets the original color of the cells of the requested type
        public void SetOriginalColorsType(Cell.Type type)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type)
                {
                    cell.SetOriginalColor();
                }
            }
        }
#endregion      
        
        
#region ManualFeedbackModifiers

        //  Sets the cells of the type to the requested interactable status
        public void SetCellsInteractable(bool status, Cell.Type type)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type)
                {
                    cell.SetInteractable(status);
                }
            }
        }
        
        //  Sets the cells of the type to the requested interactable status
        public void SetCorrectCellsInteractable(bool status, Cell.Type type, bool correct)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type && cell.Correct == correct)
                {
                    cell.SetInteractable(status);
                }
            }
        }

        //  Sets the cell to the requested interactable status
        public void SetCellInteractable(int row, bool status)
        {
            _cells[row].SetInteractable(status);
        }

        //  Sets all the cell to the requested interactable status
        public void SetCellsInteractable(bool status)
        {
            foreach (ICell cell in _cells)
            {
                cell.SetInteractable(status);
            }
        }

#endregion       
        

#region ValueRelatedFunctions
        
        //  Gets the number of the cell
        public float GetCellNumber(int numRow)
        {
            return _cells[numRow].GetNumber();
        }

        //  Gets the value of the cell as text
        public string GetCellText(int numRow)
        {
            // Text comes from the numeric value, so the field is formatted by NumberToString
            // rather than shown as typed.
            return Utils.UtilFunctions.NumberToString(_cells[numRow].GetNumber());
        }

        //  Gets the cell type of the cell in the requested position
        public Cell.Type GetCellType(int numRow)
        {
            return _cells[numRow].CellType;
        }

        //  Gets the summatory value of the cells of a type
        public float GetSummatoryByType(Cell.Type type)
        {
            float totalSum = 0f;

            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type)
                {
                    totalSum += cell.GetNumber();
                }
            }

            return totalSum;
        }

        //  Empties the cell
        public void EmptyCell(int numberRow)
        {
            _cells[numberRow].InitializeInputField();
        }

        //  Empties all cells
        public void EmptyAllCells()
        {
            foreach (ICell cell in _cells)
            {
                cell.InitializeInputField();
            }
        }

        //  Removes all cells from a row (included)
        public void EmptyCellsFrom(int numRow)
        {
            // Clears the contents from the given row to the end without removing any cell.
            for (int i = numRow; i < _cells.Count; i++)
            {
                EmptyCell(i);
            }
        }

        //  Empties the cells of the type only if they are incorrect
        public void EmptyIncorrectCellsType(Cell.Type type)
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type && cell.Correct == false)
                {
                    cell.InitializeInputField();
                }
            }
        }
        
        //  Removes the listeners among partial cells
        public void DeleteRemoveOtherPartialCellsListeners()
        {
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == PARTIAL)
                {
                    // Every PARTIAL cell must carry a PartialCell component, or GetComponent
                    // returns null and the call throws.
                    cell.GameObject.GetComponent<PartialCell>().DeleteRemoveOtherPartialCellsListener();
                }
            }
        }

#endregion

#region VisualFeedbackModifiers

        //  Changes the visuals of a cell after a manual selection
        public void ManualSelectRow(int numberRow)
        {
            _cells[numberRow].ManualSelect();
        }

        //  Changes the visuals of a cell after a manual deselection
        public void ManualDeselectRow(int numberRow)
        {
            _cells[numberRow].ManualDeselect();
        }

        //  Changes the visuals of all cells after a manual deselection
        public void ManualDeselectAllCells()
        {
            foreach (ICell cell in _cells)
            {
                cell.ManualDeselect();
            }
        }
        
        //  If cells of the type are not filled, manually select the first one
        public bool ManualSelectEmptyCellType(Cell.Type type)
        {
            // Selects only the first unfilled cell of the type in row order and returns whether
            // one was found.
            foreach (ICell cell in _cells)
            {
                if (cell.CellType == type && cell.IsFilled == false)
                {
                    cell.ManualSelect();
                    return true;
                }
            }

            return false;
        }
        
         //  Selects the first cell of the type which correctness is the status 
         public ICell ManualSelectCorrectCellType(Cell.Type type, bool correct)
         {
             // Returns null when no cell of the type has the requested correctness.
             foreach (ICell cell in _cells)
             {
                 if (cell.CellType == type && cell.Correct == correct)
                 {
                     cell.ManualSelect();
                     return cell;
                 }
             }
             return null;
        }

        //  Provides visual feedback to the user
        public void SelectFeedbackCell(int row, bool status)
        {
            _cells[row].SelectFeedback(status);
        }

#endregion       

#region FormulaRelated

        //  Sets the number of the cell
        public void SetCellNumber(int rowNumber, float number)
        {
            _cells[rowNumber].SetNumber(number);
        }

        //  Squares the cells in charge of the numbers when factorising
        public void SetRightLeftSquared(bool right, bool active)
        {
            //  If right is true, squares are set in the right side of the column, if not, in the left side
            SetCellTopSquared(0, right, active);
            // The bottom square goes on the last row, so the column must hold at least one cell.
            SetCellBottomSquared(_cells.Count - 1, right, active);
        }
        
        //  Squares the cell in charge of number
        public void SetCellTopSquared(int numRow, bool right, bool active)
        {
            // Cells without a CellBox are skipped silently.
            _cells[numRow].CellBox?.SetTopSquared(right, active);
        }

        //  Squares the cell in charge of number
        public void SetCellBottomSquared(int numRow, bool right, bool active)
        {
            //  If right is true, squares are set in the right side of the column, if not, in the left side
            _cells[numRow].CellBox?.SetBottomSquared(right, active);
        }

        //  Squares the whole cell
        public void SetCellFullSquared(int numRow, bool active)
        {
            _cells[numRow].CellBox?.SetFullSquared(active);
        }
        
        //  Disables and enables the lines of the given cell
        public void SetLines(int numRow)
        {
            ICell cell = _cells[numRow];
            // Cells without a LinesControl component are skipped.
            cell.GameObject.GetComponent<LinesControl>()?.SetLines(cell.Coordinate);
        }
#endregion      
    }
}
