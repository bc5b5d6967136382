using System.Collections.Generic;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    /// <summary>
    /// Checks whether cells of a type are filled across the columns of the grid.
    /// </summary>
    public class CompletenessValidator
    {
       //  Checks if any column has a filled cell of the requested type
        public bool CheckAnyCellOfType(Cell.Type type, List<Column> columns)
        {
            foreach (Column column in columns)
            {
                  if (column.CheckAnyFilledCell(type))
                  {
                      return true;
                  }
            }

            return false;
        }
        
        //  Checks if all the cells of the requested type are filled in each column
        //  The allFilled variable is used to say which filled status we are searching in the cells 
        public bool CheckAllCellsOfType(Cell.Type type, List<Column> columns, bool allFilled)
        {
            bool containsType = false;
            
            foreach (Column column in columns)
            {
                // Columns without the type are skipped so they cannot make the result false.
                if (column.ContainsCellType(type))
                {
                    containsType = true;
                    if (column.CheckFilledCells(type, allFilled) != allFilled)
                    {
                        return false;
                    }
                }
            }

            // With no cell of the type in any column, the result is false whatever allFilled asks.
            return containsType;
        }
    }
}
