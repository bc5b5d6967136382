/*
 * Runs a numeric-line exercise in which each statement has a start number and a series of signed
 * jumps, and the learner builds nodes on a NumericLineController to reach the result.
 * LoadStatement resets the line and, for random packs, generates a statement from the current
 * pack's range. It then derives the expected result and net jump, shows the statement text and may
 * place a locked root node. Submission runs as a coroutine that checks the nodes against the
 * derived result, gives colour feedback and then hands off to the base applet. HelpAction rebuilds
 * or fills in nodes step by step, and the _isReady flag blocks submission while these coroutines
 * run.
 */
using Contents.Widgets.NumericLine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Contents.Widgets.NumericLine.NumericLineController;
using AddNodeOptions = Contents.Widgets.NumericLine.NumberNodeController.AutoAddNodeOptions;
using JumpWidth = Contents.Widgets.NumericLine.NumberNodeController.JumpWidth;
using NodeColorIndexes = Contents.Widgets.NumericLine.NumberNodeController.NodeColorIndexes;
using Operator = Contents.Widgets.NumericLine.NumericLineController.Operator;

public class A39Controller : Core.Contents.Applet
{
    [Header("Activity Attributes")]
    [SerializeField] private Statement[] _statements;
    [SerializeField] private PackInfo[] _packInfos;
    [SerializeField] private NumericLineController _numericLine;
    /// <summary>
    /// Translation ids chosen by _currentOperand: index 0 when the statement's result exceeds its
    /// start number, index 1 otherwise.
    /// </summary>
    readonly string[] MAIN_TEXTS_ID = { "C120", "C121" };
    /// <summary>
    /// Direction of the current statement's first jump; it sets the root node's tutorial direction
    /// and which node RequiredInputIsSet reads. Indexing Jumps[0] throws if the statement has no
    /// jumps.
    /// </summary>
    Operator TutorialDirection => _statements[CurrentStatement].Jumps[0].Direction;
    bool RandomStatements => _packInfos[CurrentPack].PackType == PackType.RandomStatements;
    /// <summary>
    /// Submission gate: cleared while the submit and help coroutines run, and set again by Start,
    /// ResetStatement and the end of each help coroutine.
    /// </summary>
    bool _isReady;
    /// <summary>
    /// Derived per statement by SetStatementValues: the expected final number, the absolute net
    /// jump shown in the text, and the text id index.
    /// </summary>
    int _operationSecondOperand, _operationResult, _currentOperand;
    readonly IEnumerator _statementCoroutine;
    /// <summary>
    /// Serialized statement data; Solution is compared only for random packs, where
    /// GenerateRandomStatementJumps overwrites it together with StartNumber and Jumps.
    /// </summary>
    [Serializable] private struct Statement
    {
        [SerializeField] private int _startNumber;
        [SerializeField] private Jump[] _jumps;
        [SerializeField] private bool _isFisrtNumberPositioned;
        [SerializeField] private int _solution;
        public int StartNumber { get => _startNumber; set => _startNumber = value; }
        public Jump[] Jumps { get => _jumps; set => _jumps = value; }
        public bool IsFirstNumberPositioned => _isFisrtNumberPositioned;
        public int Solution { get => _solution; set => _solution = value; }
    }

    [Serializable] private struct Jump
    {
        [SerializeField] private Operator _direction;
        [SerializeField] private int _value;
        public int Value { get => _value; set => _value = value; }
        public Operator Direction { get => _direction; set => _direction = value; }
    }

    private enum PackType { DefinedStatements, RandomStatements }

    /// <summary>
    /// ValuesRange and JumpType are read only by GenerateRandomStatement, which runs only for
    /// RandomStatements packs.
    /// </summary>
    [Serializable] private struct PackInfo
    {
        [SerializeField] private PackType _packType;
        [Header("Random statement values")]
        [SerializeField] private Vector2Int _range;
        [SerializeField] private PackJumpType _jumpType;

        public PackType PackType => _packType;
        public Vector2Int ValuesRange => _range;
        public PackJumpType JumpType => _jumpType;
    }

    private enum PackJumpType { Summatory, Substraction, Random }

    /// <summary>
    /// The creation handler re-points the root's tutorial each time the root node is created, since
    /// LoadStatement and HelpAction destroy and rebuild it.
    /// </summary>
    private void Start()
    {
        OnInit();
        _isReady = true;

        _numericLine.OnNodeIsCreated += (root) =>
        {
            if (root == NumberNodeRoot._controller)
            {
                NumberNodeRoot._controller.ChangeTutorialDirection(TutorialDirection);
            }
        };

        // If the numeric line is not loaded yet, the first statement is loaded from its OnLoad
        // event instead of immediately.
        if (_numericLine.IsLoaded)
        {
            LoadStatement();
        }
        else
        {
            _numericLine.OnLoad += LoadStatement;
        }

        // The line's blocking panel is shown exactly while the applet UI is locked.
        UI.OnLockEvent += () => _numericLine.BlockingPanelActive = true;

        UI.OnUnlockEvent += () => _numericLine.BlockingPanelActive = false;
    }

    /// <summary>
    /// Passes only if the last node reports a correct result; random packs then compare the typed
    /// number with Solution, while defined packs require parseable jump values and compare the
    /// answer text with _operationResult.
    /// </summary>
    private bool IsInputOk()
    {
        if (!LastNumberNode._controller.IsResultCorrect())
        {
            return false;
        }

        if (RandomStatements)
        {
            // A failed parse leaves userValue at 0, so unparsable text passes only when the
            // solution is 0.
            int.TryParse(LastNumberNode._controller.InputOperandField.Text, out int userValue);

            return userValue == _statements[CurrentStatement].Solution;
        }

        // Every node linked to a neighbour must hold a parseable value in the arrow on that side;
        // the left link is checked first, so a node with both links is only tested on its minus
        // arrow.
        for (int i = 0; i < NumberNodes.Count; i++)
        {
            if (NumberNodes[i]._leftNode != null)
            {
                if (!int.TryParse(NumberNodes[i]._controller.MinusArrowInput.AttachedText.text, out int userValue))
                {
                    print("Cannot parse: " + NumberNodes[i]._controller.MinusArrowInput.AttachedText.text);

                    return false;
                }
            }
            else if (NumberNodes[i]._rightNode != null)
            {
                if (!int.TryParse(NumberNodes[i]._controller.PlusArrowInput.AttachedText.text, out int userValue))
                {
                    print("Cannot parse: " + NumberNodes[i]._controller.PlusArrowInput.AttachedText.text);

                    return false;
                }
            }
        }

        // With a single node the root holds the answer, otherwise the last node does; the check
        // compares text, so "12" matches a result of 12 but "012" does not.
        if (NumberNodes.Count == 1)
        {
            return NumberNodeRoot != null && NumberNodeRoot._controller.InputOperandField.AttachedText.text == _operationResult.ToString();
        }
        else
        {
            return NumberNodeRoot != null && LastNumberNode._controller.InputOperandField.AttachedText.text == _operationResult.ToString();
        }
    }

    public override void OnSubmitButtonClick()
    {
        if (!_isReady)
        {
            return;
        }

        StartCoroutine(SubmitButtonCoroutine());
    }

    /// <summary>
    /// UI stays locked and _isReady false for the whole check and feedback delay, so repeated
    /// clicks start no second check.
    /// </summary>
    private IEnumerator SubmitButtonCoroutine()
    {
        LockUI();
        _isReady = false;

        LastResult = IsInputOk();

        if (NumberNodes.Count > 0 && !LastResult)
        {
            LastNumberNode._controller.ChangeNodeColor(NodeColorIndexes.Red, false);

            // On the final step a wrong answer is replaced after one second by the correct result,
            // shown in green.
            if (CurrentStep == MaxSteps)
            {
                yield return new WaitForSeconds(1f);

                LastNumberNode._controller.InputOperandField.AttachedText.text = Utils.UtilFunctions.NumberToString(_operationResult);

                LastNumberNode._controller.ChangeNodeColor(NodeColorIndexes.Green, false);
            }

            yield return new WaitForSeconds(2f);
        }

        UnLockUI();

        // _isReady is left false here; ResetStatement or a help coroutine sets it back.
        base.OnSubmitButtonClick();
    }

    /// <summary>
    /// ResetStatement runs first so the previous root is destroyed; random generation must precede
    /// SetStatementValues, which reads the statement's start number and jumps.
    /// </summary>
    protected override void LoadStatement()
    {
        ResetStatement();

        base.LoadStatement();

        if (RandomStatements)
        {
            GenerateRandomStatement();
        }

        SetStatementValues();

        _numericLine.ActiveTutorial(true, (int)_statements[CurrentStatement].Jumps[0].Direction);
        // The text gets the start number and the absolute net jump, e.g. start 10 with jumps -2
        // and -3 gives result 5, operand 5 and id C121.
        StatementTextComponent.Translator.SetImmediate(MAIN_TEXTS_ID[_currentOperand], new string[] {
            Core.TranslationModule.Components.TextTranslator.ValueToId(_statements[CurrentStatement].StartNumber),
            Core.TranslationModule.Components.TextTranslator.ValueToId(_operationSecondOperand)
        });

        if (_statements[CurrentStatement].IsFirstNumberPositioned)
        {
            CreateFirstNodeManually(true, false);
        }

        // Random statements allow up to five characters per node and defined ones three; decimals
        // are disabled in both cases.
        NumberNodeMaxCharacters = RandomStatements ? 5 : 3;
        NumberNodesActiveDecimals = false;
    }

    /// <summary>
    /// Draws two numbers within the pack's range for the chosen operator, orders them and passes
    /// them to the jump generator, which rebuilds the current statement.
    /// </summary>
    private void GenerateRandomStatement()
    {
        Operator jumpType;
        int start, end;
        Vector2Int range = _packInfos[CurrentPack].ValuesRange;

        if (_packInfos[CurrentPack].JumpType == PackJumpType.Random)
        {
            bool isSummatory = UnityEngine.Random.value > .5f;

            jumpType = isSummatory ? Operator.Summatory : Operator.Substraction;

            if (isSummatory)
            {
                // Integer Random.Range excludes its maximum: with range (0, 20) end falls in
                // 1..18, and end 5 draws start from 5..13.
                end = UnityEngine.Random.Range(range.x + 1, range.y - 1);
                start = UnityEngine.Random.Range(end, range.y - 1 - end);
            }
            else
            {
                end = UnityEngine.Random.Range(range.x, range.y);
                start = UnityEngine.Random.Range(range.x, end);
            }
        }
        else
        {
            // Uses the operator's underlying value: 1 for a Substraction pack, 0 for any other.
            jumpType = (Operator)(_packInfos[CurrentPack].JumpType == PackJumpType.Substraction ? 1 : 0);

            if (jumpType == Operator.Summatory)
            {
                end = UnityEngine.Random.Range(range.x, range.y);
                start = UnityEngine.Random.Range(end, range.y - end);
            }
            else
            {
                end = UnityEngine.Random.Range(range.x, range.y);
                start = UnityEngine.Random.Range(range.x, end);
            }
        }

        // The larger drawn number becomes the start and the smaller the target, e.g. start 3 and
        // end 8 give initial 8 and final 3.
        int initial = start > end ? start : end;
        int final = start > end ? end : start;

        GenerateRandomStatementJumps(initial, final, jumpType);
    }

    /// <summary>
    /// Takes jump sizes from NumericLineJumpsGenerator, gives every jump jumpDirection, and sets
    /// Solution to a plus each jump for direction 0 or minus each jump otherwise; StartNumber
    /// becomes a.
    /// </summary>
    private void GenerateRandomStatementJumps(int a, int b, Operator jumpDirection)
    {
        NumericLineJumpsGenerator generator = new();
        generator.DetermineJumps(a, b, jumpDirection);
        List<int> jumpList = generator.Jumps;
        // _statements holds structs, so writing through the index changes the stored element; a
        // local copy would lose the change.
        _statements[CurrentStatement].Solution = a;
        Jump[] jumps = new Jump[jumpList.Count];

        for (int i = 0; i < jumpList.Count; i++)
        {
            // Array elements of a struct type are written in place, so setting fields on jumps[i]
            // fills the new array directly.
            jumps[i].Value = jumpList[i];
            jumps[i].Direction = jumpDirection;
            _statements[CurrentStatement].Solution += jumpDirection == 0 ? jumps[i].Value : -jumps[i].Value;
        }

        _statements[CurrentStatement].StartNumber = a;
        _statements[CurrentStatement].Jumps = jumps;
    }

    /// <summary>
    /// Example: start 5 with jumps +3 and +4 gives _operationResult 12, _operationSecondOperand 7
    /// and _currentOperand 0.
    /// </summary>
    private void SetStatementValues()
    {
        _operationResult = _statements[CurrentStatement].StartNumber;
        _operationSecondOperand = 0;

        for (int i = 0; i < _statements[CurrentStatement].Jumps.Length; i++)
        {
            if (_statements[CurrentStatement].Jumps[i].Direction == 0)
            {
                _operationResult += _statements[CurrentStatement].Jumps[i].Value;
                _operationSecondOperand += _statements[CurrentStatement].Jumps[i].Value;
            }
            else
            {
                _operationResult -= _statements[CurrentStatement].Jumps[i].Value;
                _operationSecondOperand -= _statements[CurrentStatement].Jumps[i].Value;
            }
        }

        // The sign is dropped because the direction is carried by _currentOperand, which selects
        // the text id.
        _operationSecondOperand = Math.Abs(_operationSecondOperand);
        // A net jump of zero counts as the second case, index 1.
        _currentOperand = _operationResult > _statements[CurrentStatement].StartNumber ? 0 : 1;
    }

    private void CreateFirstNodeManually(bool showTutorial, bool isLocked)
    {
        _numericLine.ActiveTutorial(false, 0);
        // The root is placed at the line extreme indexed by the first jump's direction value.
        Vector3 functionalExtremePosition = _numericLine.FunctionalExtremes[(int)_statements[CurrentStatement].Jumps[0].Direction].position;
        NumberNode root = _numericLine.CreateFirstNodeManually(_statements[CurrentStatement].StartNumber.ToString(), functionalExtremePosition, showTutorial, isLocked);

        // If the line does not return a root, nothing further is configured.
        if (root == null)
        {
            return;
        }

        // Without its delete button the root cannot be removed by the learner, and its value is
        // fixed to the start number.
        Destroy(root._controller.DeleteNodeButton.gameObject);
        root._controller.ChangeTutorialDirection(TutorialDirection);
        root._controller.InputOperandField.AttachedText.text = Utils.UtilFunctions.NumberToString(_statements[CurrentStatement].StartNumber);
        root._controller.InputOperandField.IsLocked = true;
    }

    /// <summary>
    /// Stops the statement coroutine if one is held, destroys any root node and reopens submission.
    /// </summary>
    private void ResetStatement()
    {
        if (_statementCoroutine != null)
        {
            StopCoroutine(_statementCoroutine);
        }

        NumberNodeRoot?._controller.DestroyNode(true);

        _isReady = true;
    }

    /// <summary>
    /// Random packs rebuild the line from scratch; defined packs rebuild all jump nodes on step 1
    /// and on later steps only fill in the intermediate values.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        _isReady = false;
        base.HelpAction(calledByHelper);

        if (RandomStatements)
        {
            DeleteNumericLinesNodes();
            CreateFirstNodeManually(false, true);
            LockAndSetFirstNode();
            // On step 1 only half the jumps are built, e.g. 5 jumps gives 2; on later steps all
            // are built, and lockFirstHalf auto-solves the first half.
            StartCoroutine(CreateAllNodesCoroutine(NumberNodes.Count - 1, CurrentStep == 1 ? Mathf.FloorToInt(_statements[CurrentStatement].Jumps.Length / 2) : _statements[CurrentStatement].Jumps.Length, new AddNodeOptions()
            {
                _autoSolve = false,
                _isOperandInputLocked = false,
                _isInputsLocked = true
            }, !(CurrentStep == 1)));
        }
        else if (CurrentStep == 1)
        {
            _numericLine.ActiveTutorial(false, 0);
            NumberNodeRoot?._controller.DestroyNode(true);
            CreateFirstNodeManually(false, true);
            StartCoroutine(CreateAllNodesCoroutine(NumberNodes.Count - 1, _statements[CurrentStatement].Jumps.Length, new AddNodeOptions()
            {
                _autoSolve = false,
                _isOperandInputLocked = false,
                _isInputsLocked = true
            }));
        }
        else
        {
            StartCoroutine(Help2Coroutine());
        }

        // Per-node result checking is enabled only for defined statements after the first step.
        IsNodeResultCheckActive = CurrentStep > 1 && !RandomStatements;
    }

    /// <summary>
    /// Locks the last node in the list, the root created just before this call, and writes the
    /// start number into it.
    /// </summary>
    private void LockAndSetFirstNode()
    {
        NumberNodes[NumberNodes.Count - 1]._controller.LockNode();
        NumberNodes[NumberNodes.Count - 1]._controller.InputOperandField.Text = Utils.UtilFunctions.NumberToString(_statements[CurrentStatement].StartNumber);
    }

    /// <summary>
    /// Adds one node per jump from startingIndex up to n with the UI locked, then focuses the
    /// root's neighbour and reopens submission.
    /// </summary>
    private IEnumerator CreateAllNodesCoroutine(int startingIndex, int n, AddNodeOptions opts, bool lockFirstHalf = false)
    {
        LockUI();

        for (int i = startingIndex; i < n; i++)
        {
            opts._operatorType = _statements[CurrentStatement].Jumps[i].Direction;
            opts._inputValue = _statements[CurrentStatement].Jumps[i].Value;
            // Double width is used only for the second-to-last jump when the last jump goes the
            // other way; the length check comes first, so i + 1 is always a valid index.
            opts._jumpWidthMultiplier = i == _statements[CurrentStatement].Jumps.Length - 2 && _statements[CurrentStatement].Jumps[i].Direction != _statements[CurrentStatement].Jumps[i + 1].Direction ? JumpWidth.Double : JumpWidth.Default;
            opts._maxJumps = _statements[CurrentStatement].Jumps.Length;

            if (lockFirstHalf)
            {
                // n / 2 already truncates, so with n = 5 jumps 0 and 1 are auto-solved with locked
                // operands while 2 to 4 stay editable.
                bool isLocked = i < Mathf.FloorToInt(n / 2);

                opts._isInputsLocked = true;
                opts._autoSolve = isLocked;
                opts._isOperandInputLocked = isLocked;
            }

            LastNumberNode._controller.AddNodeAutomatically(opts);

            // Each frame, checks whether the node list holds one more entry than right after the
            // add call, so the next jump attaches to the new LastNumberNode.
            int actualChildCount = NumberNodes.Count;

            while (NumberNodes.Count != actualChildCount + 1)
            {
                yield return null;
            }

            NumberNodeRoot._controller.HandTutorial.SetActive(false);
        }

        (NumberNodeRoot._leftNode ?? NumberNodeRoot._rightNode)._controller.InputOperandField.Select();

        UnLockUI();
        _isReady = true;
    }

    /// <summary>
    /// Walks the node chain from the root's neighbour, writing each running total except the last;
    /// e.g. start 5 with jumps +3, +4 and -2 fills 8 and 12 and leaves 10 for the learner.
    /// </summary>
    private IEnumerator Help2Coroutine()
    {
        NumberNode aux = NumberNodeRoot._leftNode ?? NumberNodeRoot._rightNode;
        int currentOperationValue = _statements[CurrentStatement].StartNumber;

        for (int i = 0; i < _statements[CurrentStatement].Jumps.Length - 1; i++)
        {
            currentOperationValue = _statements[CurrentStatement].Jumps[i].Direction == 0 ? currentOperationValue + _statements[CurrentStatement].Jumps[i].Value : currentOperationValue - _statements[CurrentStatement].Jumps[i].Value;

            aux._controller.InputOperandField.AttachedText.text = Utils.UtilFunctions.NumberToString(currentOperationValue);

            if (i < _statements[CurrentStatement].Jumps.Length - 1)
            {
                aux._controller.InputOperandField.IsLocked = true;
            }

            aux._controller.ChangeNodeColor(NodeColorIndexes.Default, false);
            aux = (aux._leftNode ?? aux._rightNode);

            yield return new WaitForSeconds(.5f);
        }

        // Focus goes to the answer node and submission reopens once the intermediate values are
        // shown.
        LastNumberNode._controller.InputOperandField.Select();
        _isReady = true;
    }

    /// <summary>
    /// Runs every frame, so the submit button is visible only while the answer node has text.
    /// </summary>
    public void LateUpdate()
    {
        SubmitButton.gameObject.SetActive(RequiredInputIsSet());
    }

    private bool RequiredInputIsSet()
    {
        if (NumberNodes.Count <= 1)
        {
            return false;
        }

        // For direction 0 the answer node is the last in the list, otherwise the first.
        int finalNode = (int)TutorialDirection == 0 ? NumberNodes.Count - 1 : 0;

        return !string.IsNullOrEmpty(NumberNodes[finalNode]._controller.InputOperandField.Text);
    }

    /// <summary>
    /// Destroys every listed node, used before a random-pack help rebuild.
    /// </summary>
    private void DeleteNumericLinesNodes()
    {
        for (int i = 0; i < NumberNodes.Count; i++)
        {
            NumberNodes[i]._controller.DestroyNode(true);
        }
    }

    /// <summary>
    /// Removes itself from the parent's OnChildIsCreated on its first call, so each subscription
    /// fires once and does nothing else.
    /// </summary>
    private void OnHelpNodeChildIsCreated(NumberNodeController node)
    {
        node.AttachedNumberNode._parent._controller.OnChildIsCreated -= OnHelpNodeChildIsCreated;
    }
}
