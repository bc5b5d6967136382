/*
 * Drives a number-line jump exercise where each statement gives a start number and a series of
 * jumps, the learner builds nodes on the NumericLineController, and the typed answer is checked
 * against the expected result. Statements come either from configuration or from random values per
 * pack. In packs that generate all jumps at start, a NumericLineJumpsGenerator supplies jump
 * values and per-node solutions and every node is laid out at load; otherwise the learner adds
 * nodes one at a time. Start waits for the line to load before calling LoadStatement. Submission
 * runs IsInputOk, and HelpAction rebuilds nodes per step, with _lastHelpUsed linking help,
 * checking and the final reveal of the solution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Contents.Animations;
using Contents.Widgets.NumericLine;
using Definitions;
using Utils;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;
using Core.Contents;
using UnityEngine.Assertions;
using Core.EventManager;

namespace Contents.AppletControllers.A36 { 

    public class A36Controller : Applet
    {
        /// <summary>
        /// Summatory jumps forward and Substraction backward; SummatoryUntil100 has its own text
        /// keys but maps to the forward operator in JUMPTYPE_OPERATOR. The int values of the first
        /// two members are passed to ActiveTutorial.
        /// </summary>
        public enum JumpsType
        {
            Summatory,
            Substraction,
            SummatoryUntil100
        }
        
        /// <summary>
        /// One statement's configuration. The Update methods are called on the _statements array
        /// element in place, so random generation overwrites that slot's configured start number
        /// and jump count.
        /// </summary>
        [Serializable]
        private struct Statement
        {
            [SerializeField] private int _startNumber;
            [SerializeField] private int _jumpQuantity;
            [SerializeField] private int _jumpValue;
            /// <summary>
            /// Read by SetStatementTutorial: when true the start node is set up without the
            /// tutorial, when false the number-line tutorial is shown instead.
            /// </summary>
            [SerializeField] private bool _isFisrtNumberPositioned;

            public int StartNumber => _startNumber;
            public int JumpQuantity => _jumpQuantity;
            public int JumpValue => _jumpValue;
            public bool FirstNumberPositioned => _isFisrtNumberPositioned;


            public void UpdateJumps(int jumps)
            {
                _jumpQuantity = jumps;
            }

            public void UpdateFirstNumber(int startingNumber)
            {
                _startNumber = startingNumber;
            }
        }

        /// <summary>
        /// Per-pack settings indexed by CurrentPack. ForceDirection is called on the array element
        /// itself, so the new type holds for every later statement that reads this pack.
        /// </summary>
        [Serializable]
        private struct PackStatement
        {
            [SerializeField] private JumpsType _jumpsType;
            /// <summary>
            /// Backs GenerateAllJumpsAtStart: true selects the path where jump values and node
            /// solutions come from NumericLineJumpsGenerator and all nodes are created at load.
            /// </summary>
            [SerializeField] private bool _totalJumps;
            [SerializeField] private bool _randomStatements;


            public JumpsType JumpsType => _jumpsType;
            public bool GenerateAllJumpsAtStart => _totalJumps;
            public bool IsRandomStatement => _randomStatements;

            public void ForceDirection(JumpsType newType)
            {
                _jumpsType = newType;
            }
        }
        
        /// <summary>
        /// Text keys for forward-jump statements, indexed by JumpQuantity - 1, so they cover one to
        /// nine jumps; the two arrays below use the same indexing for backward and until-hundred
        /// statements.
        /// </summary>
        private readonly string[] FORWARD_JUMPS_ID =
        {
            "C1",
            "C2",
            "C3",
            "C4",
            "C5",
            "C6",
            "C7",
            "C8",
            "C9"
        };

        private readonly string[] BACKWARDS_JUMPS_ID =
        {
            "C10",
            "C11",
            "C12",
            "C13",
            "C14",
            "C15",
            "C16",
            "C17",
            "C18"
        };

        private readonly string[] UNTIL_HUNDREDS_ID =
        {
            "C122",
            "C123",
            "C124",
            "C125",
            "C126",
            "C127",
            "C128",
            "C129",
            "C130"
        };
        
        /// <summary>
        /// SummatoryUntil100 counts as forward wherever the operator decides direction, while
        /// IsPackSubstraction is true only for Substraction.
        /// </summary>
        readonly Dictionary<JumpsType, NumericLineController.Operator> JUMPTYPE_OPERATOR = new()
        {
            {JumpsType.Substraction, NumericLineController.Operator.Substraction},
            {JumpsType.Summatory, NumericLineController.Operator.Summatory},
            {JumpsType.SummatoryUntil100, NumericLineController.Operator.Summatory},
        };

        [Header("Activity Attributes")]
        [SerializeField] private PackStatement[] _packInfo;
        [SerializeField] private Statement[] _statements;
        [SerializeField] private NumericLineController _numericLine;
        [SerializeField] private RectTransform _leftPos;
        [SerializeField] private RectTransform _rightPos;

        /// <summary>
        /// _jumps holds each jump's value and _jumpsSolution the expected value of each node after
        /// the start; both are filled only by CalculateAndSetJumps and read only in packs that
        /// generate all jumps at start.
        /// </summary>
        private List<int> _jumps = new();
        private List<int> _jumpsSolution = new();
        
        /// <summary>
        /// Set by HelpAction for any step past the first, and by CheckResultTotalJumps only when
        /// the check runs on the last step; cleared per statement in ResetStatement. While true, a
        /// wrong submission reveals the solution and CheckResultTotalJumps fills in every value.
        /// </summary>
        private bool _lastHelpUsed;

        private IEnumerator _statementCoroutine;

        private bool IsPackSubstraction => _packInfo[CurrentPack].JumpsType == JumpsType.Substraction;

        
        /// <summary>
        /// LoadStatement creates and reads nodes, so it must wait until the numeric line is loaded;
        /// if it isn't yet, it runs from the OnLoad callback instead. UI lock and unlock events are
        /// mirrored onto the line's blocking panel.
        /// </summary>
        private void Start()
        {
            OnInit();
            _numericLine.OnNodeIsCreated += NumericLineOnNodeIsCrated;
            if (_numericLine.IsLoaded)
            {
                LoadStatement();
            }
            else
            {
                _numericLine.OnLoad += () => { LoadStatement();};
            }
            
            UI.OnLockEvent += () => _numericLine.BlockingPanelActive = true;
            UI.OnUnlockEvent += () => _numericLine.BlockingPanelActive = false;
        }

        /// <summary>
        /// Evaluated every frame, so the submit button appears as soon as the answer node has text
        /// and hides again if that text is cleared.
        /// </summary>
        private void LateUpdate()
        {
            SubmitButton.gameObject.SetActive(RequiredInputIsSet());
        }

        /// <summary>
        /// Checks if the statement in progress was solved correctly
        /// </summary>
        /// <returns><c>true</c>, if statement was solved correctly, <c>false</c> otherwise.</returns>
        private bool IsInputOk()
        {
            // The check fails early when there is no root node or when the last node reports its
            // own result as wrong.
            if (NumericLineController.NumberNodeRoot == null || !NumericLineController.LastNumberNode._controller.IsResultCorrect())
            {
                return false;
            }
            
            // studentInput is assigned by int.TryParse in whichever branch runs below.
            int totalJumps = 0, studentInput;

            if (_packInfo[CurrentPack].GenerateAllJumpsAtStart)
            {
                for (int i = 0; i < _jumps.Count; i++)
                {
                    totalJumps += _jumps[i];
                }
            }
            else
            {
                totalJumps = _statements[CurrentStatement].JumpQuantity * _statements[CurrentStatement].JumpValue;
            }

            // Expected final number: start 3000 with four jumps of 200 gives 3800 forward, or 2200
            // in a Substraction pack. In generated-jump packs this value is computed but not used;
            // the branch below compares with the generator's last solution.
            int result = _statements[CurrentStatement].StartNumber + (IsPackSubstraction ? -totalJumps : totalJumps);

            // if it has to calculate all jumps, the result will be calculated only with the values
            // given by _jumpsSolution, else with user jumps total
            if (_packInfo[CurrentPack].GenerateAllJumpsAtStart)
            {
                // Forward types read the answer from the last node; subtraction reads node
                // 0.
                int inputResult = !IsPackSubstraction ? NumericLineController.NumberNodes.Count - 1 : 0;
                
                // Text that isn't a number leaves studentInput at 0, which fails unless the last
                // solution is 0.
                int.TryParse(NumericLineController.NumberNodes[inputResult]._controller.InputOperandField.Text, out studentInput);
                return studentInput == _jumpsSolution[_jumpsSolution.Count - 1];
            }

            // The learner must have made exactly JumpQuantity jumps, giving the start node plus
            // one node per jump, so the right number reached with a different jump count is
            // rejected.
            return (NumericLineController.NumberNodes.Count == _statements[CurrentStatement].JumpQuantity + 1) &&
                    NumericLineController.LastNumberNode._controller.IsResultCorrect() && 
                    int.TryParse(NumericLineController.LastNumberNode._controller.InputOperandField.Text, out studentInput) && studentInput == result;
        }

        public override void OnSubmitButtonClick()
        {
            // Ignored while the UI is locked, so a second press during a reveal can't start
            // another check.
            if (UI.IsLocked) return;
            StartCoroutine(EndStatementCoroutine());
        }
        
        /// <summary>
        /// The result is stored before anything else so base.OnSubmitButtonClick at the end reads
        /// it. The reveal runs only for a wrong answer while _lastHelpUsed is set; otherwise the UI
        /// is locked and unlocked in the same frame and submission goes straight on.
        /// </summary>
        private IEnumerator EndStatementCoroutine()
        {
            LastResult = IsInputOk();
            LockUI();

            if (_lastHelpUsed && !LastResult)
            {
                if (_packInfo[CurrentPack].GenerateAllJumpsAtStart)
                {
                    StartCoroutine(CheckResultTotalJumps());
                    // Waits one second per generated jump while CheckResultTotalJumps colours and
                    // fills the nodes.
                    yield return new WaitForSeconds(_jumps.Count);

                }
                else
                {
                    // Writes the correct values into the learner's nodes, then lights them green
                    // one per second in jump order: from the highest index down in subtraction,
                    // where the start node sits last in the list, and from index 0 up otherwise.
                    SetExistingNodeValues();

                    if(IsPackSubstraction)
                    {
                        for (int i = NumericLineController.NumberNodes.Count - 1; i >= 0; i--)
                        {
                            NumericLineController.NumberNodes[i]._controller.ChangeNodeColor(
                            NumberNodeController.NodeColorIndexes.Green
                        , false);
                            yield return new WaitForSeconds(1f);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < NumericLineController.NumberNodes.Count; i++)
                        {
                            NumericLineController.NumberNodes[i]._controller.ChangeNodeColor(
                                NumberNodeController.NodeColorIndexes.Green
                                , false);
                            yield return new WaitForSeconds(1f);
                        }
                    }
                }

                yield return new WaitForSeconds(1.5f);
            }

            UnLockUI();
            base.OnSubmitButtonClick();
        }
        
        /// <summary>
        /// Starting from the start node, gives each node the start number plus or minus JumpValue
        /// times its distance from the start. Example: subtraction, start 5000, JumpValue 300 and
        /// three nodes gives nodes[2] = 5000, nodes[1] = 4700, nodes[0] = 4400. Colours are reset
        /// to default so the green pass that follows shows one node at a time.
        /// </summary>
        private void SetExistingNodeValues()
        {
            var auxStartNumber = _statements[CurrentStatement].StartNumber;
            
            if (IsPackSubstraction)
            {
                for (int i = NumericLineController.NumberNodes.Count - 1; i >= 0; i--)
                {
                    NumericLineController.NumberNodes[i]._controller.InputOperandField.Text = UtilFunctions.NumberToString(auxStartNumber);
                
                    NumericLineController.NumberNodes[i]._controller.ChangeNodeColor(
                        NumberNodeController.NodeColorIndexes.Default
                    , false);
                    auxStartNumber -= _statements[CurrentStatement].JumpValue;
                }
            }
            else
            {
                for (int i = 0; i < NumericLineController.NumberNodes.Count; i++)
                {
                    NumericLineController.NumberNodes[i]._controller.InputOperandField.Text = UtilFunctions.NumberToString(auxStartNumber);
                
                    NumericLineController.NumberNodes[i]._controller.ChangeNodeColor(
                        NumberNodeController.NodeColorIndexes.Default
                        , false);
                    auxStartNumber += _statements[CurrentStatement].JumpValue;
                }
            }
            
        }

        /// <summary>
        /// Order matters here. Old nodes are destroyed before the base load, and random values are
        /// generated before SetStatementId because the text key and its arguments come from
        /// JumpQuantity, StartNumber and JumpValue. In generated-jump packs the random step also
        /// creates every node.
        /// </summary>
        protected override void LoadStatement()
        {
            ResetStatement();
            base.LoadStatement();
            
            if (_packInfo[CurrentPack].IsRandomStatement)
            {
                GenerateRandomStatement();
            }
            
            SetStatementId();
            SetStatementTutorial();
            
            NumericLineController.IsNodeResultCheckActive = false;
            NumericLineController.NumberNodesActiveDecimals = false;
            // Node inputs accept five characters from pack index 11 on and three below it.
            NumericLineController.NumberNodeMaxCharacters = CurrentPack >= 11 ? 5 : 3;
        }
        
        /// <summary>
        /// Three cases. A positioned start in a learner-built pack creates the start node now,
        /// without the tutorial and not passed as locked. A positioned start in a generated-jump
        /// pack does nothing here. Otherwise the line's tutorial is shown with the direction's int
        /// value, after SummatoryUntil100 has been rewritten to Summatory for this pack from then
        /// on, which gives 0.
        /// </summary>
        private void SetStatementTutorial()
        {
            if (_statements[CurrentStatement].FirstNumberPositioned)
            {
                if (!_packInfo[CurrentPack].GenerateAllJumpsAtStart)
                {
                    CreateFirstNodeManually(false, false);
                    return;
                }
            }
            else
            {
                if (_packInfo[CurrentPack].JumpsType == JumpsType.SummatoryUntil100)
                {
                    _packInfo[CurrentPack].ForceDirection(JumpsType.Summatory);
                }
                
                _numericLine.ActiveTutorial(true, (int) _packInfo[CurrentPack].JumpsType);
            }
        }
        
        /// <summary>
        /// Generated-jump packs share one key with no arguments. Other packs pick a key by jump
        /// count from their type's array, so three forward jumps select FORWARD_JUMPS_ID[2], and
        /// pass the start number and jump value as arguments. JumpQuantity must be 1 to 9 to stay
        /// inside the arrays.
        /// </summary>
        private void SetStatementId()
        {
            if (_packInfo[CurrentPack].GenerateAllJumpsAtStart)
            {
                StatementTextComponent.Translator.SetImmediate("S3095", null);
            }
            else
            {
                string id = string.Empty;

                switch (_packInfo[CurrentPack].JumpsType)
                {
                    case JumpsType.Substraction:
                        id = BACKWARDS_JUMPS_ID[_statements[CurrentStatement].JumpQuantity - 1];
                        break;
                    case JumpsType.Summatory:
                        id = FORWARD_JUMPS_ID[_statements[CurrentStatement].JumpQuantity - 1];
                        break;
                    case JumpsType.SummatoryUntil100:
                        id = UNTIL_HUNDREDS_ID[_statements[CurrentStatement].JumpQuantity - 1];
                        break;
                }
            
                StatementTextComponent.Translator.SetImmediate(id,
                    new[]
                    {
                        Core.TranslationModule.Components.TextTranslator.ValueToId(_statements[CurrentStatement].StartNumber),
                        Core.TranslationModule.Components.TextTranslator.ValueToId(_statements[CurrentStatement].JumpValue)
                    }
                );
            }
        }

        private void GenerateRandomStatement()
        {
            if (_packInfo[CurrentPack].GenerateAllJumpsAtStart)
            {
                GenerateRandomStatementAllJumpsValues();
            }
            else
            {
                GenerateRandomStatementValues();
            }
        }

        /// <summary>
        /// Stetements with all jumps calculated need to generate the initial number and the final number
        /// with a range between these two numbers that won't pass 9999, knowing that in forward direction the
        /// final number is the lefthest node and in backward direction is the rightest node
        /// </summary>
        private void GenerateRandomStatementAllJumpsValues()
        {
            // offset is 1 in subtraction packs and shifts the start range. Because Random.Range on
            // ints excludes its upper bound, endNum is 1000..startNum backward and 1000..(9998 -
            // startNum) forward; for example, startNum 8000 forward gives endNum 1000..1998.
            int offset = IsPackSubstraction ? 1 : 0;

            // Generate start number in between 1k and 8k in forward direction and between 2k and 9999 in backward direction
            int startNum = Random.Range(1000 + 1000 * offset, 8000 + 1999 * offset + 1);
            
            // Generate end number considering the start number direction
            int endNum = IsPackSubstraction ? Random.Range(1000, startNum + 1) : Random.Range(1000, 10000 - startNum - 1);
            
            // The start number is stored before jumps are generated because CalculateAndSetJumps
            // reads StartNumber when it creates the first node. The generator's jump count then
            // replaces JumpQuantity.
            _statements[CurrentStatement].UpdateFirstNumber(startNum);
            CalculateAndSetJumps(startNum, endNum);
            _statements[CurrentStatement].UpdateJumps(_jumps.Count);
        }

        private void GenerateRandomStatementValues()
        {
            // The int upper bound of Random.Range is exclusive, so the jump count is 2..4 when
            // JumpValue is 1000 or more and 2..5 otherwise.
            int random = Random.Range(2, 4 + (_statements[CurrentStatement].JumpValue >= 1000 ? 0 : 1) + 1);
            
            // Forward packs start at 1000..5000 for jumps of 1000 or more and at 1000..8000 for
            // smaller jumps; Substraction and SummatoryUntil100 packs start at 2000..9999.
            int start = _packInfo[CurrentPack].JumpsType == JumpsType.Summatory ? 
                Random.Range(1000, 5000 + (_statements[CurrentStatement].JumpValue >= 1000 ? 0 : 3000) + 1) : Random.Range(2000, 10000);
            
            _statements[CurrentStatement].UpdateFirstNumber(start);
            _statements[CurrentStatement].UpdateJumps(random);
        }

        /// <summary>
        /// The initial values are defined in NumericLineJumpsGenerator constructor and are used depending on the config
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        private void CalculateAndSetJumps(int A, int B)
        {
            // A new generator is made for each call, and its Jumps and JumpSolutions become _jumps
            // and _jumpsSolution, which IsInputOk and CheckNumericLineNodes read.
            NumericLineJumpsGenerator generator = new NumericLineJumpsGenerator();
            generator.DetermineJumps(A, B, JUMPTYPE_OPERATOR[_packInfo[CurrentPack].JumpsType]);
            _jumps = generator.Jumps;
            _jumpsSolution = generator.JumpSolutions;
            
            // Creates the locked start node and locks the node at the end of NumberNodes, then
            // starts the coroutine at that node's index so one node is added per generated jump.
            CreateFirstNodeManually(false, true);
            NumericLineController.NumberNodes[NumericLineController.NumberNodes.Count - 1]._controller.LockNode();

            StartCoroutine(CreateAllNodesCoroutineDefinedJumps(NumericLineController.NumberNodes.Count - 1, new()
            {
                _autoSolve = false,
                _inputValue = _statements[CurrentStatement].JumpValue,
                _operatorType = JUMPTYPE_OPERATOR[_packInfo[CurrentPack].JumpsType],
                _isOperandInputLocked = CurrentStep == 1 && _statements[CurrentStatement].JumpQuantity > 1,
                _isInputsLocked = true,
                _jumpWidthMultiplier = NumberNodeController.JumpWidth.Default,
                _maxJumps = _jumps.Count,
            }));
        }
        
        /// <summary>
        /// The start node alone never enables submit. The answer node is the last one for forward
        /// operators, including SummatoryUntil100, and index 0 for subtraction, which matches where
        /// IsInputOk reads the answer in generated-jump packs.
        /// </summary>
        private bool RequiredInputIsSet()
        {
            if (NumericLineController.NumberNodes.Count <= 1) return false;
            
            // gets the index of the node that needs text input depending the jumps direction in the statement
            int index = JUMPTYPE_OPERATOR[_packInfo[CurrentPack].JumpsType] == NumericLineController.Operator.Summatory ? 
                NumericLineController.NumberNodes.Count - 1 : 0;
            
             return !string.IsNullOrEmpty(NumericLineController.NumberNodes[index]._controller.InputOperandField.Text);
        }

        
        /// <summary>
        /// FunctionalExtremes[0] is used for forward packs and [1] for subtraction. When a node is
        /// returned, its delete button is destroyed so the start can't be removed, and its field is
        /// locked showing the start number formatted by UtilFunctions.NumberToString rather than
        /// the plain ToString passed at creation.
        /// </summary>
        private void CreateFirstNodeManually(bool showTutorial, bool shouldBeLocked)
        {
            _numericLine.ActiveTutorial(false, 0);
            int offset = IsPackSubstraction ? 1 : 0;
            // gets the position in world where the node should be created, initial node should be created on the
            // leftest or rightest pole depending on the direction
            Vector3 position = _numericLine.FunctionalExtremes[offset].position;
            
            // create and set the first node
            NumericLineController.NumberNode node = _numericLine.CreateFirstNodeManually(_statements[CurrentStatement].StartNumber.ToString(), position, showTutorial, shouldBeLocked);

            if (node != null)
            {
                Destroy(node._controller.DeleteNodeButton.gameObject);
                node._controller.ChangeTutorialDirection(JUMPTYPE_OPERATOR[_packInfo[CurrentPack].JumpsType]);
                (node._controller.InputOperandField.AttachedText as TMP_Text).text =
                    UtilFunctions.NumberToString(_statements[CurrentStatement].StartNumber);
                node._controller.InputOperandField.IsLocked = true;
            }
        }

        /// <summary>
        /// Deletes all nodes and restores the home UI in order to avoid some statements visual glitches
        /// and bugs
        /// </summary>
        private void ResetStatement()
        {
            // Clears the help flag and destroys the node tree from the root, so the next statement
            // builds its nodes afresh.
            if(_statementCoroutine != null)
                StopCoroutine(_statementCoroutine);
            
            _lastHelpUsed = false;
            if (NumericLineController.NumberNodeRoot != null)
            {
                NumericLineController.NumberNodeRoot._controller.DestroyNode(true);
            }
        }

        /// <summary>
        /// In generated-jump packs every help runs CheckResultTotalJumps and stops there. Otherwise
        /// step 1 rebuilds the start node and CreateAllNodesCoroutine adds one node, since
        /// startingIndex and n come from the same node count. Later steps prune the tree, set
        /// _lastHelpUsed and turn on per-node result checks; step 2 then fills up to JumpQuantity
        /// nodes, for example one remaining node and JumpQuantity 4 give startingIndex 0 and n 4,
        /// so four nodes are added and the first two auto-solved.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            _numericLine.ActiveTutorial(false, 0);
            base.HelpAction(calledByHelper);
            
            // Help Calculations if all jumps are generated at start is the same for all helps
            if (_packInfo[CurrentPack].GenerateAllJumpsAtStart)
            {
                StartCoroutine(CheckResultTotalJumps());
                return;
            }

            if (CurrentStep == 1)
            {
                _numericLine.ActiveTutorial(false, 0);
                
                if (NumericLineController.NumberNodeRoot != null)
                {
                    NumericLineController.NumberNodeRoot._controller.DestroyNode(true);
                }

                CreateFirstNodeManually(false, true);
            }
            else
            {
                // Removes the second node after the start node and everything hanging from it.
                // The root may have no child.
                NumericLineController.NumberNode node = NumericLineController.NumberNodeRoot._leftNode ?? NumericLineController.NumberNodeRoot._rightNode;
                NumericLineController.NumberNode lastNode = node?._leftNode ?? node?._rightNode;

                if (lastNode != null)
                {
                    lastNode._controller.DestroyNode(true);
                }

                _lastHelpUsed = true;
                NumericLineController.IsNodeResultCheckActive = true;
            }

            //adds as much as child as step is, first help will remove one child and print all other
            DestroyAllStatementNodes();
            StartCoroutine(CreateAllNodesCoroutine(NumericLineController.NumberNodes.Count - 1, CurrentStep == 2 ? _statements[CurrentStatement].JumpQuantity : NumericLineController.NumberNodes.Count,
                new()
                {
                    _autoSolve = true, _inputValue = _statements[CurrentStatement].JumpValue, _operatorType = JUMPTYPE_OPERATOR[_packInfo[CurrentPack].JumpsType], _isOperandInputLocked = true, _isInputsLocked = true, 
                    _jumpWidthMultiplier = NumberNodeController.JumpWidth.Default, _maxJumps = _statements[CurrentStatement].JumpQuantity
                }));
        }

        /// <summary>
        /// Keeps only the start node: the last index in subtraction, where the start ends the list,
        /// and index 0 otherwise.
        /// </summary>
        private void DestroyAllStatementNodes()
        {
            if(IsPackSubstraction)
            {
                for (int i = 0; i < NumericLineController.NumberNodes.Count - 1; i++)
                {
                    NumericLineController.NumberNodes[i]._controller.DestroyNode(true);
                }
            }
            else
            {
                for (int i = 1; i < NumericLineController.NumberNodes.Count; i++)
                {
                    NumericLineController.NumberNodes[i]._controller.DestroyNode(true);
                }
            }
        }

        /// <summary>
        /// Compares every node after the start with _jumpsSolution in jump order, stepping node
        /// indexes from numberNodeCount by operation. With four nodes, forward visits nodes 1, 2, 3
        /// and subtraction (Count - 2, step -1) visits 2, 1, 0. Correct nodes turn green and are
        /// locked, wrong ones red and unlocked. The returned list holds jump indexes i, not node
        /// indexes.
        /// </summary>
        private List<int> CheckNumericLineNodes(int numberNodeCount, int operation)
        {
            List<int> correctNodes = new(); 
            
            for (int i = 0; i < NumericLineController.NumberNodes.Count - 1; i++)
            {
                NumericLineController.NumberNode currentNode = NumericLineController.NumberNodes[numberNodeCount + (operation * i)];
                
                NumberNodeController.NodeColorIndexes state;
                
                // The text must equal the plain ToString of the solution exactly.
                if (currentNode._controller.InputOperandField.Text == _jumpsSolution[i].ToString())
                {
                    correctNodes.Add(i);
                    state = NumberNodeController.NodeColorIndexes.Green;
                }
                else
                {
                    state = NumberNodeController.NodeColorIndexes.Red;
                }

                currentNode._controller.ChangeNodeColor(state, false);
                currentNode._controller.InputOperandField.IsLocked = correctNodes.Contains(i);
            }

            return correctNodes;
        }
        
        /// <summary>
        /// In this coroutine the logic for checking the total jumps wiith all jumps created at the beginning works
        /// in substraction case the nodes start from the rightest to the leftest so jumps and nodes indexes are reversed for this
        /// purpose
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckResultTotalJumps()
        {
            LockUI();

            int numberNodeCount, operation;
            
            if (!IsPackSubstraction)
            {
                numberNodeCount = 1;
                operation = 1;
            }
            else
            {
                numberNodeCount = NumericLineController.NumberNodes.Count - 2;
                operation = -1;
            }
            
            List<int> correctNodes = CheckNumericLineNodes(numberNodeCount, operation);
            yield return new WaitForSeconds(2f);
    
            // Without the last help, step 1 guarantees one solved node and later steps floor(Count
            // / 2), so five nodes give 2; with the last help, nodesToSolve stays 0 and every value
            // is written instead.
            int nodesToSolve;
            
            // if the help was closed without using it, then solve automatically all of the values
            // if the CurrentStep is Manual, it resolves the half of the nodes
            if(!_lastHelpUsed)
                nodesToSolve = CurrentStep != 1 ? Mathf.FloorToInt(NumericLineController.NumberNodes.Count / 2f) : 1;
            else
                nodesToSolve = 0;

            // In the normal pass, nodes are filled with solutions in jump order while correctNodes
            // is below nodesToSolve, with the learner's own correct answers counting toward it,
            // and the remaining wrong nodes are cleared. Example: five nodes on step 2 with one
            // correct answer fill jump 0, making two, and then empty the other wrong nodes. With
            // the last help, each node gets its solution half a second apart.
            for (int i = 0; i < NumericLineController.NumberNodes.Count - 1; i++)
            {
                NumericLineController.NumberNode currentNode = NumericLineController.NumberNodes[numberNodeCount + (operation * i)];

                if (!_lastHelpUsed)
                {
                    if (correctNodes.Count < nodesToSolve)
                    {
                        currentNode._controller.InputOperandField.IsLocked = true;
                        currentNode._controller.InputOperandField.Text = UtilFunctions.NumberToString(_jumpsSolution[i]);
                        correctNodes.Add(i);
                    }
                    else if (!correctNodes.Contains(i))
                    {
                        currentNode._controller.InputOperandField.Text = string.Empty;
                    }

                    currentNode._controller.ChangeNodeColor(NumberNodeController.NodeColorIndexes.Default, false);
                }
                else
                {
                    currentNode._controller.ChangeNodeColor(NumberNodeController.NodeColorIndexes.Default, false);
                    currentNode._controller.InputOperandField.Text = UtilFunctions.NumberToString(_jumpsSolution[i]);
                    yield return new WaitForSeconds(0.5f);
                }
            }
            
            // Becomes true only after a check on the final step, which lets the next wrong
            // submission run the reveal.
            _lastHelpUsed = CurrentStep == MaxSteps;
            UnLockUI();
        }
        
        
        /// <summary>
        /// creates all node for the statement, JumpQuantity is the amount of jumps that are needed to achive in jump categories
        /// startingIndex and n gives protection to the step by step statements because helps might call CreateAllNodesCoroutine
        /// multiple times before the coroutine finishes and this means that the variable n (and startingIndex) would be changed before
        /// ending the while loop. We need to supply that n won't be changed throught all the execution of the coroutine
        /// </summary>
        /// <returns>The all nodes coroutine.</returns>
        private IEnumerator CreateAllNodesCoroutine(int startingIndex, int n, NumberNodeController.AutoAddNodeOptions opts)
        {
            LockUI();
            
            int aux = startingIndex;
            
            while (aux < n)
            {
                // Auto-solve is decided for each node: always on step 1 when more than one jump is
                // needed, and on step 2 for aux below n / 2 in integer division, so n 5
                // auto-solves aux 0 and 1.
                opts._autoSolve = false;

                if (CurrentStep == 1 && _statements[CurrentStatement].JumpQuantity > 1)
                {
                    opts._autoSolve = true;
                }
                if (CurrentStep == 2 && aux < (n/2))
                {
                    opts._autoSolve = true;
                }
                
                // Each node is added from the current last node, so the chain grows from its end.
                NumericLineController.LastNumberNode._controller.AddNodeAutomatically(opts);

                // Node creation finishes over later frames, so the loop waits frame by frame until
                // NumberNodes lists exactly one more node; the UI stays locked while it waits.
                int actualChildCount = NumericLineController.NumberNodes.Count;
                while (NumericLineController.NumberNodes.Count != actualChildCount + 1)
                {
                    yield return null;
                }
                
                NumericLineController.NumberNodeRoot._controller.HandTutorial.SetActive(false);
                aux++;
            }

            if (CurrentStep == 2)
            {
                // On step 2 the final node's drag zone is turned off, and on every step the last
                // node's input field takes focus.
                NumericLineController.LastNumberNode._controller.DragZone.SetActive(false);
            }
            
            NumericLineController.LastNumberNode._controller.InputOperandField.Select();
            UnLockUI();
        }



        /// <summary>
        /// Only should be used in A364 where all jumps are created at the start of the statement
        /// </summary>
        /// <param name="startingIndex"></param>
        /// <param name="opts"></param>
        /// <returns></returns>
        private IEnumerator CreateAllNodesCoroutineDefinedJumps(int startingIndex, NumberNodeController.AutoAddNodeOptions opts)
        {
            LockUI();
            
            int aux = startingIndex;
            
            while (aux < _jumps.Count)
            {
                // Each iteration passes the next generated jump as the input value, and the node
                // at index aux records that jump in _operationValue.
                opts._inputValue = _jumps[aux];
                NumericLineController.LastNumberNode._controller.AddNodeAutomatically(opts);
                NumericLineController.NumberNodes[aux]._operationValue = _jumps[aux];
                
                
                // Waits until the new node is listed before chaining the next jump from
                // LastNumberNode.
                int actualChildCount = NumericLineController.NumberNodes.Count;
                while (NumericLineController.NumberNodes.Count != actualChildCount + 1)
                {
                    yield return null;
                }
                
                NumericLineController.NumberNodeRoot._controller.HandTutorial.SetActive(false);
                aux++;
            }

            UnLockUI();
        }
        
        #region ExtraHelpFunctionalities

        private void OnArrowAnimationEnded(Bezier bezier)
        {
            // Removes itself before adding a left node at the curve's end point, so the handler
            // acts once per subscription.
            bezier.OnAnimationEnded -= OnArrowAnimationEnded;
            NumericLineController.LastNumberNode._controller.AddLeftNode(bezier.EndPoint, false);
        }

        private void OnHelpNodeChildIsCreated(NumberNodeController node)
        {
            // Unsubscribes from the parent node's child-created event on the first call, making
            // the subscription one-shot.
            node.AttachedNumberNode._parent._controller.OnChildIsCreated -= OnHelpNodeChildIsCreated;
        }
        
        #endregion

        private void NumericLineOnNodeIsCrated(NumberNodeController node)
        {
            // Runs for every node the line creates, so each node's tutorial follows the pack's
            // operator, with SummatoryUntil100 treated as forward.
            node.ChangeTutorialDirection(JUMPTYPE_OPERATOR[_packInfo[CurrentPack].JumpsType]);
        }
    }
}
