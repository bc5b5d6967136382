using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    /// <summary>
    /// Checks the learner's grid values against the products and sums they should hold; column 0
    /// holds the decomposition of one factor and row 0 of the others holds the other factor's
    /// parts.
    /// </summary>
    public class CorrectnessValidator
    {
        private const int NUMBER_DECIMALS = 2;
        /// <summary>
        /// Float sums of products rarely match exactly, so values within this distance count as
        /// equal.
        /// </summary>
        private const float TOLERANCE = 0.0001f;

        #region InteriorFunctions
        //  Marks the interior cell as correct if its number is the product of its column and row numbers
        public void ValidateCell(InteriorCell interiorCell, List<Column> columns)
        {
            float cellMultiplicationResult = SolveInteriorMultiplication(interiorCell.Coordinate, columns);
            float cellNumber = interiorCell.GetNumber();

            interiorCell.Correct = UtilFunctions.ApproximatelyThreshold(cellNumber, cellMultiplicationResult, TOLERANCE);
        }
        
        //  Computes the multiplication of a specific interior cell
        public float SolveInteriorMultiplication(Vector2Int coordinate, List<Column> columns)
        {
            // Row part from column 0 at the cell's row times column part from row 0 of the cell's
            // column; for example 20 and 30 give 600.
            float numberRowColumn = columns[0].GetCellNumber(coordinate.y);
            float numberColumnRow = columns[coordinate.x].GetCellNumber(0);

            return numberRowColumn * numberColumnRow;
        }

        //  Marks the partial cell as correct if its number is the summatory of the intern cells of that row
        public void ValidateCell(PartialCell partialCell, List<Column> columns)
        {
            //  Discriminate the last column for the final result (Summatory number is one less than the columns number)
            float partialCellNumber = partialCell.GetNumber();
            float summatoryInternCellsRow = 0f;

            // Starts at column 1 to skip the decomposition column and stops before the last one,
            // which holds the results.
            for (int i = 1; i < columns.Count - 1; i++)
            {
                summatoryInternCellsRow += columns[i].GetCellNumber(partialCell.Coordinate.y);
            }

            partialCell.Correct = UtilFunctions.ApproximatelyThreshold(partialCellNumber, summatoryInternCellsRow, TOLERANCE);
        }

        //  Marks the partial cell as correct if its number is the summatory of the intern cells of the column
        public void ValidateCell(PartialCell partialCell, Column column)
        {
            float partialCellNumber = partialCell.GetNumber();
            float summatoryInternCellsRow = column.GetSummatoryByType(Cell.Type.INTERIOR);

            partialCell.Correct = UtilFunctions.ApproximatelyThreshold(partialCellNumber, summatoryInternCellsRow, TOLERANCE);
        }

        //  Marks the final cell as correct if its number is the result of the multiplication
        public void ValidateCell(FinalCell finalCell, List<Column> columns) 
        {
            float cellNumber = columns[finalCell.Coordinate.x].GetCellNumber(finalCell.Coordinate.y);
            finalCell.Correct = UtilFunctions.ApproximatelyThreshold(cellNumber, ResultMultiplication(columns), TOLERANCE);
        }

        //  Computes the total result as the product of the decomposition column and row sums
        public float ResultMultiplication(List<Column> columns)
        {
            // Column 0's decomposition sum times the sum of row 0 across the other columns; for
            // example (20 + 3) * (40 + 5) = 1035.
            float sumColumn = DecompositionColumnSum(columns[0]);
            float sumRow = DecompositionRowSum(columns);

            return sumColumn * sumRow;
        }

        //  Returns the summatory of the decomposition column of the requested column
        public float DecompositionColumnSum(Column column)
        {
            return column.GetSummatoryByType(Cell.Type.DECOMPOSITION);
        }

        //  Returns the summatory of the decomposition row of the RMMS from second column to the end
        public float DecompositionRowSum(List<Column> columns)
        {
            //  We work in the columns from the second column
            float summatory = 0f;
            
            // The result column is included here, unlike the partial-cell sum, so its row 0 value
            // adds to the row sum.
            for (int i = 1; i < columns.Count; i++)
            {
                summatory += columns[i].GetCellNumber(0);
            }

            return summatory;
        }

#endregion

        //  Checks correctness of all cells of the type
        public bool CheckAllCellsOfType(Cell.Type type, List<Column> columns)
        {
            foreach(Column column in columns)
            {
                if (column.CheckCorrectCells(type) == false)
                {
                    return false;
                }
            }

            return true;
        }

#region DecompositionFunctions
        
        //  Checks if the decomposition numbers decomposition is as the statement expects
        public bool CheckDecompositionWithStatement(float number1, float number2, List<Column> columns)
        {
            //  Cells are filled with correct input and decomposition columns and rows are added up correctly
            float sumColumn = DecompositionColumnSum(columns[0]);
            float sumRow = DecompositionRowSum(columns);
            
            // Both products are rounded to two decimals before an exact comparison, so differences
            // below that rounding count as equal.
            return UtilFunctions.RoundToDecimalPoints(sumRow * sumColumn, NUMBER_DECIMALS) == UtilFunctions.RoundToDecimalPoints(number1 * number2, NUMBER_DECIMALS);

        }
        
        //  Checks the decomposition cells to imply if they are correct or not
        public bool CorrectDecompositionCells(float rowNumber, float columnNumber, List<Column> columns)
        {
            //  Round to decimals the numbers
            rowNumber = UtilFunctions.RoundToDecimalPoints(rowNumber, 2);
            columnNumber = UtilFunctions.RoundToDecimalPoints(columnNumber, 2);
            
            //  Get summatories without first column
            float sumRow = DecompositionRowSum(columns);
            float sumColumn = DecompositionColumnSum(columns[0]);
            
            //  Round to decimals the sums
            sumRow = UtilFunctions.RoundToDecimalPoints(sumRow, 2);
            sumColumn = UtilFunctions.RoundToDecimalPoints(sumColumn, 2);
            
            //  Holds the correction of both cells (decomposition, check)
            bool accumulativeCorrection = columnNumber == sumColumn;
            bool checkCorrection = rowNumber == sumRow;
            
            //  If bothPreviousCorrectionS are set, branch overall correction to true, if not, we will check it interior
            bool PreviousCorrection = false;

            //  Exception case, when no cells are correct and decomposition is containing both numbers (standard)
            if (columnNumber == sumRow & rowNumber == sumColumn) //  if column decomposition contains the number of the second column, and vice versa
            {
                //  Give them correction
                accumulativeCorrection = true;
                checkCorrection = true;
                
                //  We do not need to evaluate their contents because it is correct
                PreviousCorrection = true;
            }
            //      If the accumulative number is contained in the column, but not the other number and both sums are not the same number
            else if ((columnNumber == sumRow) && (rowNumber != sumRow) && (sumRow != sumColumn))
            {
                checkCorrection = true;
                PreviousCorrection = true;
            }
            //      If the check number is contained in the row, but not the other number and both sums are not the same number
            else if ((rowNumber == sumColumn) && (columnNumber != sumColumn) && (sumRow != sumColumn))
            {
                accumulativeCorrection = true;
                PreviousCorrection = true;
            }

            //  Set number correction to cells
            Cell.Type decompositionType = Cell.Type.DECOMPOSITION;
            // Row decomposition cells from column 1 on get checkCorrection, and column 0 gets
            // accumulativeCorrection afterwards, so that value wins for any decomposition cell in
            // column 0.
            SetColumnsCorrection(columns, decompositionType, checkCorrection, 1);
                columns[0].SetCellsCorrect(decompositionType, accumulativeCorrection);

            // True only when a swapped or partial match above set both flags without checking each
            // cell one by one.
            return PreviousCorrection;

        }
        
        //  Sets the correctness of the cells of a type of the column and the rest
        private void SetColumnsCorrection(List<Column> columns, Cell.Type type, bool correct, int startColumn = 0)
        {
            for (int i = startColumn; i < columns.Count; i++)
            {
                columns[i].SetCellsCorrect(type, correct);
            }
        }

        //  Returns the solution of the statement decomposition
        public float[] EfficientDecomposition(float number)
        {
            float[] numbers;

            if (CountDecimals(number) == 0)
            {
                //  We decompose in a easier form the number if it is an integer
                numbers = OptimalIntegerDecomposition(number);
            }
            else
            {
                //  We decompose in an easier form if the number has decimals
                numbers = OptimalFloatDecomposition(number);
            }

            return numbers;
        }

        //  Returns the number of the decimals of the specified number
        public int CountDecimals(float number)
        {
            // The rounding to two decimals limits the result to at most 2 and keeps float noise
            // from extending the loop; for example 3.25 gives 2 and 4.1 gives 1.
            number = Math.Abs(number);  //  Abs to be sure the number is not negative and has no int part
            int intPart = (int)number;  
            number -= intPart;  //  Do not work with the int part of the number
            number = UtilFunctions.RoundToDecimalPoints(number, 2);
            int count = 0;
            
            while (number > 0)  //  Loop while decimals remain
            {
                count++;
                number *= 10;  //  Remove decimals from the number and try again until any are left (dec = 0)
                intPart = (int)number;
                number -= intPart;
                number = UtilFunctions.RoundToDecimalPoints(number, 2);
            }
            
            return count;
        }
        
        //  Computes the optimal decomposition of an integer number into place values
        private float[] OptimalIntegerDecomposition(float number)
        {
            //  Creates the empty queue to save the numbers in order
            Queue<float> decomposedNumbers = new Queue<float>();
            
            //  Do not add up the first digit in the first iteration
            float numSum = 0;
            
            //  In for loop backwards with all the digits of the number
            for (int digit = UtilFunctions.CountDigitsOfNumber((int)number) - 1; digit >= 0; digit--)
            {
                //  Computes the next decomposition number
                float decomposedNumber = (number - numSum) / Mathf.Pow(10, digit);
                
                //  Deletes some floating ints of the number
                decomposedNumber = UtilFunctions.RoundToDecimalPoints(decomposedNumber, 2);
                
                //   Perform number to be in form (1, 10, 100, 10^n)
                decomposedNumber = (int)decomposedNumber * Mathf.Pow(10, digit);
                
                //  Saves the result in the queue
                decomposedNumbers.Enqueue(decomposedNumber);
                
                //  Accumulates the numbers to be subtracted in the next iteration
                numSum += decomposedNumber;
            }

            //  Return the queue like an array
            return decomposedNumbers.ToArray();
        }
        
        //  Computes the optimal decomposition of a number with decimals
        private float[] OptimalFloatDecomposition(float number)
        {
            //  Get int part of the number (we still don't know if it has wholes or not, but we create the integer list anyway)
            int intPart = (int)number;

            //  Decompose that int number
            List<float> decomposedNumbers = new List<float>(OptimalIntegerDecomposition(intPart));

            //  Create a new list to save the decimals decomposition numbers
            List<float> decimalNumbers = new List<float>();

            //  Get the decimal part
            float decimalPart = number - intPart;

            //  Round to decimal points
            decimalPart = UtilFunctions.RoundToDecimalPoints(decimalPart, 2);
            
            //  Count decimals of the decimal part
            int countDecimals = CountDecimals(decimalPart);

            //  Opposite of what was done in the OptimalIntegerDecomposition
            for (int i = 0; i < countDecimals; i++)
            {
                //  Multiply decimals by ten
                decimalPart *= 10;

                //  Get the int part
                int intPartDecimal = (int)decimalPart;
            
                //  Get the float part
                decimalPart -= intPartDecimal;

                //  Round decimals as an extra
                decimalPart = UtilFunctions.RoundToDecimalPoints(decimalPart, 2);

                //  Compute the actual number
                float decomposedNumber = intPartDecimal / Mathf.Pow(10, i + 1);
                
                //  Round the final decomposed number
                decomposedNumber = UtilFunctions.RoundToDecimalPoints(decomposedNumber, 2);
                
                //  Save number into decimals list
                decimalNumbers.Add(decomposedNumber);
            }
            
            //  Save all numbers into final list
            decomposedNumbers.AddRange(decimalNumbers);

            //  Return the list as an array
            return decomposedNumbers.ToArray();
        }
#endregion
    }
}
