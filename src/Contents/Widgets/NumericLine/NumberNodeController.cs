/*
 * Runs one node of a numeric line: an operand input, up to one left (subtraction) and one right
 * (summation) child reached by a Bezier jump arrow with its own operator input, and the colours
 * that show whether the operand equals the parent's operand minus or plus that jump. A swipe on
 * the drag zone starts on OnDragZonePointerDown and ends on OnDragZonePointerUp or when the bounds
 * coroutine forces it. CheckGesture then computes the arrow's end point and animates the arrow,
 * and OnArrowAnimationEnded calls AddNode to create and link the child through
 * NumericLineController. Editing a jump value clears and re-gates the child's operand and destroys
 * the grandchildren, and editing an operand rechecks it and can destroy its children.
 * AddNodeAutomatically stores options that the next AddNode reads once and then clears. Two static
 * counters of left and right children are shared by every instance, set the depth of new arrows,
 * and are reset by Reboot.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using Utils;

namespace Contents.Widgets.NumericLine
{
    public class NumberNodeController : MonoBehaviour
    {
        #region Serialized Fields
    
        /// <summary>
        /// Visual parts of the node; _inputOperandField holds the node's own value and is the text
        /// that every correctness check parses.
        /// </summary>
        [Header("Number node components")]
        [SerializeField]
        private QuavezoInputField _inputOperandField = null;
        [SerializeField]
        private Image _stickImage = null;
        [SerializeField]
        private Image _nodeBackground = null;
        [SerializeField]
        private Button _deleteNodeButton = null;
        /// <summary>
        /// Two transforms: [0] gives the lowest x a jump may reach and the baseline y of arrows,
        /// and [1] gives the highest x.
        /// </summary>
        [SerializeField]
        private Transform[] _horizontalBounds = null;
        /// <summary>
        /// Two transforms whose y values are used as the lower ([0]) and upper ([1]) limit for an
        /// arrow's peak height.
        /// </summary>
        [SerializeField]
        private Transform[] _verticalBounds = null;

        [Header("Gestures and drag")]
        [SerializeField]
        private GestureController _gesture = null;
        [SerializeField]
        private GameObject _dragZone = null;
    
        [Header("Jump components")]
        [SerializeField]
        private Bezier[] _directionArrows = null;
        [SerializeField]
        private QuavezoInputField _plusArrowInput = null;
        [SerializeField]
        private QuavezoInputField _minusArrowInput = null;
        /// <summary>
        /// Indexed like the arrows: [0] removes the subtraction jump and [1] the summation jump;
        /// UnFocus invokes their click handlers to remove a jump left blank.
        /// </summary>
        [SerializeField]
        private Button[] _deleteArrowButtons = null;
        /// <summary>
        /// Indices are crossed relative to the arrows: Focus and CheckJumpOk tint [1] for a
        /// subtraction jump and [0] for a summation jump.
        /// </summary>
        [SerializeField]
        private Image[] _jumpBackgrounds = null;

        [Header("Tutorial components")]
        [SerializeField]
        private GameObject _handTutorial = null;
        [SerializeField]
        private RectTransform _handTutorialTransform = null;

        [Header("Colors")]
        [SerializeField]
        private NumberNodeColors[] _nodeColors = null;
        [SerializeField]
        private Color32 _stickColor = Color.white;
        [SerializeField]
        private Color32 _defaultColor = Color.white;
        [SerializeField]
        private Color32 _summatoryColor = Color.white;
        [SerializeField]
        private Color32 _substractionColor = Color.white;
    
        #endregion

        #region Private fields
    
        /// <summary>
        /// When false, focusing the operand or a jump input does not show the delete buttons; set
        /// false by LockNode and by locked automatic additions.
        /// </summary>
        private bool _isDeleteArrowButtonAutomaticShow = true;
        /// <summary>
        /// Checked on the parent when a jump value changes; when false, the child's drag zone is
        /// left as it is instead of following the jump's validity.
        /// </summary>
        private bool _isDragZoneAllowed = true;
        /// <summary>
        /// When true, editing the operand destroys both children, since their values were computed
        /// from the old operand.
        /// </summary>
        private bool _autoCheckOnModifiedOperand = true;
        /// <summary>
        /// Arrow indices queued by Focus on operator inputs; each operator UnFocus dequeues one to
        /// hide that delete button, so focus and unfocus calls must stay paired.
        /// </summary>
        private Queue<int> _selectedInputQueue = new Queue<int>();
        private Transform _initialPlusArrowParent;
        private Transform _initialMinusArrowParent;
        /// <summary>
        /// Whether this operand currently counts as valid; pointer down on the drag zone needs it
        /// true before a swipe can create a child. IsResultCorrect sets it on operand edits,
        /// AutoSolve sets it true, and the parent sets it false when the jump value changes.
        /// </summary>
        private bool _isInputValid;
        /// <summary>
        /// Set after the bounds coroutine has ended the drag itself, so that the user's real
        /// pointer-up that follows is swallowed once.
        /// </summary>
        private bool _isForcedDragZonePointerUp;
        /// <summary>
        /// While true, unfocusing waits for the left mouse button to be released (DelayedUnFocus)
        /// instead of running at the end of the frame.
        /// </summary>
        private bool _isActionButtonPressedDown;
        /// <summary>
        /// Records whether the last pointer down actually started a capture; pointer up is ignored
        /// when it did not.
        /// </summary>
        private bool _isListeningCaptureEnable;
        /// <summary>
        /// Shared by every node on the line: the number of existing left and right children, used
        /// for arrow depth and HasAttachedNodes and cleared by Reboot.
        /// </summary>
        private static int _totalLeftChilds;
        private static int _totalRightChilds;
        /// <summary>
        /// Options from AddNodeAutomatically, held until the arrow animation ends and AddNode reads
        /// and clears them.
        /// </summary>
        private AutoAddNodeOptions? _lastAutoAddNodeOpts;
        /// <summary>
        /// Handle to the running bounds coroutine, kept so that pointer up can stop it.
        /// </summary>
        private System.Collections.IEnumerator _checkGestureBoundsCoroutine;

        #endregion Private fields

        #region Structs and Delegates

        /// <summary>
        /// Values double as indices into _nodeColors.
        /// </summary>
        public enum NodeColorIndexes { Green = 0, Red, Default };
        /// <summary>
        /// The integer value multiplies the base jump step in AddNodeAutomatically: Double gives a
        /// jump twice as long.
        /// </summary>
        public enum JumpWidth { Default = 1, Double = 2};
        public delegate void NumberNodeControllerDelegate(NumberNodeController controller);
    
        [System.Serializable]
        private struct NumberNodeColors
        {
            [SerializeField]
            private Color32 _background;
            [SerializeField]
            private Color32 _outline;

            public Color32 Background => _background;
            public Color32 Outline => _outline;
        }

        /// <summary>
        /// Settings for one automatic child creation: the jump value written into the operator
        /// input, the side, whether the child's value is filled in, which inputs are locked, and
        /// _maxJumps, the number of equal steps the bounds span is divided into.
        /// </summary>
        public struct AutoAddNodeOptions
        {
            public int _inputValue;
            public NumericLineController.Operator _operatorType;
            public bool _autoSolve;
            public bool _isOperandInputLocked;
            public bool _isInputsLocked;
            public bool _autoCheckResult;
            public JumpWidth _jumpWidthMultiplier;
            public int _maxJumps;
        }
    
        #endregion

        #region Delegates
    
        public event NumberNodeControllerDelegate OnNumberNodeIsDestroyed;
        public event NumberNodeControllerDelegate OnChildIsCreated;
    
        #endregion Delegates
    
        #region Unity Lifecycle

        /// <summary>
        /// Gathers the arrows before anything can use them; the default recolour runs only when the
        /// line-wide counters show at least one left and one right child.
        /// </summary>
        private void Awake()
        {
            _directionArrows = GetComponentsInChildren<Bezier>();

            if (!HasAttachedNodes)
            {
                return;
            }
            
            ChangeNodeColor(NodeColorIndexes.Default);
        }

        /// <summary>
        /// Only a node that already has its NumberNode and no parent (the root) runs the initial
        /// selection here; other nodes return at once and get their input limits from OnEnable.
        /// </summary>
        private void Start()
        {
            if (!FirstNodeEnabled)
            {
                return;
            }
            
            SelectInitialNode();
            
            AdaptInputParameters();
        }

        /// <summary>
        /// Reapplies the shared digit and decimal limits whenever the node is enabled or disabled,
        /// so the inputs follow the current NumericLineController settings.
        /// </summary>
        private void OnEnable()
        {
            AdaptInputParameters();
        }

        private void OnDisable()
        {
            AdaptInputParameters();
        }

        #endregion
        
        #region Private methods
        
        #region Init private methods
        
        /// <summary>
        /// Select the input operand text field of the initial number node
        /// </summary>
        private void SelectInitialNode()
        {
            // Marks the action button as held, so the first unfocus of the root waits for mouse
            // release through DelayedUnFocus.
            _isActionButtonPressedDown = true;
            // A root created by hand gets its operand input locked.
            _inputOperandField.IsLocked = ManuallyCreated;
        }

        #endregion Init private methods

        #region Check and validation private methods

        /// <summary>
        /// Checks that the displacement of the gesture is produced in the boundaries.
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator CheckGestureBoundsCoroutine()
        {
            // Polls every frame while the pointer is dragging: the gesture stays valid while there
            // is no last point yet or the last point's y is at or above the node's y.
            var gestureEnabled = true;
            
            while (gestureEnabled)
            {
                gestureEnabled = _gesture.LastPoint.HasValue ? _gesture.LastPoint.Value.y >= transform.position.y : true;
                yield return null;
            }

            // Once the pointer drops below the node, the drag ends here. The handle is cleared
            // first so OnDragZonePointerUp does not stop this coroutine, and the forced flag is
            // set afterwards, because setting it earlier would make that same call return early.
            _checkGestureBoundsCoroutine = null;
            OnDragZonePointerUp();
            _isForcedDragZonePointerUp = true;
        }
        
        /// <summary>
        /// Redraws the jump arrow following the current pointer height and moves its operator input to the arrow's middle
        /// </summary>
        public void OnInputIsDraging()
        {
            // Uses the left arrow and minus input when a left child exists and the right ones
            // otherwise; the peak follows the pointer's world y, clamped between the two vertical
            // bounds.
            var currentTouchPosition = NumericLineController.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            var arrowIndex = _numberNode._leftNode != null ? 0 : 1;
            var inputType = _numberNode._leftNode != null ? _minusArrowInput : _plusArrowInput;
            _directionArrows[arrowIndex].SetParable(_directionArrows[arrowIndex].StartPoint, 
                                                    (Vector3)_directionArrows[arrowIndex].EndPoint,
                                                    Mathf.Clamp(currentTouchPosition.y, 
                                                                _verticalBounds[0].position.y, 
                                                                _verticalBounds[1].position.y));
            
            _directionArrows[arrowIndex].Draw(41);
            // The operator input sits on the arrow's middle point but keeps the node's own z.
            var middlePoint = (Vector3)_directionArrows[arrowIndex].MiddlePosition;
            middlePoint.z = transform.position.z;
            inputType.transform.position = middlePoint;
        }
        
        /// <summary>
        /// Change the input field's display, if can only show multiple decimal or not
        /// </summary>
        public void AdaptInputParameters()
        {
            // Copies the global limits into the inputs; the operand also gets a character limit,
            // while the two jump inputs get only the decimal settings.
            _inputOperandField.MaxCharacters = NumericLineController.NumberNodeMaxCharacters;
            _inputOperandField.ActiveDecimalValues = NumericLineController.NumberNodesActiveDecimals;
            _inputOperandField.MaxDecimalValues = NumericLineController.NumberNodeMaxDecimals;
            PlusArrowInput.ActiveDecimalValues = NumericLineController.NumberNodesActiveDecimals;
            PlusArrowInput.MaxDecimalValues = NumericLineController.NumberNodeMaxDecimals;
            MinusArrowInput.ActiveDecimalValues = NumericLineController.NumberNodesActiveDecimals;
            MinusArrowInput.MaxDecimalValues = NumericLineController.NumberNodeMaxDecimals;
        }
        
        /// <summary>
        /// Show the hand tutorial animation.
        /// </summary>
        /// <param name="show">Show or hide the tutorial.</param>
        private void ShowTutorial(bool show = true)
        {
            // When hand animations are disabled globally, the tutorial is hidden whatever value is
            // passed in show.
            if (NumericLineController.DisabledHandAnimation)
            {
                _handTutorial.SetActive(!NumericLineController.DisabledHandAnimation);
                return;
            }
            
            _handTutorial.SetActive(show);
        }

        #endregion Check an validation private methods

        #region User interaction private methods
        

        /// <summary>
        /// Change the direction angle of the tutorial animation.
        /// </summary>
        /// <param name="direction"></param>
        public void ChangeTutorialDirection(NumericLineController.Operator direction)
        {
            // The operator whose underlying value is 0 keeps the hand unrotated; any other value
            // mirrors it with a 180 degree turn about Y.
            _handTutorialTransform.localEulerAngles = direction == 0 ? Vector3.zero : new Vector3(0, 180, 0);
        }
        
        /// <summary>
        /// Activate and focus the input operation selected
        /// </summary>
        /// <param name="operatorType"></param>
        public void ActiveOperationFields(NumericLineController.Operator operatorType, bool autoSelect = true)
        {
            int arrowIndex;
            QuavezoInputField inputType;

            // Subtraction maps to arrow 0 and the minus input; every other operator maps to arrow
            // 1 and the plus input.
            if (operatorType == NumericLineController.Operator.Substraction)
            {
                arrowIndex = 0;
                inputType = _minusArrowInput;
            }
            else
            {
                arrowIndex = 1;
                inputType = _plusArrowInput;
            }

            // The arrow must already have been drawn, since its middle point places the input; z
            // is taken from the node so the input is not hidden behind other layers.
            var middlePoint = (Vector3)_directionArrows[arrowIndex].MiddlePosition;
            middlePoint.z = transform.position.z;
            inputType.transform.position = middlePoint;
            inputType.gameObject.SetActive(true);

            // Selecting the input fires the focus handlers, which can show the delete button;
            // without selection that button is hidden explicitly.
            if (autoSelect)
            {
                inputType.Select();
            }
            else
            {
                _deleteArrowButtons[arrowIndex].gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Check the gesture made by the user and if is valid, it launches the right arrow aimation
        /// </summary>
        private void CheckGesture()
        {
            // No swipe is taken when no direction was detected, or when the node already has a
            // child or the line refuses new nodes.
            if (_gesture.GestureDirection == GestureController.Direction.none || !CanChildrenNodeBeCreated)
            {
                //User has not swipe right or left, do nothing
                return;
            }
            
            // Converts the screen extreme point on the swipe's side to world space. The extreme
            // point for that side and the up extreme point are read with .Value, so they must be
            // set whenever a direction is reported.
            var worldRightExtreme = NumericLineController.MainCamera.ScreenToWorldPoint((Vector3)(_gesture.GestureDirection == GestureController.Direction.right ? 
                                                                                                  _gesture.RightExtremePoint.Value : 
                                                                                                  _gesture.LeftExtremePoint.Value));
            var worldTopExtreme = NumericLineController.MainCamera.ScreenToWorldPoint((Vector3)_gesture.UpExtremePoint.Value);
            worldRightExtreme.y = transform.position.y;
            // The arrow index comes from the numeric value of the gesture direction enum, so that
            // enum's values must match the arrow order.
            var arrowIndex = (int)_gesture.GestureDirection;
            var startPosition = transform.position;
            startPosition.y = _horizontalBounds[0].position.y;
            // Each existing child on the line pushes the new arrow 0.1 further toward the camera:
            // with 2 left and 1 right children, z is -0.3.
            startPosition.z = -(_totalLeftChilds + _totalRightChilds) * 0.1f;
            Vector3 finalPosition = worldRightExtreme;
            finalPosition.y = startPosition.y;
            finalPosition.z = startPosition.z;
            var isJumpDistanceCorrected = false;
            var allowedJump = true;
            var limitA = _horizontalBounds[0].position;
            var limitB = _horizontalBounds[1].position;
            limitA.z = limitB.z = startPosition.z; 
            // The minimum jump length is one seventh of the span between the horizontal bounds: a
            // span of 7 units gives a minimum of 1 unit.
            var maxDistance = (limitB - limitA) / 7;
            var maxSqrMagnitude = maxDistance.sqrMagnitude;
            
            // A swipe shorter than the minimum is stretched to exactly the minimum in the swipe's
            // direction; z of the step is zeroed so the end point keeps the start's depth.
            if ((startPosition - finalPosition).sqrMagnitude < maxSqrMagnitude)
            {
                isJumpDistanceCorrected = true;
                maxDistance.z = 0;
                finalPosition = startPosition + (_gesture.GestureDirection == GestureController.Direction.left ? -maxDistance : maxDistance);
            }
            
            // Clamps the arc's peak between the lower and upper vertical bounds.
            if (worldTopExtreme.y < _verticalBounds[0].position.y)
            {
                worldTopExtreme.y = _verticalBounds[0].position.y;
            }
            else if (worldTopExtreme.y > _verticalBounds[1].position.y)
            {
                worldTopExtreme.y = _verticalBounds[1].position.y;
            }

            // Clamps the end x into the bounds. If the jump had been stretched and still crosses a
            // bound, there is no room for a minimum-length jump on that side, so it is refused.
            if (finalPosition.x < _horizontalBounds[0].position.x)
            {
                finalPosition.x = _horizontalBounds[0].position.x;
                
                if (isJumpDistanceCorrected)
                {
                    allowedJump = false;
                }
            }
            else if (finalPosition.x > _horizontalBounds[1].position.x)
            {
                if (isJumpDistanceCorrected)
                {
                    allowedJump = false;
                }
                
                finalPosition.x = _horizontalBounds[1].position.x;
            }

            // A jump is drawn when it was not refused and is either a stretched one or at least
            // the minimum length after clamping. Listening stays off until OnArrowAnimationEnded
            // turns it back on.
            if (allowedJump && (isJumpDistanceCorrected || (startPosition - finalPosition).sqrMagnitude >= maxSqrMagnitude))
            {
                _gesture.IsListeningEnable = false;
                _directionArrows[arrowIndex].SetParable(startPosition, finalPosition, worldTopExtreme.y);
                _directionArrows[arrowIndex].OnAnimationEnded += OnArrowAnimationEnded;
                _directionArrows[arrowIndex].DrawAnimated(0.25f);
            }
        }
        
        /// <summary>
        /// Check if the jump joins two opposite correct nodes, if is correct, don't allow the jump
        /// </summary>
        /// <param name="direction">Index of the arrow, [0] substraction, [1] summatory</param>
        /// <returns></returns>
        private bool CheckJumpOk(int direction)
        {
            // A root node has no neighbours to compare with, so any jump from it passes.
            if (_numberNode._parent == null)
            {
                return true;
            }
            
            // When the edited jump goes the same way as this node's own link to its parent (left
            // for a left child, right for a right child), the neighbour test is skipped and no
            // tint is applied.
            bool isJumpToParent = (direction == 0) ? (_numberNode._parent._leftNode  == _numberNode) : (_numberNode._parent._rightNode == _numberNode);

            if (isJumpToParent)
            {
                return true;
            }
            
            // Otherwise the neighbour test decides, and the jump's background shows either its
            // normal colour or the red background colour.
            var checkJumpStatus = CheckSideJumps(direction);
            
            if (direction == 0)
            {
                _jumpBackgrounds[1].color = checkJumpStatus ? _substractionColor : _nodeColors[(int)NodeColorIndexes.Red].Background;
            }
            else
            {
                _jumpBackgrounds[0].color = checkJumpStatus ? _summatoryColor : _nodeColors[(int)NodeColorIndexes.Red].Background;
            }
            
            return checkJumpStatus;
        }
        
        /// <summary>
        /// Check if both neightbors are correct
        /// </summary> 
        /// <param name="direction">Index of the arrow, [0] substraction, [1] summatory</param>
        private bool CheckSideJumps(int direction)
        {
            // Finds the target child's position in the ordered NumberNodes list. If the child is
            // not in the list, the index stays -1: the left check is skipped and the right check
            // compares against element 0.
            var applyLeftChange = true;
            var applyRightChange = true;
            var child = direction == 0 ? _numberNode._leftNode : _numberNode._rightNode;
            var inputType = direction == 0 ? _minusArrowInput : _plusArrowInput;
            var parentIndex = -1;
            var i = 0;
            foreach (var nn in NumericLineController.NumberNodes)
            {
                if (child == nn)
                {
                    parentIndex = i;
                    break;
                }
                i++;
            }
            if (!NumericLineController.NumberNodesActiveDecimals)
            {
                var myInput = -1;
                var otherInput = -1;
                // A failed int.TryParse sets its output to 0, so the -1 start values are
                // overwritten and text that cannot be parsed counts as 0.
                int.TryParse(_inputOperandField.Text, out myInput);
                int.TryParse(inputType.Text, out otherInput);
                // The child's value after the jump: operand 5 with a left jump of 3 gives 2.
                var postJumpInput = direction == 0 ? myInput - otherInput : myInput + otherInput;

                // The node before the child in the list must hold a smaller value and the node
                // after it a larger one; with 2 from the example, neighbours 1 and 4 pass, and 3
                // on the left fails. A neighbour whose text cannot be parsed does not block the
                // jump.
                if (parentIndex - 1 >= 0)
                {
                    var leftInput = 0;
                    if (int.TryParse(NumericLineController.NumberNodes[parentIndex - 1]._controller._inputOperandField.Text, out leftInput))
                    {
                        applyLeftChange = leftInput < postJumpInput;
                    } 
                }

                if (parentIndex + 1 < NumericLineController.NumberNodes.Count)
                {
                    var rightInput = 0;
                    if (int.TryParse(NumericLineController.NumberNodes[parentIndex + 1]._controller._inputOperandField.Text, out rightInput))
                    {
                        applyRightChange = rightInput > postJumpInput;
                    }
                }
            }
            else
            {
                // Same test with decimals enabled, parsing the FloatText of each input instead.
                var myInput = -1f;
                var otherInput = -1f;
                float.TryParse(_inputOperandField.FloatText, out myInput);
                float.TryParse(inputType.FloatText, out otherInput);
                var postJumpInput = direction == 0 ? myInput - otherInput : myInput + otherInput;
                
                if (parentIndex - 1 >= 0)
                {
                    var leftInput = 0f;
                    if (float.TryParse(NumericLineController.NumberNodes[parentIndex - 1]._controller._inputOperandField.FloatText, out leftInput))
                    {
                        applyLeftChange = leftInput < postJumpInput;
                    } 
                }

                if (parentIndex + 1 < NumericLineController.NumberNodes.Count)
                {
                    var rightInput = 0f;
                    if (float.TryParse(NumericLineController.NumberNodes[parentIndex + 1]._controller._inputOperandField.FloatText, out rightInput))
                    {
                        applyRightChange = rightInput > postJumpInput;
                    }
                }
            }

            return applyLeftChange && applyRightChange;
        }
        
        /// <summary>
        /// Changes the color of the node to the given type
        /// </summary>
        /// <param name="colorIndex"></param>
        /// <param name="coroutine"></param>
        public void ChangeNodeColor(NodeColorIndexes colorIndex, bool coroutine = false)
        {
            // Background comes from the colour set's Background, and both the stick and the
            // operand input frame come from its Outline.
            var index = (int)colorIndex;
            _nodeBackground.color = _nodeColors[index].Background;
            _stickImage.color = InputOperandField.image.color = _nodeColors[index].Outline;
            
            if (coroutine)
            {
                StartCoroutine(ResetColorCoroutine());
            }
        }
        
        /// <summary>
        /// Changes the node color to the default color after a delay
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator ResetColorCoroutine()
        {
            // After 1.5 seconds the node reverts only if it is still green or red, so a colour set
            // in the meantime is kept.
            yield return new WaitForSeconds(1.5f);
    
            if (_nodeBackground.color == _nodeColors[(int)NodeColorIndexes.Green].Background ||
                _nodeBackground.color == _nodeColors[(int)NodeColorIndexes.Red].Background)
            {
                ChangeNodeColor(NodeColorIndexes.Default);
            }
        }
        
        /// <summary>
        /// Compares the result of the operation with the input of the operator to see if it's equal
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool CheckProgress(bool givenOperands = false, int nodeInput = 0, int operationResult = 0)
        {
            // With givenOperands true, the passed operand and result are used as they are.
            // Otherwise, when the parent has operand text, the expected result is rebuilt from the
            // parent's operand minus (left child) or plus (right child) its jump value, and
            // nodeInput is replaced by this node's parsed text.
            var result = operationResult.DecomposeNumber();
            
            if (!givenOperands && _numberNode._parent != null && !string.IsNullOrEmpty(_numberNode._parent._controller.InputOperandField.AttachedText.text))
            {
                var operatorIndex = _numberNode._parent._leftNode == _numberNode ? 0 : 1;
                int myInput = 0;
                int otherOperator = 0;
                var myParsed = int.TryParse(_inputOperandField.Text, out nodeInput);
                var parsed = int.TryParse(_numberNode._parent._controller._inputOperandField.Text, out myInput) &&
                				int.TryParse(operatorIndex == 0 ? _numberNode._parent._controller._minusArrowInput.Text : _numberNode._parent._controller._plusArrowInput.Text, 
                                out otherOperator) && myParsed;
                
                // If any of the three texts fails to parse, the result stays the decomposition of
                // operationResult, which is 0 by default.
                if (parsed)
                {
                    result = (operatorIndex == 0) ? (myInput - otherOperator).DecomposeNumber() : (myInput + otherOperator).DecomposeNumber();
                }
            }

            return new NodeProgressChecker().IsProgressCorrect(result, nodeInput);
        }
        
        /// <summary>
        /// Compares the result of the operation with the input of the operator to see if it's equal
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool CheckProgressDecimals(bool givenOperands = false, float nodeInput = 0, float operationResult = 0)
        {
            // With givenOperands false and a parent operand present, every text involved must hold
            // a number, because float.Parse throws on text it cannot parse. The parent's values
            // are rounded to NumberNodeMaxDecimals, while this node's own input is not.
            var result = operationResult;
            
            if (!givenOperands && _numberNode._parent != null && !string.IsNullOrEmpty(_numberNode._parent._controller.InputOperandField.AttachedText.text))
            {
                var operatorIndex = _numberNode._parent._leftNode == _numberNode ? 0 : 1;
                nodeInput = float.Parse(_inputOperandField.FloatText);
                var myInput = float.Parse(_numberNode._parent._controller._inputOperandField.FloatText);
                myInput = UtilFunctions.RoundToDecimalPoints(myInput, NumericLineController.NumberNodeMaxDecimals);
                var otherOperator =  float.Parse(operatorIndex == 0 ? _numberNode._parent._controller._minusArrowInput.FloatText : _numberNode._parent._controller._plusArrowInput.FloatText);
                otherOperator = UtilFunctions.RoundToDecimalPoints(otherOperator, NumericLineController.NumberNodeMaxDecimals);
                result =  operatorIndex == 0 ? myInput - otherOperator : myInput + otherOperator;
            }
            
            // The checker also receives the raw operand text, not only the parsed number.
            return new NodeProgressChecker().IsProgressCorrect(result, nodeInput, _inputOperandField.Text);
        }

        /// <summary>
        /// Used for the root, which has no parent to compare with: the text must parse as a float
        /// and, if it contains the decimal separator, must have at least one character after it, so
        /// a value that ends in the separator is rejected.
        /// </summary>
        private bool CheckFirstNodeCorrect()
        {
            float parsed;
            var result = float.TryParse(_inputOperandField.Text, out parsed);

            if (result && _inputOperandField.Text.Contains(Definitions.Languages.DECIMAL_SEPARATOR))
            {
                var decimals = _inputOperandField.Text.Split(Definitions.Languages.DECIMAL_SEPARATOR_CHAR);
                result = decimals[1].Length > 0;
            }

            return result;
        }
        
        /// <summary>
        /// Checks if the result of the operation in all nodes is correct
        /// </summary>
        /// <returns></returns>
        public bool IsResultCorrect()
        {
            // A root is judged only on whether its text is a well-formed number.
            var parentNode = _numberNode._parent;
            
            if (parentNode == null)
            {
                return CheckFirstNodeCorrect();
            }
            
            // With no parent operand there is nothing to compare with, so the result is false and
            // no colour changes.
            if (string.IsNullOrEmpty(parentNode._controller.InputOperandField.AttachedText.text))
            {
                return false;
            }

            var isCorrect = true;
            var operatorIndex = parentNode._leftNode == _numberNode ? 0 : 1;
            // A failed float.TryParse leaves 0 in its output, so a missing jump value makes the
            // expected result equal to the parent's operand.
            float myInput = 0;
            float otherOperator = 0;
            float myParsed;
            var isMyInputParsed = float.TryParse(_inputOperandField.FloatText, out myParsed);
            var parsed = float.TryParse(parentNode._controller._inputOperandField.FloatText, out myInput) && 
                         float.TryParse(operatorIndex == 0 ? parentNode._controller._minusArrowInput.FloatText : parentNode._controller._plusArrowInput.FloatText, 
                           out otherOperator) && 
                         isMyInputParsed;
            var checkProgressResult = false;
            // Expected value: parent operand minus the left jump or plus the right jump. Parent 5
            // with a left jump of 2 expects 3.
            var result = operatorIndex == 0 ? myInput - otherOperator : myInput + otherOperator;

            // With result checking on, decimals are compared within ApproximatelyThreshold;
            // otherwise the float values are compared exactly, and both are cast (truncated) to
            // int for CheckProgress.
            if (NumericLineController.IsNodeResultCheckActive)
            {
                bool isProgressCorrect = false;
                
                if (parsed)
                {
                    if (NumericLineController.NumberNodesActiveDecimals)
                    {
                        checkProgressResult = CheckProgressDecimals(true, myParsed, result);
                        isProgressCorrect = myParsed.ApproximatelyThreshold(result, ApproximatelyThreshold);
                    }
                    else
                    {
                        checkProgressResult = CheckProgress(true, (int)myParsed, (int)result);
                        isProgressCorrect = myParsed == result;
                    }
                }
                
                // When the operand is empty or CheckProgress accepted it, the node gets neutral
                // colours; otherwise it turns green or red according to the exact or approximate
                // match. The return value is the match, whatever colour was chosen.
                if (string.IsNullOrEmpty(_inputOperandField.Text) || checkProgressResult)
                {
                    _nodeBackground.color = _defaultColor;
                    InputOperandField.image.color = _stickImage.color = _nodeColors[(int)NodeColorIndexes.Default].Outline;
                }
                else
                {
                    ChangeNodeColor(isProgressCorrect ? NodeColorIndexes.Green : NodeColorIndexes.Red);
                }

                return isProgressCorrect;
            }

            // With result checking off, an exact match turns the node green and anything else
            // leaves it neutral, so it never turns red in this mode.
            isCorrect = myParsed == result;
            
            if (string.IsNullOrEmpty(_inputOperandField.Text) || !isCorrect)
            {
                _nodeBackground.color = _defaultColor;
                InputOperandField.image.color = _stickImage.color = _nodeColors[(int)NodeColorIndexes.Default].Outline;
            }
            else
            {
                ChangeNodeColor(NodeColorIndexes.Green);
            }

            return isCorrect;
        }
        
        /// <summary>
        /// Is executed when the arrow animation has finished, it adds the node automatically or shows the operation
        /// fields
        /// </summary>
        /// <param name="bezier"></param>
        private void OnArrowAnimationEnded(Bezier bezier)
        {
            // Re-enables the gesture that CheckGesture or AddNodeAutomatically disabled, and
            // unsubscribes so a later animation of the same arrow does not run this handler twice.
            _gesture.IsListeningEnable = true;
            bezier.OnAnimationEnded -= OnArrowAnimationEnded;
    
            // A rightward arrow creates a summation child and any other direction a subtraction
            // child, placed at the arrow's end point.
            if (bezier.Direction == GestureController.Direction.right)
            {
                AddRightNode(bezier.EndPoint, true);
            }
            else
            {
                AddLeftNode(bezier.EndPoint, true);
            }
        }
        
        /// <summary>
        /// Entry points that map a side to its operator: right is summation and left is
        /// subtraction.
        /// </summary>
        public void AddRightNode(Vector3 position, bool autoSelect = true)
        {
            AddNode(NumericLineController.Operator.Summatory, position, autoSelect);
        }

        public void AddLeftNode(Vector3 position, bool autoSelect = true)
        {
            AddNode(NumericLineController.Operator.Substraction, position, autoSelect);
        }

        #endregion User interaction private methods
        
        #endregion _Private methods_

        #region Public methods

        #region User interaction public methods

        /// <summary>
        /// Checks if the hand tutorial can be visible when the drag zone is pointer down.
        /// </summary>
        public void OnDragZonePointerDown()
        {
            // A capture starts only when none is running, the gesture is listening, no child
            // exists yet and this operand is valid. A visible hand tutorial is hidden first, and
            // the bounds coroutine starts watching the pointer's height.
            if (!_gesture.IsCapturing && _gesture.IsListeningEnable && CanChildrenNodeBeCreated && _isInputValid)
            {
                if (_handTutorial.activeSelf)
                {
                    ShowTutorial(false);
                }

                _gesture.OnDragStart();
                _isListeningCaptureEnable = true;
                _checkGestureBoundsCoroutine = CheckGestureBoundsCoroutine();
                StartCoroutine(_checkGestureBoundsCoroutine);
                
                return;
            }
            
            // Marks that no capture was started, so the matching pointer up is ignored.
            _isListeningCaptureEnable = false;
        }
    
        /// <summary>
        /// If dragZone is still active, disable it
        /// </summary>
        public void OnDragZonePointerUp()
        {
            // Returns early when no capture was started, or once after the bounds coroutine
            // already ended the drag; in the second case the flag is cleared so the next drag
            // works.
            if (!_isListeningCaptureEnable || _isForcedDragZonePointerUp)
            {
                _isForcedDragZonePointerUp = false;
                return;
            }
            
            if (_checkGestureBoundsCoroutine != null)
            {
                StopCoroutine(_checkGestureBoundsCoroutine);
                _checkGestureBoundsCoroutine = null;

            }
            
            // The gesture must be ended before CheckGesture reads its direction and extreme
            // points.
            _gesture.OnDragEnd();
            CheckGesture();
        }
         
        /// <summary>
        /// Called when the input changes, check the color of the jump arrow NOT INPUT_OPERAND
        /// </summary>
        /// <param name="newValue">Given string value</param>
        public void OnInputValueIsModified(string newValue)
        {
            // Handler for the jump inputs; the operand handler below takes the other branch of the
            // shared method.
            OnAnyInputIsValueIsModified(false, newValue);
        }

        /// <summary>
        /// Called when the input changes, check the color of the input in case it's correct or not INPUT_OPERAND
        /// </summary>
        /// <param name="newValue">Given string value</param>
        public void OnInputOperandValueIsModified(string newValue)
        {
            OnAnyInputIsValueIsModified(true, newValue);
        }
        
        /// <summary>
        /// Force the node state to show or not.
        /// </summary>
        /// <param name="show">Show or hide the node.</param>
        public void ShowNode(bool show = true)
        {
            // Shows or hides the parts the user sees and touches: stick, operand input and drag
            // zone.
            _stickImage.gameObject.SetActive(show);
            _inputOperandField.gameObject.SetActive(show);
            _dragZone.SetActive(show);
        }
        
        /// <summary>
        /// Called when the input changes, or is unFocused, check the color of the operand given
        /// </summary>
        /// <param name="isOperandInput">Gets if the input is for the operand or one of the operators</param>
        /// <param name="newValue">Input value</param>
        private void OnAnyInputIsValueIsModified(bool isOperandInput, string newValue)
        {
            // Jump value edited. The child stays open only while the focused jump input has text
            // and, through CheckJumpOk, fits between its neighbours.
            if (isOperandInput == false)
            {
                var continueCheckingTransition = (_plusArrowInput.IsFocused && _plusArrowInput.Text.Length > 0) || (_minusArrowInput.IsFocused && _minusArrowInput.Text.Length > 0);
                
                // Operator input 
                if (_plusArrowInput.IsFocused)
                {
                    if (!continueCheckingTransition)
                    {
                        _numberNode._rightNode._controller.ChangeNodeColor(NodeColorIndexes.Default);
                    }
                    else
                    {
                        continueCheckingTransition = CheckJumpOk(1);
                    }
                    
                    // The child's old value no longer matches the new jump, so it is cleared,
                    // marked invalid and shown only if the jump is still acceptable.
                    _numberNode._rightNode._controller._inputOperandField.Text = string.Empty;
                    _numberNode._rightNode._controller._inputOperandField.gameObject.SetActive(continueCheckingTransition);
                    _numberNode._rightNode._controller._isInputValid = false;
                    _numberNode._rightNode._controller._stickImage.gameObject.SetActive(continueCheckingTransition);
                   
                    if(_isDragZoneAllowed)
                    {
                        _numberNode._rightNode._controller._dragZone.SetActive(continueCheckingTransition);
                    }

                    
                    // Grandchildren were built on the child's old value, so both are destroyed.
                    if (_numberNode._rightNode._rightNode != null)
                    {
                        _numberNode._rightNode._rightNode._controller.DestroyNode();
                    }
                    
                    if (_numberNode._rightNode._leftNode != null)
                    {
                        _numberNode._rightNode._leftNode._controller.DestroyNode();
                    }
                }
                else 
                {
                    if (!continueCheckingTransition)
                    {
                        _numberNode._leftNode._controller.ChangeNodeColor(NodeColorIndexes.Default);
                    }
                    else
                    {
                        continueCheckingTransition = CheckJumpOk(0);
                    }
                    
                    _numberNode._leftNode._controller._inputOperandField.Text = string.Empty;
                    _numberNode._leftNode._controller._inputOperandField.gameObject.SetActive(continueCheckingTransition);
                    _numberNode._leftNode._controller._isInputValid = false;
                    _numberNode._leftNode._controller._stickImage.gameObject.SetActive(continueCheckingTransition);
                    
                    if(_isDragZoneAllowed)
                    {
                        _numberNode._leftNode._controller._dragZone.SetActive(continueCheckingTransition);
                    }

                    if (_numberNode._leftNode._rightNode != null)
                    {
                        _numberNode._leftNode._rightNode._controller.DestroyNode();
                    }
                    
                    if (_numberNode._leftNode._leftNode != null)
                    {
                        _numberNode._leftNode._leftNode._controller.DestroyNode();
                    }
                }
            }
            else
            {
                // Operand edited: validity is recomputed, which also recolours the node, and only
                // the root toggles the hand tutorial from it.
                _isInputValid = IsResultCorrect();
                
                if (_isInputValid && _numberNode._parent == null)
                {
                    ShowTutorial();
                }
                else if (_numberNode._parent == null)
                {
                    ShowTutorial(false);
                }
                
                // With auto-check on, both children are removed because their values depended on
                // this operand.
                if (_autoCheckOnModifiedOperand)
                {
                    if (_numberNode._leftNode != null)
                    {
                        DestroyNode(0);
                    }
                    
                    if (_numberNode._rightNode != null)
                    {
                        DestroyNode(1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Modify the states of the node, arrow, input and number
        /// </summary>
        /// <param name="g">actual game object</param>
        public void OnInputFocused(GameObject g)
        {
            // The focused object is compared with the minus input: a match gives arrow 0, and
            // anything else gives arrow 1.
            Focus(false, _minusArrowInput.gameObject == g ? 0 : 1);
        }

        public void OnInputOperandFocused()
        {
            Focus(true);
        }

        /// <summary>
        /// Coroutines cannot be started on an inactive object, so unfocus does nothing while the
        /// node is inactive.
        /// </summary>
        public void OnInputUnFocused()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
     
            StartCoroutine(UnFocusCoroutine());
        }
        
        public void OnInputOperandUnFocused()
        {
            if(!gameObject.activeSelf)
            {
                return;
            }
     
            StartCoroutine(UnFocusCoroutine(true));
        }

        /// <summary>
        /// Waits for the mouse to be UP in order to execute the unfocused
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator DelayedUnFocus(bool isOperandType)
        {
            // Polls each frame until the left mouse button is released, then unfocuses and clears
            // the flag, which ends the loop. If the flag is cleared elsewhere first, the loop
            // exits without unfocusing.
            while (_isActionButtonPressedDown)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    UnFocus(isOperandType);
                    _isActionButtonPressedDown = false;
                }
                
                yield return null;
            }
        }

        #endregion User interaction public methods

        #region Updaters and actions

        /// <summary>
        /// Change the states when a focus is made
        /// </summary>
        /// <param name="isOperandType">Is using the operand input?</param>
        /// <param name="index">Direction of the arrows (left,right)</param>
        private void Focus(bool isOperandType, int index = -1)
        {
            // Moving the node to the last sibling draws it above the other nodes in the UI.
            if (isOperandType)
            {
                transform.SetAsLastSibling();
                if (_deleteNodeButton != null && _isDeleteArrowButtonAutomaticShow)
                {
                    _deleteNodeButton.gameObject.SetActive(true);
                }

                // An empty operand, the root, or disabled result checking gets neutral colours
                // with no evaluation.
                if (string.IsNullOrEmpty(_inputOperandField.Text) || _numberNode._parent == null || !NumericLineController.IsNodeResultCheckActive)
                {
                    _nodeBackground.color = _defaultColor;
                    _inputOperandField.image.color = _stickImage.color = _nodeColors[(int)NodeColorIndexes.Default].Outline;
                    return;
                }

                bool result;
                if (NumericLineController.NumberNodesActiveDecimals)
                {
                    result = CheckProgressDecimals();    
                }
                else
                {
                    result = CheckProgress();
                }

                // When the progress check accepts, the colours are neutral; otherwise
                // IsResultCorrect decides between green and red, and the colour it applied on its
                // own is replaced by ChangeNodeColor.
                if (result)
                {
                    _nodeBackground.color = _defaultColor;
                    InputOperandField.image.color = _stickImage.color = _nodeColors[(int)NodeColorIndexes.Default].Outline;
                }
                else
                {
                    ChangeNodeColor(IsResultCorrect() ? NodeColorIndexes.Green : NodeColorIndexes.Red);
                }
            }
            else
            {
                // Jump input focused: the jump's background is highlighted with its operator
                // colour and the matching child is brought to the front, so that child must exist.
                transform.SetAsLastSibling();

                if(index == 0)
                {
                    _jumpBackgrounds[1].color = _substractionColor;
                    _numberNode._leftNode._controller.transform.SetAsLastSibling();
                }
                else
                {
                    _jumpBackgrounds[0].color = _summatoryColor;
                    _numberNode._rightNode._controller.transform.SetAsLastSibling();
                }
                
                if (_isDeleteArrowButtonAutomaticShow)
                {
                    _deleteArrowButtons[index].gameObject.SetActive(true);
                }
                
                // Remembers which arrow was focused so that the matching UnFocus hides the right
                // delete button.
                _selectedInputQueue.Enqueue(index);
            }
        }

        /// <summary>
        /// Change the states when an unFocus is made 
        /// </summary>
        /// <param name="operandType">Gets if the input is from the operand input or one of the operators, 
        /// true means operand input, and false operator input</param>
        private void UnFocus(bool operandType)
        {
            if (operandType)
            {
                // The operand's delete button is hidden whatever the value.
                if (_deleteNodeButton != null)
                {
                    _deleteNodeButton.gameObject.SetActive(false);
                }
                
                if (string.IsNullOrEmpty(_inputOperandField.Text) || _numberNode._parent == null || !NumericLineController.IsNodeResultCheckActive)
                {
                    ChangeNodeColor(NodeColorIndexes.Default);
                    return;
                }

                // When this node has a child and its result is correct, it shows the stick colour
                // and default background used for nodes that have children; otherwise it turns
                // green or red. IsResultCorrect recolours on every call, and the colour set last
                // is the one that stays.
                if ((_numberNode._rightNode != null && IsResultCorrect() || _numberNode._leftNode != null && IsResultCorrect()))
                {
                    _numberNode._controller._inputOperandField.image.color = _numberNode._controller._stickImage.color = _stickColor;
                    _numberNode._controller._nodeBackground.color = _nodeColors[(int)NodeColorIndexes.Default].Background;
                }
                else
                {
                    ChangeNodeColor(IsResultCorrect() ? NodeColorIndexes.Green : NodeColorIndexes.Red);
                }
            }
            else
            {
                // Acts only if an operator focus was recorded. It hides that arrow's delete
                // button, clears both jump tints to white, and removes any jump left blank by
                // invoking its delete button's click handlers.
                if(_selectedInputQueue.Count > 0)
                {
                    if (_isDeleteArrowButtonAutomaticShow)
                    {
                        _deleteArrowButtons[_selectedInputQueue.Dequeue()].gameObject.SetActive(false);
                    }
                    
                    _jumpBackgrounds[0].color = _jumpBackgrounds[1].color = Color.white;
    
                    if (string.IsNullOrEmpty(_plusArrowInput.Text))
                    {
                        _deleteArrowButtons[1].onClick.Invoke();
                    }
                    
                    if (string.IsNullOrEmpty(_minusArrowInput.Text))
                    {
                        _deleteArrowButtons[0].onClick.Invoke();
                    }
                }
            }
        }
        
    
        /// <summary>
        /// Starts the unFocus method, with a delay in order to detect the attached input
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator UnFocusCoroutine(bool isOperandType = false)
        {
            // Waiting until the end of the frame lets other focus changes of this frame happen
            // first; if the action button is still marked as held, unfocus is handed to
            // DelayedUnFocus.
            yield return new WaitForEndOfFrame();

            if(_isActionButtonPressedDown == false)
            {
                UnFocus(isOperandType);
            }
            else
            {
                StartCoroutine(DelayedUnFocus(isOperandType));
            }
        }
        
        /// <summary>
        /// Executed from tutorial animation in order to make last changes without need of UpdateMethod
        /// </summary>
        public void ActiveActionButtonsFlag()
        {
            _isActionButtonPressedDown = true;
        }

        /// <summary>
        /// Hides and empties the jump input on the given side and removes that arrow's drawn line.
        /// </summary>
        private void DestroyArrow(int arrowIndex)
        {
            if (arrowIndex == 0)
            {
                _minusArrowInput.gameObject.SetActive(false);
                _minusArrowInput.Text = string.Empty;
            }
            else
            {
                _plusArrowInput.gameObject.SetActive(false);
                _plusArrowInput.Text = string.Empty;
            }

            _directionArrows[arrowIndex].DestroyLine();
        }
        
        /// <summary>
        /// Destroy this node and the orphan nodes from it
        /// </summary>
        /// <param name="direction">0 is leftNode,1 is rightNode</param>
        public void DestroyNode(int direction)
        {
            // Removes the child on the given side (0 left, 1 right) through its own DestroyNode,
            // which also clears this node's link; any other value, or a missing child, does
            // nothing.
            if (direction == 1 && _numberNode._rightNode != null)
            {
                _numberNode._rightNode._controller.DestroyNode();
                return;
            }

            if (direction == 0 && _numberNode._leftNode != null)
            {
                _numberNode._leftNode._controller.DestroyNode();
            } 
        }

        /// <summary>
        /// Destroy this node and the orphan nodes from it
        /// </summary>
        /// <param name="checkNodeSprite">Gets if the node will update the node sprite or not</param>
        public void DestroyNode(bool checkNodeSprite = true)
        {
            // Detaches from the parent first: the line-wide counter goes down, and the parent's
            // arrow on this side is removed, its jump input unlocked and its link cleared.
            if (_numberNode._parent != null)
            {
                if (_numberNode._parent._leftNode == _numberNode)
                {
                    _totalLeftChilds--;
                    _numberNode._parent._controller.DestroyArrow(0);
                    _numberNode._parent._controller.MinusArrowInput.IsLocked = false;
                    _numberNode._parent._leftNode = null;
                }
                else
                {
                    _totalRightChilds--;
                    _numberNode._parent._controller.DestroyArrow(1);
                    _numberNode._parent._rightNode = null;
                    _numberNode._parent._controller.PlusArrowInput.IsLocked = false;
                }
                
                // Runs IsResultCorrect on this node before it goes, so its colours and validity
                // are refreshed.
                if (checkNodeSprite)
                {
                    IsResultCorrect();
                }
            }

            // Children are destroyed with false, so the result check runs only for the node where
            // the deletion started; each child first unlinks itself from this node.
            if (_numberNode._leftNode != null)
            {
                _numberNode._leftNode._controller.DestroyNode(false);
            }
            
            if (_numberNode._rightNode != null)
            {
                _numberNode._rightNode._controller.DestroyNode(false);
            }

            // Listeners hear about the node before Unity destroys its GameObject, which happens
            // later in the frame.
            OnNumberNodeIsDestroyed?.Invoke(_numberNode._controller);
            Destroy(gameObject);
        }

        private void AddNode(NumericLineController.Operator operatorType, Vector3 position, bool autoSelect = true)
        {
            // The counter rises before the node exists, so the line-wide counts already include
            // it.
            if (operatorType == NumericLineController.Operator.Substraction)
            {
                _totalLeftChilds++;
            }
            else
            {
                _totalRightChilds++;
            }

            // The new node starts with empty text and is linked both ways: this node gets it as
            // its left or right child, and it gets this node as its parent.
            var node = NumericLineController.CreateNumberNode(string.Empty, position);
            node._operationValue = -1;
            
            if (operatorType == NumericLineController.Operator.Substraction)
            {
                _numberNode._leftNode = node;
            }
            else
            {
                _numberNode._rightNode = node;
            }

            node._parent = _numberNode;
            node._controller.ChangeNodeColor(NodeColorIndexes.Default);
            
            // A non-root node that gains a child switches to the stick colour with the default
            // background.
            if (_numberNode._parent != null)
            {
                _numberNode._controller.InputOperandField.image.color = _numberNode._controller._stickImage.color = _stickColor;
                _numberNode._controller._nodeBackground.color = _nodeColors[(int)NodeColorIndexes.Default].Background;
            }
            // The child stays hidden until a valid jump value reveals it through
            // OnAnyInputIsValueIsModified.
            node._controller._inputOperandField.gameObject.SetActive(false);
            node._controller._stickImage.gameObject.SetActive(false);
            node._controller._dragZone.SetActive(false);

            if (_lastAutoAddNodeOpts != null)
            {
                // Writes the jump value without firing the modified callback, so the child is not
                // cleared or hidden by it. This has to come first because AutoSolve parses this
                // jump text.
                if (NumericLineController.Operator.Substraction == _lastAutoAddNodeOpts.Value._operatorType)
                {
                    _minusArrowInput.SetWithoutModifiedCallback(_lastAutoAddNodeOpts.Value._inputValue.NumberToString());
                }
                else
                {
                    _plusArrowInput.SetWithoutModifiedCallback(_lastAutoAddNodeOpts.Value._inputValue.NumberToString());
                }
                
                if (_lastAutoAddNodeOpts.Value._autoSolve)
                {
                    node._controller.AutoSolve();
                }

                node._controller.InputOperandField.IsLocked = _lastAutoAddNodeOpts.Value._isOperandInputLocked;
                
                // Locked automatic additions keep the user from removing or editing the jump. The
                // child also stops destroying its own children when its operand changes.
                if (_lastAutoAddNodeOpts.Value._isInputsLocked)
                {
                    IsDeleteArrowButtonAutomaticShow = false;
                    
                    if (_deleteNodeButton != null)
                    {
                        _deleteNodeButton.gameObject.SetActive(false);
                    }

                    if (operatorType == NumericLineController.Operator.Substraction)
                    {
                        _minusArrowInput.IsLocked = true;
                    }
                    else
                    {
                        _plusArrowInput.IsLocked = true;
                    }

                    node._controller.IsDeleteArrowButtonAutomaticShow = false;
                    node._controller._autoCheckOnModifiedOperand = false;
                }

                // The child is revealed at once. The last assignment wins, so its operand lock
                // ends up equal to its ManuallyCreated flag.
                node._controller.ShowNode();
                node._controller.InputOperandField.IsLocked = node._controller.ManuallyCreated;
            }

            // Automatic additions never focus the jump input. Clearing the options makes the next
            // gesture-made child a normal one.
            ActiveOperationFields(operatorType, _lastAutoAddNodeOpts == null ? autoSelect : false);
            _lastAutoAddNodeOpts = null;

            OnChildIsCreated?.Invoke(node._controller);
        }

        /// <summary>
        /// Freezes this node's jumps: no delete buttons, both jump inputs locked, and operand edits
        /// no longer destroy children.
        /// </summary>
        public void LockNode()
        {
            IsDeleteArrowButtonAutomaticShow = false;
                    
            if (_deleteNodeButton != null)
            {
                _deleteNodeButton.gameObject.SetActive(false);
            }
            
            _minusArrowInput.IsLocked = true;
            _plusArrowInput.IsLocked = true;
            IsDeleteArrowButtonAutomaticShow = false;
            AutoCheckOnModifiedOperand = false;
        }

        /// <summary>
        /// The start point is the node's x on the baseline raised by 0.02, with the same depth rule
        /// as CheckGesture. The step is the horizontal span divided by _maxJumps: a span of 10 with
        /// 5 jumps and Double width gives a jump of 4.
        /// </summary>
        public void AddNodeAutomatically(AutoAddNodeOptions opts)
        {
            _lastAutoAddNodeOpts = opts;
            
            var maxBounds = transform.position;
            maxBounds.y = _horizontalBounds[0].position.y + 0.02f;
            maxBounds.z = -(_totalLeftChilds + _totalRightChilds) * 0.1f;
            
            var finalPosition = new Vector3();
            finalPosition.y = maxBounds.y;
            finalPosition.z = maxBounds.z;
            var limitA = _horizontalBounds[0].position;
            var limitB = _horizontalBounds[1].position;
            limitA.z = limitB.z = maxBounds.z; 
            var maxDistance = (limitB - limitA) / opts._maxJumps;
            maxDistance.y = maxDistance.z = 0;
            var overflow = false;
            
            if (opts._operatorType == NumericLineController.Operator.Substraction)
            {
                // From the root, or when the last node's parent already shows its jump input on
                // this side, the end is a full step away. Otherwise the end is halfway toward the
                // last node's parent's operand, and the arc is raised; this needs LastNumberNode
                // to have a parent.
                if (_numberNode == NumericLineController.NumberNodeRoot || 
                    NumericLineController.LastNumberNode._parent._controller.MinusArrowInput.gameObject.activeSelf)
                {
                    finalPosition = maxBounds - (int)opts._jumpWidthMultiplier * maxDistance;
                }
                else
                {
                    finalPosition = new Vector3((maxBounds.x + NumericLineController.LastNumberNode._parent._controller.InputOperandField.gameObject.transform.position.x) / 2f, maxBounds.y, maxBounds.z);
                    overflow = true;
                }
            }
            else
            {
                if (_numberNode == NumericLineController.NumberNodeRoot ||
                    NumericLineController.LastNumberNode._parent._controller.PlusArrowInput.gameObject.activeSelf)
                {
                    finalPosition = maxBounds + (int)opts._jumpWidthMultiplier * maxDistance;
                }
                else
                {
                    finalPosition = new Vector3((maxBounds.x + NumericLineController.LastNumberNode._parent._controller.InputOperandField.gameObject.transform.position.x) / 2f, maxBounds.y, maxBounds.z);
                    overflow = true;
                }
            } 

            var arrowIndex = opts._operatorType == NumericLineController.Operator.Substraction ? 0 : 1;
            // The peak is the lower vertical bound, plus that bound's y divided by 1.25 when
            // raised: a bound at y 2 gives a peak of 2 normally and 3.6 when raised.
            _directionArrows[arrowIndex].SetParable(maxBounds, finalPosition, _verticalBounds[0].position.y + (overflow ? _verticalBounds[0].position.y / 1.25f : 0));
            // When the animation ends, OnArrowAnimationEnded calls AddNode, which reads the
            // options stored above.
            _directionArrows[arrowIndex].OnAnimationEnded += OnArrowAnimationEnded;
            _directionArrows[arrowIndex].DrawAnimated(0.25f);
            
            if (_handTutorial.activeSelf)
            {
                ShowTutorial(false);
            }
        }
        
        /// <summary>
        /// Fills the operand with the parent's operand minus (left child) or plus (right child) its
        /// jump value; both texts must be integers because int.Parse throws otherwise. Parent 10
        /// with a right jump of 4 gives 14, written without the modified callback.
        /// </summary>
        public void AutoSolve()
        {
            var parentNode = _numberNode._parent;
            
            if (parentNode != null)
            {
                var operatorIndex = parentNode._leftNode == _numberNode ? 0 : 1;
                int myInput = int.Parse(parentNode._controller._inputOperandField.Text);
                int otherOperator = int.Parse(operatorIndex == 0 ? parentNode._controller._minusArrowInput.Text : parentNode._controller._plusArrowInput.Text);
                _isInputValid = true;
                _inputOperandField.SetWithoutModifiedCallback((operatorIndex == 0) ? (myInput - otherOperator).NumberToString() : (myInput + otherOperator).NumberToString());
            }
        }

        #endregion Updaters and actions

        #endregion Public methods

        #region Static methods

        /// <summary>
        /// Clears the counters shared by all nodes, so they must be reset before a new line is
        /// built.
        /// </summary>
        public static void Reboot()
        {
            _totalLeftChilds = _totalRightChilds = 0;
        }

        #endregion Static methods

        #region Getters and Setters

        #region Node variables and components

        /// <summary>
        /// Nearly every method dereferences this, so it must be assigned before the node is used;
        /// AddNode reads it through the child's controller.
        /// </summary>
        public NumericLineController.NumberNode AttachedNumberNode
        {
            get { return _numberNode; }
            set { _numberNode = value; }
        }
        
        private NumericLineController.NumberNode _numberNode = null;
        
        /// <summary>
        /// Input field of the operand
        /// </summary>
        public QuavezoInputField InputOperandField
        {
            get { return _inputOperandField; }
            set { _inputOperandField = value; }
        }

        public Bezier[] DirectionArrows { get { return _directionArrows; } }

        public Transform[] VerticalBounds { get {  return _verticalBounds; } }

        public GestureController Gesture {
            get { return _gesture; }
            set { _gesture = value; }
        }

        public Button DeleteNodeButton
        {
            get { return _deleteNodeButton; }
        }

        /// <summary>
        /// Input field of the right operator
        /// </summary>
        public QuavezoInputField PlusArrowInput
        {
            get { return _plusArrowInput; }
        }

        /// <summary>
        /// Input field of the left operator
        /// </summary>
        public QuavezoInputField MinusArrowInput
        {
            get { return _minusArrowInput; }
        }  

        public bool IsDeleteArrowButtonAutomaticShow
        {
            get { return _isDeleteArrowButtonAutomaticShow; }
            set { _isDeleteArrowButtonAutomaticShow = value; }
        }

        public GameObject HandTutorial { get { return _handTutorial; } }
        public GameObject DragZone { get { return _dragZone; } }

        public bool IsDragZoneAllowed {
            get { return _isDragZoneAllowed; }
            set { _isDragZoneAllowed = value; }
        }

        /// <summary>
        /// When true, the operand input is locked in SelectInitialNode and after automatic
        /// additions.
        /// </summary>
        public bool ManuallyCreated { get; set; } = false;

        public bool AutoCheckOnModifiedOperand
        {
            get { return _autoCheckOnModifiedOperand; }
            set { _autoCheckOnModifiedOperand = value; }
        }

        #endregion Variables and values

        #region Getters only
    
        /// <summary>
        /// Checks it's correct to create more node childrens or not
        /// If there are already created all 2 childrens, doesn't allow more creations
        /// </summary>
        private bool CanChildrenNodeBeCreated
        {
            // Allows at most one jump per node: creation needs both sides empty and the line's
            // global permission.
            get
            {
                return _numberNode._rightNode == null && 
                       _numberNode._leftNode == null && 
                       NumericLineController.CanNodeBeCreated;
            }
        }

        /// <summary>
        /// Checks if the node has a child or not, used for aesthetic animations
        /// </summary>
        private bool HasAttachedNodes
        {
            // Reads the line-wide counters, not this node's links: it is true only when the line
            // has at least one left child and at least one right child.
            get { return _totalLeftChilds != 0 && _totalRightChilds != 0; }
        }

        /// <summary>
        /// Tells if you are in the root node controller.
        /// </summary>
        private bool FirstNodeEnabled
        {
            // True only for a node with a NumberNode and no parent, which is the root.
            get { return _numberNode != null && _numberNode._parent == null; }
        }

        private float ApproximatelyThreshold
        {
            get
            {
                // Tolerance one digit finer than the allowed decimals: a maximum of 2 decimals
                // gives 1/10^3 = 0.001.
                return 1f / Mathf.Pow(10, NumericLineController.NumberNodeMaxDecimals + 1);
            }
        }
        
        #endregion Getters only
        
        #endregion Getters and Setters
    }
}
