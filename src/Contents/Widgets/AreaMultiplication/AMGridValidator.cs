/*
 * Decides whether a proposed grid block may be placed among the generator's current grids and
 * reports the reasons it may not as error codes. A request must not intersect any existing grid.
 * On its left and on its top it must meet either the base grid's anchor line or an existing grid.
 * Once an alignment is set, its rows or columns must match exactly, and when a strategy step is
 * set the request must equal it. Between calls the class keeps the alignment, the strategy step, a
 * reused error list and a scratch definition. A separate method rates the abstract mode's sign
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMGridValidator 
    {
        public enum SideTypes
        {
            Left,
            Top,
        }
        
        public enum AlignmentType
        {
            Undetermined,
            Row,
            Column,
        }

        public enum ValidationErrorTypes
        {
            NullGridRequest,
            OverlapsWithAnotherGrid,
            NotLimitingOnLeftAndTop,
            RowsNotAligned,
            ColumnsNotAligned,
            StrategyNotMet,
        }
        
        public enum AbstractModeValidationType
        {
            Normal,
            Incorrect,
            Unfinished,
            Optimal
        }

        public AlignmentType CurrentAlignmentType { get; private set; }
        
        private AMGridGenerator _gridGenerator;
        private AMGridDefinition _nextStrategyStep;

        /// <summary>
        /// IsFirstElementADragCandidate hands out this same list and replaces its contents on each
        /// call, so a caller that keeps the errors must copy them. The capacity 6 matches the
        /// number of ValidationErrorTypes.
        /// </summary>
        private List<ValidationErrorTypes> _cachedValidationErrors;
        private bool _cachedIsGridInEmptySpace;
        private bool _cachedIsGridLimitingOtherByLeftAndTop;
        private AMGridDefinition _cachedFakeDefinition;
        
        public AMGridValidator(AMGridGenerator gridGenerator)
        {
            _gridGenerator = gridGenerator;
            CurrentAlignmentType = AlignmentType.Undetermined;
            _cachedFakeDefinition = new AMGridDefinition(Vector2.zero, Vector2.zero);
            _cachedValidationErrors = new List<ValidationErrorTypes>(6);
        }

        /// <summary>
        /// A null request yields only NullGridRequest. Otherwise errors come in a fixed order:
        /// overlap and left/top contact, then rows or columns according to CurrentAlignmentType
        /// (none while Undetermined), then the strategy step. Returns true only when the list is
        /// empty.
        /// </summary>
        public bool ValidateNewGridPosition(AMGridDefinition newGridRequest, out List<ValidationErrorTypes> validationErrors)
        {
            List<ValidationErrorTypes> isFirstElementCandidate;
            
            if (newGridRequest == null)
            {
                validationErrors = new List<ValidationErrorTypes> { ValidationErrorTypes.NullGridRequest };
                return false;
            }

            IsFirstElementADragCandidate(newGridRequest, out isFirstElementCandidate);

            var isRequestValid = newGridRequest != null;
            var isRowAlignmentValid = true;
            var isColumnAlignmentValid = true;

            switch (CurrentAlignmentType)
            {
                case AlignmentType.Row:
                    isRowAlignmentValid = IsGridAlignedOnItsRows(newGridRequest);
                    break;
                case AlignmentType.Column:
                    isColumnAlignmentValid = IsGridAlignedOnItsColumns(newGridRequest);
                    break;
                case AlignmentType.Undetermined: 
                    break;
            }

            var isNextPredeterminedStepValid = _nextStrategyStep == null || newGridRequest.Equals(_nextStrategyStep);
            
            // Copied into a new list because the next placement check clears and refills the
            // cached one.
            validationErrors = new List<ValidationErrorTypes>(isFirstElementCandidate);

            if(!isRequestValid)
            {
                validationErrors.Add(ValidationErrorTypes.NullGridRequest);
            }

            if (!isRowAlignmentValid)
            {
                validationErrors.Add(ValidationErrorTypes.RowsNotAligned);
            }

            if (!isColumnAlignmentValid)
            {
                validationErrors.Add(ValidationErrorTypes.ColumnsNotAligned);
            }

            if (!isNextPredeterminedStepValid)
            {
                validationErrors.Add(ValidationErrorTypes.StrategyNotMet);
            }
            
            return validationErrors.Count == 0;
        }
        
        /// <summary>
        /// The list returned through validationErrors is the shared cache, so it is only valid
        /// until the next call.
        /// </summary>
        public bool IsFirstElementADragCandidate(AMGridDefinition newGridRequest, out List<ValidationErrorTypes> validationErrors)
        {
            _cachedIsGridInEmptySpace = IsGridInEmptySpace(newGridRequest);
            _cachedIsGridLimitingOtherByLeftAndTop = IsGridLimitingOtherByLeftAndTop(newGridRequest);
            _cachedValidationErrors.Clear();

            validationErrors = _cachedValidationErrors;

            if (!_cachedIsGridInEmptySpace)
            {
                validationErrors.Add(ValidationErrorTypes.OverlapsWithAnotherGrid);
            }
            
            if (!_cachedIsGridLimitingOtherByLeftAndTop)
            {
                validationErrors.Add(ValidationErrorTypes.NotLimitingOnLeftAndTop);
            }
            
            return validationErrors.Count == 0;
        }

        /// <summary>
        /// Tests a single cell as a 1x1 block, with x the column and y the row: column 2, row 0
        /// gives anchor and end (2,0) and the rect (2,0,1,1).
        /// </summary>
        public bool IsFirstElementADragCandidate(AMGridElement element, out List<ValidationErrorTypes> validationErrors)
        {
            _cachedFakeDefinition.SetInitialValues(new Vector2(element.Column, element.Row), new Vector2(element.Column, element.Row));

            return IsFirstElementADragCandidate(_cachedFakeDefinition, out validationErrors);
        }

        public void Dispose()
        {
            Reset();
        }

        public void Reset()
        {
            _nextStrategyStep = null;
            CurrentAlignmentType = AlignmentType.Undetermined;
        }

        public void SetStrategyStep(AMGridDefinition step)
        {
            _nextStrategyStep = step;
        }

        /// <summary>
        /// Sums the values, then checks in order. A sum over the target is Incorrect, even with
        /// values still missing. Fewer values than needed is Unfinished. An exact sum is Normal, or
        /// Optimal when UtilFunctions.DecomposeNumber(targetValue) reports containing the list. A
        /// complete but short sum is Incorrect. With target 7 and 3 values needed: [5] is
        /// Unfinished, [5,1,2] sums to 8 and is Incorrect, [3,2,1] sums to 6 and is Incorrect.
        /// </summary>
        public AbstractModeValidationType ValidateAbstractModeSigns(List<int> signValues, int totalNeededValues, int targetValue)
        {
            var result = AbstractModeValidationType.Normal;

            var actualValue = 0;

            foreach (var signValue in signValues)
            {
                actualValue += signValue;
            }

            if (actualValue > targetValue)
            {
                result = AbstractModeValidationType.Incorrect;
            }
            else if(signValues.Count < totalNeededValues)
            {
                result = AbstractModeValidationType.Unfinished;
            }
            else if(actualValue == targetValue)
            {
                result = AbstractModeValidationType.Normal;
                
                if (UtilFunctions.DecomposeNumber(targetValue).Contains(signValues))
                {
                    result = AbstractModeValidationType.Optimal;
                }
            }
            else
            {
                result = AbstractModeValidationType.Incorrect;
            }

            return result;
        }

        /// <summary>
        /// The first determined alignment stays until Reset; forceChanges overrides it, even back
        /// to Undetermined.
        /// </summary>
        public void SetAlignment(AlignmentType alignment, bool forceChanges = false)
        {
            if (CurrentAlignmentType == AlignmentType.Undetermined || forceChanges)
            {
                CurrentAlignmentType = alignment;
            }
        }

        /// <summary>
        /// A current grid that shares rows with lastGrid but has a different top or bottom edge
        /// yields Column. A grid sharing no rows, with a different left or right edge, yields Row.
        /// The loop stops at the first such grid. An empty list gives Undetermined, and so does
        /// comparing lastGrid with itself. Example: an existing grid on rows 0..2 and lastGrid on
        /// rows 0..1 overlap vertically but differ at the bottom, so Column is returned.
        /// </summary>
        public AlignmentType CalculateValidationAlignment(AMFullGrid lastGrid)
        {
            var alignmentToClear = AlignmentType.Undetermined;

            foreach (var grid in _gridGenerator.CurrentGridList)
            {
                if (grid.GridDefinition.HasSharedRowSpaceWithGrid(lastGrid.GridDefinition))
                {
                    alignmentToClear = grid.GridDefinition.AreRowsAlignedWithGrid(lastGrid.GridDefinition) ? AlignmentType.Undetermined : AlignmentType.Column;
                }
                else
                {
                    alignmentToClear = grid.GridDefinition.AreColumnsAlignedWithGrid(lastGrid.GridDefinition) ? AlignmentType.Undetermined : AlignmentType.Row;
                }

                if (alignmentToClear != AlignmentType.Undetermined)
                {
                    break;
                }
            }
            
            return alignmentToClear;
        }

        private bool IsGridInEmptySpace(AMGridDefinition newGridRequest)
        {
            var isGridInEmptySpace = true;

            foreach (var grid in _gridGenerator.CurrentGridList)
            {
                if (grid.GridDefinition.IntersectsWith(newGridRequest))
                {
                    isGridInEmptySpace = false;
                    break;
                }
            }

            return isGridInEmptySpace;
        }

        /// <summary>
        /// A side is met when the request's anchor lies on the base grid's anchor line, or when an
        /// existing grid touches that side and shares rows (for left) or columns (for top) with the
        /// request. With the base anchor at (0,0), a request at (3,0) meets the top through the
        /// base line and needs a grid with xMax 3 and overlapping rows.
        /// </summary>
        private bool IsGridLimitingOtherByLeftAndTop(AMGridDefinition gridDefinition)
        {
            var isValidInitLeft = gridDefinition.AnchorPosition.x == _gridGenerator.BaseGridDefinition.AnchorPosition.x;
            var isValidInitTop = gridDefinition.AnchorPosition.y == _gridGenerator.BaseGridDefinition.AnchorPosition.y;
            var limitsInXAndY = isValidInitLeft && isValidInitTop;
       
            if(!limitsInXAndY)
            {
                // Records which grid met each side, so the same grid cannot also meet the other
                // side.
                AMFullGrid limitedOnX = null, limitedOnY = null;

                foreach (var grid in _gridGenerator.CurrentGridList)
                {
                    if (!isValidInitLeft && limitedOnY != grid)
                    {
                        if(gridDefinition.LimitsWith(grid.GridDefinition, SideTypes.Left) && grid.GridDefinition.HasSharedRowSpaceWithGrid(gridDefinition))
                        {
                            limitedOnX = grid;
                            isValidInitLeft = true;
                        }
                    }

                    if (!isValidInitTop && limitedOnX != grid)
                    {
                        if(gridDefinition.LimitsWith(grid.GridDefinition, SideTypes.Top) && grid.GridDefinition.HasSharedColumnSpaceWithGrid(gridDefinition))
                        {
                            limitedOnY = grid;
                            isValidInitTop = true;
                        }
                    }
                }
            }
           
            return isValidInitLeft && isValidInitTop;
        }

        /// <summary>
        /// Each existing grid sharing any row with the request must have the same top and bottom
        /// edges; grids sharing no rows are ignored, and having none counts as aligned.
        /// </summary>
        private bool IsGridAlignedOnItsRows(AMGridDefinition gridDefinition)
        {
            var isGridRowsAligned = true;
            
            foreach (var grid in _gridGenerator.CurrentGridList)
            {
                if (grid.GridDefinition.HasSharedRowSpaceWithGrid(gridDefinition))
                {
                    isGridRowsAligned = grid.GridDefinition.AreRowsAlignedWithGrid(gridDefinition);

                    if (!isGridRowsAligned)
                    {
                        break;
                    }
                }
            }

            return isGridRowsAligned;
        }

        private bool IsGridAlignedOnItsColumns(AMGridDefinition gridDefinition)
        {
            var isGridColumnsAligned = true;

            foreach (var grid in _gridGenerator.CurrentGridList)
            {
                if (grid.GridDefinition.HasSharedColumnSpaceWithGrid(gridDefinition))
                {
                    isGridColumnsAligned = grid.GridDefinition.AreColumnsAlignedWithGrid(gridDefinition);

                    if (!isGridColumnsAligned)
                    {
                        break;
                    }
                }
            }

            return isGridColumnsAligned;
        }

        private bool IsGridTheFullBaseGrid(AMGridDefinition newGridRequest)
        {
            return newGridRequest.GetWidth() == _gridGenerator.BaseGridDefinition.GetWidth() &&
                   newGridRequest.GetHeight() == _gridGenerator.BaseGridDefinition.GetHeight();
        }
    }
}
