/*
 * Turns adjacent area grids into a guided vertical addition: it checks whether a tapped grid
 * element can start a sum, animates the operands into a vertical operation, and reacts to the
 * submitted result. NewRequestFromElement or ShowNextAdditionPopup validates the request, then
 * runs the ShowAnimatedAddition coroutine on the grid generator, which calls ShowAddition and
 * waits for the fade-in. On a correct result, OnResult merges or marks the grids and then chains
 * into the next addition or raises StatementSolvedEvent. On a wrong result, it moves up one help
 * step. While an addition is shown, the applet keyboard's buttons are forwarded to the operation's
 * keyboard through an AMButtonRedirector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Contents.Widgets.AreaMultiplication;
using OperacionsVerticals;
using Core.EventManager;
using static Definitions.General;
using static Contents.Widgets.AreaMultiplication.AMGridValidator;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMAdditionController : IAMDisposable
    {
        /// <summary>
        /// Seconds used for both fading the dark panel in and fading it out.
        /// </summary>
        private const float ADDITION_DARK_PANEL_FADE_TIME = 0.5f;
        private AMGridGenerator _gridGenerator;
        private VerticalOpsManager _verticalOpManager;
        private List<AMFullGrid> _gridsInAddition;
        /// <summary>
        /// Counts the wrong answers for the current addition; ShowAddition and Reset set it back to
        /// 0, and ShowNextAdditionHelp raises it before choosing which help to give.
        /// </summary>
        private int _currentAdditionHelpStep;
        /// <summary>
        /// Operand values of the current addition, kept so the help steps can rebuild the operation
        /// and compute the sum.
        /// </summary>
        private int[] _operands;
        /// <summary>
        /// Set when the grids just added were not aligned and so were not merged;
        /// SolveOrNextAddition then treats the statement as solved.
        /// </summary>
        private bool _isInTheFinalAddition;
        private AMButtonRedirector _buttonRedirector;
        private Image _additionDarkPanel;
        private float _additionDarkPanelOriginalAlpha;
        /// <summary>
        /// Amount added to a highlighted element's sorting order and later subtracted; it equals
        /// the dark panel Canvas's own order.
        /// </summary>
        private int _sortingOrderIncreaseForHighlight;
        private List<AMFullGrid> _highlightedGrids;
        private SumaVertical_Controller _highlightedVerticalOperation;
        /// <summary>
        /// Handle of the running ShowAnimatedAddition coroutine, kept so a new request can stop it
        /// first.
        /// </summary>
        private Coroutine _showAnimatedAdditionCoroutine;
        private VoidDelegate _onOperationHasFadedInCallback;
        private VoidDelegate _onOperationIsInstantiatedCallback;


        /// <summary>
        /// True from a valid request until a correct result is submitted.
        /// </summary>
        public bool IsAdditionOn { get; private set; }
        /// <summary>
        /// True from a valid request until Reset is called; unlike IsAdditionOn, it stays set after
        /// a correct answer.
        /// </summary>
        public bool IsInAdditionMode { get; private set; }


        public AMAdditionController(AMGridGenerator gridGenerator, VerticalOpsManager sumaVerticalController, Image additionDarkPanel)
        {
            _gridGenerator = gridGenerator;
            _additionDarkPanel = additionDarkPanel;
            _verticalOpManager = sumaVerticalController;
            _isInTheFinalAddition = false;
            _highlightedGrids = new List<AMFullGrid>();
            // Raising highlighted grids and the operation by the dark panel's own sorting order is
            // what lifts them above the panel.
            _sortingOrderIncreaseForHighlight = additionDarkPanel.GetComponent<Canvas>().sortingOrder;
            // The panel's authored alpha is saved so ShowAnimatedAddition can fade back to it
            // after it has been faded to 0.
            _additionDarkPanelOriginalAlpha = additionDarkPanel.color.a;
            additionDarkPanel.enabled = true;
            // Duration 0 makes the panel invisible at once while keeping it enabled, so the later
            // CrossFadeAlpha calls can fade it in and out.
            additionDarkPanel.CrossFadeAlpha(0, 0, false);
            DisableAllHighlights();
        }


        public void Dispose()
        {
            // Unsubscribes before destroying the manager's GameObject; after this the controller's
            // other methods that touch _verticalOpManager can no longer be used.
            _verticalOpManager.OnResult -= OnResult;
            GameObject.Destroy(_verticalOpManager.gameObject);
        }

        /// <summary>
        /// Search for next possible addition to initialize if exists.
        /// </summary>
        public bool NewRequestFromElement(AMGridElement gridElement, bool autoStartedFromMultiplication = false)
        {
            // affectedGrids is only filled when this returns true.
            bool areAdjacentColumnsOrRows = ValidateRequest(gridElement, out var affectedGrids);

            if (areAdjacentColumnsOrRows)
            {
                IsAdditionOn = true;
                IsInAdditionMode = true;
                // The order of affectedGrids is kept, so operand i below and _gridsInAddition[i]
                // in ShowAnimatedAddition refer to the same grid.
                _gridsInAddition = affectedGrids;

                List<int> operands = new List<int>();
                foreach (var currentGrid in affectedGrids)
                {
                    // CorrectValue is truncated to int for the addition.
                    operands.Add((int)currentGrid.CorrectValue);
                }

                // Stops an animation that is still running so that two coroutines never write
                // operands into the same vertical operation.
                if(_showAnimatedAdditionCoroutine != null)
                {
                    _gridGenerator.StopCoroutine(_showAnimatedAdditionCoroutine);
                }
                // The coroutine is hosted on the grid generator because this class is not a
                // MonoBehaviour.
                _showAnimatedAdditionCoroutine = _gridGenerator.StartCoroutine(ShowAnimatedAddition(operands, autoStartedFromMultiplication));
            }

            return areAdjacentColumnsOrRows;
        }

        /// <summary>
        /// Inicialitza la primera suma que es pot fer a la solució, si n'hi ha cap
        /// </summary>
        public bool ShowNextAdditionPopup(bool autoStartedFromMultiplication = false)
        {
            bool isAValidAdditionPosible = false;
            // Tries the first element of each grid in list order and stops at the first that
            // yields a valid addition; it returns false if none does or the list is empty.
            foreach (var grid in _gridGenerator.CurrentGridList)
            {
                if (autoStartedFromMultiplication)
                {
                    // This runs for every grid tried, including those that do not start an
                    // addition.
                    _gridGenerator.WidgetController.Applet.Keyboard.IsFixed = false;
                    _gridGenerator.WidgetController.Applet.Keyboard.CloseAnimatedNumericKeyboard();
                }
                isAValidAdditionPosible = NewRequestFromElement(grid.GetFirstElement(), autoStartedFromMultiplication);
                if (isAValidAdditionPosible)
                {
                    break;
                }
            }

            return isAValidAdditionPosible;
        }

        /// <summary>
        /// Reset the vertical operation after the user finish an addition or when openning up a new statement
        /// </summary>
        public void Reset()
        {
            // Destroys the vertical operation and clears the help step, the final-addition flag
            // and the mode flag; IsAdditionOn is left unchanged.
            _verticalOpManager.DestroyOperation();
            _currentAdditionHelpStep = 0;
            _isInTheFinalAddition = false;
            IsInAdditionMode = false;
            DisableAllHighlights();
        }

        public void EnableHighlightGrid(AMFullGrid affectedGrid)
        {
            // The highlight raises the grid's sorting order by the panel's order, and
            // DisableHighlightGrid subtracts the same amount, so every enable needs exactly one
            // matching disable.
            affectedGrid.SetGridHighlightActive(true, _sortingOrderIncreaseForHighlight);
            _highlightedGrids.Add(affectedGrid);
        }

        public void DisableHighlightGrid(AMFullGrid affectedGrid)
        {
            affectedGrid.SetGridHighlightActive(false, -_sortingOrderIncreaseForHighlight);
            _highlightedGrids.Remove(affectedGrid);
        }

        public void EnableHighlightVerticalOperation()
        {
            // Raised by the same amount as grids; the instance is remembered so
            // DisableAllHighlights can lower it again.
            _verticalOpManager.VerticalOperation.GetComponent<Canvas>().sortingOrder += _sortingOrderIncreaseForHighlight;
            _highlightedVerticalOperation = _verticalOpManager.VerticalOperation;
        }

        public void DisableHighlightVerticalOperation()
        {
            _verticalOpManager.VerticalOperation.GetComponent<Canvas>().sortingOrder -= _sortingOrderIncreaseForHighlight;
            _highlightedVerticalOperation = null;
        }

        public void DisableAllHighlights()
        {
            // Only fades the panel out; it stays enabled so ShowAnimatedAddition can fade it back
            // in.
            _additionDarkPanel.CrossFadeAlpha(0, ADDITION_DARK_PANEL_FADE_TIME, false);

            // Each tracked grid is lowered once, and the list is then cleared, so grids outside
            // the list are not touched.
            foreach (var currentHighlighedGrid in _highlightedGrids)
            {
                currentHighlighedGrid.SetGridHighlightActive(false, -_sortingOrderIncreaseForHighlight);
            }
            _highlightedGrids.Clear();

            if (_highlightedVerticalOperation != null)
            {
                _highlightedVerticalOperation.GetComponent<Canvas>().sortingOrder -= _sortingOrderIncreaseForHighlight;
            }
        }

        public void ChangeMergedElementsState(List<AMFullGrid> affectedGrids)
        {
            foreach (var currentGrid in affectedGrids)
            {
                // In the Abstract model the elements first pass through Full before becoming
                // Solved; the other models go straight to Solved.
                if (_gridGenerator.ModelType == AMController.ModelType.Abstract)
                {
                    currentGrid.ChangeAllElementsState(AMGridElement.StateType.Full);
                }

                currentGrid.ChangeAllElementsState(AMGridElement.StateType.Solved);
            }
        }

        public void DisableDarkPanel()
        {
            _additionDarkPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Valida si una suma és possible, i si ho és, torna els grids afectats pel requeriment de suma sol·licitat.
        /// </summary>
        /// <param name="gridElement"> Element that requests the addition </param>
        /// <param name="affectedGrids"> Grids included in the addition </param>
        private bool ValidateRequest(AMGridElement gridElement, out List<AMFullGrid> affectedGrids)
        {
            // Stays null on every false return.
            affectedGrids = null;

            #region Checkers
            //Condició per iniciar la suma
            if (!_gridGenerator.IsBaseAreaFilled())
            {
                return false;
            }

            //--Condició per poder fer la suma: no hi ha cap que estigui alineat alternatiu (parcialment)
            int parcialGridsAnswered = 0;

            // Counts grids that share alignment with at least one other grid. Row and Undetermined
            // compare rows; Column compares columns. A grid is excluded from matching itself.
            foreach (var grid in _gridGenerator.CurrentGridList)
            {
                List<AMFullGrid> alignedGrids = new List<AMFullGrid>();

                switch(_gridGenerator.CurrentAlignmentType)
                {
                    case AMGridValidator.AlignmentType.Row:
                        alignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreRowsAlignedWithGrid(grid.GridDefinition) && !(x == grid));
                        break;
                    case AMGridValidator.AlignmentType.Column:
                        alignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreColumnsAlignedWithGrid(grid.GridDefinition) && !(x == grid));
                        break;
                    case AMGridValidator.AlignmentType.Undetermined:
                        alignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreRowsAlignedWithGrid(grid.GridDefinition) && !(x == grid));
                        break;
                }

                if (alignedGrids.Count > 0)
                {
                    parcialGridsAnswered++;
                }
            }
            #endregion

            // If any grid has a partner, the request is matched with the same test. For example,
            // in Row mode two grids with aligned rows give a count of 2, and tapping either one
            // collects both.
            if(parcialGridsAnswered > 0)//--Si hi ha algun grid de parcial alignment, treballo amb files
            {
                List<AMFullGrid> rowAlignedGrids = new List<AMFullGrid>();

                switch (_gridGenerator.CurrentAlignmentType)
                {
                    case AMGridValidator.AlignmentType.Row:
                        // The requester's own grid is not excluded here, so it counts toward the
                        // minimum of two.
                        rowAlignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreRowsAlignedWithGrid(gridElement.FullGrid.GridDefinition));
                        break;
                    case AMGridValidator.AlignmentType.Column:
                        rowAlignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreColumnsAlignedWithGrid(gridElement.FullGrid.GridDefinition));
                        break;
                    case AMGridValidator.AlignmentType.Undetermined:
                        rowAlignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreRowsAlignedWithGrid(gridElement.FullGrid.GridDefinition));
                        break;
                }

                // At least the requester's grid plus one other grid is needed to form a sum.
                if (rowAlignedGrids.Count >= 2)
                {
                    affectedGrids = rowAlignedGrids;
                    return true;
                }
            }
            else//--Si no, treballo amb columnes
            {
                // When no grid has a partner under the first test, the opposite test is used:
                // columns for Row and Undetermined, and rows for Column.
                List<AMFullGrid> columnsAlignedGrids = new List<AMFullGrid>();

                switch (_gridGenerator.CurrentAlignmentType)
                {
                    case AMGridValidator.AlignmentType.Row:
                        columnsAlignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreColumnsAlignedWithGrid(gridElement.FullGrid.GridDefinition));
                        break;
                    case AMGridValidator.AlignmentType.Column:
                        columnsAlignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreRowsAlignedWithGrid(gridElement.FullGrid.GridDefinition));
                        break;
                    case AMGridValidator.AlignmentType.Undetermined:
                        columnsAlignedGrids = _gridGenerator.CurrentGridList.FindAll(x => x.GridDefinition.AreColumnsAlignedWithGrid(gridElement.FullGrid.GridDefinition));
                        break;
                }

                if (columnsAlignedGrids.Count >= 2)
                {
                    affectedGrids = columnsAlignedGrids;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Show the instance of a vertical operation and sets the numbers affected by the solution
        /// </summary>
        /// <param name="operands"> Values of the grids to add </param>
        /// <param name="onOperationIsInstantiatedCallback"> Tells external client that the operation is instantiated </param>
        /// <param name="onOperationHasFadedInCallback"> Tells external client that the operation has finished fading in </param>
        private void ShowAddition(int[] operands, VoidDelegate onOperationIsInstantiatedCallback, VoidDelegate onOperationHasFadedInCallback)
        {
            // Each new addition starts with no help given.
            _currentAdditionHelpStep = 0;
            _operands = operands;
            _onOperationIsInstantiatedCallback = onOperationIsInstantiatedCallback;
            _onOperationHasFadedInCallback = onOperationHasFadedInCallback;

            // These parameters are rebuilt with the same values by ShowNextAdditionHelp for the
            // first help step.
            VerticalOpsManager.InitializeParameters initializeParameters = new VerticalOpsManager.InitializeParameters
            {
                _createBlock3 = false,
                _operands = operands,
                _opType = VerticalOpsManager.OperationType.Suma,
                _showWhitePanel = true,
                _customAddedSortingOrder = 250,
                _showSquaredKeyboard = false
            };
            _verticalOpManager.NewOperation(false, false, initializeParameters);

            // Removing each handler before adding it keeps repeated calls to ShowAddition from
            // subscribing the same handler twice.
            _verticalOpManager.OnOperationInstantiated -= OnOperationIsInstantiated;
            _verticalOpManager.OnOperationInstantiated += OnOperationIsInstantiated;

            _verticalOpManager.OnOperationHasFadedIn -= OnOperationHasFadedIn;
            _verticalOpManager.OnOperationHasFadedIn += OnOperationHasFadedIn;

            _verticalOpManager.OnResult -= OnResult;
            _verticalOpManager.OnResult += OnResult;
        }

        /// <summary>
        /// This event will redirect buttons and will call callback to external party that will need access to this event
        /// </summary>
        /// <param name="operation">Event caller</param>
        private void OnOperationIsInstantiated(VerticalOpsManager operation)
        {
            // Redirections are built only once the operation exists, because they point at the
            // operation keyboard's buttons.
            CreateButtonRedirections();
            LockUnusedButtons();
            _onOperationIsInstantiatedCallback?.Invoke();
        }
        
        private void OnOperationHasFadedIn()
        {
            _onOperationHasFadedInCallback?.Invoke();
        }

        private void LockUnusedButtons()
        {
            // The reset, B10 and comma buttons of the operation keyboard are locked because the
            // addition does not use them.
            _verticalOpManager.VerticalOperation.Keyboard.LockUnlockOperationButton(false, _verticalOpManager.VerticalOperation.Keyboard.Reset_btn);
            _verticalOpManager.VerticalOperation.Keyboard.LockUnlockOperationButton(false, _verticalOpManager.VerticalOperation.Keyboard.B10_btn);
            _verticalOpManager.VerticalOperation.Keyboard.LockUnlockOperationButton(false, _verticalOpManager.VerticalOperation.Keyboard.CommaBtn);
        }

        private void HideAddition()
        {
            // Only deactivates the operation's GameObject; it is destroyed later by Reset.
            _verticalOpManager.VerticalOperation.gameObject.SetActive(false);
        }

        /// <summary>
        /// Gets called when external party checks if the statement of the operation is correct or not
        /// </summary>
        private void OnResult(bool isResultCorrect, float numericResult)
        {
            if (isResultCorrect)//--Reaccionar al resultat correcte
            {
                //Amaguem la operación vertical i el seu fons de pantalla
                IsAdditionOn = false;
                HideAddition();
                _gridGenerator.WidgetController.Applet.Keyboard.CloseAnimatedNumericKeyboard();
                _gridGenerator.WidgetController.Applet.SetSubmitButtonActive(false);

                //Comprovem si són adjacents segons la seva orientació o no
                bool areGridsAlignedWithOrientation = AreGridsAlignedByOrientation(_gridsInAddition, _gridGenerator.CurrentAlignmentType);

                // Undetermined is treated like Row, matching the rest of the class.
                AMGridSign.PositionType signPosition = AMGridSign.PositionType.Row;

                switch (_gridGenerator.CurrentAlignmentType)
                {
                    case AlignmentType.Row:
                        signPosition = AMGridSign.PositionType.Row;
                        break;
                    case AlignmentType.Column:
                        signPosition = AMGridSign.PositionType.Column;
                        break;
                    case AlignmentType.Undetermined:
                        signPosition = AMGridSign.PositionType.Row;
                        break;
                }

                //Sí són adjacents procedim a esperar la finalització dels moviments dels quadres respecte el darrer frame
                //per poder procedir amb la fusió dels quadres
                if (areGridsAlignedWithOrientation)
                {
                    // The merge finishes asynchronously, and SolveOrNextAddition runs only in its
                    // completion callback, once the grid list has been updated.
                    _gridGenerator.MergeFullGrids(_gridsInAddition, signPosition, () => SolveOrNextAddition());
                }
                else//--Operacions no alineades
                {
                    DisableAllHighlights();
                    // Grids that cannot be merged end the statement: they are marked solved in
                    // place, and the flag makes SolveOrNextAddition raise the solved event.
                    _isInTheFinalAddition = true;
                    ChangeMergedElementsState(_gridsInAddition);

                    SolveOrNextAddition();
                }
            }
            else//--Ajudes
            {
                // Each wrong result moves the help up by one step.
                ShowNextAdditionHelp();
            }
        }

        private void SolveOrNextAddition()
        {
            // A single remaining grid means every merge has been done.
            if (_gridGenerator.CurrentGridList.Count == 1)//--Si estaven a la última operació, s'ha resolt l'enunciat.
            {
                EventManager.TriggerEvent(new StatementSolvedEvent());
            }
            else if (_isInTheFinalAddition)
            {
                EventManager.TriggerEvent(new StatementSolvedEvent());
            }
            else//--Seguim amb la següent suma
            {
                // Called without the auto-start flag, so the keyboard is not closed and there is
                // no 3 second delay.
                ShowNextAdditionPopup();
            }
        }

        public void ShowNextAdditionHelp()
        {
            _currentAdditionHelpStep++;

            VerticalOpsManager.InitializeParameters initializeParameters = new VerticalOpsManager.InitializeParameters
            {
                _createBlock3 = false,
                _operands = _operands,
                _opType = VerticalOpsManager.OperationType.Suma,
                _showWhitePanel = true,
                _customAddedSortingOrder = 250,
                _showSquaredKeyboard = false
            };

            // Step 1 rebuilds the operation through Help1 and reports step 1 to the applet; step 2
            // calls Help2 and reports step 2; step 3 calls Help3 without reporting a step.
            if (_currentAdditionHelpStep == 1)
            {
                _gridGenerator.WidgetController.Applet.SetStepRequest(1);
                _verticalOpManager.Help1(initializeParameters);
            }
            else if (_currentAdditionHelpStep == 2)
            {
                _gridGenerator.WidgetController.Applet.SetStepRequest(2);
                _verticalOpManager.Help2();
            }
            else if (_currentAdditionHelpStep == 3)
            {
                _verticalOpManager.Help3(3);
            }
            else if (_currentAdditionHelpStep >= 4)
            {
                //Calculate addition result
                int result = 0;
                // For example, operands 12 and 30 give 42, which is typed and submitted on the
                // fourth and any later wrong answer.
                foreach (var currentOperand in _operands)
                {
                    result += currentOperand;
                }

                //Clear the result field by pressing the delete key repeatedly
                for (int i = 0; i < 50; ++i)
                {
                    // Fifty presses of the back button are used to clear the field; this relies on
                    // the entered text having no more than 50 characters.
                    _verticalOpManager.VerticalOperation.Keyboard.Back_btn.onClick.Invoke();
                }

                //Write the correct result
                _verticalOpManager.VerticalOperation.Keyboard.AddNumberToTextField(result.ToString());

                //Submit result
                _verticalOpManager.VerticalOperation.Keyboard.Result_btn.onClick.Invoke();
            }
        }

        private bool AreGridsAlignedByOrientation(List<AMFullGrid> gridsInAddition, AlignmentType alignmentType)
        {
            // Compares every ordered pair, so a list with 0 or 1 grids returns true.
            bool areGridsAlignedWithOrientation = true;

            foreach (var gridA in gridsInAddition)
            {
                foreach (var gridB in gridsInAddition)
                {
                    if (gridA != gridB)
                    {
                        switch (alignmentType)
                        {
                            case AlignmentType.Row:
                                areGridsAlignedWithOrientation = gridA.GridDefinition.AreRowsAlignedWithGrid(gridB.GridDefinition);
                                break;
                            case AlignmentType.Column:
                                areGridsAlignedWithOrientation = gridA.GridDefinition.AreColumnsAlignedWithGrid(gridB.GridDefinition);
                                break;
                            case AlignmentType.Undetermined:
                                // Undetermined is checked by rows, as it is in ValidateRequest and
                                // OnResult.
                                areGridsAlignedWithOrientation = gridA.GridDefinition.AreRowsAlignedWithGrid(gridB.GridDefinition);
                                break;
                        }

                        if (!areGridsAlignedWithOrientation)
                        {
                            // One misaligned pair is enough to stop checking the rest.
                            return false;
                        }
                    }
                }
            }

            return areGridsAlignedWithOrientation;
        }

        private void CreateButtonRedirections()
        {
            // The redirector is rebuilt only if none exists or one of its buttons has been
            // destroyed; Unity's == reports destroyed objects as null. Otherwise the existing
            // links are kept.
            if (_buttonRedirector == null || (_buttonRedirector != null && _buttonRedirector.AreLinksBroken()))
            {
                _buttonRedirector?.Dispose();

                List<AMButtonRedirector.ButtonRedirection> buttonRedirections = new List<AMButtonRedirector.ButtonRedirection>();

                // Applet keyboard keys are matched to the operation keyboard by their GameObject
                // name; children with any other name are not forwarded.
                foreach (Transform currentChild in _gridGenerator.WidgetController.Applet.Keyboard.transform)
                {
                    switch (currentChild.name)
                    {
                        case "0":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Zero));
                            break;
                        case "1":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.One));
                            break;
                        case "2":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Two));
                            break;
                        case "3":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Three));
                            break;
                        case "4":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Four));
                            break;
                        case "5":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Five));
                            break;
                        case "6":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Six));
                            break;
                        case "7":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Seven));
                            break;
                        case "8":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Eight));
                            break;
                        case "9":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Nine));
                            break;
                        case "Large_Delete":
                            buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(currentChild.GetComponent<UnityEngine.UI.Button>(), _verticalOpManager.VerticalOperation.Keyboard.Back_btn));
                            break;
                    }
                }

                //Result_btn is inside a different panel
                buttonRedirections.Add(new AMButtonRedirector.ButtonRedirection(_gridGenerator.WidgetController.Applet.SubmitButton, _verticalOpManager.VerticalOperation.Keyboard.Result_btn));
                _buttonRedirector = new AMButtonRedirector(buttonRedirections);
                // Redirection starts disabled in the redirector, so it must be enabled here for
                // clicks to be forwarded.
                _buttonRedirector.Enable();
            }
        }

        private IEnumerator ShowAnimatedAddition(List<int> operands, bool autoStartedFromMultiplication = false)
        {
            // The submit button and keyboard stay closed until every operand has been revealed.
            _gridGenerator.WidgetController.Applet.SetSubmitButtonActive(false);
            _gridGenerator.WidgetController.Applet.Keyboard.CloseAnimatedNumericKeyboard();
            _additionDarkPanel.CrossFadeAlpha(_additionDarkPanelOriginalAlpha, ADDITION_DARK_PANEL_FADE_TIME, false);

            if(autoStartedFromMultiplication)
            {
                // When the addition follows a multiplication, a 3 second pause comes before the
                // operation appears.
                yield return new WaitForSeconds(3f);
            }

            bool finishedFadingIn = false;

            // The operation is created with the real operands, but the instantiation callback
            // blanks them right away so they can be revealed one at a time.
            ShowAddition(operands.ToArray(),
                onOperationIsInstantiatedCallback: () =>
                {
                    for (int i = 0; i < operands.Count; i++)
                    {
                        _verticalOpManager.VerticalOperation.SetOperandValue(i, "");
                    }

                    EnableHighlightVerticalOperation();
                },
                onOperationHasFadedInCallback: () =>
                {
                    finishedFadingIn = true;
                });

            // Waits frame by frame until the operation reports that it has faded in.
            while (finishedFadingIn == false)
            {
                yield return null;
            }

            // Reveals one operand every 1.5 seconds and highlights its grid; three operands take
            // 4.5 seconds before the keyboard opens.
            for (int i = 0; i < operands.Count; i++)
            {
                EnableHighlightGrid(_gridsInAddition[i]);
                _verticalOpManager.VerticalOperation.SetOperandValue(i, operands[i].ToString());
                yield return new WaitForSeconds(1.5f);
            }

            _gridGenerator.WidgetController.Applet.SetSubmitButtonActive(true);
            _gridGenerator.WidgetController.Applet.Keyboard.OpenAnimatedNumericKeyboard();
        }
    }
}
