/*
 * Runs a two-rod abacus exercise in two modes. When _potArrossegar is set, the learner builds the
 * statement's _result by dragging balls; otherwise the number is shown on the abacus and the
 * learner types it on an on-screen keypad. Start caches the balls, and LoadStatement sets up
 * layout, inputs and help flags for each statement. Update moves whichever ball is being dragged,
 * and the drop handlers read the collider flags set by EntraTrigger and SurtTrigger to add or
 * remove units and tens. OnSubmitButtonClick checks the answer with IsInputOk and runs
 * ResultAnimation, which locks the UI, shows feedback, resets input and then calls the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Contents;
using MyBox;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class A18_1Controller : Applet
{
    /// <summary>
    /// Root of the abacus. BuscarAbac finds its balls by name, while the drag code reaches the ball
    /// being dragged as its child at index numBall + 1.
    /// </summary>
    [SerializeField] private GameObject _abac;
    [SerializeField] private TextMeshProUGUI _abacTextbox;

    /// <summary>
    /// Value currently built on the abacus in drag mode, as tens times 10 plus units.
    /// LoadStatement, ResetError and the first help levels reset it to 0.
    /// </summary>
    private int _actualResult = -1;
    [SerializeField] Image _imageNumero;

    /// <summary>
    /// One exercise entry: whether it is solved by dragging, an optional picture that switches the
    /// layout, the target number, and the text passed to the translator. The abacus shows at most 9
    /// tens and 9 units, so _result is displayed fully only in the range 0 to 99.
    /// </summary>
    [Serializable] private struct statement
    {
        public bool _potArrossegar;
        public Sprite _imageStatement;
        public int _result;
        public string _enunciat;
    }

    [SerializeField] private statement[] _statements;

    /// <summary>
    /// Tray that new balls are dragged from. Its child at index 2 is the ball that follows the
    /// pointer and is snapped back on release.
    /// </summary>
    [SerializeField] private GameObject _fonsAgafarBoles;
    /// <summary>
    /// -1 when no tray ball is being dragged and 0 while one is. Update moves the ball only when
    /// this is not -1.
    /// </summary>
    private int _selectedBall = -1;
    [SerializeField] private TextMeshProUGUI _abacHelpD;
    [SerializeField] private TextMeshProUGUI _abacHelpU;
    [SerializeField] private TextMeshProUGUI _abacTextboxHelpD;
    [SerializeField] private TextMeshProUGUI _abacTextboxHelpU;
    [SerializeField] private TextMeshProUGUI _abacTextboxHelpBalls;
    [SerializeField] private GameObject _tutorialHandMoveBall;
    [SerializeField] private GameObject _tutorialHandTeclat;
    [SerializeField] private GameObject _tutorialHandDesfer;
    [SerializeField] private GameObject _background123;
    [SerializeField] private GameObject _background4;
    [SerializeField] private GameObject _bafaradaHelpBig;
    
    [SerializeField] private Image[] _textBackgrounds;
    [SerializeField] private QuavezoInputField _abacResult;
    [SerializeField] private QuavezoInputField _abacUnitsResult;
    [SerializeField] private QuavezoInputField _abacTensResult;
    /// <summary>
    /// Index passed to OnBallAbacSelected for the abacus ball being dragged off, or -1 when none
    /// is.
    /// </summary>
    private int _selectedAbacBall = -1;
    /// <summary>
    /// Where the tray ball and the abacus ball were when their drag started, so each can be put
    /// back on release.
    /// </summary>
    private Vector2 _oldPosition = Vector2.zero;
    private Vector2 _oldPositionAbac = Vector2.zero;
    private Vector3 _position = Vector3.zero;
    /// <summary>
    /// False while ResultAnimation runs, so drags, drops and submits made during feedback have no
    /// effect.
    /// </summary>
    private bool _isReady = false;
    /// <summary>
    /// Set by EntraTrigger and cleared by SurtTrigger. IsGoalPosition reads these flags on drop to
    /// decide whether a unit or a ten is added.
    /// </summary>
    private bool _dinsColliderU;
    private bool _dinsColliderD;
    [SerializeField] private GameObject _controlClick;
    /// <summary>
    /// History of _actualResult after each drag change. UndoButton steps back through it.
    /// </summary>
    private List<int> _pilaResults = new List<int>();
    private GameObject[] _bolesUnitats;
    private GameObject[] _bolesDesenes;
    /// <summary>
    /// Text box that keypad input goes to: 0 is the main box, 1 the units box, 2 the tens box, and
    /// -1 none (drag statements).
    /// </summary>
    private int _selectedAbacTextbox = -1;
    /// <summary>
    /// Cleared when a drag starts and set again on release, so another press cannot start a second
    /// drag of the same kind mid-drag.
    /// </summary>
    private bool _isDragAllowed1 = true;
    private bool _isDragAllowed2 = true;
    /// <summary>
    /// Per-statement record of failed submits and help requests. ResultAnimation and HelpAction use
    /// these flags to choose the hint level, and IsInputOk uses them to choose which boxes to read.
    /// </summary>
    private bool _haFallat1 = false;
    private bool _haFallat2 = false;
    private bool _haDemanatAjuda1;
    private bool _haDemanatAjuda2;
    private bool _isDoingTutorialPack2 = false;
    /// <summary>
    /// True only between a failed submit and the next HelpAction, which clears it. This lets
    /// HelpAction recognise a fresh failure.
    /// </summary>
    private bool _errorTRUEAjudaFALSE = false;
    private Camera _mainCamera;

    /// <summary>
    /// Looks up the nine unit balls named bola1 to bola9 and the nine ten balls named bola10 to
    /// bola90, so index i in each array holds the ball for count i+1 on that rod. Both arrays must
    /// be allocated first, as Start does.
    /// </summary>
    private void BuscarAbac()
    {
        Transform parent = _abac.transform;
        for (int i = 0; i < 9; i++)
        {
            _bolesUnitats[i] = parent.Find($"bola{i+1}").gameObject;
            _bolesDesenes[i] = parent.Find($"bola{(i + 1)*10}").gameObject;
        }
    }

    /// <summary>
    /// Shows the first desenes tens balls and the first unitats unit balls and hides the rest. For
    /// example, (3, 7) shows three tens and seven units for 37; a value of 9 or more fills the rod,
    /// and 0 or less empties it.
    /// </summary>
    private void OmplirAbac(int desenes, int unitats)
    {
        for (int i = 0; i < 9; i++)
        {
            _bolesDesenes[i].SetActive(i < desenes);
            _bolesUnitats[i].SetActive(i < unitats);
        }
    }

    
    /// <summary>
    /// Appends a keypad digit to the selected box, allowing up to two digits in the main box and
    /// one in each of the units and tens boxes. With selection -1 the digit is dropped.
    /// </summary>
    public void AddNumberToTextField(string n)
    {
        if(_selectedAbacTextbox == 0) 
        {
            if (_abacTextbox.text.Length < 2)
            {
                _abacTextbox.text += $"{n}";
            }
        }
        else if(_selectedAbacTextbox == 1) 
        {
            if (_abacTextboxHelpU.text.Length < 1)
            {
                _abacTextboxHelpU.text += $"{n}";
            }
        }
        else if(_selectedAbacTextbox == 2) 
        {
            if (_abacTextboxHelpD.text.Length < 1)
            {
                _abacTextboxHelpD.text += $"{n}";
            }
        }
    }
    /// <summary>
    /// Removes the last character from the same box AddNumberToTextField writes to. An empty box is
    /// left as it is.
    /// </summary>
    public void EreaseLastNumberFromResult()
    {
        if (_selectedAbacTextbox == 0)
        {
            if (_abacTextbox.text.Length > 0)
            {
                _abacTextbox.text = _abacTextbox.text.Remove(_abacTextbox.text.Length - 1);
            }
        }
        else if (_selectedAbacTextbox == 1)
        {
            if (_abacTextboxHelpU.text.Length > 0)
            {
                _abacTextboxHelpU.text = _abacTextboxHelpU.text.Remove(_abacTextboxHelpU.text.Length - 1);
            }
        }
        else if (_selectedAbacTextbox == 2)
        {
            if (_abacTextboxHelpD.text.Length > 0)
            {
                _abacTextboxHelpD.text = _abacTextboxHelpD.text.Remove(_abacTextboxHelpD.text.Length - 1);
            }
        }
    }

    /// <summary>
    /// The ball arrays are allocated before BuscarAbac fills them, and both steps come before
    /// LoadStatement, whose OmplirAbac calls index the arrays.
    /// </summary>
    void Start()
    {
        OnInit();
        _isReady = true;
        Cursor.visible = true;
        _bolesUnitats = new GameObject[9];
        _bolesDesenes = new GameObject[9];
        
        _mainCamera = Camera.main;
        BuscarAbac();
        LoadStatement();
    }

    /// <summary>
    /// Sets up layout, input mode, help and tutorial state for CurrentStatement, resetting whatever
    /// a previous statement or attempt left behind.
    /// </summary>
    protected override void LoadStatement()
    {
        base.LoadStatement();
        
        _selectedBall = -1;
        StatementTextComponent.Translator.SetImmediate(_statements[CurrentStatement]._enunciat, null);
        
        //comprovar si l'ha de printaar per uan imatge o no
        if(_statements[CurrentStatement]._imageStatement != null)
        {
            _background4.SetActive(true);
            _background123.SetActive(false);
            _imageNumero.gameObject.SetActive(true);
            _abac.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, 75);
            _abacTextbox.transform.parent.gameObject.SetActive(false);
            
            _abacTextboxHelpD.transform.parent.gameObject.SetActive(false);
            _abacTextboxHelpU.transform.parent.gameObject.SetActive(false);

            _imageNumero.GetComponent<Image>().sprite = null;
            _imageNumero.GetComponent<Image>().sprite = _statements[CurrentStatement]._imageStatement;
        }
        else
        {
            _imageNumero.gameObject.SetActive(false);
            _abac.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
            _background4.SetActive(false);
            _background123.SetActive(true);
        }

        // In drag mode the target number is written in the main box and the abacus starts empty,
        // so the learner builds the number ball by ball. Keypad selection is -1, so typing is
        // ignored.
        if (_statements[CurrentStatement]._potArrossegar)
        {
            _abacTextbox.text = _statements[CurrentStatement]._result.ToString();
            OmplirAbac(0, 0);
            _actualResult = 0;
            _fonsAgafarBoles.SetActive(true);
            _abacTextboxHelpD.transform.parent.parent.gameObject.SetActive(false);
            _abacTextboxHelpU.transform.parent.parent.gameObject.SetActive(false);
            _abacTextbox.transform.parent.parent.gameObject.SetActive(true);
            _selectedAbacTextbox = -1;
        }
        else
        {
            // Otherwise the abacus shows the target (for example 47 as four tens and seven units)
            // and the learner types it, starting in the main box.
            _abacTextbox.transform.parent.parent.gameObject.SetActive(true);
            _abacTextboxHelpD.transform.parent.parent.gameObject.SetActive(true);
            _abacTextboxHelpU.transform.parent.parent.gameObject.SetActive(true);
            _abacTextboxHelpD.text = _abacTextboxHelpU.text = _abacTextbox.text = "";
            _selectedAbacTextbox = 0;
            OmplirAbac(_statements[CurrentStatement]._result / 10, _statements[CurrentStatement]._result % 10);
            _fonsAgafarBoles.SetActive(false);
            _abacResult.ManualSelect();
        }
        _dinsColliderU = false;
        _dinsColliderD = false;
        _pilaResults.Clear();
        _haFallat1 = false;
        _haFallat2 = false;
        _haDemanatAjuda1 = false;
        _haDemanatAjuda2 = false;
        _errorTRUEAjudaFALSE = false;
        _abacHelpD.gameObject.SetActive(false);
        _abacHelpU.gameObject.SetActive(false);
        
        _abacTextboxHelpBalls.gameObject.SetActive(false);

        // Statement 10 shows the hand that demonstrates dragging a ball; the hand is hidden on the
        // first drag.
        if (CurrentStatement == 10)
        {
            _tutorialHandMoveBall.SetActive(true);
            _isDoingTutorialPack2 = true;
        }
        else
        {
            _tutorialHandMoveBall.SetActive(false);
            _isDoingTutorialPack2 = false;
        }

        // The keypad hand is left as it is only on statement 0, where Update hides it once text is
        // typed.
        if (CurrentStatement != 0)
        {
            _tutorialHandTeclat.SetActive(false);
        }
        // Submit stays hidden until a ball is dropped on the abacus, or, in packs 0 and 2, until
        // Update sees text in a box.
        SubmitButton.gameObject.SetActive(false);
        _bafaradaHelpBig.SetActive(false);

        _selectedAbacBall = -1;
        _oldPositionAbac = Vector2.zero;
        
        // si el pack es el pack 3, ens ha d'oculatr la caixa del text
        if(CurrentPack == 3)
        {
            _abacTextbox.transform.parent.parent.transform.gameObject.SetActive(false);
        }
        
         // The typed-answer input fields are enabled only for statements that are not dragged.
         _abacResult.enabled = _abacUnitsResult.enabled = _abacTensResult.enabled = !_statements[CurrentStatement]._potArrossegar;
        _controlClick.SetActive(false);

    }

    /// <summary>
    /// Clears the learner's input after feedback: in drag mode an empty abacus with value 0,
    /// otherwise empty boxes, plus the collider flags and undo history. Unlike LoadStatement, it
    /// keeps the failure and help flags.
    /// </summary>
    private void ResetError()
    {
        _selectedBall = -1;
        if (_statements[CurrentStatement]._potArrossegar)
        {
            OmplirAbac(0, 0);
            _actualResult = 0;
        }
        else
        {
            _abacTextboxHelpU.text = _abacTextboxHelpD.text = _abacTextbox.text = "";
        }
        _dinsColliderU = false;
        _dinsColliderD = false;
        _pilaResults.Clear();
    }

    /// <summary>
    /// Called by the UI to change the keypad target. Ignored in drag mode, so the keypad stays off
    /// there.
    /// </summary>
    public void SelectTextbox(int textbox)
    {
        if (!_statements[CurrentStatement]._potArrossegar)
        {
            _selectedAbacTextbox = textbox;
        }
    }
    /// <summary>
    /// Starts dragging the tray ball unless a drag is already running or the UI is locked, and
    /// records the ball's position so OnBallDeselected can put it back.
    /// </summary>
    public void OnBallSelected()
    {
        if (!_isDragAllowed1 || UI.IsLocked) return;

        _isDragAllowed1 = false;
        
        if (_isReady)
        {
            if (_tutorialHandMoveBall.activeSelf)
            {
                _tutorialHandMoveBall.SetActive(false);
            }
            if (_selectedBall == -1)
            {
                _oldPosition = _fonsAgafarBoles.transform.GetChild(2).transform.position;
                _selectedBall = 0;
            }
        }
    }
    /// <summary>
    /// On release, adds one unit if the ball was dropped on the units collider, or one ten on the
    /// tens collider, each only while that rod has fewer than 9 balls. It then returns the tray
    /// ball. For example, at 29 a units drop does nothing, while a tens drop makes 39 and pushes 39
    /// onto the history.
    /// </summary>
    public void OnBallDeselected()
    {
        if (_isReady)
        {
            _position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            _position.z = 0;

            int goalPos = IsGoalPosition();
            if (goalPos == 0 && _actualResult % 10 < 9)
            {
                OmplirAbac(_actualResult / 10, (_actualResult + 1) % 10);
                _actualResult++;
                _pilaResults.Add(_actualResult);
            }
            else if (goalPos == 1 && _actualResult / 10 < 9)
            {
                OmplirAbac((_actualResult + 10) / 10, _actualResult % 10);
                _actualResult += 10;
                _pilaResults.Add(_actualResult);
            }
            // Submit appears after any drop on either collider, even one refused because the rod
            // was full. On statement 10 the undo hand appears as the next tutorial step.
            if (goalPos == 0 || goalPos == 1)
            {
                if (!SubmitButton.gameObject.activeSelf)
                {
                    SubmitButton.gameObject.SetActive(true);
                }
                
                if (CurrentStatement == 10)
                {
                    _tutorialHandDesfer.SetActive(true);
                }
            }
            _selectedBall = -1;

            _fonsAgafarBoles.gameObject.transform.GetChild(2).transform.position = _oldPosition;
        }
        // Set outside the _isReady check so the drag lock is released even while feedback is
        // running.
        _isDragAllowed1 = true;
    }
    /// <summary>
    /// Returns 0 for the units collider, 1 for the tens collider and -1 for neither. Units is
    /// checked first, though EntraTrigger keeps only one flag set.
    /// </summary>
    private int IsGoalPosition()
    {
        if (_dinsColliderU)
        {
            return 0;
        }
        if (_dinsColliderD)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// A submit is ignored while feedback is running, after the statement is completed, or while
    /// the abacus total of a drag statement is still 0.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        if (!_isReady) return;
        if (CurrentState == State.completed) return;
        if (_statements[CurrentStatement]._potArrossegar && _actualResult == 0) return;

        // LastResult is computed here, before ResultAnimation clears the input with ResetError
        // after the feedback pause.
        LastResult = IsInputOk();

        StartCoroutine(ResultAnimation());
    }
    /// <summary>
    /// Colours the text backgrounds green or red for one second, updates the failure flags and
    /// clears input. On the last step after a wrong answer, it shows the correct number for two
    /// more seconds before base.OnSubmitButtonClick runs. The UI is locked and _isReady is false
    /// throughout, so no other input arrives mid-sequence.
    /// </summary>
    IEnumerator ResultAnimation()
    {
        LockUI();
        _isReady = false;
        _controlClick.SetActive(true);
        if (!LastResult)
        {
            // A first failure without any help sets _haFallat1. A later failure, after one failure
            // or one help request, sets _haFallat2 unless the second help was already given.
            _errorTRUEAjudaFALSE = true;
            if (_haFallat1 == false && _haDemanatAjuda1 == false && _haDemanatAjuda2 == false)
            {
                _haFallat1 = true;
            }
            else if (_haFallat2 == false && _haDemanatAjuda2 == false)
            {
                if (_haDemanatAjuda1 || _haFallat1)
                {
                    _haFallat2 = true;
                }
            }
        }
        
        for (int i = 0; i < _textBackgrounds.Length; i++)
        {
            _textBackgrounds[i].color = LastResult? Color.green : Color.red;
        }
        for (int i = 0; i < _textBackgrounds.Length; i++) 
        {
            _textBackgrounds[i].color = LastResult? Color.green : Color.red;
        }
        yield return new WaitForSeconds(1f);
        ResetError();
        // The reveal comes after ResetError so clearing the input does not erase it. Drag mode
        // fills the abacus with the target; typed mode puts the tens and units digits in their
        // fields, for example 4 and 7 for 47.
        if (CurrentStep == MaxSteps)
        {
            if (!LastResult)
            {
                if (_statements[CurrentStatement]._potArrossegar)
                {
                    OmplirAbac(_statements[CurrentStatement]._result / 10,
                        _statements[CurrentStatement]._result % 10);
                }
                else
                {
                    _textBackgrounds[1].color = _textBackgrounds[2].color = Color.green;
                    _abacUnitsResult.Text = (_statements[CurrentStatement]._result % 10).ToString();
                    _abacTensResult.Text = (_statements[CurrentStatement]._result / 10).ToString();
                }

                yield return new WaitForSeconds(2f);
            }
        }
        for (int i = 0; i < _textBackgrounds.Length; i++) 
        {
            _textBackgrounds[i].color = Color.white;
        }
        for (int i = 0; i < _textBackgrounds.Length; i++) 
        {
            _textBackgrounds[i].color = Color.white;
        }
        // Base handling runs only after the colours are back to white.
        base.OnSubmitButtonClick();
        _controlClick.SetActive(false);
        _isReady = true;
        UnLockUI();
    }

    /// <summary>
    /// Records, by tag, which drop collider the ball entered. Entering one clears the other, so
    /// only the latest counts.
    /// </summary>
    public void EntraTrigger(GameObject other)
    {
        if (other.tag == "A18/ColliderD")
        {
            _dinsColliderD = true;
            _dinsColliderU = false;
        }
        else if (other.tag == "A18/ColliderU")
        {
            _dinsColliderU = true;
            _dinsColliderD = false;
        }
    }

    /// <summary>
    /// Leaving a collider clears only that collider's flag.
    /// </summary>
    public void SurtTrigger(GameObject other)
    {
        if (other.tag == "A18/ColliderD")
        {
            _dinsColliderD = false;
        }
        else if (other.tag == "A18/ColliderU")
        {
            _dinsColliderU = false;
        }
    }

    /// <summary>
    /// Drag statements compare _actualResult with the target. Typed statements read the tens and
    /// units boxes once the learner has failed or asked for help once, and the main box otherwise.
    /// </summary>
    private bool IsInputOk()
    {
        if (_statements[CurrentStatement]._potArrossegar)
        {
            if (_actualResult == _statements[CurrentStatement]._result)
            {
                return true;
            }
            return false;
        }
        else
        {
            // Empty boxes count as 0: tens "4" with units "7" gives 47, tens "4" alone gives 40,
            // and units "7" alone gives 7. On a match, the full number is written back into the
            // main box, which is shown again.
            if (_haDemanatAjuda1 || _haFallat1)
            {
                int resultat = 0;
                if (!String.IsNullOrEmpty(_abacTextboxHelpD.text) && !String.IsNullOrEmpty(_abacTextboxHelpU.text))
                {
                    resultat = Int32.Parse(_abacTextboxHelpD.text) * 10 + Int32.Parse(_abacTextboxHelpU.text);
                }
                else if (!String.IsNullOrEmpty(_abacTextboxHelpD.text))
                {
                    resultat = Int32.Parse(_abacTextboxHelpD.text) * 10;
                }
                else if (!String.IsNullOrEmpty(_abacTextboxHelpU.text))
                {
                    resultat = Int32.Parse(_abacTextboxHelpU.text);
                }

                if (resultat == _statements[CurrentStatement]._result)
                {
                    _abacTextbox.text = _statements[CurrentStatement]._result.ToString();
                    _abacTextbox.transform.parent.parent.gameObject.SetActive(true);
                    return true;
                }
                return false;
            }
            
            if(_abacTextbox.text == _statements[CurrentStatement]._result.ToString()) 
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Rebuilds the abacus from the history: with one entry it returns to 0, otherwise to the
    /// second-to-last value, then it drops the last entry. For example, history [1, 2, 12] shows 2
    /// and becomes [1, 2]. With an empty history only the tutorial state changes.
    /// </summary>
    public void UndoButton()
    {
        if (_pilaResults.Count > 0)
        {
            OmplirAbac(0, 0);
            if (_pilaResults.Count == 1)
            {
                _actualResult = 0;
                _pilaResults.RemoveAt(_pilaResults.Count - 1);
            }
            else
            {
                OmplirAbac(_pilaResults[_pilaResults.Count - 2] / 10, _pilaResults[_pilaResults.Count - 2] % 10);
                _actualResult = _pilaResults[_pilaResults.Count - 2];
                _pilaResults.RemoveAt(_pilaResults.Count - 1);
            }
        }
        if (CurrentStatement == 10)
        {
            _tutorialHandDesfer.SetActive(false);
            _isDoingTutorialPack2 = false;
        }
    }

    /// <summary>
    /// Chooses a hint level from the failure and help flags. The first hint, in drag mode, empties
    /// the abacus and shows the number split into tens plus units; in typed mode it moves typing to
    /// the units box and hides the main box. Later hints show tens and units pictures in drag mode,
    /// or countdown digits per rod in typed mode. Only the first and last branches record a help
    /// request.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        SubmitButton.gameObject.SetActive(false);
        // In packs 0 and 2 the typed answer is wiped before any hint.
        if(CurrentPack == 0 || CurrentPack == 2)
        {
            _abacTextbox.text = "";
            _abacTextboxHelpD.text = "";
            _abacTextboxHelpU.text = "";
        }
        // First help request with no failures: records the request and gives the first hint.
        if (_haFallat1 == false && _haDemanatAjuda1 == false && _haFallat2 == false && _haDemanatAjuda2 == false)
        {
            _haDemanatAjuda1 = true;
            if (_statements[CurrentStatement]._potArrossegar) {
                OmplirAbac(0, 0);
                _actualResult = 0;
                _bafaradaHelpBig.SetActive(true);
                _bafaradaHelpBig.transform.GetChild(0).transform.gameObject.SetActive(true);
            
                // For a nonnegative result this equals the result itself, so 47 produces the text
                // "47 = 40 + 7".
                int numeroCentena = (_statements[CurrentStatement]._result / 10) * 10 
                                    + _statements[CurrentStatement]._result % 10;
                _bafaradaHelpBig.transform.GetChild(0).transform.gameObject
                    .GetComponent<TextMeshProUGUI>().text = numeroCentena + " = "
                                                 + (_statements[CurrentStatement]._result / 10)*10 
                                                 + " + " + _statements[CurrentStatement]._result % 10;
                // Blanks the labels of the picture hint so stale numbers from an earlier statement
                // are not shown.
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(4).transform
                    .GetComponent<TextMeshProUGUI>().text = "";
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(5).transform
                    .GetComponent<TextMeshProUGUI>().text = "";
                _bafaradaHelpBig.transform.GetChild(1).transform.gameObject.SetActive(false);
            }
            else 
            {
                SelectTextbox(1);
                _abacTextbox.transform.parent.parent.gameObject.SetActive(false);
            }
        }
        else if(_haFallat1 && _haDemanatAjuda1 == false && _haFallat2 == false && _haDemanatAjuda2 == false 
                && _errorTRUEAjudaFALSE == true) 
        {
            if (_statements[CurrentStatement]._potArrossegar) {
                OmplirAbac(0, 0);
                _actualResult = 0;
                _bafaradaHelpBig.SetActive(true);
                _bafaradaHelpBig.transform.GetChild(0).transform.gameObject.SetActive(true);
            
                int numeroCentena = (_statements[CurrentStatement]._result / 10) * 10 
                                    + _statements[CurrentStatement]._result % 10;
                _bafaradaHelpBig.transform.GetChild(0).transform.gameObject
                    .GetComponent<TextMeshProUGUI>().text = numeroCentena + " = "
                                                                          + (_statements[CurrentStatement]._result / 10)*10 
                                                                          + " + " + _statements[CurrentStatement]._result % 10;
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(4).transform
                    .GetComponent<TextMeshProUGUI>().text = "";
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(5).transform
                    .GetComponent<TextMeshProUGUI>().text = "";
                _bafaradaHelpBig.transform.GetChild(1).transform.gameObject.SetActive(false);
            }
            else 
            {
                SelectTextbox(1);
                _abacTextbox.transform.parent.parent.gameObject.SetActive(false);
                _abacUnitsResult.ManualSelect();
            }
        }
        else if (_haFallat2 || (_haFallat1 && _haDemanatAjuda1))
        {
            if (_statements[CurrentStatement]._potArrossegar)
            {
                _bafaradaHelpBig.transform.GetChild(0).transform.gameObject.SetActive(false);
                _bafaradaHelpBig.transform.GetChild(1).transform.gameObject.SetActive(true);
            
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(4).transform
                    .GetComponent<TextMeshProUGUI>().text = (_statements[CurrentStatement]._result / 10 * 10).ToString();
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(5).transform
                    .GetComponent<TextMeshProUGUI>().text = (_statements[CurrentStatement]._result % 10).ToString();
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(3).transform
                    .GetComponent<TextMeshProUGUI>().text = " + ";

                // Shows as many children of the tens picture group as the tens digit and hides the
                // rest (three for 32). The units group below does the same with the units digit.
                int digit = _statements[CurrentStatement]._result / 10;
                int count = 0;
                for (int i = 0; i < _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(1).transform.childCount; i ++)
                {
                    count++;
                    if (count <= digit)
                    {
                        _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(1).transform.GetChild(i).transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(1).transform.GetChild(i).transform.gameObject.SetActive(false);
                    }
                }
            
                digit = _statements[CurrentStatement]._result % 10;
                count = 0;
                for (int i = 0; i < _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(2).transform.childCount; i ++)
                {
                    count++;
                    if (count <= digit)
                    {
                        _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(2).transform.GetChild(i).transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(2).transform.GetChild(i).transform.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Writes each rod's count as a countdown, for example "321" for tens and "21" for
                // units when the result is 32. A zero digit leaves the text empty.
                _abacHelpD.text = "";
                _abacHelpU.text = "";
                for (int i = _statements[CurrentStatement]._result / 10; i > 0; i--)
                {
                    _abacHelpD.text += $"{i}";
                }
                for (int i = _statements[CurrentStatement]._result % 10; i > 0; i--)
                {
                    _abacHelpU.text += $"{i}";
                }
            
                _abacHelpD.gameObject.SetActive(true);
                _abacHelpU.gameObject.SetActive(true);
            }
        }
        else if(_haDemanatAjuda1 || (_haFallat1 && !_haFallat2)) 
        {
            _haDemanatAjuda2 = true;
            if (_statements[CurrentStatement]._potArrossegar)
            {
                OmplirAbac(0, 0);
                _bafaradaHelpBig.transform.GetChild(0).transform.gameObject.SetActive(false);
                _bafaradaHelpBig.transform.GetChild(1).transform.gameObject.SetActive(true);
                
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(4).transform
                    .GetComponent<TextMeshProUGUI>().text = (_statements[CurrentStatement]._result / 10 * 10).ToString();
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(5).transform
                    .GetComponent<TextMeshProUGUI>().text = (_statements[CurrentStatement]._result % 10).ToString();
                _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(3).transform
                    .GetComponent<TextMeshProUGUI>().text = " + ";
                
                int digit = _statements[CurrentStatement]._result / 10;
                int count = 0;
                for (int i = 0; i < _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(1).transform.childCount; i ++)
                {
                    count++;
                    if (count <= digit)
                    {
                        _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(1).transform.GetChild(i).transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(1).transform.GetChild(i).transform.gameObject.SetActive(false);
                    }
                }
                
                digit = _statements[CurrentStatement]._result % 10;
                count = 0;
                for (int i = 0; i < _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(2).transform.childCount; i ++)
                {
                    count++;
                    if (count <= digit)
                    {
                        _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(2).transform.GetChild(i).transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        _bafaradaHelpBig.transform.GetChild(1).transform.GetChild(2).transform.GetChild(i).transform.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if ((_statements[CurrentStatement]._result / 10) != 0)
                {
                    _abacHelpD.text = "";
                    for (int i = _statements[CurrentStatement]._result / 10; i > 0; i--)
                    {
                        _abacHelpD.text += $"{i}";
                    }
                }
                else
                {
                    _abacHelpD.text = "";
                }

                if ((_statements[CurrentStatement]._result % 10) != 0)
                {
                    _abacHelpU.text = "";
                    for (int i = _statements[CurrentStatement]._result % 10; i > 0; i--)
                    {
                        _abacHelpU.text += $"{i}";
                    }
                }
                else
                {
                    _abacHelpU.text = "";
                }

                _abacHelpD.gameObject.SetActive(true);
                _abacHelpU.gameObject.SetActive(true);
            }
        }
        // Cleared so the fresh-failure branch can run only once per failed submit.
        _errorTRUEAjudaFALSE = false;
    }

    /// <summary>
    /// Starts dragging an abacus ball off the abacus in drag mode and records its position. It uses
    /// its own lock, separate from the tray ball's.
    /// </summary>
    public void OnBallAbacSelected(int numBall)
    {
        if (!_isDragAllowed2 || UI.IsLocked) return;

        _isDragAllowed2 = false;
        
        if (_isReady)
        {
            if (_statements[CurrentStatement]._potArrossegar)
            {
                if (_selectedAbacBall == -1)
                {
                    _oldPositionAbac = _abac.transform.GetChild(numBall + 1).transform.position;
                    _selectedAbacBall = numBall;
                }
            }
        }
    }
    /// <summary>
    /// Puts the ball back, and if the pointer ended more than 0.5 world units from the start on
    /// either axis, removes one unit (numBall up to 9) or one ten (higher numBall). The new value
    /// is recorded in the history. A release closer than that changes nothing.
    /// </summary>
    public void OnBallAbacDeselected()
    {
        if (_isReady)
        {
            if (_statements[CurrentStatement]._potArrossegar)
            {
                Vector2 posInput = Input.mousePosition;
                posInput = _mainCamera.ScreenToWorldPoint(posInput);

                Vector2 diff = _oldPositionAbac - posInput;
                
                _abac.transform.GetChild(_selectedAbacBall + 1).transform.position = _oldPositionAbac;
                if (diff.x > 0.5 || diff.x < -0.5 || diff.y > 0.5 || diff.y < -0.5)
                {
                    if (_selectedAbacBall <= 9)
                    {
                        OmplirAbac(_actualResult / 10, (_actualResult - 1) % 10);
                        _actualResult--;
                        _pilaResults.Add(_actualResult);
                    }
                    else
                    {
                        OmplirAbac((_actualResult - 10) / 10, _actualResult % 10);
                        _actualResult -= 10;
                        _pilaResults.Add(_actualResult);
                    }
                }
                _selectedAbacBall = -1;
                
            }
        }
        _isDragAllowed2 = true;
    }

    /// <summary>
    /// Reused each frame by Update to keep dragged balls at z 0.
    /// </summary>
    private Vector3 _lastAnchoredPosition;
    private RectTransform _rectTransform;
    /// <summary>
    /// Each frame, moves a dragged tray or abacus ball to the pointer, setting its anchored z to 0
    /// so it stays in the canvas plane. It also hides the statement-0 keypad hand once text is
    /// typed, and in packs 0 and 2 shows submit only while a text box has text.
    /// </summary>
    private void Update()
    {
        if (_selectedBall != -1)
        {
            _position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            _position.z = 0;
            _fonsAgafarBoles.gameObject.transform.GetChild(2).transform.position = _position;
            _rectTransform =  _fonsAgafarBoles.gameObject.transform.GetChild(2).GetComponent<RectTransform>();
            _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
            _lastAnchoredPosition.z = 0;
            _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
        }
        if (CurrentStatement == 0)
        {
            if (_abacTextbox.text.Length != 0)
            {
                _tutorialHandTeclat.SetActive(false);
            }
        }
        if (CurrentPack == 0 || CurrentPack == 2)
        {
            SubmitButton.gameObject.SetActive(_abacTextbox.text.Length != 0
            || _abacTextboxHelpD.text.Length != 0 || _abacTextboxHelpU.text.Length != 0);
        }

        if (_selectedAbacBall != -1)
        {
            _position = Input.mousePosition;
            _position.z = 0;
            _position = _mainCamera.ScreenToWorldPoint(_position);
            _position.z = 0;
            _abac.transform.GetChild(_selectedAbacBall + 1).transform.position = _position;
            _rectTransform =  _abac.transform.GetChild(_selectedAbacBall + 1).GetComponent<RectTransform>();
            _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
            _lastAnchoredPosition.z = 0;
            _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
        }
    }
}
