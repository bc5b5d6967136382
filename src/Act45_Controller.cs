/*
 * Runs a column addition and subtraction exercise on a SumaVertical_Controller gadget, in two
 * variants, A45 and A47, chosen by _activity. Each statement goes through LoadStatement. The
 * gadget is reset, the base applet loads, and NewStatementCoroutine checks the operands, may
 * replace them with random ones that fit the pack, and then either fills the gadget in or unlocks
 * its operation buttons. When the gadget raises OnResult, the answer is checked against the
 * computed result and a checksum, and ResultAnimation plays feedback before the base submit logic
 * runs. Help steps reset the gadget or call its Help1 to Help4 methods.
 */
using System;
using System.Collections;
using UnityEngine;
using OperacionsVerticals;
using static OperacionsVerticals.AdjustableInput;

public class Act45_Controller : Core.Contents.Applet
{
    public enum Activity { A45, A47 }
    public enum Operation { Suma, Resta}

    /// <summary>
    /// These headers are inspector labels that list what each pack index means for A45 and for A47;
    /// they have no effect at runtime.
    /// </summary>
    [Header("↓↓↓  ATRIBUTS ACTIVITAT   ↓↓↓")]
    [Space(5)]
    [Header("Pack 7: Restes 4: rnd cents")]
    [Space(-10)]
    [Header("Pack 6: Sumes 4: rnd cents")]
    [Space(-10)]
    [Header("Pack 5: Restes 3: rnd milers")]
    [Space(-10)]
    [Header("Pack 4: Restes 2: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 3: Restes 1: inicialitzat")]
    [Space(-10)]
    [Header("Pack 2: Sumes 3: rnd milers")]
    [Space(-10)]
    [Header("Pack 1: Sumes 2: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 0: Sumes 1: inicialitzat")]
    [Header("     A45")]
    [Header("Pack 15: Sumes i Restes 5: rnd centenes")]
    [Space(-10)]
    [Header("Pack 14: Sumes i Restes 5: rnd milers")]
    [Space(-10)]
    [Header("Pack 13: Restes Portant 5: rnd milers")]
    [Space(-10)]
    [Header("Pack 12: Sumes 4: rnd milers")]
    [Space(-10)]
    [Header("Pack 11: Sumes i Restes 4: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 10: Sumes i Restes 3: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 9: Sumes i Restes 2: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 8: Sumes i Restes 1: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 7: Restes Portant 4: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 6: Sumes 4 3ops: inicialitzat")]
    [Space(-10)]
    [Header("Pack 5: Restes Portant 3: inicialitzat")]
    [Space(-10)]
    [Header("Pack 4: Sumes 3: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 3: Restes Portant 2: inicialitzat")]
    [Space(-10)]
    [Header("Pack 2: Sumes 2: no inicialitzat")]
    [Space(-10)]
    [Header("Pack 1: Restes Portant 1: inicialitzat")]
    [Space(-10)]
    [Header("Pack 0: Sumes 1: inicialitzat")]
    [Header("     A47")]
    [SerializeField] private PackInfoA45[] _packInfoA45 = null;
    /// <summary>
    /// The A47 counterpart of _packInfoA45, also indexed by CurrentPack; _isMixedActivity switches
    /// Start to the three-step help layout.
    /// </summary>
    [SerializeField] private PackInfoA47[] _packInfoA47 = null;
    /// <summary>
    /// Indexed by CurrentStatement. Random packs overwrite the _ops of the current entry in place,
    /// so the generated operands replace the configured ones for the rest of the session.
    /// </summary>
    [SerializeField] private Statement[] _statements = null;
    [SerializeField] private SumaVertical_Controller _sumaVertical = null;
    [SerializeField] private Activity _activity = Activity.A45;

    /// <summary>
    /// Set by the gadget's OnResult handler so that OnSubmitButtonClick acts only on a result
    /// coming from the gadget, not on a bare button press.
    /// </summary>
    private bool _onResultEventCalled = false;
    private bool _tutorialShowedOnStart = false;
    /// <summary>
    /// Cleared while ResultAnimation runs so that a second submit cannot start another animation.
    /// ResetStatement sets it again.
    /// </summary>
    private bool _isReady = true;
    /// <summary>
    /// Filled in by IsInputOk and read by ResultAnimation when it writes the right answer into the
    /// result field.
    /// </summary>
    private int _correctResult;
    [Serializable]
    private struct PackInfoA45
    {
        public bool _initializedOperation;
        public bool _isRndStatement;
    }

    [Serializable]
    private struct PackInfoA47
    {
        public bool _initializedOperation;
        public bool _isRndStatement;
        public bool _isRestaPortant;
        public bool _isMixedActivity;
    }

    [Serializable]
    private struct Statement
    {
        public int[] _ops;
        public Operation _operation;
    }

    /// <summary>
    /// Fallback statements that CheckStatementPotentialErrors swaps in when the configured operands
    /// are unusable.
    /// </summary>
    private Statement _defaultSuma = new Statement
    {
        _ops = new int[2] { 73, 45 },
        _operation = Operation.Suma
    };
    private Statement _defaultResta = new Statement
    {
        _ops = new int[2] { 25, 15 },
        _operation = Operation.Resta
    };

    private Statement _defaultPortant = new Statement
    {
        _ops = new int[2] { 73, 45 },
        _operation = Operation.Resta
    };
    private void Awake()
    {
        // Initialises the base applet in Awake, so its state is ready before Start subscribes to
        // events and reads CurrentStatement and CurrentPack.
        base.OnInit();

        // Puts the gadget's canvas on the "Activity" sorting layer so that it draws within that
        // layer.
        _sumaVertical.FreeGadget = false;
        _sumaVertical.GetComponent<Canvas>().sortingLayerName = "Activity";
    }

    private void Start()
    {
        _sumaVertical.Keyboard = _sumaVertical.Keyboard;

        // A gadget result first marks the flag, then stores the verdict in LastResult, then
        // triggers the submit path. The order matters because OnSubmitButtonClick returns early
        // unless the flag is set.
        _sumaVertical.OnResult += (result, numericResult, checkSum) => {
            _onResultEventCalled = true;
            this.LastResult = IsInputOk(result, numericResult, checkSum);
            this.OnSubmitButtonClick();
        };

        // The first statement's announcement is written only when the tutorial closes.
        // NewStatementCoroutine skips it for that statement.
        TutorialComponent.OnClose += () =>
        {
            if (this.IsFirstStatement)
            {
                SetAnouncementOperationText();
            }
        };

        // Picks the step and help layout. A47 uses 3 steps when the current statement is an
        // addition or the pack is mixed, and A45 uses 2 for additions. Any other case keeps the
        // base layout.
        if(_activity == Activity.A47 && _statements[CurrentStatement]._operation == Operation.Suma || 
            (_activity == Activity.A47 && _packInfoA47[CurrentPack]._isMixedActivity))
        {
            this.ChangeStepComposition(3);
            this.ChangeHelpsComposition(3);
        }
        else if(_activity == Activity.A45 && _statements[CurrentStatement]._operation == Operation.Suma)
        {
            this.ChangeStepComposition(2);
            this.ChangeHelpsComposition(2);
        }

        // LoadStatement needs a started gadget, so the first load waits for OnStarted if the
        // gadget has not started yet.
        if (!_sumaVertical.IsStarted)
        {
            _sumaVertical.OnStarted += LoadStatement;
        }
        else
        {
            LoadStatement();
        }

        //Bloqueja i desbloqueja el input del teclat quan es bloqueja o desbloqueja la UI.
        UI.OnLockEvent += () =>
        {
            _sumaVertical.Keyboard.Lock();
        };

        UI.OnUnlockEvent += () =>
        {
            _sumaVertical.Keyboard.Unlock();
        };
    }

    public override void OnSubmitButtonClick()
    {
        // If the animation is still running, the call returns without clearing
        // _onResultEventCalled, so a later call can still start the pending animation.
        if (_onResultEventCalled)
        {
            if (!_isReady) return;
            StartCoroutine(ResultAnimation());
            _onResultEventCalled = false;
        }
    }

    /// <summary>
    /// Retorna si el resultat a enviar es l'esperat
    /// </summary>
    /// <returns></returns>
    bool IsInputOk(bool res, float numericResult, float checkSum)
    {
        // Computes the expected result by folding the operands left to right with + or -, and also
        // a float checksum. The for loop's increment runs after the body, so for ops {73, 45} the
        // checksum is 73*2.3 = 167.9, then 167.9 * (45*2.3) = 17377.65, while res1 is 73 - 45 = 28
        // for a subtraction.
        float sum = 0;
        int res1 = _statements[CurrentStatement]._ops[0];
        sum = _statements[CurrentStatement]._ops[0]*2.3f;
        for (int i = 1; i < _statements[CurrentStatement]._ops.Length; sum *= _statements[CurrentStatement]._ops[i]*2.3f, i++)
        {
            switch (_statements[CurrentStatement]._operation)
            {
                case Operation.Suma:
                    res1 += _statements[CurrentStatement]._ops[i];
                    break;
                case Operation.Resta:
                    res1 -= _statements[CurrentStatement]._ops[i];
                    break;
            }
        }

        _correctResult = res1;
 
        // The numeric answer is compared with a threshold, but the checksum below is compared with
        // ==, so the gadget's checkSum must come out as exactly the same float.
        bool isApproximatlyEqual = Utils.UtilFunctions.ApproximatelyThreshold(res1, numericResult);

        // The answer is right only if the gadget flags it valid, the value matches, the checksum
        // matches and the gadget's operation index equals the statement's Operation value.
        if (res && isApproximatlyEqual && sum == checkSum && _sumaVertical.Operation == (int)_statements[CurrentStatement]._operation)
        {
            return true;
        }
        else if(_sumaVertical.Operator.activeSelf && res && CurrentStep == 0)
        {
            _sumaVertical.ShowAllinputsIncorrectAnimation(_statements[CurrentStatement]._ops);
            return false;
        }
        return false;
    }

    IEnumerator ResultAnimation()
    {
        _isReady = false;

        // When the operator object is hidden, feedback is played on the first A input instead,
        // followed by a 2 second pause.
        if (!_sumaVertical.Operator.activeSelf)
        {
            _sumaVertical.AInputsB1[0].PlayAnimation(LastResult ? AnimationStates.Correct : AnimationStates.Incorrect);
            yield return new WaitForSeconds(2.0f);
        }

        // Only after a wrong answer on the final help step: input is locked, the result field is
        // emptied, and the correct value is written in and played as correct before the controls
        // unlock.
        if(MaxHelps == this.CurrentStep && LastResult == false)
        {
            SubmitButton.Lock();
            _sumaVertical.Keyboard.ResultBtnController.Lock();
            _sumaVertical.Bloc3.InputField.Locked = true;
            yield return new WaitForSeconds(1.5f);
            //Esborrem del input del resultat els numeros fins a que no hi hagi res
            var bloc = _sumaVertical.Bloc3.Text;
            // The loop ends only when each call to EreaseLastNumberFromResult shortens the text
            // until it is empty. It does not yield, so the erasing happens within a single frame.
            while(bloc.text != string.Empty)
            {
                _sumaVertical.Keyboard.EreaseLastNumberFromResult();
            }
            _sumaVertical.Bloc3.Text.text = _correctResult.ToString();

            // Tells the gadget that the result field changed, because the text was set directly
            // and not typed on the keyboard.
            _sumaVertical.OperationModified(_sumaVertical.Bloc3.InputField);

            _sumaVertical.Bloc3.PlayAnimation(AnimationStates.Correct);
            yield return new WaitForSeconds(2.0f);
            _sumaVertical.Keyboard.ResultBtnController.Unlock();
            SubmitButton.Unlock();
        }
        base.OnSubmitButtonClick();
        _isReady = true;

    }

    protected override void LoadStatement()
    {
        StartCoroutine(LoadStatementCoroutine());
    }

    IEnumerator LoadStatementCoroutine()
    {
        // The gadget must finish resetting before the base applet loads the statement and the new
        // operands are applied.
        yield return StartCoroutine(ResetStatement());
        base.LoadStatement();
        StartCoroutine(NewStatementCoroutine());
    }


    IEnumerator ResetStatement()
    {
        _sumaVertical.ResetGadged();
        while (_sumaVertical.StartedCoroutine != null) yield return new WaitForEndOfFrame();
        _isReady = true;
    }

    /// <summary>
    /// Prepara la seguent operació de la activitat
    /// </summary>
    IEnumerator NewStatementCoroutine()
    {
        bool isRnd = false;

        //Comprovem que la operacio no tingui errors potencials que perjudiquin el funcionament normal del joc
        CheckStatementPotentialErrors();

        //Agafem la info del paquet actual per ferlo servir mes tard
        switch (_activity)
        {
            case Activity.A45:
                PackInfoA45 packInfoA45 = _packInfoA45[CurrentPack];
                isRnd = packInfoA45._isRndStatement;
                break;
            case Activity.A47:
                PackInfoA47 packInfoA47 = _packInfoA47[CurrentPack];
                isRnd = packInfoA47._isRndStatement;
                break;
        }

        // The tutorial layout index is the Operation value, 0 for Suma and 1 for Resta.
        TutorialComponent.ChangeTutorialComposition((int)_statements[CurrentStatement]._operation);

        // The tutorial opens by itself only once per controller lifetime, at the pack's first
        // statement and when the game is not paused. _tutorialShowedOnStart is never reset.
        if (CurrentStatement == MinPackStatement && IsPaused == false && !_tutorialShowedOnStart)
        {
            TutorialComponent.gameObject.SetActive(true);
            _tutorialShowedOnStart = true;
        }

        if (isRnd)
        {
            // The digit count comes from the configured first operand, so it works as a size
            // template; 73 gives two digits.
            int numOfDigits = _statements[CurrentStatement]._ops[0].ToString().Length;
            Operation operation = _statements[CurrentStatement]._operation;
            int[] aux1 = new int[numOfDigits];
            int[] aux2 = new int[numOfDigits];
            int res1 = 0;
            int res2 = 0;

            //Generem l'operacio
            switch (_activity)
            {
                case Activity.A45:
                    // Digit index i is later weighted by 10^i, so index numOfDigits-1, the one
                    // generated first, becomes the highest place value. Unity's integer
                    // Random.Range excludes its upper bound. For Suma that first digit is 1 to 8
                    // and its partner keeps the pair sum at 9 or less (6 gives 1 to 3). For Resta
                    // the partner is at most the top digit. Every other pair also avoids a carry
                    // or borrow.
                    for (int i = numOfDigits - 1; i >= 0; i--)
                    {
                        if (i == numOfDigits - 1)//Si es la unitat
                        {
                            if (operation == Operation.Suma)
                            {
                                aux1[i] = UnityEngine.Random.Range(1, 9);
                                aux2[i] = UnityEngine.Random.Range(1, 10 - aux1[i]);
                            }
                            else
                            {
                                aux1[i] = UnityEngine.Random.Range(1, 10);
                                aux2[i] = UnityEngine.Random.Range(1, aux1[i] + 1);
                            }
                        }
                        else
                        {
                            if (operation == Operation.Suma)
                            {
                                aux1[i] = UnityEngine.Random.Range(0, 10);
                                aux2[i] = UnityEngine.Random.Range(0, 10 - aux1[i]);
                            }
                            else
                            {
                                aux1[i] = UnityEngine.Random.Range(0, 10);
                                aux2[i] = UnityEngine.Random.Range(0, aux1[i] + 1);
                            }
                        }
                    }
                    break;
                case Activity.A47:
                    for (int i = numOfDigits - 1; i >= 0; i--)
                    {
                        // A47 additions keep the first generated pair small (1 to 5 plus 1 to 3,
                        // at most 8). For every other index the second digit is at least 10 -
                        // aux1, so that column sums to 10 or more; 3 gives 7 to 9.
                        if (i == numOfDigits - 1)//Si es la unitat
                        {
                            if (operation == Operation.Suma)
                            {
                                aux1[i] = UnityEngine.Random.Range(1, 6);
                                aux2[i] = UnityEngine.Random.Range(1, 4);
                            }
                            else if (operation == Operation.Resta)
                            {
                                aux1[i] = UnityEngine.Random.Range(1, 10);
                                aux2[i] = UnityEngine.Random.Range(0, aux1[i] - 1);
                            }
                        }
                        else
                        {
                            if (operation == Operation.Suma)
                            {
                                aux1[i] = UnityEngine.Random.Range(1, 10);
                                aux2[i] = UnityEngine.Random.Range(10 - aux1[i], 10);
                            }
                            else if (operation == Operation.Resta)
                            {
                                // aux1[1] has already been generated because the loop counts down.
                                // When it is 9, the units digit of the minuend (index 0, weight 1)
                                // is limited to 0 to 8.
                                if(i == 0 && aux1[1] == 9)//Si la segona xifra es 9, generem de 0 a 8
                                {
                                    aux1[i] = UnityEngine.Random.Range(0, 9);
                                }
                                else aux1[i] = UnityEngine.Random.Range(0, 10);
                                aux2[i] = UnityEngine.Random.Range(0, 10);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            // Digits are combined as aux[i] * 10^i. For aux1 = {4, 7} this gives 4 + 70 = 74.
            for (int i = 0; i < numOfDigits; i++)
            {
                res1 += aux1[i] * (int)Mathf.Pow(10, i);
                res2 += aux2[i] * (int)Mathf.Pow(10, i);
            }

            // For A47 subtractions the subtrahend is raised by 1 until
            // OperacionsVerticals.Utils.IsRestaPortant accepts the pair as strings.
            if (_activity == Activity.A47 && operation == Operation.Resta)
            {
                while (!OperacionsVerticals.Utils.IsRestaPortant(new String[2] { res1.ToString(), res2.ToString() }))
                {
                    res2++;
                }
            }

            // Only two operands are stored, so a random statement always has two operands,
            // whatever the configured array held.
            _statements[CurrentStatement]._ops = new int[2] { res1, res2 };
        }
        //Si s'hagi d'inicialitzar la operació
        if (_activity == Activity.A45 && _packInfoA45[CurrentPack]._initializedOperation || (_activity == Activity.A47 && _packInfoA47[CurrentPack]._initializedOperation))
        {
            _sumaVertical.InitializeOperation((int)_statements[CurrentStatement]._operation, _statements[CurrentStatement]._ops, true);

            while (_sumaVertical.InitializeCoroutine != null) yield return new WaitForEndOfFrame();

            _sumaVertical.Keyboard.LockUnlockOperationButton(false, _sumaVertical.Keyboard.Resta_btn);
            _sumaVertical.Keyboard.LockUnlockOperationButton(false, _sumaVertical.Keyboard.Reset_btn);
        }
        else//Si no, desbloquejem els botons d'operacio perque pugui introduir els valors.
        {
            _sumaVertical.Keyboard.LockUnlockOperationButton(true, _sumaVertical.Keyboard.Resta_btn);
            _sumaVertical.Keyboard.LockUnlockOperationButton(true, _sumaVertical.Keyboard.Suma_btn);
            _sumaVertical.Keyboard.LockUnlockOperationButton(true, _sumaVertical.Keyboard.Reset_btn);
        }
        //Bloquejem els botons de base 10 i de la coma
        switch (_activity)
        {
            case Activity.A45:
            case Activity.A47:
                _sumaVertical.Keyboard.LockUnlockOperationButton(false, _sumaVertical.Keyboard.B10_btn);
                _sumaVertical.Keyboard.LockUnlockOperationButton(false, _sumaVertical.Keyboard.CommaBtn);
                break;
            default:
                break;
        }
        //Actualitzem el text de l'enunciat amb l'operacio.
        if (!IsFirstStatement)
        {
            SetAnouncementOperationText();
        }
        // Turns base-10 mode off if a previous help step left it on.
        if (_sumaVertical.IsB10Active)
        {
            _sumaVertical.SwitchB10();
        }

    }

    void CheckStatementPotentialErrors()
    {
        // A statement with fewer than two operands is replaced by the default for its operation.
        if(_statements[CurrentStatement]._ops.Length < 2)
        {
            _statements[CurrentStatement] = _statements[CurrentStatement]._operation == Operation.Resta ? _defaultResta : _defaultSuma;
            Debug.LogError("La operacio no te un minim de 2 operands. Statement: " + CurrentStatement);
        }

        // A subtraction whose first two operands give a negative result is replaced by the 25 - 15
        // default. Only the first two operands are checked.
        if(_statements[CurrentStatement]._operation == Operation.Resta && _statements[CurrentStatement]._ops[0] - _statements[CurrentStatement]._ops[1] < 0)
        {
            _statements[CurrentStatement] = _defaultResta;
            Debug.LogError("La resta te resulatat negatiu. Statement: " + CurrentStatement);
        } 
    }

    void SetAnouncementOperationText()
    {
        // The third value stays "0" unless the statement has a third operand. Three-operand
        // statements use text C252, and the others use C206 for Suma or C207 for Resta.
        string[] inputs = new string[3]
        {
            Core.TranslationModule.Components.TextTranslator.ValueToId(_statements[CurrentStatement]._ops[0]),
            Core.TranslationModule.Components.TextTranslator.ValueToId(_statements[CurrentStatement]._ops[1]),
            "0"
        };
        if(_statements[CurrentStatement]._ops.Length > 2)
        {
            inputs[2] = Core.TranslationModule.Components.TextTranslator.ValueToId(_statements[CurrentStatement]._ops[2]);
            StatementTextComponent.Translator.SetImmediate("C252", inputs);
        }
        else
        {
            StatementTextComponent.Translator.SetImmediate(_statements[CurrentStatement]._operation == Operation.Suma ? "C206" : "C207", inputs);
        }
    }

    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        // Every help step turns base-10 mode on first, and the next statement load turns it off
        // again.
        _sumaVertical.IsB10Active = true;


        // Help 1 rebuilds the operation in the gadget. Help 3 is told whether four help steps
        // exist. Help 4 runs only in A47.
        if (CurrentStep == 1)
        {
            StartCoroutine(Help1Coroutine());
        }
        else if(CurrentStep == 2)
        {
            _sumaVertical.Help2();
        }
        else if(CurrentStep == 3)
        {
            _sumaVertical.Help3((MaxHelps == 4 ? true : false));
        }
        else if (CurrentStep == 4)
        {
            switch (_activity)
            {
                case Activity.A47:
                    _sumaVertical.Help4();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the gadget, waits for the reset, fills in the statement's operands, waits for that,
    /// and only then calls Help1, since each step needs the previous one finished.
    /// </summary>
    IEnumerator Help1Coroutine()
    {
        _sumaVertical.ResetGadged();

        while (_sumaVertical.StartedCoroutine != null) yield return new WaitForEndOfFrame();

        _sumaVertical.InitializeOperation((int)_statements[CurrentStatement]._operation, _statements[CurrentStatement]._ops, true);

        while (_sumaVertical.InitializeCoroutine != null) yield return new WaitForEndOfFrame();

        _sumaVertical.Help1();
    }

}
