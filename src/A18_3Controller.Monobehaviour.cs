/*
 * Runs an abacus exercise: the player builds a number by dragging a pickable ball onto a units or
 * tens zone, types the same number, and submits, aiming to find each result the current statement
 * accepts. Drops add 1 or 10 to _actualResult, dragging an abacus ball away subtracts, and every
 * change is pushed onto _pilaResults for UndoButton. Zone hits arrive through EntraTrigger and
 * SurtTrigger, which set the flags IsGoalPosition reads on release. Submitting runs IsInputOk,
 * then ResultAnimation, which records found results and reveals one after a repeated failure or
 * help. Start must fill the ball arrays before LoadStatement calls OmplirAbac.
 */
using System;
using TMPro;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Contents;

public class A18_3Controller : Applet
{
    #region SERIALIZABLE FIELDS
    
    /// <summary>
    /// Abacus root. BuscarAbac finds its unit balls bola1 to bola9 and ten balls bola10 to bola90
    /// by name, while abacus dragging addresses its children by index numBall + 1.
    /// </summary>
    [SerializeField] private GameObject _abac;
    /// <summary>
    /// Its first child has its z reset while the pickable ball is dragged, and it is shown again
    /// after an abacus release while balls remain.
    /// </summary>
    [SerializeField] private GameObject _fonsAgafarBoles;
    /// <summary>
    /// Ball dragged from the counter onto the abacus; it snaps back to _oldPosition on every
    /// release and is hidden once the counter reads "0".
    /// </summary>
    [SerializeField] private GameObject _pickableBall;
    // Here you can link all the objects you want that will appear in the scene
    [SerializeField] private TextMeshProUGUI _comptadorBoles;
    /// <summary>
    /// Label i shows _previousResults[i], so this array needs at least as many entries as results
    /// can be found.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] _pastNumbers;
    [SerializeField] private statement[] _statements;
    /// <summary>
    /// Turned green or red during ResultAnimation and set back to white at its end.
    /// </summary>
    [SerializeField] private Image _inputBackground;
    
    /// <summary>
    /// Active from one second into ResultAnimation until its end; LoadStatement hides it.
    /// </summary>
    [SerializeField] private GameObject _controlClick;
    #endregion SERIALIZABLE FIELDS

    
    #region STATEMENT STRUCT

    /// <summary>
    /// When _resultsAbacs is empty, LoadStatement keeps the previous statement's results and found
    /// numbers instead of parsing a new set. _boles is both the starting ball count and the key
    /// that picks the statement description.
    /// </summary>
    [Serializable]
    private struct statement
    {
        public int _boles;
        public string _resultsAbacs;
    }
    
    #endregion STATEMENT STRUCT

    #region PRIVATE FIELDS
    /// <summary>
    /// False while ResultAnimation runs, which blocks further submits and abacus drags.
    /// </summary>
    private bool _isReady;
    /// <summary>
    /// Results already accepted or revealed, in order; IsInputOk rejects repeats and HelpAction
    /// skips them.
    /// </summary>
    private List<int> _previousResults = new List<int>();
    /// <summary>
    /// Holds -1 when nothing is dragged, and 0 while the pickable ball follows the pointer in
    /// Update.
    /// </summary>
    private int _selectedBall = -1;
    private Vector2 _oldPosition = Vector2.zero;
    private Vector3 _position = Vector3.zero;
    /// <summary>
    /// Abacus value as tens * 10 + units, with each digit kept within 0 to 9 by the drop checks.
    /// </summary>
    private int _actualResult;
    /// <summary>
    /// Value after each drop or removal; UndoButton pops the last entry and restores the one before
    /// it.
    /// </summary>
    private List<int> _pilaResults = new List<int>();
    /// <summary>
    /// Index of the dragged abacus ball, or -1. On release an index of 9 or less counts as a unit
    /// ball, and anything higher as a ten.
    /// </summary>
    private int _selectedAbacBall = -1;
    private Vector2 _oldAbacusPosition = Vector2.zero;
    
    /// <summary>
    /// Index i holds the ball that is shown when at least i + 1 units (or tens) are set.
    /// </summary>
    GameObject[] _bolesUnitats;
    GameObject[] _bolesDesenes;
    /// <summary>
    /// Which drop zone the pointer ball is in, set by the trigger callbacks; entering one zone
    /// clears the other.
    /// </summary>
    bool _dinsColliderU = false;
    bool _dinsColliderD = false;
    
    /// <summary>
    /// Once either is true, the next wrong answer reveals a solution in ResultAnimation.
    /// </summary>
    bool _haFallat1 = false;
    bool _haDemanatAjuda1 = false;
    
    /// <summary>
    /// Each is cleared on select and restored on release, so a second select before release is
    /// ignored.
    /// </summary>
    bool _isDragAllowed1 = true;
    bool _isDragAllowed2 = true;

    /// <summary>
    /// Splits on commas and drops entries that fail to parse, so "4, 13,x" gives [4, 13], since
    /// TryParse allows surrounding spaces.
    /// </summary>
    private static int[] StringToIntArray(string myNumbers)
    {
        List<int> myInt = new List<int>();
        Array.ForEach(myNumbers.Split(",".ToCharArray()), s => { if (int.TryParse(s, out int i)) myInt.Add(i); });
        return myInt.ToArray();
    }

    /// <summary>
    /// Order matters: HelpAction and the reveal in ResultAnimation both pick the first entry not
    /// yet found.
    /// </summary>
    int[] _possibleResults;
    
    /// <summary>
    /// Set by IsInputOk and cleared at the end of ResultAnimation; abacus drags are refused or
    /// snapped back in the meantime.
    /// </summary>
    private bool _isResolving;

    private Camera _mainCamera;
    /// <summary>
    /// Reused by Update for whichever object is being dragged.
    /// </summary>
    private RectTransform _rectTransform;
    private Vector3 _lastAnchoredPosition;
    #endregion PRIVATE FIELDS
    
    #region UNITY METHODS

    /// <summary>
    /// Requires both arrays to be allocated. A missing child name makes Find return null, and the
    /// .gameObject access then throws.
    /// </summary>
    private void BuscarAbac()
    {
        Transform _AbacTransform = _abac.transform;
        for (int i = 0; i < 9; i++)
        {
            _bolesUnitats[i] = _AbacTransform.Find("bola"+(i + 1)).gameObject;
            _bolesDesenes[i] = _AbacTransform.Find("bola"+((i + 1) * 10)).gameObject;
        }
    }

    /// <summary>
    /// Shows the first desenes ten balls and the first unitats unit balls, so (2, 3) shows bola10,
    /// bola20 and bola1 to bola3; values above 9 show all nine.
    /// </summary>
    private void OmplirAbac(int desenes, int unitats)
    {
        for (int i = 0; i < 9; i++)
        {
            _bolesDesenes[i].SetActive(i < desenes);
            _bolesUnitats[i].SetActive(i < unitats);
        }
    }
    
    public void AddNumberToTextField(string n) 
    {
        // Two characters at most, matching the abacus maximum of 99.
        if (InputField.Text.Length < 2)
            InputField.Text += n;
    }
    
    
    /// <summary>
    ///     Erease last number
    /// </summary>
    public void EreaseLastNumberFromResult()
    {
        // The guard keeps Remove from getting index -1 on empty text.
        if (InputField.Text.Length > 0)
            InputField.Text = InputField.Text.Remove(InputField.Text.Length - 1);
    }
    
    private void Start()
    {
        OnInit();

        _isReady = true;

        Cursor.visible = true;
        
        _mainCamera = Camera.main;
        // The arrays are allocated before BuscarAbac fills them and before LoadStatement calls
        // OmplirAbac on them.
        _bolesUnitats = new GameObject[9];
        _bolesDesenes = new GameObject[9];
        BuscarAbac();
        // Hides the counter label's first child.
        _comptadorBoles.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        LoadStatement();
    }
    
    #endregion UNITY METHODS
    
    #region PRIVATE METHODS

    /// <summary>
    /// Resets the abacus, input, drop flags, undo stack, failure and help flags for
    /// CurrentStatement, and restores the counter to the statement's _boles.
    /// </summary>
    protected override void LoadStatement()
    {
        base.LoadStatement();
        _selectedBall = -1;
        OmplirAbac(0, 0);
        _actualResult = 0;
        InputField.Text = "";
        InputField.IsLocked = false;
        InputField.interactable = true;
        InputField.ManualSelect();
        _comptadorBoles.text = _statements[CurrentStatement]._boles.ToString();
        _dinsColliderU = false;
        _dinsColliderD = false;
        _pilaResults.Clear();
        _haFallat1 = false;
        _haDemanatAjuda1 = false;
        _isResolving = false;
        string desc = "";
        // Only ball counts 4, 10, 5, 11, 7 and 13 get a description key; any other count passes an
        // empty one.
        if(_statements[CurrentStatement]._boles == 4)
            desc = "S74";
        else if(_statements[CurrentStatement]._boles == 10)
            desc = "S75";
        else if(_statements[CurrentStatement]._boles == 5)
            desc = "S76";
        else if(_statements[CurrentStatement]._boles == 11)
            desc = "S77";
        else if(_statements[CurrentStatement]._boles == 7)
            desc = "S78";
        else if(_statements[CurrentStatement]._boles == 13)
            desc = "S79";
        StatementTextComponent.Translator.SetImmediate(desc, null);
        // A non-empty result list starts a new set, so found results are cleared, their labels
        // hidden and the list parsed. Otherwise the found results carry over and are shown again.
        if (_statements[CurrentStatement]._resultsAbacs.Length != 0)
        {
            _previousResults.Clear();
            for (int i = 0; i < _pastNumbers.Length; i++)
                _pastNumbers[i].gameObject.transform.parent.gameObject.SetActive(false);
            _possibleResults = StringToIntArray(_statements[CurrentStatement]._resultsAbacs);
            Debug.Log("possibleREsults: " + _possibleResults.Length);
        }
        else
        {
            for (int i = 0; i < _previousResults.Count; i++)
            {
                _pastNumbers[i].text = _previousResults[i].ToString();
                _pastNumbers[i].gameObject.transform.parent.gameObject.SetActive(true);
            }
        }
        Keyboard.OpenAnimatedNumericKeyboard();
        // Shown only when balls remain; a zero count leaves the ball's active state unchanged.
        if(_comptadorBoles.text != "0")
            _pickableBall.SetActive(true);
        _selectedAbacBall = -1;
        _oldAbacusPosition = Vector2.zero;
        _controlClick.SetActive(false);
    }

    public void OnBallSelected()
    {
        // If dragging is not allowed, return
        if (!_isDragAllowed1) return;
        // The drag lock is taken even when the counter is 0, and only OnBallDeselected or
        // HelpAction release it.
        _isDragAllowed1 = false;
        
        if (Int32.Parse(_comptadorBoles.text) > 0)
        {
            _oldPosition = _pickableBall.transform.position;
            _selectedBall = 0;
        }
    }
    
    /// <summary>
    /// A drop into the units zone adds 1 unless the units digit is 9, and a drop into the tens zone
    /// adds 10 unless the tens digit is 9. With 19, a units drop is refused, while a tens drop
    /// shows (2, 9), makes 29 and takes one ball off the counter.
    /// </summary>
    public void OnBallDeselected()
    {
        _position = Input.mousePosition;
        _position.z = 0;
        _position = _mainCamera.ScreenToWorldPoint(_position);
        _position.z = 0;
        int _bloc = IsGoalPosition();
        if (_bloc == 0 && _actualResult % 10 < 9)
        {
            OmplirAbac(_actualResult / 10, (_actualResult+1) % 10);
            _actualResult ++;
            _pilaResults.Add(_actualResult);
            _comptadorBoles.text = (Int32.Parse(_comptadorBoles.text) - 1).ToString();
        }
        else if (_bloc == 1 && _actualResult / 10 < 9)
        {
            OmplirAbac((_actualResult + 10)/10, _actualResult % 10);
            _actualResult += 10;
            _pilaResults.Add(_actualResult);
            _comptadorBoles.text = (Int32.Parse(_comptadorBoles.text) - 1).ToString();
        }
        // If there are no more balls, hide the ball
        if (_comptadorBoles.text == "0")
        {
            _pickableBall.SetActive(false);
        }
        _selectedBall = -1;
        // The ball returns to where the drag started whether or not the drop counted.
        _pickableBall.transform.position = _oldPosition;
        _isDragAllowed1 = true;
    }
    
    private void Update()
    {
        // Moves the pickable ball to the pointer in world space with z forced to 0, and flattens
        // the z of the first child of _fonsAgafarBoles each frame.
        if (_selectedBall != -1)
        {
            _position = Input.mousePosition;
            _position.z = 0;
            _position = _mainCamera.ScreenToWorldPoint(_position);
            _position.z = 0;
            _pickableBall.transform.position = _position;
            _rectTransform = _fonsAgafarBoles.gameObject.transform.GetChild(0).GetComponent<RectTransform>();
            _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
            _lastAnchoredPosition.z = 0;
            _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
        }

        // Submit is shown only when the abacus holds a non-zero value and some text is typed.
        if (_actualResult != 0 && _actualResult != -1 && InputField.Text.Length != 0)
        {
            SubmitButton.gameObject.SetActive(true);
        }
        else
        {
            SubmitButton.gameObject.SetActive(false);
        }

        // The dragged abacus ball tracks the pointer; its child index is offset by one from
        // numBall.
        if (_selectedAbacBall != -1)
        {
            _position = Input.mousePosition;
            _position.z = 0;
            _position = _mainCamera.ScreenToWorldPoint(_position);
            _position.z = 0;
            _abac.transform.GetChild(_selectedAbacBall + 1).transform.position = _position;
            _rectTransform = _abac.transform.GetChild(_selectedAbacBall + 1).GetComponent<RectTransform>();
            _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
            _lastAnchoredPosition.z = 0;
            _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
        }
        
        // Runs every frame, so the lock state set in LoadStatement lasts only until the next
        // Update.
        if (CurrentStep == 1)//In resolution we should lock the input field
        {
            InputField.IsLocked = true;
            InputField.interactable = false;
        }
        else //In other steps the input field is always unlocked
        {
            InputField.IsLocked = false;
            InputField.interactable = true;
        }
    }

    /// <summary>
    /// Matches the reporting object's name. Entering one zone clears the other, so IsGoalPosition
    /// sees at most one.
    /// </summary>
    public void EntraTrigger(GameObject other)
    {
        if (other.name == "ColliderD0")
        {
            _dinsColliderD = true;
            _dinsColliderU = false;
        }
        else if (other.name == "ColliderU0")
        {
            _dinsColliderU = true;
            _dinsColliderD = false;
        }
    }
    
    /// <summary>
    /// Leaving a zone clears only that zone's flag.
    /// </summary>
    public void SurtTrigger(GameObject other)
    {
        if (other.name == "ColliderD0")
        {
            _dinsColliderD = false;
        }
        else if (other.name == "ColliderU0")
        {
            _dinsColliderU = false;
        }
    }

    
    /// <summary>
    /// Returns 0 for the units zone, 1 for the tens zone, and -1 for neither.
    /// </summary>
    int IsGoalPosition()
    {
        if (_dinsColliderU) return 0;
        if (_dinsColliderD) return 1;

        return -1;
    }
    
    /// <summary>
    /// With stack [1, 11] and counter 3, undo removes 11, shows 1 on the abacus as (0, 1) and,
    /// since 11 &gt; 1, sets the counter to 4. A single entry goes back to 0.
    /// </summary>
    public void UndoButton()
    {
        if (_pilaResults.Count > 0)
        {
            int _ultim = _pilaResults[_pilaResults.Count - 1];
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

            // Undoing a drop puts one ball back on the counter; undoing a removal made on the
            // abacus takes one off.
            _comptadorBoles.text = (Int32.Parse(_comptadorBoles.text) + (_ultim > _actualResult ? 1 : -1)).ToString();
        }
        
    }
    
    /// <summary>
    ///     On submit answer button click
    ///     Default logic is made. Make your custom implementation here
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        // Ignored while an animation runs or once the state is completed.
        if (!_isReady || CurrentState == State.completed) return;

        LastResult = IsInputOk();
        StartCoroutine(ResultAnimation());
    }
    
    /// <summary>
    /// Locks the UI and tints the input for a second. On a wrong answer after an earlier failure or
    /// help, it shows the first result not yet found on the abacus and in the labels for three
    /// seconds. It then marks a failure and clears drop state before unlocking and calling the base
    /// submit.
    /// </summary>
    private IEnumerator ResultAnimation()
    {
        _isReady = false;
        LockUI();
        _inputBackground.color = LastResult ? Color.green : Color.red;
        yield return new WaitForSeconds(1);
        _controlClick.SetActive(true);
        if (!LastResult)
        {
            // Si ha demanat ajuda o ha fallat prèviament, haurà de mostrar la solució
            if (_haFallat1 || _haDemanatAjuda1)
            {
                _previousResults.Add(Array.Find(_possibleResults, r => !_previousResults.Contains(r)));
                for (int i = 0; i < _previousResults.Count; i++)
                {
                    _pastNumbers[i].text = _previousResults[i].ToString();
                    _pastNumbers[i].gameObject.transform.parent.gameObject.SetActive(true);
                }
                string str = _previousResults[_previousResults.Count - 1].ToString();
                // The digits come from the string form, so 35 shows as (3, 5).
                if(_previousResults[_previousResults.Count - 1] >= 10)
                    OmplirAbac(int.Parse(str[0].ToString()), int.Parse(str[1].ToString()));
                else
                    OmplirAbac(0, _previousResults[_previousResults.Count - 1]);
                _comptadorBoles.text = "0";
                _inputBackground.color = Color.green;
                yield return new WaitForSeconds(3);
            }
            _haFallat1 = true;
            yield return new WaitForSeconds(1);
            ResetError();
        }

        _inputBackground.color = Color.white;

        UnLockUI();
        base.OnSubmitButtonClick();
        _controlClick.SetActive(false);
        _isReady = true;
        _isResolving = false;
    }
    
    /// <summary>
    /// Clears only drag and zone state; the abacus, counter and typed text stay as they were.
    /// </summary>
    private void ResetError()
    {
        _selectedBall = -1;
        _dinsColliderU = _dinsColliderD = false;
    }
    
    /// <summary>
    /// Succeeds only when the abacus value, the typed text and one possible result all match and
    /// that result is not already found. The text is compared as a string, so "04" fails against 4.
    /// </summary>
    private bool IsInputOk()
    {
        bool _ajuda2 = false;
        _isResolving = true;
        for (int i = 0; i < _possibleResults.Length; i++)
        {
            if (_actualResult == _possibleResults[i] && InputField.Text == _possibleResults[i].ToString())
            {
                _ajuda2 = true;
                for (int j = 0; j < _previousResults.Count; j++)
                {
                    if (_previousResults[j] == _actualResult)
                    {
                        _ajuda2 = false;
                        break;
                    }
                }
            }
        }


        // A new find is appended, and every label up to it is shown.
        if (_ajuda2)
        {
            _previousResults.Add(_actualResult);
            for (int i = 0; i < _previousResults.Count; i++)
            {
                _pastNumbers[i].text = _previousResults[i].ToString();
                _pastNumbers[i].gameObject.transform.parent.gameObject.SetActive(true);
            }
        }

        return _ajuda2;
    }

    /// <summary>
    /// Puts the first possible result not yet found into the input field, using explicit cases for
    /// up to four found results; for example, possible [4, 13, 22] with found [4] gives 13. It then
    /// resets the abacus to 0, clears undo, refills the counter and returns the pickable ball, so
    /// the player must build the number again before submit appears.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        int _nextOne = -1;
        Keyboard.CloseAnimatedNumericKeyboard();
        if (_previousResults.Count == 0)
        {
            _nextOne = _possibleResults[0];
        }
        else if (_previousResults.Count == 1)
        {
            if (_previousResults[0] != _possibleResults[0])
            {
                _nextOne = _possibleResults[0];
            }
            else
            {
                _nextOne = _possibleResults[1];
            }
        }
        else if (_previousResults.Count == 2)
        {
            if (_previousResults[0] != _possibleResults[0] 
                && _previousResults[1] != _possibleResults[0])
            {
                _nextOne = _possibleResults[0];
            }
            else if (_previousResults[0] != _possibleResults[1] 
                     && _previousResults[1] != _possibleResults[1])
            {
                _nextOne = _possibleResults[1];
            }
            else
            {
                _nextOne = _possibleResults[2];
            }
        }
        else if (_previousResults.Count == 3)
        {
            if (_previousResults[0] != _possibleResults[0] 
                && _previousResults[1] != _possibleResults[0]
                && _previousResults[2] != _possibleResults[0])
            {
                _nextOne = _possibleResults[0];
            }
            else if (_previousResults[0] != _possibleResults[1] 
                     && _previousResults[1] != _possibleResults[1]
                     && _previousResults[2] != _possibleResults[1])
            {
                _nextOne = _possibleResults[1];
            }
            else if (_previousResults[0] != _possibleResults[2] 
                     && _previousResults[1] != _possibleResults[2]
                     && _previousResults[2] != _possibleResults[2])
            {
                _nextOne = _possibleResults[2];
            }
            else
            {
                _nextOne = _possibleResults[3];
            }
        }
        else if(_previousResults.Count == 4)
        { 
            if (_previousResults[0] != _possibleResults[0] 
                && _previousResults[1] != _possibleResults[0]
                && _previousResults[2] != _possibleResults[0]
                && _previousResults[3] != _possibleResults[0])
            {
                _nextOne = _possibleResults[0];
            }
            else if (_previousResults[0] != _possibleResults[1] 
                     && _previousResults[1] != _possibleResults[1]
                     && _previousResults[2] != _possibleResults[1]
                     && _previousResults[3] != _possibleResults[1])
            {
                _nextOne = _possibleResults[1];
            }
            else if (_previousResults[0] != _possibleResults[2] 
                     && _previousResults[1] != _possibleResults[2]
                     && _previousResults[2] != _possibleResults[2]
                     && _previousResults[3] != _possibleResults[2])
            {
                _nextOne = _possibleResults[2];
            }
            else if (_previousResults[0] != _possibleResults[3] 
                     && _previousResults[1] != _possibleResults[3]
                     && _previousResults[2] != _possibleResults[3]
                     && _previousResults[3] != _possibleResults[3])
            {
                _nextOne = _possibleResults[3];
            }
            else
            {
                _nextOne = _possibleResults[4];
            }
        }
        InputField.Text = _nextOne.ToString();
        _actualResult = 0;
        OmplirAbac(0, 0);
        _pilaResults.Clear();
        _selectedBall = -1;
        _pickableBall.SetActive(true);
        _pickableBall.transform.position = _oldPosition;
        _isDragAllowed1 = true;
        _comptadorBoles.text = _statements[CurrentStatement]._boles.ToString();
        // After a failure this flag stays false, but _haFallat1 already triggers the reveal.
        if (!_haFallat1 && !_haDemanatAjuda1)
        {
            _haDemanatAjuda1 = true;
        }
    }
    #endregion PRIVATE METHODS

    #region PUBLIC METHODS

    public void OnBallAbacSelected(int numBall)
    {
        // If resolving or if dragging is not allowed, return
        if (!_isDragAllowed2 || _isResolving) return;
        // Refused while resolving. The lock is taken even when not ready or when another ball is
        // held, and only OnBallAbacDeselected releases it.
        _isDragAllowed2 = false;
        
        if (_isReady && _selectedAbacBall == -1)
        {
            _oldAbacusPosition = _abac.transform.GetChild(numBall+1).transform.position;
            _selectedAbacBall = numBall;
        }
    }
    
    /// <summary>
    /// During resolving the ball snaps back and nothing changes. Otherwise it also snaps back, and
    /// a pointer more than 0.5 world units from the start on either axis counts as removing that
    /// ball: with 23 and a unit ball, the abacus shows (2, 2), the result becomes 22 and the
    /// counter gains one.
    /// </summary>
    public void OnBallAbacDeselected()
    {
        if (_isResolving)
        {
            if (_selectedAbacBall != -1)
                _abac.transform.GetChild(_selectedAbacBall+1).transform.position = _oldAbacusPosition;
            _selectedAbacBall = -1;
            _isDragAllowed2 = true;
            return;
        }
        if (_isReady)
        {
            // This local variable shadows the _position field.
            Vector2 _position = Input.mousePosition;
            _position = _mainCamera.ScreenToWorldPoint(_position);
            Vector2 _direccio = _oldAbacusPosition - _position;
            _abac.transform.GetChild(_selectedAbacBall+1).transform.position = _oldAbacusPosition;
            if (_direccio.x > 0.5 || _direccio.x< -0.5 || _direccio.y>0.5 || _direccio.y < -0.5)//Ha estat una bona jugada
            {
                _comptadorBoles.text = (Int32.Parse(_comptadorBoles.text) + 1).ToString();
                if (_selectedAbacBall <= 9)
                {
                    OmplirAbac(_actualResult / 10, (_actualResult-1) % 10);
                    _actualResult -= 1;
                    _pilaResults.Add(_actualResult);
                }
                else
                {
                    OmplirAbac((_actualResult-10) / 10, _actualResult % 10);
                    _actualResult -= 10;
                    _pilaResults.Add(_actualResult);
                }
                
            }
            _selectedAbacBall = -1;
        }
        // Shows the first child of _fonsAgafarBoles again while balls remain.
        if (_comptadorBoles.text != "0")
        {
            _fonsAgafarBoles.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }

        // The flag is reset here and in the resolving branch above, so releasing a ball always
        // allows the next drag.
        _isDragAllowed2 = true;
    }
    #endregion PUBLIC METHODS
}
