/*
 * Represents one cell of the area grid as a state machine with one handler per StateType. Init
 * stores the cell's column and row, and builds a rake controller except in the Abstract model. It
 * then sets up the view and a random decoration, enters Empty, and subscribes to four generator
 * events that OnDestroy removes. After that, pointer, drag, click and generator events go to the
 * handler of the current state. Shadow, fence and rake visibility are pushed to the view. Fences
 * are computed from the owning AMFullGrid's edges, so FullGrid must be set before RefreshFences
 * runs.
 */
using System;
using System.Collections.Generic;
using MyBox;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Contents.Widgets.AreaMultiplication
{

    public class AMGridElement : MonoBehaviour, IAMDisposable
    {
        [SerializeField]
        private AMGridElementView _view;

        [SerializeField]
        private Button _button;

        /// <summary>
        /// Keyed by the integer value of StateType. It is filled in Init, so ChangeState and all
        /// input forwarding need Init to have run.
        /// </summary>
        private Dictionary<int, IStateHandler> _stateHandlersDictionary;
        private IStateHandler _currentStateHandler;
        
        private AMGridDecoration _decoration;
        public bool IsAnchorTile { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }

        public AMGridGenerator GridGenerator { get; set; }
        public AMGridElementView View => _view;

        private bool _isShadowed;

        private AMRakeController _rakeController;
        
        /// <summary>
        /// Null until a grid claims this cell. Reset clears it again.
        /// </summary>
        public AMFullGrid FullGrid { get; set; } = null;

        /// <summary>
        /// Every assignment is also pushed to the view.
        /// </summary>
        public AMGridDecoration Decoration { 
            get => _decoration;
            set {
                _decoration = value;
                _view.SetDecoration(Decoration);
            }
        }
        
        public enum StateType
        {
            Empty,
            Selectable,
            Selected,
            Full,
            Solved
        }

        public StateType CurrentState { get; set; }

        /// <summary>
        /// The flag is stored even without a view. The shadow and shadow-border images change only
        /// when a view is assigned.
        /// </summary>
        public bool IsShadowed {
            get => _isShadowed;
            set {
                _isShadowed = value;
                if (_view != null)
                {
                    if (_isShadowed)
                    {
                        _view.ShowShadowImage();
                        _view.ShowShadowBorderImage();
                    }
                    else
                    {
                        _view.HideShadowImage();
                        _view.HideShadowBorderImage();
                    }
                }
            }

        }

        public void SetFullGrid(AMFullGrid fullGrid)
        {
            this.FullGrid = fullGrid;
        }

        /// <summary>
        /// IsShadowed is set before the view is initialised, so this call only stores the flag.
        /// </summary>
        public void Init(int column, int row, AMGridGenerator gridGenerator, AMController.ModelType modelType)
        {
            this.Column = column;
            this.Row = row;
            this.GridGenerator = gridGenerator;
            this.IsShadowed = false;
            
            // instantiate rake
            if (modelType != AMController.ModelType.Abstract)
                _rakeController = new AMRakeController(_view.RakeView, this, gridGenerator);

            _view.Init(this, _rakeController, modelType);
            RegenerateDecoration();
            this._view.HideRake();
            this._view.HideAllFences();
            _stateHandlersDictionary = new Dictionary<int, IStateHandler>()
            {
                { (int)AMGridElement.StateType.Empty, new EmptyStateHandler(this)},
                { (int)AMGridElement.StateType.Selectable, new SelectableStateHandler(this)},
                { (int)AMGridElement.StateType.Selected, new SelectedStateHandler(this)},
                { (int)AMGridElement.StateType.Full, new FullStateHandler(this)},
                { (int)AMGridElement.StateType.Solved, new SolvedStateHandler(this)},
            };
            // On the first change there is no previous handler, so only the Empty handler's
            // OnEnter runs.
            ChangeState(AMGridElement.StateType.Empty);
            _button.onClick.AddListener(() => OnClick());

            // These subscriptions are removed in OnDestroy. Calling Init twice on one element
            // would subscribe twice.
            gridGenerator.EmptyElementDragStartedEvent.AddListener(EmptyElementDragStartedEvent);
            gridGenerator.EmptyElementDragFinishedEvent.AddListener(OnEmptyElementDragFinished);
            gridGenerator.GridInProgressUpdatedEvent.AddListener(OnGridInProgressUpdated);
            gridGenerator.MultiplicationSolvedEvent.AddListener(OnMultiplicationSolved);
            
            if (!this.gameObject.activeSelf) {
                this.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// CurrentState is updated before the old handler's OnExit runs, so OnExit already sees the
        /// new state. Changing to the current state calls OnExit and then OnEnter on the same
        /// handler.
        /// </summary>
        public void ChangeState(StateType newStateType)
        {
            IStateHandler newStateHandler = _stateHandlersDictionary[(int)newStateType];
            if (newStateHandler != null)
            {
                CurrentState = newStateType;

                if (_currentStateHandler != null)
                {
                    _currentStateHandler.OnExit();
                }
                _currentStateHandler = newStateHandler;
                _currentStateHandler.OnEnter();
            }
            else
            {
                Debug.LogError("Handler not found for state: " + newStateType);
            }
        }

        public void RegenerateDecoration()
        {
            // Asks the generator for a random decoration that matches whether the view is tiled.
            Decoration = GridGenerator.GetNewRandomDecoration(View.IsTiled);
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Passing false keeps a strategy shadow on the cell while the rake is hidden, the grid
        /// link is cleared and the cell returns to Empty.
        /// </summary>
        public void Reset(bool shouldResetShadow = true)
        {
            _rakeController?.Hide();
            this.FullGrid = null;
            if(shouldResetShadow)
                this.IsShadowed = false;
            ChangeState(AMGridElement.StateType.Empty);
        }
        
        /// <summary>
        /// Compares this cell with its grid's edges, so FullGrid must not be null. Top is the
        /// anchor row, so rows grow downward. For a grid from (2,1) to (4,3), the cell at column 2,
        /// row 3 borders Left and Bottom.
        /// </summary>
        public bool IsBorderingItsGridOnSide(AMGridElementView.FenceDirectionType directionType)
        {
            switch (directionType)
            {
                case AMGridElementView.FenceDirectionType.Top:
                    return this.Row == FullGrid.GridDefinition.AnchorPosition.y;
                case AMGridElementView.FenceDirectionType.Bottom:
                    return this.Row == FullGrid.GridDefinition.EndPosition.y;
                case AMGridElementView.FenceDirectionType.Left:
                    return this.Column == FullGrid.GridDefinition.AnchorPosition.x;
                case AMGridElementView.FenceDirectionType.Right:
                    return this.Column == FullGrid.GridDefinition.EndPosition.x;
                default:
                    Debug.LogError($"unknown direction: {directionType}");
                    return false;
            }
        }
        
        /// <summary>
        /// Shows the rake only when a drag may start from this cell. Otherwise the rake is moved
        /// back to its rest position and hidden, and passing true forces that.
        /// </summary>
        public void RefreshCandidateRake(bool shouldHideRakes = false)
        {
            if (shouldHideRakes)
            {
                View.ResetRakePosition();
                View.HideRake();
            }
            else
            {
                if (this.IsDragCandidate())
                {
                    View.ShowRake();
                }
                else
                {
                    View.ResetRakePosition();
                    View.HideRake();
                }
            }
        }

        public void RefreshFences()
        {
            // Each of the four sides is re-evaluated, so fences left over from a previous grid are
            // hidden.
            foreach (var aDirection in Extensions.EnumValues<AMGridElementView.FenceDirectionType>())
            {
                if (IsBorderingItsGridOnSide(aDirection))
                    View.ShowFence(aDirection);
                else
                    View.HideFence(aDirection);
            }
        }

        private void OnDestroy()
        {
            GridGenerator?.EmptyElementDragStartedEvent.RemoveListener(EmptyElementDragStartedEvent);
            GridGenerator?.EmptyElementDragFinishedEvent.RemoveListener(OnEmptyElementDragFinished);
            GridGenerator?.GridInProgressUpdatedEvent.RemoveListener(OnGridInProgressUpdated);
            GridGenerator?.MultiplicationSolvedEvent.RemoveListener(OnMultiplicationSolved);
        }

        /// <summary>
        /// Only drag start is gated: the generator must allow a drag from this cell, with its out
        /// value ignored. Other input goes straight to the current handler.
        /// </summary>
        public void OnBeginDrag()
        {
            bool shouldProceedWithHandling = GridGenerator.IsDragAllowed(
                this, out var _, false);
            if (shouldProceedWithHandling)
            {
                _currentStateHandler.OnBeginDrag();
            }
        }
        public void OnEndDrag()
        {
            _currentStateHandler.OnEndDrag();
        }
        public void OnPointerEnter()
        {
            _currentStateHandler.OnPointerEnter();
        }

        public void OnPointerExit()
        {
            _currentStateHandler.OnPointerExit();
        }
        private void OnClick()
        {
            _currentStateHandler.OnClick();
        }
        
        public bool IsDragCandidate()
        {
            return this.GridGenerator.IsDragAllowed(this, out var _, false);
        }

        /// <summary>
        /// After a failed grid the handler reacts first, then the rake is shown again if the cell
        /// can still start a drag.
        /// </summary>
        public void OnFullGridFailed()
        {
            _currentStateHandler.OnFullGridFailed();
            RefreshCandidateRake(false);
        }
        
        /// <summary>
        /// A cell that now belongs to a grid has its rake hidden straight away.
        /// </summary>
        public void OnFullGridCreated(AMFullGrid grid)
        {
            _currentStateHandler.OnFullGridCreated(grid);
            this.View.HideRake();
        }

        private void EmptyElementDragStartedEvent()
        {
            _currentStateHandler.OnEmptyElementDragStarted();
        }
        
        private void OnEmptyElementDragFinished()
        {
            _currentStateHandler.OnEmptyElementDragFinished();
        }

        private void OnGridInProgressUpdated()
        {
            _currentStateHandler.OnGridInProgressUpdated();
        }

        /// <summary>
        /// A solved multiplication can change which cells may start a drag, so the rake is
        /// re-evaluated.
        /// </summary>
        private void OnMultiplicationSolved()
        {
            RefreshCandidateRake(false);
        }
    }
}
