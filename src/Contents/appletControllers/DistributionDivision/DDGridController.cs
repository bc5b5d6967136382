/*
 * Keeps the distribution grid's elements and turns pointer drags into a contiguous selection. Two
 * lists are kept: every element in insertion order, and the selectable ones. The selectable list
 * is always the tail of the full list, because elements are appended to both and painting removes
 * them only from the front of the selectable list. Pointer ids are indices into the full list, and
 * the offset between the two lists converts them to selectable indices. Painting, lerping elements
 * into robots and ghost/removed states move elements through the distribution, and the position
 * properties lay rows out ten columns wide.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDGridController : MonoBehaviour
    {
        /// <summary>
        /// Row width. For example, FilledRows of 23 elements is 23 / 10 = 2.
        /// </summary>
        private const int MAX_COLUMNS = 10;

        [SerializeField] private DDGridElementParameters _gridElementParameters;

        private readonly List<DDGridElement> _totalElementsOnGrid = new List<DDGridElement>();
        private readonly List<DDGridElement> _selectableElements = new List<DDGridElement>();

        /// <summary>
        /// Drag start and drag end, kept as indices into _totalElementsOnGrid.
        /// </summary>
        private int _startingElement;
        private int _lastSelectedElement;
        private bool _dragging;

        /// <summary>
        /// Number of Removed or Ghost elements that robot group indexing skips.
        /// </summary>
        private int _elementsToIgnore;
        private int _robotLerpGroupSize;

        public bool EnabledGrid { get; set; }
        public int TotalElementsOnGrid => _totalElementsOnGrid.Count;
        public int TotalSelectableElements => _selectableElements.Count;
        /// <summary>
        /// Rescans the whole list on each read.
        /// </summary>
        public int RemovedElements => _totalElementsOnGrid.FindAll(x => x.CurrentState == DDGridElement.StateType.Removed).Count;
        public int SelectedElements { get; private set; }
        public int FilledRows => _totalElementsOnGrid.Count / MAX_COLUMNS;
        public Vector3 ElementRowGoalNoBounds
        {
            get
            {
                Vector3 nextRowPosition = _gridElementParameters.GridElementInitialAnchor;
                // Each filled row lowers the next row by one element bound, e.g. with a bound of 1
                // and 2 filled rows, y drops by 2.
                nextRowPosition.y -= _gridElementParameters.GridElementBounds * FilledRows;
                return nextRowPosition;
            }
        }
        public Vector3 ElementRowGoalBounds
        {
            get
            {
                var finalPosition = ElementRowGoalNoBounds;
                // A further half bound down, giving the centre of that row rather than its top
                // edge.
                finalPosition.y -= _gridElementParameters.GridElementBounds / 2.0f;
                return finalPosition;
            }
        }

        public Vector3 InitialElementPosition => _gridElementParameters.GridElementInitialAnchor;

        public Vector3 FirstRowInitialElementPosition
        {
            get
            {
                var initialPosition = _gridElementParameters.GridElementInitialAnchor;
                // Centre of the first column: the anchor plus half a bound.
                initialPosition.x += _gridElementParameters.GridElementBounds / 2.0f;
                return initialPosition;
            }
        }

        public Vector3 FirstRowFinalElementPosition
        {
            get
            {
                var finalPosition = InitialElementPosition;
                // Centre of the tenth column: the anchor plus 10 bounds minus half a bound, e.g. x
                // + 9.5 with a bound of 1.
                finalPosition.x += _gridElementParameters.GridElementBounds * MAX_COLUMNS;
                finalPosition.x -= _gridElementParameters.GridElementBounds / 2.0f;
                return finalPosition;
            }
        }

        public void ResetGrid()
        {
            _totalElementsOnGrid.Clear();
            _selectableElements.Clear();
        }

        public void ClearSelectedElements()
        {
            SelectedElements = 0;
        }

        /// <summary>
        /// Makes every element selectable again and restores its components, so all earlier
        /// painting and removal is undone.
        /// </summary>
        public void SetGridInitialState(bool forceInitialState = true)
        {
            EnabledGrid = forceInitialState;
            _selectableElements.Clear();

            foreach (var element in _totalElementsOnGrid)
            {
                element.ChangeState(DDGridElement.StateType.Selectable);
                element.SetInitialComponentState();
                _selectableElements.Add(element);
            }

            HandleSelectionRange();
        }

        public void SetAvailableElementsToSelected()
        {
            foreach (var element in _selectableElements)
            {
                element.ChangeState(DDGridElement.StateType.Selectable);
            }

            HandleSelectionRange();
        }

        public void RemoveAllGhostedElements()
        {
            foreach (var element in _totalElementsOnGrid
                         .FindAll(x => x.CurrentState == DDGridElement.StateType.Ghost))
            {
                element.ChangeState(DDGridElement.StateType.Removed);
            }
        }

        /// <summary>
        /// Simulates a drag from startingElement to finalElement - 1, so finalElement is exclusive.
        /// The grid is enabled only for the simulated pointer calls and is left disabled
        /// afterwards, whatever its previous value.
        /// </summary>
        public void ForceElementSelection(int startingElement, int finalElement)
        {
            EnabledGrid = true;
            OnElementPointerDown(startingElement);
            OnElementPointerEnter(finalElement - 1);
            OnElementPointerUp();
            EnabledGrid = false;
        }

        /// <summary>
        /// Paints elementsToPaint elements starting at the first selectable one, in consecutive
        /// blocks of groupSize, with block k using colors[k]. For example, groupSize 3 and 12
        /// elements use colors[0] to colors[3], so colors needs at least ceil(elementsToPaint /
        /// groupSize) entries. Those elements then leave the selectable list, and the rest are
        /// reset to Selectable.
        /// </summary>
        public void PaintElements(int groupSize, int elementsToPaint, Color[] colors)
        {
            int robotIndex = 0;
            int elementIndex = 0;
            // Index of the first selectable element in the full list.
            int initialDistributedElementIndex = _totalElementsOnGrid.Count - _selectableElements.Count;
            for (int i = initialDistributedElementIndex;
                 i < elementsToPaint + initialDistributedElementIndex;
                 i++)
            {
                _totalElementsOnGrid[i].ChangeState(DDGridElement.StateType.Painted);
                // After groupSize elements, move on to the next colour.
                if (robotIndex > groupSize - 1)
                {
                    robotIndex = 0;
                    elementIndex++;
                }

                _totalElementsOnGrid[i].Paint(colors[elementIndex]);
                robotIndex++;
            }

            for (int i = 0; i < elementsToPaint; i++)
            {
                // Stops early if fewer selectable elements remain than were painted.
                if (_selectableElements.Count == 0)
                {
                    break;
                }

                _selectableElements.RemoveAt(0);
            }

            foreach (var element in _selectableElements)
            {
                element.ChangeState(DDGridElement.StateType.Selectable);
            }
        }

        /// <summary>
        /// The Removed and Ghost elements sit before the elements the robots still have to collect,
        /// so their count becomes the starting offset for every robot group.
        /// </summary>
        public void StoreValuesForLerpingIntoRobots(int groupSize)
        {
            _elementsToIgnore = _totalElementsOnGrid
                .FindAll(x => x.CurrentState is DDGridElement.StateType.Removed or DDGridElement.StateType.Ghost)
                .Count;
            _robotLerpGroupSize = groupSize;
        }

        public void LerpGroupIntoRobotActivateGhost(int group, Vector3 target, float duration)
        {
            // Example: group size 3 with 6 elements ignored sends robot 2 indices 12 to 14.
            int initialIndex = (group * _robotLerpGroupSize) + _elementsToIgnore;
            for (int i = initialIndex;
                 i < initialIndex + _robotLerpGroupSize;
                 i++)
            {
                DDGridElement ddElement = _totalElementsOnGrid[i];
                ddElement.LerpBodyIntoRobot(target, duration);
                // Ghost state makes these elements count as ignored at the next
                // StoreValuesForLerpingIntoRobots call.
                ddElement.ChangeState(DDGridElement.StateType.Ghost);
            }
        }

        public void AddSelectableElement(DDGridElement element)
        {
            _totalElementsOnGrid.Add(element);
            _selectableElements.Add(element);
        }

        public void OnElementPointerUp()
        {
            _dragging = false;
            ApplyStatesToSelectedRange();
        }

        /// <summary>
        /// Start and end begin on the same element, which gives a one-element selection.
        /// </summary>
        public void OnElementPointerDown(int elementId)
        {
            _dragging = true;
            _startingElement = _lastSelectedElement = elementId;
            ApplyStatesToSelectedRange();
        }

        public void OnElementPointerEnter(int elementId)
        {
            // Hovering without a pressed pointer changes nothing.
            if (!_dragging)
            {
                return;
            }

            _lastSelectedElement = elementId;
            ApplyStatesToSelectedRange();
        }

        public void ShakeAllActiveElements()
        {
            foreach (var element in _selectableElements)
            {
                element.Shake();
            }
        }

        private void ApplyStatesToSelectedRange()
        {
            // While the grid is disabled, pointer events only update the drag indices.
            if (!EnabledGrid)
            {
                return;
            }

            var (firstElement, lastElement) = HandleSelectionRange();
            // The count is inclusive, e.g. a range of 2 to 5 selects 4 elements.
            SelectedElements = lastElement - firstElement + 1;
            SetSelectionStatuses(firstElement, lastElement);
        }

        /// <summary>
        /// Converts the drag indices to selectable-list indices and orders them so the drag can go
        /// in either direction. Example: with 20 elements and 8 selectable the offset is 12, so a
        /// drag from 17 back to 14 gives (2, 5).
        /// </summary>
        private (int, int) HandleSelectionRange()
        {
            var initialDistributedElementIndex = _totalElementsOnGrid.Count - _selectableElements.Count;
            var startingElement = _startingElement - initialDistributedElementIndex;
            var lastSelectedElement = _lastSelectedElement - initialDistributedElementIndex;

            if (startingElement > lastSelectedElement)
            {
                (startingElement, lastSelectedElement) = (lastSelectedElement, startingElement);
            }

            return (startingElement, lastSelectedElement);
        }

        /// <summary>
        /// Every selectable element gets a state: those inside the inclusive range become Selected
        /// and the rest Selectable. Both indices must fall inside the selectable list.
        /// </summary>
        private void SetSelectionStatuses(int startingElement, int endingElement)
        {
            for (int i = 0; i < startingElement; i++)
            {
                _selectableElements[i].ChangeState(DDGridElement.StateType.Selectable);
            }

            for (int i = startingElement; i <= endingElement; i++)
            {
                _selectableElements[i].ChangeState(DDGridElement.StateType.Selected);
            }

            for (int i = endingElement + 1; i < _selectableElements.Count; i++)
            {
                _selectableElements[i].ChangeState(DDGridElement.StateType.Selectable);
            }
        }
    }
}
