/*
 * Runs a two-phase arithmetic activity. In phase 0 the learner types a whole operation of the
 * pack's kind, or one is generated at random, and once it is accepted a series of operations
 * derived from it is asked one at a time. Per-pack settings come from a PackManager pack when one
 * exists, otherwise from the Inspector PackInfo entry indexed by CurrentPack, and several pack
 * numbers get special handling. Keyboard events reach ManageFieldFilled, the submit button reaches
 * Fase0ResultCoroutine, and derived answers go through ManageResult; when the derived list runs
 * out, phase 0 starts again.
 */
using UnityEngine;
using System.Collections;
using Core.Contents;
using System.Collections.Generic;
using System.Linq;
using Core.TranslationModule.Components;
using Core.UI.Others;

namespace Contents.AppletControllers.TELDAFEN
{
    /// <summary>
    /// Publishes itself through A35Instance and drives its answer flow through the inherited
    /// CurrentPack, CurrentStep, LastResult and base.OnSubmitButtonClick members.
    /// </summary>
    public class A35Controller : Applet
    {        
        /// <summary>
        /// Serves two roles: the kind of operation a pack asks for, and the operator
        /// PackInfo._operatorsOperation uses to derive new operands from the phase-0 operation.
        /// </summary>
        public enum OperationType { Add, Subtraction, Product, Division }

        /// <summary>
        /// These headers only label the Inspector, but the hard-coded pack numbers compared against
        /// CurrentPack below (16 to 23) depend on this exact ordering of _packsInfo.
        /// </summary>
        [Header("↓↓↓  ATRIBUTS ACTIVITAT   ↓↓↓")]

        [Header("Pack[25]:   TELDAFEN_5 pack:5. Relacio producte-divisio(2)")]
        [Space(-10)]
        [Header("Pack[24]:   TELDAFEN_5 pack:4. Relacio producte-divisio")]
        [Space(-10)]
        [Header("Pack[23]:   TELDAFEN_3 pack:4. Estratègia x5")]
        [Space(-10)]
        [Header("Pack[22]:   TELDAFEN_5 pack:3. Divisions residus")]
        [Space(-10)]
        [Header("Pack[21]:   TELDAFEN_5 pack:2. Divisions exactes")]
        [Space(-10)]
        [Header("Pack[20]:   TELDAFEN_5 pack:1. Divisions exactes")]
        [Space(-10)]
        [Header("Pack[19]:   TELDAFEN_4 pack:1. Suma i Resta")]
        [Space(-10)]
        [Header("Pack[18]:   TELDAFEN_3 pack:3. Producte 2 digits. Dobles")]
        [Space(-10)]
        [Header("Pack[17]:   TELDAFEN_3 pack:2. Producte 2 digits")]
        [Space(-10)]
        [Header("Pack[16]:   TELDAFEN_3 pack:1. Producte 1 digit")]
        [Space(-10)]
        [Header("Pack[15]:   TELDAFEN_2 pack:8. Restes amb derivades per producte")]
        [Space(-10)]
        [Header("Pack[14]:   TELDAFEN_2 pack:7. Restes 4 digits)")]
        [Space(-10)]
        [Header("Pack[8-13]: TELDAFEN_2 packs:1-6. Restes 1 i 2 digits")]
        [Space(-10)]
        [Header("Pack[7]:    TELDAFEN_1 pack:8. Sumes amb derivades per producte")]
        [Space(-10)]
        [Header("Pack[6]:    TELDAFEN_1 pack:7. Sumes 4 digits)")]
        [Space(-10)]
        [Header("Pack[0-5]:  TELDAFEN_1 packs:1-6. Sumes 1 i 2 digits")]

        [Header("     Packs")]
        [SerializeField]
        private PackInfo[] _packsInfo;

        /// <summary>
        /// Everything from here down is scene wiring: blocks shown after phase 0, the blue history
        /// of solved operations, the editable operation and the help visuals.
        /// </summary>
        [Header("↑↑↑  ATRIBUTS ACTIVITAT  ↑↑↑")]

        [SerializeField]
        private GameObject[] _blocs;

        /// <summary>
        /// Two slots of solved-operation history: index 1 holds the newest solved operation and
        /// index 0 the one before it, as filled by SetBlueOperation.
        /// </summary>
        [SerializeField]
        private Operation[] _blueOperations;

        /// <summary>
        /// Holds the operation accepted in phase 0; packs 17, 19 and 23 build their derived
        /// operands directly from its operands and result.
        /// </summary>
        [SerializeField]
        private Operation _bloc0Operation;

        /// <summary>
        /// The editable on-screen operation whose input fields the learner fills; its Inputs
        /// dictionary is shared with this controller.
        /// </summary>
        [SerializeField]
        private InputOperation _inputOperation;

        [SerializeField]
        private GameObject _helpComponentBaffle;

        [SerializeField]
        private GameObject _help2_0;

        [SerializeField]
        private GameObject _help2_1;

        [SerializeField]
        private GameObject _help2_2;

        /// <summary>
        /// Its active state switches on the reminder checks in IsReminderOk, ManageFieldFilled,
        /// ManageResult and HelpCoroutine; ActivateFase0 hides it.
        /// </summary>
        [SerializeField]
        private GameObject _reminder;

        /// <summary>
        /// Makes the statement sound play once, at the first derived operation, and never again for
        /// this controller.
        /// </summary>
        bool _played1stSound;
        
        /// <summary>
        /// Remaining retries in the current phase-0 round; reloaded from the pack in ActivateFase0
        /// and decremented on each failed phase-0 submit.
        /// </summary>
        private int _fase0Attempts;
        /// <summary>
        /// Counts repeated phase-0 operations in the current round; past 30, packs without phase 0
        /// forget their used operations so random repeats are allowed.
        /// </summary>
        private int _repeatedCounter;
        /// <summary>
        /// Index into the pack's _operations list; IsValidOperation advances it past rejected
        /// entries and SetInputCoroutine advances it after each one it asks.
        /// </summary>
        private int _currentOperationId;
        public bool IsFase0 { get; set; } = true;
        /// <summary>
        /// False when either the PackManager pack or the Inspector entry sets zero phase-0
        /// attempts; such packs skip failure animations and repeat notifications.
        /// </summary>
        private bool _packHasFase0 = true;
        /// <summary>
        /// Guard so that, when two correction coroutines resume in the same frame, only the first
        /// of them calls the base submit.
        /// </summary>
        private bool _showResultCoroutineAvailable = true;

        /// <summary>
        /// Operand arrays of every accepted phase-0 operation, used to reject an operation the
        /// learner has already entered.
        /// </summary>
        private List<float[]> _usedF0Operations;

        private PackManager _packManager;
        /// <summary>
        /// Base operation from which GetDerivatedOperation computes derived operands; replaced
        /// after each accepted phase-0 submit or generated operation.
        /// </summary>
        private RawOperation _initialOp;
        private MultiplicationTablesHelpController _tablesHelpController;

        /// <summary>
        /// Replaced in Start by the InputOperation's own dictionary, so lookups by op1, op2, result
        /// and reminder read the live fields.
        /// </summary>
        private Dictionary<InputCase.InputId, InputCase> Inputs { get; set; } = new Dictionary<InputCase.InputId, InputCase>();        
        /// <summary>
        /// The keyboard lock doubles as a busy flag: while animations or waits hold it locked,
        /// submits and Update's button logic are ignored.
        /// </summary>
        public bool IsReady => !NumericKeyBoard.Instance.IsLocked;
        /// <summary>
        /// Static access point for other objects; Awake overwrites it, so with several instances
        /// the last one to wake wins.
        /// </summary>
        public static A35Controller A35Instance { get; private set; }

        private void Awake()
        {
            A35Instance = this;
        }

        void Start()
        {
            // The keyboard stays locked through setup and is unlocked only at the end of
            // OnStartCoroutine, so nothing can be typed before phase 0 is ready.
            OnInit();
            NumericKeyBoard.Instance.Lock();
            NumericKeyBoard.Instance.IsFixed = true;
            _tablesHelpController = new MultiplicationTablesHelpController();
            // The PackManager is created after the InputOperation is initialised, and every later
            // branch on _packManager.CurrentPack relies on it existing.
            _inputOperation.OnInit(new A35StdPack(_packsInfo[CurrentPack]));
            _packManager = new PackManager(this, CurrentPack);

            _usedF0Operations = new List<float[]>();
            _initialOp = new RawOperation();
            Inputs = _inputOperation.Inputs;
            _blocs[0].SetActive(false);
            _blocs[1].SetActive(false);

            // && binds tighter than ||, so phase 0 is off if the PackManager pack has zero
            // attempts or if the Inspector entry alone has zero attempts.
            if (_packManager.CurrentPack != null && _packManager.CurrentPack.Fase0Attempts == 0 ||
                _packsInfo[CurrentPack]._fase0Attempts == 0)
            {
                _packHasFase0 = false;
            }

            if (_packHasFase0)
            {
                _inputOperation.SubscribeInputsToNotificationEvent();
            }

            // Every keyboard field-filled event goes to ManageFieldFilled, which decides between
            // moving focus and submitting.
            NumericKeyBoard.Instance.OnFieldFilled += ManageFieldFilled;
            _inputOperation.UpdateFieldsSize();

            StartCoroutine(OnStartCoroutine());
        }

        /// <summary>
        /// Waits one frame after loading the statement before ActivateFase0, so layout from
        /// LoadStatement is in place before fields are resized and selected.
        /// </summary>
        private IEnumerator OnStartCoroutine()
        {
            LoadStatement();
            yield return new WaitForEndOfFrame();
            ActivateFase0();
            SetStatementText();
            // Packs without phase 0 stay silent here; their first sound is played from
            // SetInputCoroutine once the first derived operation is shown.
            if (_packHasFase0)
            {
                OnSoundButtonClick();
            }
            NumericKeyBoard.Instance.Unlock();
        }

        #region Statement Management

        /// <summary>
        /// Hides the three help visuals and clears the inputs before the base statement loads;
        /// outside phase 0 it then asks the next derived operation.
        /// </summary>
        protected override void LoadStatement()
        {
            _help2_0.SetActive(false);
            _help2_1.SetActive(false);
            _help2_2.SetActive(false);
            _inputOperation.ResetInputs();
            base.LoadStatement();
            if (!IsFase0)
            {
                SetInputCoroutine();
            }
        }

        /// <summary>
        /// Picks and shows the next derived operation, or restarts phase 0 when there is none left.
        /// </summary>
        private void SetInputCoroutine()
        {
            // The count is taken for both paths but only bounds the loop in the standard path; a
            // PackManager pack signals the end by returning null.
            int numberOfOps = _packManager.CurrentPack != null
                ? _packManager.CurrentPack.PackOperations
                : _packsInfo[CurrentPack]._operations.Length;
            //Si el pack és de tipus especial, aquí obtindrem la(les) operació(ns)...
            if (_packManager.CurrentPack != null)
            {
                RawOperation op = _packManager.CurrentPack.GetNextOperation(new RawOperation(_bloc0Operation));
                if (op == null)
                {
                    ActivateFase0();
                }
                else
                {
                    _inputOperation.SetOperation(op.NumericOperands, op.Operator, op.QuestionedField);
                    _inputOperation.ActivateQuestionField();
                }
            }
            //... o si es l'estàndard, d'aquí
            else
            {
                // The loop body is empty on purpose: IsValidOperation increments
                // _currentOperationId itself whenever it rejects an entry, so this skips invalid
                // entries until a valid one or the end of the list.
                do
                {
                } while (_currentOperationId < numberOfOps && !IsValidOperation()); //Incrementa l'índex de la propera operació si la actual no és vàlida

                if (_currentOperationId < numberOfOps)
                {
                    float[] derivatedOperands;
                    // Pack 19 asks the subtraction inverse of the phase-0 sum: an x of 0.1 keeps
                    // the first operand, otherwise the second, e.g. 12 + 7 = 19 with x 0.1 gives
                    // 19 and 12.
                    if (CurrentPack == 19)
                    {
                        derivatedOperands = new float[]
                        {_bloc0Operation.Result, _packsInfo[CurrentPack]._operations[_currentOperationId].x == .1f ? _bloc0Operation.Operands[0] : _bloc0Operation.Operands[1]};
                    }
                    else if (CurrentPack == 17 && _packsInfo[CurrentPack]._operations[_currentOperationId].x == 0 &&
                             _packsInfo[CurrentPack]._operations[_currentOperationId].y == 0)
                    {
                        derivatedOperands = new float[] {_bloc0Operation.Operands[1], _bloc0Operation.Operands[0]};
                    }
                    else if (CurrentPack == 23)
                    {
                        derivatedOperands = new float[]
                        {
                            _bloc0Operation.Operands[0] == 10 ? 5 : _bloc0Operation.Operands[0],
                            _bloc0Operation.Operands[1] == 10 && _bloc0Operation.Operands[0] != 10 ? 5 : _bloc0Operation.Operands[1]
                        };
                    }
                    else
                    {
                        derivatedOperands = _initialOp.GetDerivatedOperation(
                            _packsInfo[CurrentPack]._operatorsOperation, _packsInfo[CurrentPack]._operations[_currentOperationId]);    
                    }
                    
                    // Only the standard path writes the operands here, always asking for the
                    // result field.
                    if (_packManager.CurrentPack == null)
                    {
                        _inputOperation.SetOperation(derivatedOperands,
                            _packsInfo[CurrentPack]._operationType, InputCase.InputId.result);
                    }

                    _inputOperation.ActivateQuestionField();
                    // Incremented after use, so during help _currentOperationId - 1 is the entry
                    // currently on screen.
                    _currentOperationId++;
                }
                else
                {
                    // Reaching the end of the list starts a new phase-0 round, which also resets
                    // the index to zero.
                    ActivateFase0();
                }
            }

            if ((!_played1stSound) && (!IsFase0)) //Play audio of thw first operation
            {
                _played1stSound = true;
                OnSoundButtonClick();
            }
        }

        /// <summary>
        /// Builds the candidate at _currentOperationId with the same derivation SetInputCoroutine
        /// uses, then applies the rules of the pack's operation type; on rejection it advances the
        /// index, which is what lets the empty loop above move forward.
        /// </summary>
        bool IsValidOperation()
        {
            // Packs 19 and 23 derive their operands from _bloc0Operation, not from this
            // derivation, so their entries are accepted as they are.
            if (CurrentPack == 19 || CurrentPack == 23)
            {
                return true;
            }
            //Comprova que l'operació sigui vàlida i que compleixi amb els criteris definits
            bool result = true;
            RawOperation newOp = new RawOperation();
            float[] derivatedOperands;

            derivatedOperands = _initialOp.GetDerivatedOperation(_packsInfo[CurrentPack]._operatorsOperation,_packsInfo[CurrentPack]._operations[_currentOperationId]);
            newOp.SetOperation(derivatedOperands, _packsInfo[CurrentPack]._operationType, InputCase.InputId.result);
            newOp.DebugOperation();

            switch (newOp.Operator)
            {
                case OperationType.Add:
                    // Lengths are compared as decimal strings, e.g. with _operandsMaxSize {2, 1,
                    // 2}, 25 + 9 = 34 passes but 25 + 10 fails on the second operand and 95 + 9 =
                    // 104 fails on the result; the operand limits only apply when the derivation
                    // operator is Add.
                    if (derivatedOperands[0] > 0 && derivatedOperands[1] > 0 && //No operands ha de ser zero
                        newOp.Result.ToString().Length <= _packsInfo[CurrentPack]._operandsMaxSize[2] &&//La mida màxima del resultat ha de complir amb el que s'ha definit a _operandsMaxSize[2]
                        (derivatedOperands[0].ToString().Length <= _packsInfo[CurrentPack]._operandsMaxSize[0] || _packsInfo[CurrentPack]._operatorsOperation != OperationType.Add) &&
                        (derivatedOperands[1].ToString().Length <= _packsInfo[CurrentPack]._operandsMaxSize[1] || _packsInfo[CurrentPack]._operatorsOperation != OperationType.Add))
                    {
                        //Donat el cas que el tipus de derivada sigui AFEGIR, el nombre d'operands ha de ser menor o igual el que hem definit a _operandsMaxSize[0. -> (_packsInfo[CurrentPack].OperandsMaxSize[0]+1)] respectivament
                        //...o si no és així, simplement els operands no han de ser superiors a _operandsMaxSize[0 -> 1] respectivament
                    }       //EX: OperandsMaxSize[0] = 2 i 1, Operands[0] = 25 i 9: la derivada s'accepta, però si els operands fossin, per exemple, 25 i 10 o 4 i 9 la derivada es descartaria
                    else
                    {
                        result = false;
                    }
                    break;
                case OperationType.Subtraction:
                    // Zero or negative operands or result are rejected, e.g. 9 - 9 = 0 fails.
                    if (derivatedOperands[0] <= 0 || derivatedOperands[1] <= 0 || newOp.Result <= 0)
                    {
                        result = false;
                    }
                    break;
                case OperationType.Product:
                    // A value is treated as whole when its string has no '.' or ',' to split on,
                    // which covers either decimal separator the current culture may print.
                    if (derivatedOperands[0].ToString().Split(new char[] { '.', ',' }).Length <= 1 && derivatedOperands[1].ToString().Split(new char[] { '.', ',' }).Length <= 1 && newOp.Result.ToString().Split(new char[] { '.', ',' }).Length <= 1)
                    {
                        //El resultat ha de ser un enter (no decimal). Per exemple: 2.5*4 no és vàlid. Si ho és 2*4
                    }
                    else
                    {
                        result = false;
                    }
                    break;
                case OperationType.Division:
                    // Example: 12 : 3 = 4 passes; 12 : 5 fails as a decimal result, 3 : 12 fails
                    // because the divisor is larger, and 156 : 12 = 13 fails because the quotient
                    // exceeds 12.
                    if (derivatedOperands[0].ToString().Split(new char[] { '.', ',' }).Length <= 1 && derivatedOperands[1].ToString().Split(new char[] { '.', ',' }).Length <= 1 && newOp.Result.ToString().Split(new char[] { '.', ',' }).Length <= 1 && (CurrentPack != 20 || newOp.Reminder == 0) && derivatedOperands[1] <= derivatedOperands[0] && newOp.Result <= 12)
                    {
                        //Ni l'operand ni el resultat poden ser decimals. Per exemple: 5 : 2; 8 : 3, etc no són vàlids
                        //...sí que ho són si són enters. Ex: 4:2 , 9:3, etc
                        //Ni l'operand (el divisor) ni el resultat poden ser superiors a 12
                        //El divisor ha de ser inferior o igual a l'operand
                        //En el cas del pack de divisions exactes el residu ha de ser zero
                    }
                    else
                    {
                        result = false;
                    }
                    break;
            }

            if (!result)
            {
                _currentOperationId++;
            }
            return result;
        }
        #endregion

        #region Inputs Management

        /// <summary>
        /// Starts or restarts phase 0: resets counters and visuals, reloads attempts, and either
        /// waits for the learner to type an operation or, with no attempts, generates one at once.
        /// </summary>
        private void ActivateFase0()
        {
            // Pack 19 is entered as a sum; it is switched to Subtraction only after the phase-0
            // sum is accepted, so this puts it back for each new round.
            if (CurrentPack == 19)
            {
                _packsInfo[CurrentPack]._operationType = OperationType.Add;
            }

            if (_packManager.CurrentPack != null)
            {
                _packManager.CurrentPack.InitFase0();
            }

            _inputOperation.SetFase0(_packManager.CurrentPack != null ? _packManager.CurrentPack.GetInitialOperationType() : _packsInfo[CurrentPack]._operationType);
            IsFase0 = true;
            _currentOperationId = 0;
            _repeatedCounter = 0;

            // A PackManager pack overrides the Inspector value, so the Inspector attempts only
            // count for packs with no manager pack.
            _fase0Attempts = _packManager.CurrentPack != null ? _packManager.CurrentPack.Fase0Attempts : _packsInfo[CurrentPack]._fase0Attempts;
            _reminder.SetActive(false);

            _blocs[0].SetActive(false);
            _blocs[1].SetActive(false);
            SubmitButton.gameObject.SetActive(true);
            _inputOperation.UpdateFieldsSize();

            //Cas especial de 'pack5 TELDAFEN_3'
            if (CurrentPack == 23) //2on digit de l'operand ha de ser 0
            {
                int rndNumber;
                // Picks op1 or op2 at random to hold the fixed factor 10 in pack 23; the casts of
                // 0 and 1 follow the same op1/op2 mapping as the focus step below.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    rndNumber = 0;
                }
                else
                {
                    rndNumber = 1;
                }

                _inputOperation.Inputs[(InputCase.InputId)rndNumber].Text = "10";
                // Locked so the learner cannot change it; the retry and repeat paths skip fields
                // whose text is "10" for the same reason.
                _inputOperation.Inputs[(InputCase.InputId)rndNumber].InputField.IsLocked = true;
            }

            if (_fase0Attempts == 0) //No hi ha fase 0, passem directament a generar operació inicial
            {
                SetRndOperation();
            }
            else
            {
                SetStatementText();
                // Focuses op2 when op1 is locked (pack 23 with 10 in op1), otherwise op1.
                _inputOperation.Inputs[(InputCase.InputId)(_inputOperation.Inputs[InputCase.InputId.op1].InputField.IsLocked
                    ? 1
                    : 0)].InputField.ManualSelect();
            }
        }

        /// <summary>
        /// In phase 0 validates the typed operation and, when valid, loads it into the on-screen
        /// operation; outside phase 0 it delegates to CheckOperation and records the outcome in
        /// State for ManageResult.
        /// </summary>
        private bool IsInputOk()
        {
            bool isFieldOk = true;

            if (IsFase0)
            {
                RawOperation rawOperation;
                //Revisem si el resultat és correcte i si la operació no s'ha repetit
                OperationType operationType = _packManager.CurrentPack != null
                    ? _packManager.CurrentPack.GetInitialOperationType()
                    : _packsInfo[CurrentPack]._operationType;

                try
                {
                    // Pack 19 always parses the phase-0 entry as a sum, whatever the Inspector
                    // operation type currently says.
                    if (CurrentPack == 19)
                    {
                        rawOperation =  new RawOperation(new float[] { int.Parse(Inputs[InputCase.InputId.op1].Text), int.Parse(Inputs[InputCase.InputId.op2].Text) }, OperationType.Add, InputCase.InputId.result);
                    }
                    else
                    {
                        rawOperation = new RawOperation(new float[] { int.Parse(Inputs[InputCase.InputId.op1].Text), int.Parse(Inputs[InputCase.InputId.op2].Text) }, operationType, InputCase.InputId.result);
                    }
                }
                catch //Si el jugador deixa un (o tota la) operació en blanc la FA-S de resposta (IE-S es posa en marxa automàticament, sense activar/incrementar cap error)
                {
                    Debug.LogWarning("Unable to cast operands from string to integer. Wrong answer is automatically sensed");
                    return false;
                }

                // The counter is reset in ActivateFase0, so these 30 repeats are counted within
                // one phase-0 round.
                if (!_packHasFase0 && _repeatedCounter > 30) //Solo para packs sin fase 0 (aleatorios) -> cuando hayan pasado 30 operaciones permtimos posibles repetidas
                {
                    _usedF0Operations.Clear();
                }

                foreach (float[] f0Op in _usedF0Operations)
                {
                    // Compared element by element in order, so 3 + 4 and 4 + 3 count as different
                    // operations.
                    if (Enumerable.SequenceEqual(f0Op, rawOperation.NumericOperands))
                    {
                        //Informem del cas de operació repetida 
                        if (_packHasFase0)
                        {
                            global::TELDAFEN.NotificationsContainerController.Instance.NewNotification("S1294");
                        }
                        Debug.Log("operacio repetia");
                        _repeatedCounter++;
                        //Esborrem els valors i posem el focus en el primer input
                        foreach (KeyValuePair<InputCase.InputId, InputCase> input in Inputs)
                        {
                            if (CurrentPack == 23 && input.Value.Text == "10")
                            {
                                continue;
                            }
                            input.Value.Text = string.Empty;
                        }
                        // Focuses op2 when op1 holds the fixed "10" of pack 23, otherwise op1.
                        Inputs[Inputs[InputCase.InputId.op1].Text == "10" ? InputCase.InputId.op2 : InputCase.InputId.op1].InputField.ManualSelect();
                        return false;
                    }
                }

                //Treiem la FA-S i la IE quan, a la fase 0, s'introdueix zero en qualsevol dels tres camps de l'operació (o en més d'un)
                //S'en treura un en cada intent fins que s'introdueixin com a mínim un 1 i un 2 en els (dos o tres) camps
                if (Inputs[InputCase.InputId.result].Text == "00" || Inputs[InputCase.InputId.result].Text == "0")
                {
                    global::TELDAFEN.NotificationsContainerController.Instance.NewNotification("S1293");
                    foreach (KeyValuePair<InputCase.InputId, InputCase> input in Inputs)
                    {
                        if (input.Value.Text == "0")
                        {
                            input.Value.Text = string.Empty;
                        }
                    }
                    isFieldOk = false;
                }
                else if (operationType == OperationType.Subtraction && int.Parse(Inputs[InputCase.InputId.op2].Text) > int.Parse(Inputs[InputCase.InputId.op1].Text)) //Por restas obligamos a dar las cifras en orden 235-166 = 69, no se admite 166 - 235 = 69
                {
                    global::TELDAFEN.NotificationsContainerController.Instance.NewNotification("S1292");
                    Inputs[InputCase.InputId.op1].Text = Inputs[InputCase.InputId.op2].Text = string.Empty;
                    isFieldOk = false;
                }
                //Treiem la FA-S i la IE quan, a la fase 0, s'introdueix algun 1 en els dos primers camps de l'operació
                //S'en treura un en cada intent fins que s'introdueix algun 2, 3, ..., 9 en el primer (o tots dos)
                else if ((operationType == OperationType.Product || operationType == OperationType.Division) &&
                         (rawOperation.NumericOperands[0] <= 1f || rawOperation.NumericOperands[1] <= 1f))
                {
                    global::TELDAFEN.NotificationsContainerController.Instance.NewNotification("S1291");
                    for (int i = 0; i < rawOperation.NumericOperands.Length; i++)
                    {
                        if (rawOperation.NumericOperands[i] <= 1f)
                        {
                            Inputs[(InputCase.InputId)i].Text = string.Empty;
                        }
                    }
                    isFieldOk = false;
                }
                else if (CurrentPack == 17 && operationType == OperationType.Product && int.Parse(Inputs[InputCase.InputId.op2].Text) > 20)
                {
                    global::TELDAFEN.NotificationsContainerController.Instance.NewNotification("S1290");
                    Inputs[InputCase.InputId.op2].Text = string.Empty;
                    isFieldOk = false;
                }
                else if (CurrentPack == 23 && ((!(Inputs[InputCase.InputId.op1].InputField.IsLocked) && int.Parse(Inputs[InputCase.InputId.op1].Text) > 20) ||
                        (!(Inputs[InputCase.InputId.op2].InputField.IsLocked) && int.Parse(Inputs[InputCase.InputId.op2].Text) > 20)))
                {
                    global::TELDAFEN.NotificationsContainerController.Instance.NewNotification("S1290");
                    Inputs[Inputs[InputCase.InputId.op1].InputField.IsLocked ? InputCase.InputId.op2 : InputCase.InputId.op1].Text = string.Empty;
                    isFieldOk = false;
                }
                else if (rawOperation.Result.ToString() != Inputs[InputCase.InputId.result].Text)
                {
                    global::TELDAFEN.NotificationsContainerController.Instance.NewNotification("S1289");
                    Inputs[InputCase.InputId.result].Text = string.Empty;
                    isFieldOk = false;
                }
                else if (CurrentPack == 21 && int.Parse(Inputs[InputCase.InputId.op1].Text) > 20)
                {
                    isFieldOk = false;
                }
                
                if (isFieldOk)
                {
                    // Loads the accepted operation into the on-screen operation, which
                    // Fase0ResultCoroutine then reads for its OperationType.
                    _inputOperation.SetOperation(rawOperation.NumericOperands, rawOperation.Operator, InputCase.InputId.result);
                }
            }
            else if (!_inputOperation.CheckOperation())
            {
                _inputOperation.State = InputOperation.States.IncorrectResult;
                isFieldOk = false;
            }
            else
            {
                _inputOperation.State = InputOperation.States.CorrectResult;
            }
            return isFieldOk;
        }

        /// <summary>
        /// Only a visible reminder with a parseable value is checked, against Operands[0] %
        /// Operands[1]; an empty or non-numeric reminder passes here, e.g. 17 : 5 requires 2.
        /// </summary>
        bool IsReminderOk()
        {
            if (_reminder.activeSelf && int.TryParse(_inputOperation.Inputs[InputCase.InputId.reminder].Text, out var tmpreminder))
            {
                if (_inputOperation.Operands[0] % _inputOperation.Operands[1] != tmpreminder)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Filling the reminder submits if the result is already filled, otherwise moves to result;
        /// filling the questioned field in the derived phase moves to an empty, unlocked reminder
        /// or submits; in phase 0 focus simply advances.
        /// </summary>
        void ManageFieldFilled(TMPro.TextMeshProUGUI input)
        {
            if (input == Inputs[InputCase.InputId.reminder].InputField.AttachedText)
            {
                if (Inputs[InputCase.InputId.result].Text != string.Empty)
                {
                    SubmitResult();
                }
                else
                {
                    Inputs[InputCase.InputId.result].InputField.ManualSelect();
                }
            }

            if (!IsFase0 && input == Inputs[_inputOperation.QuestionedField].InputField.AttachedText)
            {
                if (_reminder.activeSelf)
                {
                    if (!Inputs[InputCase.InputId.reminder].InputField.IsLocked && _inputOperation.Inputs[InputCase.InputId.reminder].Text == string.Empty) //Si es habilitat el camp 'reminder' i no te valor, anem a posar-hi, valor
                    {
                        Inputs[InputCase.InputId.reminder].InputField.ManualSelect();
                        return;
                    }
                }
                SubmitResult();
                return;
            }

            if (IsFase0) //Seleccionem el següent si estem en la fase 0
            {
                _inputOperation.SelectNextInput(input);
            }

        }
        #endregion

        #region Submit Management

        /// <summary>
        /// Ignored while the keyboard is locked, which stops a second submit during a result
        /// animation.
        /// </summary>
        private void SubmitResult()
        {
            if (IsReady)
            {
                ManageResult();
            }
        }

        /// <summary>
        /// The submit button only drives phase 0; it is hidden once a phase-0 entry is accepted,
        /// and derived answers go through ManageResult.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            if (IsReady)
            {
                StartCoroutine(Fase0ResultCoroutine());
            } 
        }

        /// <summary>
        /// Locks everything while the phase-0 entry is judged; on success it builds the derived
        /// phase, on failure it retries, or generates an operation when no attempts remain.
        /// </summary>
        private IEnumerator Fase0ResultCoroutine()
        {
            LastResult = IsInputOk();

            UI.SubmitButton.Lock();
            NumericKeyBoard.Instance.Lock();
            Inputs[InputCase.InputId.result].InputField.IsLocked = true;

            if (LastResult)
            {
                _inputOperation.ResultAnimation(true);
                yield return new WaitForSeconds(2f);

                // Read back from the fields after the 2-second wait; by this point IsInputOk has
                // already confirmed they parse.
                float[] operands = {int.Parse(Inputs[InputCase.InputId.op1].Text),int.Parse(Inputs[InputCase.InputId.op2].Text)};
                _bloc0Operation.SetOperation(operands, _inputOperation.OperationType);

                _blocs[0].SetActive(true);
                _blocs[1].SetActive(true);
                foreach (var blueOp in _blueOperations)
                {
                    blueOp.gameObject.SetActive(false);
                }
                // Recorded only on success, so a rejected entry may be tried again but an accepted
                // one cannot be entered twice in a round.
                _usedF0Operations.Add(_bloc0Operation.Operands);
                IsFase0 = false;
                Inputs[InputCase.InputId.op1].SubLines.gameObject.SetActive(false);
                Inputs[InputCase.InputId.op2].SubLines.gameObject.SetActive(false);
                SubmitButton.gameObject.SetActive(false);

                //Cas especial del 'pack 19'
                if (CurrentPack == 19)
                {
                    // From here pack 19's derived questions are checked as subtractions;
                    // ActivateFase0 switches it back to Add.
                    _packsInfo[CurrentPack]._operationType = OperationType.Subtraction;
                }

                // Snapshots the accepted operation as the base for GetDerivatedOperation before
                // the first derived operation is chosen.
                _initialOp = new RawOperation(_inputOperation as Operation);
                SetStatementText();
                SetInputCoroutine();
            }
            else if (!LastResult)
            {
                if (_packHasFase0)
                {
                    _inputOperation.ResultAnimation(false);
                    yield return new WaitForSeconds(3f);
                }

                // When no attempts remain, a generated operation replaces the learner's;
                // SetRndOperation then starts this coroutine again with it.
                if (_fase0Attempts == 0)
                {
                    SetRndOperation();
                }
                else
                {
                    // Unlocks every field except pack 23's fixed "10", and clears only the result,
                    // so correct operands can be kept.
                    foreach (var input in Inputs)
                    {
                        if (CurrentPack == 23 && input.Value.Text == "10")
                        {
                            continue;
                        }
                        input.Value.InputField.IsLocked = false;
                    }
                    Inputs[InputCase.InputId.result].Text = string.Empty;
                    _fase0Attempts--;
                }
                _inputOperation.SelectEmptyInput();
            }
            NumericKeyBoard.Instance.Unlock();
        }

        /// <summary>
        /// The single &amp; makes IsReminderOk run even when IsInputOk fails, and IsInputOk must
        /// run because it sets the State read below.
        /// </summary>
        void ManageResult() 
        {
            LastResult = IsInputOk() & IsReminderOk();

            // Locked so nothing can be typed while the animation and correction coroutines run.
            Inputs[InputCase.InputId.result].InputField.Lock();
            Inputs[InputCase.InputId.reminder].InputField.Lock();

            if (LastResult)
            {
                _inputOperation.ResultAnimation(true);
            }
            else if (!LastResult)
            {
                _inputOperation.ResultAnimation(false);

                if (_reminder.activeSelf && int.TryParse(_inputOperation.Inputs[InputCase.InputId.reminder].Text, out var tmpreminder))
                {
                    // On step 1 the correct value is written into the field; on later steps the
                    // field is emptied and the wrong answer is kept as placeholder text.
                    if(CurrentStep == 1)
                    {
                        StartCoroutine(CorrectionResultCoroutine(Inputs[InputCase.InputId.reminder].InputField, _inputOperation.Reminder.ToString(), _inputOperation));
                    }
                    else
                    {
                        StartCoroutine(CorrectionResultCoroutine(Inputs[InputCase.InputId.reminder].InputField, string.Empty, _inputOperation));
                    }
                }
                
                if (_inputOperation.State == InputOperation.States.IncorrectResult) //El resultat estava malament
                {
                    if(CurrentStep == 1)
                    {
                        // The correct value comes from OperationValues for whichever field is
                        // questioned, not always the result field.
                        StartCoroutine(CorrectionResultCoroutine(Inputs[_inputOperation.QuestionedField].InputField, _inputOperation.OperationValues[_inputOperation.QuestionedField].ToString(), _inputOperation));
                    }
                    else
                    {
                        StartCoroutine(CorrectionResultCoroutine(Inputs[_inputOperation.QuestionedField].InputField, string.Empty, _inputOperation));
                    }
                }
            }

            if (LastResult)
            {
                StartCoroutine(CorrectResultCoroutine(_inputOperation));
                base.OnSubmitButtonClick();
            }
        }

        /// <summary>
        /// Copies the operation before the 2-second wait so the history shows what was answered,
        /// then refocuses result.
        /// </summary>
        private IEnumerator CorrectResultCoroutine(Operation currentOperation)
        {
            RawOperation op = new RawOperation(currentOperation);
            yield return new WaitForSeconds(2f);
            SetBlueOperation(op);
            Inputs[InputCase.InputId.result].InputField.ManualSelect(); 
        }

        /// <summary>
        /// Snapshots the operation, then after 2 seconds writes the given text into the field;
        /// after step 1 the wrong answer is first moved into the placeholder so it stays visible.
        /// </summary>
        private IEnumerator CorrectionResultCoroutine(QuavezoInputField input, string correctResult, Operation currentOperation)
        {
            NumericKeyBoard.Instance.Lock();
            RawOperation op = new RawOperation(currentOperation);
            yield return new WaitForSeconds(2f);

            if(CurrentStep != 1)
            {
                input.Placeholder.AttachedText.text = input.Text;
            }

            input.Text = correctResult;

            if (_showResultCoroutineAvailable) //Es per a donar marge perquè s'acabi d'executar StructureDone() i no cridi dues vegades contiuades OnSubmitButtonClick()
            {
                _showResultCoroutineAvailable = false;

                // On step 1 the corrected operation is also added to the blue history after a
                // further 1.5 seconds.
                if(CurrentStep == 1)
                {
                    yield return new WaitForSeconds(1.5f);
                    SetBlueOperation(op);
                }

                base.OnSubmitButtonClick();
                
                // Waits one frame before reopening the guard, so a second coroutine resuming in
                // the same frame still sees it closed.
                yield return null;
                _showResultCoroutineAvailable = true;
            }

            NumericKeyBoard.Instance.Unlock();
        }

        /// <summary>
        /// Example: the first solved operation fills slot 1; the second moves the first into slot 0
        /// and takes slot 1; later ones keep shifting, so only the last two are shown.
        /// </summary>
        private void SetBlueOperation(RawOperation currentOperation)
        {
            if (!_blueOperations[1].gameObject.activeSelf)
            {
                _blueOperations[1].gameObject.SetActive(true);
            }
            else 
            {
                if (!_blueOperations[0].gameObject.activeSelf)
                {
                    _blueOperations[0].gameObject.SetActive(true);
                }
                _blueOperations[0].SetOperation(_blueOperations[1].Operands, _blueOperations[1].OperationType);
            }
            _blueOperations[1].SetOperation(currentOperation.NumericOperands, currentOperation.Operator);
        }

        /// <summary>
        /// Builds an operation without the learner, from the PackManager pack or from the Inspector
        /// sizes, loads it and submits it as if it had been typed.
        /// </summary>
        private void SetRndOperation()
        {
            float[] rndOp = new float[2];

            if (_packManager.CurrentPack != null)
            {
                _initialOp = _packManager.CurrentPack.GetInitialOperation();
            }
            else
            {
                switch (_packsInfo[CurrentPack]._operationType)
                {
                    case OperationType.Add:
                    case OperationType.Subtraction:
                        // The bounds are floats, so the float overload is used and the value is
                        // truncated; with size 2 it falls between 11 and 90, with size 1 between 2
                        // and 9.
                        rndOp[0] = (int)Random.Range(Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[0] - 1) + 1, 9 * Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[0] - 1));
                        rndOp[1] = (int)Random.Range(Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[1] - 1) + 1, 9 * Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[1] - 1));

                        //Si la operació és de restes (subtraction) només acceptarem si el primer operador és superior al segon (evitem nombres negatius) 
                        if (_packsInfo[CurrentPack]._operationType == OperationType.Subtraction && rndOp[0] <= rndOp[1])
                        {
                            rndOp[1] = (int)Random.Range(Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[1] - 1), rndOp[0]);
                        }
                        break;

                    case OperationType.Product:
                        if(CurrentPack == 17)
                        {
                            // Integer Range excludes its maximum: a first factor from 2 to 9 and a
                            // second from 11 to 20.
                            rndOp[0] = Random.Range(2, 10);
                            rndOp[1] = Random.Range(11, 21);
                        }
                        else if(CurrentPack == 23)
                        {
                            // Half the time 10 times a value from 11 to 20; otherwise a value from
                            // 10 to 20 times 10, where a first draw of 10 gives 10 times 11 to 20
                            // instead.
                            rndOp[0] = Random.Range(0,2) == 0 ? 10 : Random.Range(10,21);
                            rndOp[1] = rndOp[0] == 10 ? Random.Range(11, 21) : 10;
                        }
                        else
                        {
                            rndOp[0] = (int)Random.Range(Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[0] - 1) + 1, 9 * Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[0] - 1));
                            rndOp[1] = (int)Random.Range(Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[1] - 1) + 1, 9 * Mathf.Pow(10, _packsInfo[CurrentPack]._operandsMaxSize[1] - 1));
                        }
                        break;

                    case OperationType.Division:
                        if(CurrentPack == 20 || CurrentPack == 21)
                        {
                            // Draws divisor and quotient until their product is between 10 and 20,
                            // then asks product : quot, e.g. div 5 and quot 3 give 15 : 3.
                            int div = Random.Range(3, 11);
                            int quot = Random.Range(2, 11);
                            while (!(div * quot <= 20) || !(div * quot >= 10))
                            {
                                div = Random.Range(3, 11);
                                quot = Random.Range(2, 11);
                            }
                            rndOp[0] = div * quot;
                            rndOp[1] = quot;
                        }
                        break;
                }
                _initialOp.SetOperation(rndOp, _packsInfo[CurrentPack]._operationType, InputCase.InputId.result);
            }

            _inputOperation.SetOperation(_initialOp.NumericOperands, _initialOp.Operator, InputCase.InputId.result);
            StartCoroutine(Fase0ResultCoroutine());
            // Hidden because the generated operation is submitted straight away.
            this.UI.SubmitButton.gameObject.SetActive(false);
        }

        #endregion

        #region Statement Actions
        /// <summary>
        /// Chooses the statement text by phase and operation type; the phase-0 wording is used only
        /// when the pack actually has phase-0 attempts.
        /// </summary>
        private void SetStatementText()
        {
            int fase0Attempts = _packManager.CurrentPack != null
                ? _packManager.CurrentPack.Fase0Attempts
                : _packsInfo[CurrentPack]._fase0Attempts;
            OperationType operationType = _packManager.CurrentPack != null
                ? _packManager.CurrentPack.GetInitialOperationType()
                : _packsInfo[CurrentPack]._operationType;

            if (IsFase0 && fase0Attempts > 0)
            {
                switch (operationType)
                {
                    case OperationType.Add:
                        StatementTextComponent.Translator.SetImmediate("S126");
                        break;
                    case OperationType.Subtraction:
                        StatementTextComponent.Translator.SetImmediate("S127");
                        break;
                    case OperationType.Product:
                        if(CurrentPack == 23)
                        {
                            StatementTextComponent.Translator.SetImmediate("C205", new string[]{"#N20#"});
                        }
                        else
                        {
                            StatementTextComponent.Translator.SetImmediate("S128");
                        }
                        break;
                    case OperationType.Division:
                        StatementTextComponent.Translator.SetImmediate("S2061");
                        break;
                }
            }
            else
            {
                switch (operationType)
                {
                    case OperationType.Add:
                        StatementTextComponent.Translator.SetImmediate("S323");
                        break;
                    case OperationType.Subtraction:
                        StatementTextComponent.Translator.SetImmediate("S324");
                        break;
                    case OperationType.Product:
                        StatementTextComponent.Translator.SetImmediate("S129");
                        break;
                    case OperationType.Division:
                        StatementTextComponent.Translator.SetImmediate("S2062");
                        break;
                }
            }  
        }
        

        /// <summary>
        /// In phase 0 help replaces the entry with a generated operation and resets CurrentStep; in
        /// the derived phase it shows pack-specific help. A wrong answer's result and reminder
        /// fields are unlocked first.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            if (_inputOperation.State == InputOperation.States.IncorrectResult)
            {
                Inputs[InputCase.InputId.result].InputField.Unlock(false);
                Inputs[InputCase.InputId.reminder].InputField.Unlock(false);
            }
            if (IsFase0)
            {
                SetRndOperation();
                CurrentStep = 0;
            }
            else
            {
                StartCoroutine(HelpCoroutine());
            }
            base.HelpAction(calledByHelper);
        }

        /// <summary>
        /// Shows the help for the current derived operation, waits one second and then sets focus.
        /// </summary>
        IEnumerator HelpCoroutine()
        {
            if (_packManager.CurrentPack != null)
            {
                _packManager.CurrentPack.HelpAction();
            }
            else
            {
                OperationType operationType = _packsInfo[CurrentPack]._operationType;
                switch (operationType)
                {
                    case OperationType.Add:
                        // Shows both operands plus one with their sum, e.g. 12 + 7 is shown as 13
                        // + 8 = 21.
                        HelpComponent.ShowHelpText("C114", new[]
                        {
                            (int.Parse(Inputs[InputCase.InputId.op1].Text) + 1).ToString(), "+",
                            (int.Parse(Inputs[InputCase.InputId.op2].Text) + 1).ToString(), "=",
                            (int.Parse(Inputs[InputCase.InputId.op2].Text) + 1 + int.Parse(Inputs[InputCase.InputId.op1].Text) + 1).ToString()
                        }, UIBaffle.BaffleType.horizontal, null, 0, true);
                        break;
                    case OperationType.Subtraction:
                        // Same shift for subtraction, e.g. 25 - 9 is shown as 26 - 10 = 16.
                        HelpComponent.ShowHelpText("C114", new[]
                        {
                            (int.Parse(Inputs[InputCase.InputId.op1].Text) + 1).ToString(), "-",
                            (int.Parse(Inputs[InputCase.InputId.op2].Text) + 1).ToString(), "=",
                            (int.Parse(Inputs[InputCase.InputId.op1].Text) + 1 - (int.Parse(Inputs[InputCase.InputId.op2].Text) + 1)).ToString()
                        }, UIBaffle.BaffleType.horizontal, null, 0, true);
                        break;
                    case OperationType.Product:
                        if (CurrentPack == 16)
                        {
                            HelpComponent.ShowHelpText("C113", new[]
                            {
                                _initialOp.NumericOperands[0].ToString().ValueToId(true),
                                _initialOp.NumericOperands[1].ToString().ValueToId(true),
                                _initialOp.Result.ToString().ValueToId(true),
                                Inputs[InputCase.InputId.op1].InputField.Text.ValueToId(true),
                                Inputs[InputCase.InputId.op2].InputField.Text.ValueToId(true)
                            }, UIBaffle.BaffleType.horizontal,null,0,true);
                        }
                        else if (CurrentPack == 17)
                        {
                            MultiplicationTablesHelpController.HelpTextComposition composition;
                            if (_tablesHelpController.GetHelpTextIdComposition(_inputOperation.Operands[0], _inputOperation.Operands[1], out composition, MultiplicationTablesHelpController.ActivityType.A63))
                            {
                                HelpComponent.ShowHelpText(composition.TextId, composition.Parameters, UIBaffle.BaffleType.vertical,null,0,true);
                            }
                        }
                        else if (CurrentPack == 18)
                        {
                            // Uses _currentOperationId - 1 because SetInputCoroutine has already
                            // advanced the index; an entry with x or y equal to 2 or 0.5 chooses
                            // the animation and its trigger.
                            if (_packsInfo[CurrentPack]._operations[_currentOperationId - 1].x == 2)
                            {
                                _help2_2.SetActive(true);
                                HelpComponent.ShowHelpText("S988", null, UIBaffle.BaffleType.vertical,null,0,true);
                                _help2_2.GetComponent<Animator>().SetTrigger("Help2_2");
                            }
                            else if (_packsInfo[CurrentPack]._operations[_currentOperationId - 1].y == 2)
                            {
                                _help2_2.SetActive(true);
                                HelpComponent.ShowHelpText("S988", null, UIBaffle.BaffleType.vertical,null,0,true);
                                _help2_2.GetComponent<Animator>().SetTrigger("Help2_1");
                            }
                            else if (_packsInfo[CurrentPack]._operations[_currentOperationId - 1].x == .5f)
                            {
                                _help2_1.SetActive(true);
                                HelpComponent.ShowHelpText("S987", null, UIBaffle.BaffleType.vertical,null,0,true);
                                _help2_1.GetComponent<Animator>().SetTrigger("Help1_2");
                            }
                            else if (_packsInfo[CurrentPack]._operations[_currentOperationId - 1].y == .5f)
                            {
                                _help2_1.SetActive(true);
                                HelpComponent.ShowHelpText("S987", null, UIBaffle.BaffleType.vertical,null,0,true);
                                _help2_1.GetComponent<Animator>().SetTrigger("Help1_1");
                            }
                        }
                        else if (CurrentPack == 23)
                        {
                            HelpComponent.ShowHelpText("S987", null, UIBaffle.BaffleType.vertical,null,0,true);
                        }
                        break;
                }
            }

            yield return new WaitForSeconds(1);

            // With a visible reminder, a wrong reminder gets focus, otherwise result; the last
            // check then moves focus back to result whenever result is still empty.
            if (_reminder.activeSelf)
            {
                if ((_inputOperation.Operands[0]%_inputOperation.Operands[1]).ToString() != _inputOperation.Inputs[InputCase.InputId.reminder].Text) //Si el resta no es correcta seleccionem aquest camp en comptes del de 'result'
                {
                    Inputs[InputCase.InputId.reminder].InputField.ManualSelect();
                }
                else //Si es el resta es correcte posem el focus en la resposta
                {
                    Inputs[InputCase.InputId.result].InputField.ManualSelect();
                }
            }
            else
            {
                Inputs[InputCase.InputId.result].InputField.ManualSelect();
            }

            if (_reminder.activeSelf && Inputs[InputCase.InputId.result].InputField.Text == string.Empty)
            {
                Inputs[InputCase.InputId.result].InputField.ManualSelect();
            }
        }

        public void CloseHelpBuffer()
        {
            _helpComponentBaffle.gameObject.SetActive(false);
        }
        #endregion

        /// <summary>
        /// Only in phase 0: enables submit once both operands reach their Inspector lengths and a
        /// result is typed, locks it again when any falls short, and lets Return submit.
        /// </summary>
        private void Update()
        {
            if (IsFase0 && IsReady)
            {
                if (SubmitButton.IsLocked &&
                    Inputs[InputCase.InputId.op1].Text.Length >= _packsInfo[CurrentPack]._operandsMaxSize[0] &&
                    Inputs[InputCase.InputId.op2].Text.Length >= _packsInfo[CurrentPack]._operandsMaxSize[1] &&
                    Inputs[InputCase.InputId.result].Text.Length != 0)
                {
                    SubmitButton.Unlock();
                }
                else if (!SubmitButton.IsLocked &&
                            (Inputs[InputCase.InputId.op1].Text.Length < _packsInfo[CurrentPack]._operandsMaxSize[0] ||
                            Inputs[InputCase.InputId.op2].Text.Length < _packsInfo[CurrentPack]._operandsMaxSize[1] ||
                            Inputs[InputCase.InputId.result].Text.Length == 0))
                {
                    SubmitButton.Lock();
                }

                if (Input.GetKeyDown(KeyCode.Return) && !SubmitButton.IsLocked)
                {
                    OnSubmitButtonClick();
                }
            }
        }
        
        /// <summary>
        /// Inspector settings for one pack; _packsInfo is indexed by CurrentPack.
        /// </summary>
        [System.Serializable]
        public struct PackInfo
        {
            /// <summary>
            /// Operation type asked in phase 0 and used to build derived operations; ActivateFase0
            /// and Fase0ResultCoroutine change it at run time for pack 19.
            /// </summary>
            public OperationType _operationType;
            /// <summary>
            /// Digit limits as {op1, op2, result}: used to check lengths of derived operations, to
            /// size random operands and to enable the phase-0 submit button.
            /// </summary>
            public int[] _operandsMaxSize;
            /// <summary>
            /// Operator GetDerivatedOperation applies with each _operations entry to turn the
            /// phase-0 operation into a derived one.
            /// </summary>
            public OperationType _operatorsOperation;

            /// <summary>
            /// One entry per derived question, in order; packs 17, 18 and 19 also read its x and y
            /// as markers, such as (0, 0), 2, 0.5 or 0.1.
            /// </summary>
            [NaughtyAttributes.ReorderableList]
            public Vector2[] _operations;

            /// <summary>
            /// Number of phase-0 retries; zero means no learner-entered phase 0, so the operation
            /// is generated at random.
            /// </summary>
            public int _fase0Attempts;
        }
    }
}
