/*
 * Runs a two-step counting exercise on an Applet base. In hyper step 0 the player types three
 * numbers for the current statement: the chair count, the count of _gotsTaula, and their
 * difference. In step 1 the player drags cups from a tray, and the cups placed below
 * _verticalBound must bring the table total up to the chair count. Start wires pointer, keyboard,
 * tutorial and pause events. Submit sends control to one of two result coroutines, which use
 * _isReady and LockUI to block input until base.OnSubmitButtonClick has advanced the applet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Contents.Tools;
using Core.Contents;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class A13Controller : Applet
{

    #region Inspector Variables

    /// <summary>
    /// Per-statement counts, indexed by CurrentStatement; they size every loop over chairs, ants
    /// and cups.
    /// </summary>
    [SerializeField] private Statement[] _statement;

    [SerializeField] private GameObject _inside;
    [SerializeField] private GameObject _outside;

    /// <summary>
    /// Tray cups are matched by index with _originPositions, _goalPositions and _dragableCups.
    /// </summary>
    [SerializeField] private GameObject[] _gots;
    [SerializeField] private GameObject[] _gotsTaula;

    [SerializeField] private GameObject[] _chairs;

    [SerializeField] private GameObject[] _formigues;

    /// <summary>
    /// One goal slot per tray cup, with the same index as in _gots.
    /// </summary>
    [SerializeField] private Transform[] _goalPositions;
    [SerializeField] private RectTransform _safata;

    [SerializeField] private GameObject _helpPanel;
    [SerializeField] private GameObject _helpButonPanel;
    [SerializeField] private GameObject _tableScene;

    [SerializeField] private Sprite _gotCreu;
    [SerializeField] private Sprite _gotOk;

    [SerializeField] private GameObject _questionPanel;

    [SerializeField] private GameObject _audioImgFormiga;

    /// <summary>
    /// Index 0 takes the chair count, 1 the _numGotsTaula count and 2 their difference.
    /// </summary>
    [SerializeField] private QuavezoInputField[] _inputs;

    [SerializeField] private AudioClip[] _cupSounds;

    [SerializeField] private string[] _statementText;


    /// <summary>
    /// A tray cup whose y is below this transform's y counts as placed on the table.
    /// </summary>
    [SerializeField] Transform _verticalBound;

    #endregion

    #region Private Variables
    private ProDraggable[] _dragableCups;

    /// <summary>
    /// Scene positions of the tray cups, recorded once in Start and used to send cups back.
    /// </summary>
    private Vector3[] _originPositions;
    /// <summary>
    /// Index into _gots of the cup being dragged, or -1 when none is held.
    /// </summary>
    private int _selectedGlass;

    /// <summary>
    /// Count of cups that the last IsInputCorrect call found below _verticalBound.
    /// </summary>
    private int _numGots;

    private GameObject _taula;
    private bool _isReady;

    private bool[] _pressed;

    private bool _faseCorrection;
    private bool _isAudioPlayed;

    private SoundTranslator _soundTranslator;

    #endregion

    #region Struct

    /// <summary>
    /// _numCadires is the total the table must reach, _numGotsTaula the cups already on it, and
    /// _numGots how many tray cups are shown.
    /// </summary>
    [Serializable]
    private struct Statement
    {
        public int _numCadires;
        public int _numGots;
        public int _numGotsTaula;
    }

    #endregion

    #region Unity Callbacks

    /// <summary>
    /// OnInit runs first. _originPositions must be allocated before SetOriginPositions fills it,
    /// and the event wiring must be in place before LoadHyperStep shows the first statement.
    /// </summary>
    private void Start()
    {
        OnInit();

        _soundTranslator = GetComponent<SoundTranslator>();

        _helpButonPanel.SetActive(false);
        _isReady = true;

        _numGots = 0;
        _selectedGlass = -1;

        _originPositions = new Vector3[_gots.Length];

        _faseCorrection = false;

        _dragableCups = new ProDraggable[_gots.Length];

        for (int i = 0; i < _dragableCups.Length; i++)
        {
            _dragableCups[i] = _gots[i].GetComponent<ProDraggable>();
        }

        SetOriginPositions();

        if (CurrentPack == 1)
        {
            _audioImgFormiga.SetActive(false);
        }

        Keyboard.OnFieldFilled += KeyboardScript_OnFieldFilled;
        // When the tutorial closes, focus moves to the input whose index equals CurrentPack, so in
        // pack 1 it skips the prefilled first field.
        TutorialComponent.OnClose += () =>
        {
            _inputs[CurrentPack].ManualSelect();
        };
        // A pause brings back the question view, clears the answers, and sends the tray cups home.
        OnPause += (isPaused) =>
        {
            if (isPaused)
            {
                _inside.SetActive(true);
                _outside.SetActive(false);
                _faseCorrection = false;

                _questionPanel.SetActive(true);

                foreach (var item in _inputs)
                {
                    item.enabled = true;
                    item.AttachedText.text = "";
                }

                SubmitButton.gameObject.SetActive(false);
                CloseHelp();
                Destroy(_taula);
                ResetGotsSafata();
                _numGots = 0;
            }
        };

        // Each tray cup reports its press and release here, which drives selection and snapping.
        foreach (var item in _gots)
        {
            item.GetComponent<ProDraggable>().OnPointerDownEvent += OnGlassSelected;
            item.GetComponent<ProDraggable>().OnPointerUpEvent += OnBallDeselected;
        }

        LoadHyperStep();
    }

    #endregion

    #region Event Callbacks

    /// <summary>
    /// The submit button shows only when every input has text, whichever field just fired.
    /// </summary>
    private void KeyboardScript_OnFieldFilled(TextMeshProUGUI input)
    {
        var allFilled = true;

        for (int i = 0; i < _inputs.Length; i++)
        {
            if (String.IsNullOrEmpty(_inputs[i].AttachedText.text))
            {
                allFilled = false;
            }
        }
        SubmitButton.gameObject.SetActive(allFilled);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Inputs are locked before the guard, and _isReady blocks a second submit while a coroutine
    /// runs. Step 0 checks the typed numbers; any other step checks the dragged cups.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        SetInputFieldInteractableTo(false);
        if (!_isReady || CurrentState == State.completed) return;
        StartCoroutine(CurrentHyperStep == 0 ? ManageResultQ0Coroutine() : ManageResultCoroutine());
    }

    /// <summary>
    /// Colours each field green or red, reveals the right answers when any are wrong, then calls
    /// the base submit. The whole sequence takes about 6 seconds.
    /// </summary>
    IEnumerator ManageResultQ0Coroutine()
    {
        LockUI();
        _isReady = false;

        var result = IsInputCorrectFase0();

        // In pack 1 the first field is prefilled and disabled, so its colour stays as it is.
        if (IsInputCorrectFase0_1() && CurrentPack != 1)
        {
            _inputs[0].transform.parent.GetComponent<Image>().color = Color.green;
        }
        else if(CurrentPack != 1)
        {
            _inputs[0].transform.parent.GetComponent<Image>().color = Color.red;
        }

        if (IsInputCorrectFase0_2())
        {
            _inputs[1].transform.parent.GetComponent<Image>().color = Color.green;
        }
        else
        {
            _inputs[1].transform.parent.GetComponent<Image>().color = Color.red;
        }

        if (IsInputCorrectFase0_3())
        {
            _inputs[2].transform.parent.GetComponent<Image>().color = Color.green;
        }
        else
        {
            _inputs[2].transform.parent.GetComponent<Image>().color = Color.red;
        }

        // After 2.5 seconds the expected values replace the wrong ones. For example, 10 chairs
        // with 6 table cups gives "10", "6" and "4".
        if (!result)
        {
            yield return new WaitForSeconds(2.5f);

            _inputs[0].AttachedText.text = _statement[CurrentStatement]._numCadires.ToString();
            _inputs[1].AttachedText.text = _statement[CurrentStatement]._numGotsTaula.ToString();
            _inputs[2].AttachedText.text = (_statement[CurrentStatement]._numCadires - _statement[CurrentStatement]._numGotsTaula).ToString();

            _inputs[0].transform.parent.GetComponent<Image>().color = Color.green;
            _inputs[1].transform.parent.GetComponent<Image>().color = Color.green;
            _inputs[2].transform.parent.GetComponent<Image>().color = Color.green;
        }

        _faseCorrection = true;
        LastResult = result ;
        yield return new WaitForSeconds(1f);

        base.OnSubmitButtonClick();
        yield return new WaitForSeconds(2.5f);

        _isReady = true;
        UnLockUI();
    }

    /// <summary>
    /// The shown caller reaches this only when CurrentHyperStep is not 0, so IsInputCorrect sets
    /// the result and _numGots, which the loops below depend on.
    /// </summary>
    IEnumerator ManageResultCoroutine()
    {
        LockUI();
        StatementTextComponent.gameObject.transform.parent.gameObject.SetActive(false);
        _isReady = false;
        SetDragableCups(false);
        SetDraggableScript(false);

        LastResult = CurrentHyperStep == 0 ? IsInputCorrectFase0() : IsInputCorrect();
        _helpPanel.SetActive(false);

        _inside.SetActive(true);
        _outside.SetActive(false);

        yield return new WaitForSeconds(0.3f);

        // Shows one table cup per placed cup, every 0.4 seconds, after those already on the table.
        // With 6 on the table and 3 placed, indices 6 to 8 appear.
        for (int i = _statement[CurrentStatement]._numGotsTaula; i < _numGots + _statement[CurrentStatement]._numGotsTaula ; i++)
        {
            yield return new WaitForSeconds(0.4f);
            _gotsTaula[i].SetActive(true);
        }
        if (!LastResult)
        {
            // Only cups past the chair count get the cross sprite. With 10 chairs, 6 on the table
            // and 5 placed, index 10 is crossed; if too few are placed, nothing is crossed.
            for (int i = _statement[CurrentStatement]._numCadires; i < _numGots + _statement[CurrentStatement]._numGotsTaula; i++)
            {
                yield return new WaitForSeconds(0.4f);
                _gotsTaula[i].GetComponent<Image>().sprite = _gotCreu;
                _gotsTaula[i].SetActive(true);
            }
            yield return new WaitForSeconds(4f);

            _helpPanel.SetActive(false);

            _inside.SetActive(false);
            _outside.SetActive(true);

            // After a wrong answer, the table goes back to the statement's starting cups, with the
            // cross sprites cleared.
            ResetGotsTaula();

            for (int i = 0; i < _statement[CurrentStatement]._numGotsTaula; i++)
            {
                _gotsTaula[i].SetActive(true);
            }

        }

        yield return new WaitForSeconds(1f);
        base.OnSubmitButtonClick();
        StatementTextComponent.gameObject.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.5f);

        SetDraggableScript(true);

        _isReady = true;
        UnLockUI();
    }


    /// <summary>
    /// Moves every tray cup back to its recorded origin but leaves _numGots unchanged.
    /// </summary>
    private void ResetGotsSafata()
    {
        for (int i = 0; i < _gots.Length; i++)
        {
            _gots[i].transform.position = _originPositions[i];
        }
    }

    /// <summary>
    /// Public reset: returns the cups and sets the placed count to zero.
    /// </summary>
    public void GotsToOrigin()
    {
        ResetGotsSafata();
        _numGots = 0;
    }

    /// <summary>
    /// Hides all table cups and restores the _gotOk sprite, undoing any crosses.
    /// </summary>
    private void ResetGotsTaula()
    {
        for (int i = 0; i < _gotsTaula.Length; i++)
        {
            _gotsTaula[i].SetActive(false);
            _gotsTaula[i].GetComponent<Image>().sprite = _gotOk;
        }
    }

    /// <summary>
    /// In step 0, hides objects sized by the MaxPackStatement entry and puts the question view back
    /// to blank inputs.
    /// </summary>
    protected override void OnPackIsReset()
    {
        base.OnPackIsReset();
        if (CurrentHyperStep == 0)
        {
            SubmitButton.gameObject.SetActive(false);
            CloseHelp();
            Destroy(_taula);

            for (int i = 0; i < _statement[MaxPackStatement]._numCadires; i++)
            {
                _chairs[i].SetActive(false);
                _formigues[i].SetActive(false);
            }

            ResetGotsTaula();
            _numGots = 0;
            ResetGotsSafata();

            for (int i = 0; i < _statement[MaxPackStatement]._numGots; i++)
            {
                _gots[i].SetActive(false);
            }
            _inside.SetActive(true);
            _outside.SetActive(false);
            _faseCorrection = false;

            _questionPanel.SetActive(true);

            foreach (var item in _inputs)
            {
                item.enabled = true;
                item.AttachedText.text = "";
            }
        }
    }

    /// <summary>
    /// Enables the inputs, then sets up the scene for the current hyper step.
    /// </summary>
    protected override void LoadHyperStep()
    {
        SetInputFieldInteractableTo(true);
        if (CurrentHyperStep == 0)
        {
            // For statements other than 0 and 10, it first removes what the previous statement
            // (CurrentStatement - 1) showed, before loading the new counts.
            if (CurrentStatement != 0 && CurrentStatement != 10)
            {
                SetDragableCups(true);

                _helpButonPanel.SetActive(false);
                SubmitButton.gameObject.SetActive(false);
                CloseHelp();
                Destroy(_taula);

                for (int i = 0; i < _statement[CurrentStatement - 1]._numCadires; i++)
                {
                    _chairs[i].SetActive(false);
                    _formigues[i].SetActive(false);
                }

                ResetGotsTaula();
                _numGots = 0;
                ResetGotsSafata();

                for (int i = 0; i < _statement[CurrentStatement - 1]._numGots; i++)
                {
                    _gots[i].SetActive(false);
                }

                _inside.SetActive(true);
                _outside.SetActive(false);
                _faseCorrection = false;


                _questionPanel.SetActive(true);

                foreach (var item in _inputs)
                {
                    item.enabled = true;
                    item.AttachedText.text = "";
                }

                // Pack 1 fixes the first answer as "10" and disables that field. The same is done
                // again after base.LoadHyperStep.
                if (CurrentPack == 1)
                {
                    _inputs[0].AttachedText.text = "10";
                    _inputs[0].enabled = false;
                }
            }

            base.LoadHyperStep();

            for (int i = 0; i < _statement[CurrentStatement]._numCadires; i++)
            {
                _chairs[i].SetActive(true);
                _formigues[i].SetActive(true);
            }

            if (CurrentPack == 1)
            {
                _inputs[0].AttachedText.text = "10";
                _inputs[0].enabled = false;
            }


            for (int i = 0; i < _inputs.Length; i++)
            {
                _inputs[i].transform.parent.GetComponent<Image>().color = Color.white;
            }


            // Focuses the pack's input unless the tutorial is showing; the tutorial's OnClose
            // handler focuses it then.
            if (!TutorialComponent.isActiveAndEnabled)
            {
                _inputs[CurrentPack].ManualSelect();
            }

            for (int i = 0; i < _statement[CurrentStatement]._numGotsTaula; i++)
            {
                _gotsTaula[i].SetActive(true);
            }

            for (int i = 0; i < _statement[CurrentStatement]._numGots; i++)
            {
                _gots[i].SetActive(true);
            }

            // Each field's limit is the digit count of its expected answer, so 10 chairs allows 2
            // characters.
            _inputs[0].MaxCharacters = _statement[CurrentStatement]._numCadires.ToString().Length;
            _inputs[1].MaxCharacters = _statement[CurrentStatement]._numGotsTaula.ToString().Length;
            _inputs[2].MaxCharacters = (_statement[CurrentStatement]._numCadires - _statement[CurrentStatement]._numGotsTaula).ToString().Length;

            StatementTextComponent.Translator.SetImmediate("S52");

        }
        else if (CurrentHyperStep == 1)
        {
            // Step 1 switches to the outside view where cups are dragged.
            base.LoadHyperStep();
            ShowOutside();
            StatementTextComponent.Translator.SetImmediate("S27");
        }
    }

    /// <summary>
    /// Finds the pressed cup's index. Moving it and its parent to the last sibling draws them above
    /// the other UI.
    /// </summary>
    public void OnGlassSelected(GameObject cup)
    {
        if (!_isReady) return;
 
        for (int i = 0; i < _gots.Length; i++)
        {
            if (_gots[i] == cup)
            {
                _selectedGlass = i;
            }
        }

        _gots[_selectedGlass].transform.SetAsLastSibling();
        _gots[_selectedGlass].transform.parent.SetAsLastSibling();
        
    }

    /// <summary>
    /// On release, a cup in the goal area snaps to its own goal slot; otherwise it returns to its
    /// origin.
    /// </summary>
    public void OnBallDeselected(GameObject cup)
    {
        if (!_isReady) return;
        if (_selectedGlass == -1) return;

        if (IsGoalPosition())
        {
            PutBallOnGoal();
        }
        else
        {
            _gots[_selectedGlass].transform.position = _originPositions[_selectedGlass];
        }
        _selectedGlass = -1;
    }

    private bool IsMouseInGoal()
    {
        if(_safata.position.x > Input.mousePosition.x && _safata.position.y > Input.mousePosition.y)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A cup is in the goal area when its position is both left of and below _safata's position.
    /// </summary>
    private bool IsGoalPosition()
    {
        if (_selectedGlass != -1)
        {
            Vector3 pos = _gots[_selectedGlass].transform.position;

            if (_safata.position.x > pos.x && _safata.position.y > pos.y)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// The slot is chosen by the cup's own index, so each cup has one fixed goal spot.
    /// </summary>
    private void PutBallOnGoal()
    {
        _gots[_selectedGlass].transform.position = _goalPositions[_selectedGlass].position;
    }

    private void SetOriginPositions()
    {
        for (int i = 0; i < _gots.Length; i++)
        {
            _originPositions[i] = _gots[i].transform.position;
        }
    }

    /// <summary>
    /// Greys the inputs, hides the question panel, shows the outside scene and closes the numeric
    /// keyboard.
    /// </summary>
    public void ShowOutside()
    {
        for (int i = 0; i < _inputs.Length; i++)
        {
            _inputs[i].transform.parent.GetComponent<Image>().color = new Color32(197, 197, 197, 255);
        }

        _questionPanel.SetActive(false);

        _inside.SetActive(false);
        _outside.SetActive(true);
        StatementTextComponent.Translator.SetImmediate("S27");

        if (!_isAudioPlayed)
        {
            _isAudioPlayed = true;
        }

        Keyboard.CloseAnimatedNumericKeyboard();
    }

    /// <summary>
    /// Counts placed cups by position only, whether or not a cup snapped to a goal. For example,
    /// with 10 chairs and 6 table cups, exactly 4 must be below the bound.
    /// </summary>
    private bool IsInputCorrect()
    {
        int numGots = 0;

        foreach (var item in _gots)
        {
            if(item.transform.position.y < _verticalBound.position.y)
            {
                numGots++;
            }
        }

        _numGots = numGots;

        return _statement[CurrentStatement]._numGotsTaula + _numGots == _statement[CurrentStatement]._numCadires;
    }

    /// <summary>
    /// All three typed fields must match; the text is compared with no trimming.
    /// </summary>
    private bool IsInputCorrectFase0()
    {
        return IsInputCorrectFase0_1() && IsInputCorrectFase0_2() && IsInputCorrectFase0_3();
    }

    private bool IsInputCorrectFase0_1()
    {
        return _statement[CurrentStatement]._numCadires.ToString() == _inputs[0].AttachedText.text;
    }

    private bool IsInputCorrectFase0_2()
    {
        return _statement[CurrentStatement]._numGotsTaula.ToString() == _inputs[1].AttachedText.text;
    }

    /// <summary>
    /// The expected third answer is chairs minus table cups, written as a decimal string.
    /// </summary>
    private bool IsInputCorrectFase0_3()
    {
        return (_statement[CurrentStatement]._numCadires - _statement[CurrentStatement]._numGotsTaula).ToString() == _inputs[2].AttachedText.text;
    }

    /// <summary>
    /// Adds a half-scale copy of _tableScene, raised 50 units, on top of the help panel, and makes
    /// the cups draggable.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);

        _taula = Instantiate(_tableScene, _helpPanel.transform);

        _taula.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        _taula.transform.SetAsLastSibling();
        _taula.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 50f,0f);

        SetDragableCups(true);

        _helpPanel.SetActive(true);
        _helpButonPanel.SetActive(true);
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Destroys the help table copy as well as hiding the panel, so the next HelpAction creates a
    /// new one.
    /// </summary>
    public void CloseHelp()
    {
        Destroy(_taula);
        _helpPanel.SetActive(false);
    }

    public void InvisibleHelp()
    {
        _helpPanel.SetActive(false);
    }

    /// <summary>
    /// Toggles the help panel without touching the table copy.
    /// </summary>
    public void VisibleHelp()
    {
        _helpPanel.SetActive(!_helpPanel.activeSelf);
    }

    private IEnumerator DelayedOnStartTutorial()
    {
        yield return new WaitForSeconds(0.25f);
        NumericKeyBoard.Instance.CloseAnimatedNumericKeyboard();
    }

    /// <summary>
    /// Stops any sound already playing, then plays the clip for the given key. An unknown key only
    /// logs and plays nothing.
    /// </summary>
    public void PlayAudioAntCups(string audio)
    {
        if (_soundTranslator.IsPlaying)
        {
            _soundTranslator.Stop();
        }
        switch (audio)
        {
            case "ants":
                audio = "S25";
                break;
            case "cups":
                audio = "S53";
                break;
            case "wrong":
                audio = "S54";
                break;
            default:
                Debug.Log("A13Controller - PlayAudioAntCups() - wrong string input");
                return;
        }
        _soundTranslator.TargetTextTranslator.SetImmediate(audio);
        _soundTranslator.Play();
    }

    /// <summary>
    /// Turns the cups' ProDraggable components on or off, unlike SetDragableCups, which sets only
    /// their IsDraggable flag.
    /// </summary>
    private void SetDraggableScript(bool state)
    {
        foreach (var item in _dragableCups)
        {
            item.enabled = state;
        }
    }

    private void SetDragableCups(bool state)
    {
        foreach (var item in _dragableCups)
        {
            item.IsDraggable = state;
        }
    }

    /// <summary>
    /// Sets interactable on every answer field together.
    /// </summary>
    private void SetInputFieldInteractableTo(bool state)
    {
        foreach (var item in _inputs)
        {
            item.interactable = state;
        }
    }

    #endregion

}
