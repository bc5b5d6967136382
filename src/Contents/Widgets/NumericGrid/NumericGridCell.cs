/*
 * A numbered cell in a grid puzzle: it shows or hides its target number, lets the player type a
 * guess that is judged against it, and draws square and circle marks in rule, prime or player
 * colours. All visual changes go through ChangeState, which picks one of the handler objects built
 * in Awake and calls its Enter, keeping one aesthetic handler for marks and one correctness
 * handler for right, wrong or neutral at a time. The pointer methods read shared flags on
 * NumericGridLayoutController, and on A73Controller and GridMaskManager when they exist, to paint
 * squares along a dragged path or to place circles. Typed input arrives through the input field's
 * modified event and is parsed in CellNumberChanged, which feeds back into ChangeState. HideColors
 * and RestoreColors rely on _previousAestheticState, which the Square, Circle, NoColors and
 * ForceSquare cases overwrite before switching.
 */
using MyBox;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using System.Collections.Generic;

namespace Contents.Widgets.NumericGrid
{
    public class NumericGridCell : MonoBehaviour
    {
        public Image _correctnessSquare;
        /// <summary>
        /// Disabled directly whenever the Square case chooses the square-and-circle handler.
        /// </summary>
        public Image _ruleSetSquare;
        /// <summary>
        /// The Circle case reads its enabled flag and colour to decide whether a click repeats the
        /// current circle, and so removes it, or replaces it with another colour.
        /// </summary>
        public Image _paintedCircle;
        /// <summary>
        /// Its modified event is wired to CellNumberChanged in Awake.
        /// </summary>
        public QuavezoInputField _inputText;
        
        /// <summary>
        /// Help cells and help marks keep their look while a square path is dragged over them in
        /// PointerEnter, though they are still reported to the layout controller.
        /// </summary>
        public bool _isHelpCell = false;
        public bool _isHelpMark = false;

        /// <summary>
        /// Used in preference to any rule colour when the target value is prime and primes are on.
        /// </summary>
        [SerializeField]
        private Color _primeNumbersColor;

        /// <summary>
        /// -1 means no guess; ShowText, HideText and HideTextUncolored reset it to -1, while
        /// CellNumberChanged overwrites it with the parsed input, or with 0 when parsing fails.
        /// </summary>
        public int _actualValue = -1;
        /// <summary>
        /// The number the cell stands for: shown in ShowText, compared with typed input, and tested
        /// against rules and primes; below 100 it allows two typed characters, otherwise three.
        /// </summary>
        public int _targetValue;
        
        [SerializeField]
        private GridCellJumpArrowsManager _arrowsManager;

        /// <summary>
        /// Fallback colour for ForceSquare when no colour is passed; starts cyan and is replaced
        /// through SetCellColor.
        /// </summary>
        private Color _currentCellColor = Color.cyan;

        // States
        private CellState _textState;
        private ICellAestheticsStateHandler _currentAestheticState;
        /// <summary>
        /// Snapshot taken before a mark change so RestoreColors can re-enter it; Awake starts it
        /// equal to the unmarked state.
        /// </summary>
        private ICellAestheticsStateHandler _previousAestheticState;
        /// <summary>
        /// Kept apart from the aesthetic state, so a cell can be marked and judged right or wrong
        /// at the same time.
        /// </summary>
        private ICellAestheticsStateHandler _currentCorrectnessState;
        /// <summary>
        /// One shared handler instance per state, built in Awake; SquareAndCircle maps to
        /// CircledAndSquareStateHandler, and every key ChangeState looks up has an entry.
        /// </summary>
        private Dictionary<CellState, ICellAestheticsStateHandler> _cellStateHandlersDictionary;  

        //Properties
        public ICellAestheticsStateHandler AestheticState => _currentAestheticState;
        public ICellAestheticsStateHandler PreviousAestheticState => _previousAestheticState;
        public ICellAestheticsStateHandler CorrectnessState => _currentCorrectnessState;
        public CellState TextState => _textState;
        public QuavezoInputField InputField => _inputText;
        public GridCellJumpArrowsManager ArrowsManager => _arrowsManager;
        public void SetCellColor(Color newColor) => _currentCellColor = newColor;

        /// <summary>
        /// Checked first by PointerDown and after mask selection by PointerEnter; cleared on every
        /// enable.
        /// </summary>
        public bool BlockedCell { get; set; }

        /// <summary>
        /// A null state or an inactive GameObject makes this a no-op; rule set, colour and
        /// forceMode are optional and only some cases read them, and each case that switches
        /// handler calls Enter on it, with a colour when one applies. It depends on Awake having
        /// run, since the cases read _currentAestheticState and the handler dictionary.
        /// </summary>
        public void ChangeState(CellState? newCellState = null, NumericGridLayoutController.Rule[] ruleSet = null, Color? colorToApply = null, bool forceMode = false)
        {
            if(newCellState == null || !this.gameObject.activeSelf) return;

            switch (newCellState)
            {
                case CellState.ShowText:
                    // A masked cell keeps its content hidden; otherwise the target is displayed
                    // read-only and any correctness colour is cleared to neutral.
                    if (_currentAestheticState.GetType() == typeof(MaskedStateHandler)) return;

                    _textState = (CellState)newCellState;
                    _inputText.interactable = false;

                    _actualValue = -1;
                    _inputText.Text = _targetValue.ToString();

                    _currentCorrectnessState = _cellStateHandlersDictionary[CellState.Neutral];
                    _currentCorrectnessState.Enter();

                    break;

                case CellState.HideText:
                    // Hiding text is allowed only when the cell carries a circle, a square, both,
                    // or the mask; an unmarked cell needs HideTextUncolored instead.
                    if (!IsInDoubleState() && !(_currentAestheticState.GetType() == typeof(CircledStateHandler)) &&
                        !(_currentAestheticState.GetType() == typeof(SquareStateHandler)) && !(_currentAestheticState.GetType() == typeof(MaskedStateHandler)))
                        return;
                    
                    _textState = (CellState)newCellState;
                    _inputText.interactable = true;
                    _inputText.Text = string.Empty;
                    // Example: target 42 allows two typed characters, target 150 allows three.
                    if (_targetValue < 100)
                    {
                        _inputText.MaxCharacters = 2;
                    }
                    else if (_targetValue >= 100)
                    {
                        _inputText.MaxCharacters = 3;
                    }

                    _actualValue = -1;
                    break;

                case CellState.HideTextUncolored:
                    // Counterpart of HideText for cells with no marks; any marked cell ignores it.
                    if (!(_currentAestheticState.GetType() == typeof(UnmarkedStateHandler))) return;
                
                    _textState = (CellState)newCellState;
                    _inputText.interactable = true;
                    _inputText.Text = string.Empty;
                    if (_targetValue < 100)
                    {
                        _inputText.MaxCharacters = 2;
                    }
                    else if (_targetValue >= 100)
                    {
                        _inputText.MaxCharacters = 3;
                    }

                    _actualValue = -1;
                    break;

                case CellState.Square:
                    
                    if (_currentAestheticState.GetType() == typeof(MaskedStateHandler)) return;
                    
                    // If there is no rule set and primes are off, or colours are hidden, the call
                    // returns before _previousAestheticState is overwritten, so a later
                    // RestoreColors still re-enters the marks from before HideColors.
                    if (ruleSet == null && !NumericGridLayoutController.Instance.UsePrimeNumbers ||
                        NumericGridLayoutController.Instance.IsHiddenColors) return;
                    _previousAestheticState = _currentAestheticState;
                    
                    var isRuleToBeApplied = false;
                    var isPrimeToBeApplied = false;
                    var index = -1;
                    
                    // A rule is searched only when a set is given, and primes only when enabled;
                    // either match is enough to draw the square.
                    if (ruleSet != null)
                        isRuleToBeApplied = CheckForAppliableRule(ruleSet, out index);
                    
                    if (NumericGridLayoutController.Instance.UsePrimeNumbers)
                        isPrimeToBeApplied = NumericGridLayoutController.Instance.CheckForPrime(_targetValue);
                    
                    // Nothing matches this number, so an existing square is withdrawn: a cell with
                    // both marks, or only a circle, keeps its circle, and anything else becomes
                    // unmarked.
                    if (!isRuleToBeApplied && !isPrimeToBeApplied)
                    {
                        if (IsInDoubleState())
                        {
                            _currentAestheticState = _cellStateHandlersDictionary[CellState.Circle];
                            _currentAestheticState.Enter();
                        }
                        else if (_currentAestheticState.GetType() == typeof(CircledStateHandler))
                        {
                            _currentAestheticState = _cellStateHandlersDictionary[CellState.Circle];
                            _currentAestheticState.Enter();
                        }
                        else
                        {
                            _currentAestheticState = _cellStateHandlersDictionary[CellState.NoColors];
                            _currentAestheticState.Enter();
                        }
                        
                        return;
                    }

                    // A circled cell gains the square as well and a cell already holding both
                    // stays double; in both cases the separate rule square image is switched off.
                    if (CheckForDoubleAesthetics((CellState)newCellState))
                    {
                        _currentAestheticState = _cellStateHandlersDictionary[CellState.SquareAndCircle];
                        _ruleSetSquare.enabled = false;
                    }
                    else if (_currentAestheticState.GetType() == typeof(CircledAndSquareStateHandler))
                    {
                        _currentAestheticState = _cellStateHandlersDictionary[CellState.SquareAndCircle];
                        _ruleSetSquare.enabled = false;
                    }
                    else
                    {
                        _currentAestheticState = _cellStateHandlersDictionary[(CellState)newCellState];
                    }
                    
                    // Prime colour wins over a rule colour: with primes on and target 7 also
                    // matching a rule, the square is entered in _primeNumbersColor. index is set
                    // whenever a rule matched, so the Color.clear fallbacks apply only when no
                    // rule matched.
                    _currentAestheticState.Enter(isPrimeToBeApplied? _primeNumbersColor :(isRuleToBeApplied? (index != -1? ruleSet[index]._ruleColor : Color.clear) : Color.clear));
                    
                    break;
                
                case CellState.Circle:
                    // Circles are refused on masked cells and while the text is hidden for typing;
                    // the log marks the refusal.
                    if (_currentAestheticState.GetType() == typeof(MaskedStateHandler) || _textState == CellState.HideText || _textState == CellState.HideTextUncolored)
                    {
                        Debug.Log("CIRCLE DENIED");
                        return;
                    }
                        
                    if (NumericGridLayoutController.Instance.IsHiddenColors) return;
                    
                    _previousAestheticState = _currentAestheticState;

                    // Clicking with the colour already painted toggles the circle off, keeping the
                    // square of a double-marked cell; a different colour first hides the old
                    // circle and then paints the new one below. A null colour never equals the
                    // painted colour, so it always leads to a repaint.
                    if (_paintedCircle.enabled)
                    {
                        if (_paintedCircle.color == colorToApply)
                        {
                            if (!IsInDoubleState())
                            {
                                _currentAestheticState = _cellStateHandlersDictionary[CellState.NoColors];
                                _currentAestheticState.Enter();
                            }
                            else
                            {
                                _currentAestheticState = _cellStateHandlersDictionary[CellState.Square];
                                _currentAestheticState.Enter();
                            }

                            return;
                        }

                        _paintedCircle.enabled = false;
                    }

                    // A squared cell, or one already double, ends up with both marks.
                    if (CheckForDoubleAesthetics((CellState)newCellState) || IsInDoubleState())
                    {
                        _currentAestheticState = _cellStateHandlersDictionary[CellState.SquareAndCircle];
                    }
                    else
                    {
                        _currentAestheticState = _cellStateHandlersDictionary[(CellState)newCellState];
                    }
                    
                    _currentAestheticState.Enter(colorToApply ?? Color.clear);
                    break;

                case CellState.NoColors:
                    
                    // Clearing marks still records the previous state, which is what lets
                    // HideColors be undone by RestoreColors.
                    _previousAestheticState = _currentAestheticState;
                    
                    _currentAestheticState = _cellStateHandlersDictionary[(CellState)newCellState];
                    _currentAestheticState.Enter();
                    break;
                
                case CellState.Correct:
                    if (colorToApply != null)
                    {
                        _currentCorrectnessState = _cellStateHandlersDictionary[CellState.Correct];
                        _currentCorrectnessState.Enter(colorToApply.Value);
                    }
                    else
                    {
                        _currentCorrectnessState = _cellStateHandlersDictionary[CellState.Correct];
                        _currentCorrectnessState.Enter();
                    }
                    
                    // A correct answer also removes all marks through a nested NoColors call,
                    // which stores those marks in _previousAestheticState.
                    ChangeState(CellState.NoColors);
                    break;

                case CellState.Incorrect:
                    _currentCorrectnessState = _cellStateHandlersDictionary[CellState.Incorrect];
                    _currentCorrectnessState.Enter();
                    break;
                
                case CellState.Neutral:
                    _currentCorrectnessState = _cellStateHandlersDictionary[CellState.Neutral];
                    _currentCorrectnessState.Enter();
                    break;
                
                case CellState.Masked:
                    // Unlike the mark cases, masking does not update _previousAestheticState, so a
                    // later RestoreColors returns to whatever was saved before the mask.
                    _currentAestheticState = _cellStateHandlersDictionary[CellState.Masked];
                    _currentAestheticState.Enter();
                    break;
                
                case CellState.ForceSquare:
                    _previousAestheticState = _currentAestheticState;
                    
                    // Without forceMode this toggles: a plain square is cleared and any other
                    // state, including a double mark, is squared. With forceMode the square is
                    // always painted again, which lets the A73 path recolour cells already on the
                    // path.
                    if (_currentAestheticState.GetType() == typeof(SquareStateHandler) && !forceMode)
                    {
                        _currentAestheticState = _cellStateHandlersDictionary[CellState.NoColors];
                        _currentAestheticState.Enter();
                        
                    }
                    else
                    {
                        _currentAestheticState = _cellStateHandlersDictionary[CellState.Square];
                        // A passed colour wins; otherwise the colour last given to SetCellColor,
                        // or cyan if none was.
                        _currentAestheticState.Enter(colorToApply != null ? colorToApply.Value : _currentCellColor);
                    }                    
                    
                    break;
                
                default:
                    // Reached by SquareOnly, CircleOnly, SquareAndCircle and ShowTextUncolored,
                    // which reset the cell to neutral and unmarked.
                    _currentCorrectnessState = _cellStateHandlersDictionary[CellState.Neutral];
                    _currentCorrectnessState.Enter();
                        
                    _currentAestheticState = _cellStateHandlersDictionary[CellState.NoColors];
                    _currentAestheticState.Enter();
                    break;
            }    
        }

        /// <summary>
        /// Re-enters the saved state with the parameterless Enter, so no rule, prime or player
        /// colour is passed back in; calling it twice re-enters the same state because
        /// _previousAestheticState is not changed here.
        /// </summary>
        public void RestoreColors()
        {
            _currentAestheticState = _previousAestheticState;
            _currentAestheticState.Enter();
        }

        public void HideColors()
        {
            // Goes through the NoColors case so the current marks are saved first.
            ChangeState(CellState.NoColors);
        }

        public bool IsInDoubleState()
        {
            // Exact type comparison, so only the handler stored under SquareAndCircle counts as
            // double.
            return _currentAestheticState.GetType() == typeof(CircledAndSquareStateHandler);
        }

        /// <summary>
        /// Builds the handlers before anything can call ChangeState, starts the cell unmarked,
        /// neutral and showing text, and subscribes CellNumberChanged to edits in the input field.
        /// </summary>
        private void Awake()
        {
            _textState = CellState.ShowText;
            BlockedCell = false;
            
            _cellStateHandlersDictionary = new Dictionary<CellState, ICellAestheticsStateHandler>()
            {
                { CellState.NoColors , new UnmarkedStateHandler(this)},
                { CellState.Circle , new CircledStateHandler(this)},
                { CellState.Square , new SquareStateHandler(this)},
                { CellState.SquareAndCircle , new CircledAndSquareStateHandler(this)},
                
                { CellState.Correct, new CorrectCellStateHandler(this)},
                { CellState.Incorrect, new IncorrectCellStateHandler(this)},
                { CellState.Neutral, new NoCorrectnessStateHandler(this)},
                
                { CellState.Masked, new MaskedStateHandler(this)}
            };

            _currentAestheticState = _cellStateHandlersDictionary[CellState.NoColors];
            _previousAestheticState = _currentAestheticState;
            _currentCorrectnessState = _cellStateHandlersDictionary[CellState.Neutral];
            
            _inputText.OnValueIsModifiedEvent.AddListener(CellNumberChanged);
        }

        private void OnEnable()
        {
            // Blocking does not survive a disable and re-enable cycle.
            BlockedCell = false;
        }

        public void PointerDown()
        {
            // Ignores blocked cells, a blocked board, and presses of the right or middle button in
            // this frame; any other press starts a drag path.
            if(BlockedCell || NumericGridLayoutController.Instance.BlockedDrawing || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)) return;

            NumericGridLayoutController.Instance.IsDrawingSnake = true;

            Color? newColor = null;
            
            // In square mode, with A73Controller present the square is forced in its snake colour
            // and its raycast flag is raised; otherwise ForceSquare toggles the square in
            // _currentCellColor. The cell is then reported as the start of the path and no circle
            // is considered.
            if (NumericGridLayoutController.Instance.UseSquareOnClick)
            {
                if (A73Controller.Instance != null)
                {
                    ChangeState(CellState.ForceSquare, colorToApply:A73Controller.Instance.SnakeColor, forceMode:true);
                    A73Controller.Instance.RaycastPointerActivated = true;
                        
                }
                else
                {
                    ChangeState(CellState.ForceSquare);
                }
                
                NumericGridLayoutController.Instance.FirstCellSelected(this);
                
                return;
            }
            
            // In circle mode the layout controller decides whether a circle applies and in what
            // colour.
            if (NumericGridLayoutController.Instance.ApplyCircle(out newColor))
            {
                ChangeState(CellState.Circle, colorToApply: newColor);
            }
        }

        public void PointerUp()
        {
            // Only a left-button release ends the path; it is reported as the last cell and the
            // A73 raycast flag is lowered.
            if (!Input.GetMouseButtonUp(0)) return;
            
            NumericGridLayoutController.Instance.IsDrawingSnake = false;
            NumericGridLayoutController.Instance.LastCellSelected(this);
            if (A73Controller.Instance != null)
            {
                A73Controller.Instance.RaycastPointerActivated = false;
                
            }
            
        }

        public void PointerEnter(int indexOfCell)
        {
            if (GridMaskManager.Instance != null)
            {
                // Mask selection happens even for blocked cells.
                GridMaskManager.Instance.SelectCell(indexOfCell);
            }
            
            if (BlockedCell) return;
            
            // While a square path is dragged each entered cell is squared unless it is a help cell
            // or mark, and is reported to the layout controller either way. Without A73Controller
            // ForceSquare toggles, so dragging back over an already squared cell clears it.
            if (NumericGridLayoutController.Instance.UseSquareOnClick && NumericGridLayoutController.Instance.IsDrawingSnake)
            {
                if (A73Controller.Instance != null && !_isHelpCell && !_isHelpMark) //If A73 controller is active
                {
                    ChangeState(CellState.ForceSquare, colorToApply:A73Controller.Instance.SnakeColor, forceMode:true);
                }
                else if(!_isHelpCell && !_isHelpMark)
                {
                    ChangeState(CellState.ForceSquare);
                }
                NumericGridLayoutController.Instance.CellSelected(this);
            }
        }

        private bool CheckForDoubleAesthetics(CellState newCellState)
        {
            // True only for adding a square to a circle-only cell or a circle to a square-only
            // cell; cells already double return false.
            if ((_currentAestheticState.GetType() == typeof(CircledStateHandler) && newCellState == CellState.Square) ||
                (_currentAestheticState.GetType() == typeof(SquareStateHandler) && newCellState == CellState.Circle))
                return true;
            return false;
        }

        private bool CheckForAppliableRule(NumericGridLayoutController.Rule[] ruleSet, out int index)
        {
            var isRuleToBeApplied = false;
            index = -1;

            // Rules are scanned from last to first, so a later rule wins when several match. A
            // rule matches its starting number exactly, or a number above start and up to end
            // reached by adding _offsetJump to start. Example: start 10, end 30, jump 5 and target
            // 25 steps 15, 20, 25 and matches; target 23 steps on to 30 and fails.
            for (var i = ruleSet.Length - 1; i >= 0; i--)
            {
                if (_targetValue == ruleSet[i]._startingNum)
                {
                    isRuleToBeApplied = true;
                    index = i;
                    break;
                }
                if (_targetValue <= ruleSet[i]._endingNum && _targetValue > ruleSet[i]._startingNum)
                {
                    var modulo = ruleSet[i]._startingNum;

                    while(modulo < ruleSet[i]._endingNum && !isRuleToBeApplied)
                    {
                        modulo += ruleSet[i]._offsetJump;

                        if (_targetValue == modulo)
                        {
                            isRuleToBeApplied = true;
                            index = i;
                        }
                    }

                    if (isRuleToBeApplied) break;
                }
            }

            return isRuleToBeApplied;
        }

        private void CellNumberChanged(string text)
        {
            // Edits while the number is shown first reset correctness to neutral.
            if(_textState == CellState.ShowText)
            {
                ChangeState(CellState.Neutral);
            }

            // Empty text goes neutral; the parse below then fails and returns, leaving
            // _actualValue at 0.
            if(text == string.Empty)
            {
                ChangeState(CellState.Neutral);
            }

            // Non-numeric text keeps whatever correctness state was set before.
            if(!int.TryParse(text, out _actualValue))
            {
                return;
            }

            if(_actualValue != _targetValue)
            {
                ChangeState(CellState.Incorrect);
            }
            else
            {
                // A match goes through the Correct case, which also clears the marks.
                ChangeState(CellState.Correct);
            }
        }
        
        /// <summary>
        /// SquareOnly, CircleOnly, SquareAndCircle and ShowTextUncolored have no case of their own
        /// in ChangeState and fall to its reset branch; SquareAndCircle is also a dictionary key.
        /// </summary>
        public enum CellState
        {
            ShowText,
            HideText,
            Square,
            Circle,
            SquareOnly,
            CircleOnly,
            SquareAndCircle,
            NoColors,
            Correct,
            Incorrect,
            Neutral,
            Masked,
            ForceSquare,
            HideTextUncolored,
            ShowTextUncolored
        }
    }
}
