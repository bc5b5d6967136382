/*
 * Runs one area-multiplication exercise. Init stores the operation and splits each operator into
 * its digits. It then has the grid generator build the base grid, and replaces the validator,
 * addition controller, multiplication popup, operation display and back button, disposing earlier
 * instances first. Strategy help is a list of grid definitions walked by an index:
 * SetStrategySteps starts at step 0 and subscribes to the generator's solved event, and each
 * solved multiplication unshadows the current step and shadows the next. ResetToBase and OnDestroy
 * reset the helpers and drop that subscription. Init must run first, because the strategy and
 * element queries use the generator and validator it prepares.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Core.ManipulativeZone;
using MyBox;
using NaughtyAttributes;
using TMPro;
using UnityEngine.Events;

// main class of the widget
namespace Contents.Widgets.AreaMultiplication
{
   public class AMController : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        #region inspector fields
        
        [SerializeField]
        [Required]
        private GameObject _widgetRootGameObject;
        public GameObject RootGameObject => _widgetRootGameObject;
        
        [SerializeField]
        [Required]
        private WidgetConfiguration _widgetConfiguration;
        
        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration; 
        
        [Header("Area Multiplication references")]
        [SerializeField]
        private AMGridGenerator _gridGenerator;
        
        [SerializeField]
        private AMMultiplicationPopupView _multiplicationPopupViewTopArrow;
        
        [SerializeField]
        private AMMultiplicationPopupView _multiplicationPopupViewBottomArrow;
        
        [SerializeField]
        private VerticalOpsManager _sumaVertical;
        [SerializeField]
        private GameObject _operationPanel;
        [SerializeField]
        private TextMeshProUGUI _operationText;
        
        [SerializeField]
        private Image _additionDarkPanel;
        
        [SerializeField]
        private ModelType _modelType;

        [SerializeField]
        private Button _backButton;

        public enum ModelType {
            Rectangular, 
            Proportional,
            Abstract,
            Concrete
        }
        #endregion

        #region Public properties
        
        /// <summary>
        /// Init creates a new validator each time, disposing the old one, and passes it to the grid
        /// generator.
        /// </summary>
        private AMGridValidator _gridValidator;

        /// <summary>
        /// The ordered strategy steps, and the index of the step the learner is currently working
        /// on.
        /// </summary>
        private List<AMGridDefinition> _strategyGridSteps;
        private int _strategyStepIndex;
        /// <summary>
        /// Stays true until the index moves past the last step. With three steps, it turns false
        /// once the index reaches 3.
        /// </summary>
        public bool IsStrategyOn => _strategyGridSteps != null && _strategyStepIndex < _strategyGridSteps.Count;

        /// <summary>
        /// Returns null when no steps are set or all steps are done. IsStrategyHelpEnabled and
        /// OnMultiplicationSolved treat null as the end of the strategy.
        /// </summary>
        public AMGridDefinition CurrentStrategyStep {
            get {
                if (_strategyGridSteps != null && _strategyStepIndex < _strategyGridSteps.Count) {
                    return _strategyGridSteps[_strategyStepIndex];
                }
                return null;
            }
        }
        public AreaMultiplication_Applet.Operation Operation 
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Digits of operator1, most significant first: 47 gives [4, 7]. An operator of 0 gives an
        /// empty list.
        /// </summary>
        public List<int> DecomposedOperator1 {
            get;
            private set;
        }
        
        public List<int> DecomposedOperator2 {
            get;
            private set;
        }
        
        public AMMultiplicationPopupController MultiplicationPopupController {
            get;
            private set;
        }

        public AMAdditionController AdditionController => _gridGenerator.AdditionController;

        public AMGridGenerator GridGenerator => _gridGenerator;

        private AreaMultiplication_Applet _applet;
        
        public AreaMultiplication_Applet Applet => _applet;

        public ModelType ThisModelType => _modelType;
        
        public BackButtonController BackButtonController { get; private set; }

        [Header("Widget fields")]
        [SerializeField]
        private bool _isInWidgetMode;
        
        /// <summary>
        /// Init overwrites this with its argument, so an Init call without the option resets it to
        /// null.
        /// </summary>
        public AMWidgetMenuController.ResultPanelViewOptionType? ResultPanelViewOptionType { get; set; } = null;
        
        public bool IsInWidgetMode => _isInWidgetMode;
        
        public AMOperationDisplayController OperationDisplayController { get; private set; }

        [SerializeField]
        private Image _fullBackgroundImage;

        [SerializeField]
        private Image _partialBackgroundImage;
        public Image PartialBackgroundImage => _partialBackgroundImage;

        [SerializeField]
        private Image _gridBackgroundImage;
        
        public Image GridBackgroundImage => _gridBackgroundImage;
        
        [SerializeField]
        private AMNewOperationPanelController _newOperationPanelController;

        /// <summary>
        /// ResetToBase sets this and OnEnable reads it to show the new-operation panel again. This
        /// class never clears it.
        /// </summary>
        public bool IsResetFlagOn { get; set; } = false;

        public AMWidgetMenuController WidgetMenuController { get; private set; }
        
        #endregion

        #region public methods
        /// <summary>
        /// Order matters here. The base grid must exist before the validator is built over the
        /// generator, and the validator is attached before candidate rakes are refreshed. Helpers
        /// left from an earlier Init are disposed before being replaced.
        /// </summary>
        public void Init(
            AreaMultiplication_Applet.Operation operation,
            ModelType? modelType = null,
            bool hasStartedWithTutorial = false,
            AreaMultiplication_Applet applet = null,
            AMWidgetMenuController.ResultPanelViewOptionType? resultPanelViewOptionType = null)
        {
            _applet = applet;
            // A null model type keeps the value set in the inspector.
            if(modelType != null)
                _modelType = (ModelType)modelType;
                
            Operation = operation;
            DecomposedOperator1 = GetIntAsList(operation.operator1);
            DecomposedOperator2 = GetIntAsList(operation.operator2);
            ResultPanelViewOptionType = resultPanelViewOptionType;
            _gridGenerator.CreateBaseGrid(this, operation.operator1, operation.operator2, ThisModelType, hasStartedWithTutorial);
            _gridValidator?.Dispose();
            _gridValidator = new AMGridValidator(_gridGenerator);
            _gridGenerator.SetValidator(_gridValidator);
            _gridGenerator.RefreshCandidateRakes();
            
            // addition
            var sumaHorizontal = _sumaVertical.gameObject.InstantiateAndGet<VerticalOpsManager>(_sumaVertical.transform.parent);
            _gridGenerator.CreateAdditionController(sumaHorizontal, _additionDarkPanel);
            
            // multiplication popup
            MultiplicationPopupController?.Dispose();
            MultiplicationPopupController = 
                new AMMultiplicationPopupController(
                    _multiplicationPopupViewTopArrow,
                    _multiplicationPopupViewBottomArrow,
                    _gridGenerator, ThisModelType == ModelType.Abstract);
            // In the Abstract model the popup is built with the abstract flag and its listeners
            // are left disabled.
            if(ThisModelType != ModelType.Abstract)
                MultiplicationPopupController.EnableListeners();
            
            OperationDisplayController?.Dispose();
            OperationDisplayController = new AMOperationDisplayController(_operationPanel, _operationText);
            OperationDisplayController.ShowOperation(operation);
            BackButtonController?.Dispose();
            this.BackButtonController = new BackButtonController(this, _backButton, _isInWidgetMode);
            // Clearing the steps turns IsStrategyOn off, so a strategy has to be set again with
            // SetStrategySteps after Init.
            _strategyGridSteps = null;
        }

        /// <summary>
        /// The exercise counts as multiplying while the generator reports the base area as not yet
        /// filled.
        /// </summary>
        public bool IsInMultiplicationMode()
        {
            return !_gridGenerator.IsBaseAreaFilled();
        }
      
        public bool IsGridSolved()
        {
            return _gridGenerator.IsGridSolved();
        }

        public bool IsStrategyHelpEnabled() => CurrentStrategyStep != null;

        /// <summary>
        /// Resets the generator, validator and popup, and sets the reset flag. It unsubscribes from
        /// the solved event so strategy stepping stops, but the step list and index are kept.
        /// </summary>
        public void ResetToBase(bool statementChange)
        {
            IsResetFlagOn = true;
            _gridGenerator?.ResetToBase(statementChange);
            _gridValidator?.Reset();
            MultiplicationPopupController?.Reset();
            GridGenerator?.MultiplicationSolvedEvent?.RemoveListener(OnMultiplicationSolved);
        }

        public List<AMFullGrid> GetCurrentGrids()
        {
            return _gridGenerator?.CurrentGridList;
        }

        /// <summary>
        /// Returns 0 when there are no grids, otherwise at least 1. For a null grid it takes the
        /// largest count over all grids. For example, if grid A shares row space with B and C, and
        /// B and C share only with A, the result is 3.
        /// </summary>
        public int CalculateSpaceSharingGridsAmountInAlignment(AMFullGrid grid, AMGridValidator.AlignmentType alignmentType)
        {
            List<AMFullGrid> currentGrids = GetCurrentGrids();
            if (currentGrids.Count == 0)
                return 0;
            
            int spaceSharingCounter = 1;
            if (grid == null)
            {
                foreach (var currentGrid in currentGrids)
                {
                    var amount = CalculateSpaceSharingGridsAmount(currentGrid, currentGrids, alignmentType);
                    spaceSharingCounter = Mathf.Max(spaceSharingCounter, amount);
                }
            }
            else
                spaceSharingCounter = Mathf.Max(spaceSharingCounter, CalculateSpaceSharingGridsAmount(grid, currentGrids, alignmentType));

            return spaceSharingCounter;
        }

        /// <summary>
        /// Starts at 1 for the checked grid itself and adds one for every other grid sharing its
        /// row or column space. For example, if among A, B and C only B shares columns with A, A
        /// gets 2.
        /// </summary>
        private int CalculateSpaceSharingGridsAmount(AMFullGrid checkingGrid, List<AMFullGrid> currentGrids, AMGridValidator.AlignmentType alignmentType)
        {
            int spaceSharingCounter = 1;
            foreach (var currentGrid in currentGrids)
            {
                if (checkingGrid == currentGrid) continue;
                switch (alignmentType)
                {
                    case AMGridValidator.AlignmentType.Row:
                        if (checkingGrid.GridDefinition.HasSharedRowSpaceWithGrid(currentGrid.GridDefinition))
                            spaceSharingCounter++;
                        break;
                    case AMGridValidator.AlignmentType.Column:
                        if (checkingGrid.GridDefinition.HasSharedColumnSpaceWithGrid(currentGrid.GridDefinition))
                            spaceSharingCounter++;
                        break;
                    default:
                        Debug.LogError($"unexpected alignment type when checking shared space");
                        break;
                }
            }
            return spaceSharingCounter;
        }

        /// <summary>
        /// Resets the index to 0, listens for solved multiplications, and applies the first step at
        /// once. The rake refresh is deferred to the end of the frame by a coroutine.
        /// </summary>
        public void SetStrategySteps(List<AMGridDefinition> strategyGridSteps)
        {
            _strategyGridSteps = strategyGridSteps;
            _strategyStepIndex = 0;
            GridGenerator.MultiplicationSolvedEvent.AddListener(OnMultiplicationSolved);
            ExecuteStrategyStep(CurrentStrategyStep);
            StartCoroutine(RefreshCandidateRakesAtEndOfFrame());
        }

        public AMGridElement GetElement(Vector2 position)
        {
            return _gridGenerator?.GetElement(position);
        }
        
        /// <summary>
        /// Collects cells column by column, with x outer and y inner. For anchor (1,0), width 2 and
        /// height 3, the order is (1,0), (1,1), (1,2), (2,0), (2,1), (2,2). The list is empty if
        /// there is no generator.
        /// </summary>
        public List<AMGridElement> GetElementsInDefinition(AMGridDefinition definition)
        {
            var elementsList = new List<AMGridElement>(definition.GetWidth() * definition.GetHeight());
            
            if (_gridGenerator != null)
            {
                for (int x = 0; x < definition.GetWidth(); ++x)
                {
                    for (int y = 0; y < definition.GetHeight(); ++y)
                    {
                        elementsList.Add(_gridGenerator.GetElement(new Vector2((int)definition.AnchorPosition.x + x, (int)definition.AnchorPosition.y + y)));
                    }
                }
            }
            
            return elementsList;
        }

        public List<AMGridSign> GetSigns()
        {
            return _gridGenerator?.InstantiatedSigns;
        }

        /// <summary>
        /// Both bounds are inclusive: anchor (0,0) with end (2,1) covers 6 cells. When enabling, it
        /// shadows those cells, places signs through a temporary AMFullGrid over the step, and
        /// shows a drag tutorial from anchor to end. When disabling, it unshadows them and passes
        /// null so the validator forgets the step. In both cases the applet is asked for step 2.
        /// </summary>
        public void ExecuteStrategyStep(AMGridDefinition step, bool isEnablingStep = true)
        {
            // shadow elements of the step
            for (int x = (int)step.AnchorPosition.x; x <= (int)step.EndPosition.x; x++)
            {
                for (int y = (int)step.AnchorPosition.y; y <= (int)step.EndPosition.y; y++)
                {
                    _gridGenerator.GetElement(new Vector2(x, y)).IsShadowed = isEnablingStep;
                }
            }

            if (isEnablingStep)
            {
                var grid = new AMFullGrid(GridGenerator, step, null, null);
                GridGenerator.CheckAndInstantiateSigns(grid, false, false);
                _applet.HelpController.ShowAnimatedDragTutorial(step.AnchorPosition, step.EndPosition);
            }
            else
            {
                step = null;
            }
            
            _gridValidator.SetStrategyStep(step);

            _applet.SetStepRequest(2);
        }

        /// <summary>
        /// Re-applies the current step in enabling mode and does nothing once the strategy has
        /// finished.
        /// </summary>
        public void RefreshCurrentStrategyStep()
        {
            if (CurrentStrategyStep != null)
            {
                ExecuteStrategyStep(CurrentStrategyStep);
            }
        }

        public void NextStep()
        {
            _applet?.NextStep();
        }

        public void RegisterSignDecompositionCorrectness(bool wasLastDecompositionCorrect)
        {
            _applet?.HelpController?.RegisterSignDecompositionFailed(wasLastDecompositionCorrect);
        }

        /// <summary>
        /// Makes every current grid show or redraw its result panel so a new view option takes
        /// effect.
        /// </summary>
        public void OnResultPanelViewOptionChanged()
        {
            List<AMFullGrid> currentGrids = GetCurrentGrids();
            if (currentGrids != null)
            {
                foreach (var grid in currentGrids)
                {
                    grid.ShowOrRefreshResultPanel(true);
                }
            }
        }

        public bool AreThereElementsWithoutGrid(AMFullGrid createdGrid)
        {
            return GridGenerator.AreThereElementsWithoutGrid(createdGrid);
        }

        /// <summary>
        /// The IResettable reset is handled as a statement change.
        /// </summary>
        public void Reset()
        {
            ResetToBase(true);
        }

        /// <summary>
        /// In widget mode it caches the menu controller and moves every child canvas except the
        /// menu's own, inactive ones included, onto the "Widgets" sorting layer. It then shows the
        /// new-operation panel only in widget mode, when no grids exist yet or after a reset.
        /// </summary>
        private void OnEnable()
        {
            if (_isInWidgetMode)
            {
                this.WidgetMenuController = GetComponentInChildren<AMWidgetMenuController>(true);
                var canvases = GetComponentsInChildren<Canvas>(true);
                foreach (var canvase in canvases)
                {
                    if (canvase.GetComponent<AMWidgetMenuController>() != null)
                        continue;
                    canvase.sortingLayerName = "Widgets";
                }
            }
            var grids = GetCurrentGrids();
            if (!_isInWidgetMode)
            {
                _newOperationPanelController.SetActiveMode(false);
            }
            else { 
                if (grids == null || IsResetFlagOn)
                {
                    _newOperationPanelController.SetActiveMode(true);
    
                    // This branch only runs in widget mode, so all three backgrounds are hidden
                    // here.
                    _fullBackgroundImage.gameObject.SetActive(!_isInWidgetMode);
                    PartialBackgroundImage.gameObject.SetActive(!_isInWidgetMode);
                    GridBackgroundImage.gameObject.SetActive(!_isInWidgetMode);
                }
            }
        }

        #endregion
        #region UnityCallbacks

        /// <summary>
        /// Disposes the helpers Init created and drops the solved-event subscription added by
        /// SetStrategySteps.
        /// </summary>
        private void OnDestroy()
        {
            _gridValidator?.Dispose();
            OperationDisplayController?.Dispose();
            MultiplicationPopupController?.Dispose();
            BackButtonController?.Dispose();
            GridGenerator?.MultiplicationSolvedEvent?.RemoveListener(OnMultiplicationSolved);
        }
        
        #endregion
        #region eventListeners
        
        /// <summary>
        /// Clears the finished step, advances the index, and enables the next step if there is one.
        /// With three steps, solving the third leaves the index at 3, so later solves are ignored.
        /// </summary>
        private void OnMultiplicationSolved()
        {
            if (IsStrategyOn)
            {
                ExecuteStrategyStep(CurrentStrategyStep, false);
                _strategyStepIndex++;
                if (CurrentStrategyStep != null)
                {
                    ExecuteStrategyStep(CurrentStrategyStep);
                    _gridGenerator.RefreshCandidateRakes();
                }
            }
        }

        /// <summary>
        /// Waits until the end of the current frame, after the first strategy step has been
        /// applied, before recomputing candidate rakes.
        /// </summary>
        private IEnumerator RefreshCandidateRakesAtEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            _gridGenerator.RefreshCandidateRakes();
        }
        #endregion
        
        /// <summary>
        /// Collects digits least significant first, then reverses them: 305 gives 5, 0, 3 and then
        /// [3, 0, 5]. Zero or negative input returns an empty list.
        /// </summary>
        private List<int> GetIntAsList(int number)
        {
            var decomposedNumber = new List<int>();
            while (number > 0) {
                decomposedNumber.Add(number % 10);
                number = number / 10;
            }
            decomposedNumber.Reverse();
            return decomposedNumber;
        }
    }
}
