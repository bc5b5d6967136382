/*
 * Runs a number-sequence exercise: each statement's values, one of them "?", are shuffled onto
 * tomato buttons, the learner taps tomatoes to dim them and types the missing value, and
 * submitting compares the typed text with the statement's result. LoadStatement sets up each
 * round, SelectNumber and Update handle taps and the pulsing of the "?" tomato, and
 * ManageResultCoroutine shows coloured feedback before handing over to the base applet. HelpAction
 * starts a guided mode in which _tomatoesInOrder holds the tomatoes in statement order and taps
 * must follow it until the "?" is reached. _pressed, _indexTomatoesList and _numberFound are
 * shared by these paths.
 */
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using TMPro;

public class A2Controller : Core.Contents.Applet
{
    /// <summary>
    /// Dimmed state per tomato slot, resized to the statement's value count in LoadStatement;
    /// CreateTomatoesInOrderList also uses it as scratch marks.
    /// </summary>
    private bool[] _pressed;
    private bool _isReady;
    private bool _helpUsed;
    private bool _isReadyTomatoes;
    /// <summary>
    /// Set once guided help reaches the "?" tomato; while true, SelectNumber ignores taps.
    /// </summary>
    private bool _numberFound;

    private bool _isAnimationRunning;
    /// <summary>
    /// Seconds within the current 5-second window, wrapped in Update; also shapes the pulse
    /// envelope in HilightAnimation.
    /// </summary>
    private float _animationCounter;

    private int _indexTomatoesList;
    /// <summary>
    /// Sprite set index from 0 to 2, so _objectSprites and _helpObjectSprites each need at least
    /// three entries.
    /// </summary>
    private int _rnd0;

    /// <summary>
    /// Slot index of the tomato showing "?", the one Update pulses.
    /// </summary>
    private int _questionmarkTomatoe;
    /// <summary>
    /// While false and a pulse window is on, the "?" tomato pulses; mode 1 and help set it true
    /// from the start.
    /// </summary>
    private bool _questionmarkTomatoePressed;
    private Image _questionmarkTomatoeImg;
    private Color _transparentColor;
    private Color _fullColor;

	/*privates*/



	[SerializeField]
	private List<string> _numList = new List<string>();

	/// <summary>
	/// Guided order of tomatoes, appended by CreateTomatoesInOrderList and cleared only in
	/// LoadStatement.
	/// </summary>
	[SerializeField]
	private List<GameObject> _tomatoesInOrder = new List<GameObject>();
	private List<int> _highlitedTomatoes = new List<int>();



	[System.Serializable]
    private struct statement
    {
        /// <summary>
        /// Values shown on the tomatoes, in statement order, one of them "?"; needs no more entries
        /// than _tomatoes has slots.
        /// </summary>
        public string[] _numText;
        /// <summary>
        /// Compared with the typed text exactly, so "07" does not match "7".
        /// </summary>
        public string _result;
        /// <summary>
        /// 0 and 1 pick the S12 and S13 text, 2 picks C119 with the first and last values; other
        /// values log an error in OnSoundButtonClick.
        /// </summary>
        public int _mode;
    }

    [SerializeField] private statement[] _statement;
    [SerializeField] private GameObject[] _tomatoes;
    [SerializeField] private GameObject _arrowAnimation;
    [SerializeField] private Image _inputFieldBackground;
    [SerializeField] private Sprite[] _objectSprites;
    [SerializeField] private Sprite[] _helpObjectSprites;
    [SerializeField] private SoundTranslator _soundManager;


/*unity*/


	void Start()
    {
        OnInit();

        _questionmarkTomatoePressed = false;

        _questionmarkTomatoe = 0;
        _indexTomatoesList = 0;
        _isReadyTomatoes = true;
        _numberFound = false;
        _isReady = true;
        _animationCounter = 0;

        // Alpha 90 of 255 marks a tapped tomato as dimmed.
        _transparentColor = new Color32(255, 255, 255, 90);
        _fullColor = new Color32(255, 255, 255, 255);

        LoadStatement();
        
    }

    public void SelectNumber(int n)
    {
        // Taps are ignored while ManageResultCoroutine holds the UI lock.
        if (UI.IsLocked) { return; }

        if (!_numberFound)
        {
            if (!_pressed[n])
            {
                _tomatoes[n].GetComponent<Image>().color = _transparentColor;
                var _tomatoText = _tomatoes[n].GetComponentInChildren<TextMeshProUGUI>();
                _tomatoText.color = _transparentColor;

                // The first tap on "?" stops its pulse, restores its scale and opens the input
                // field.
                if(!_questionmarkTomatoePressed && _tomatoText.text == "?")
                {
                    _questionmarkTomatoePressed = true;
                    _tomatoes[n].transform.localScale = Vector3.one;
                    SetInputsTo(true);
                }
                _pressed[n] = true;
            }
            else
            {
                _tomatoes[n].GetComponent<Image>().color = _fullColor;
                _tomatoes[n].GetComponentInChildren<TextMeshProUGUI>().color = _fullColor;
                _pressed[n] = false;
            }

            // In guided mode a tap only advances when its text equals the expected tomato's text,
            // so with duplicate values any tomato carrying that value is accepted. Example: values
            // {"2","4","?","8"}; tapping 2 moves the index to 1 and highlights 4, then tapping 4
            // finds "?" next, activates its animator, sets _numberFound and opens input.
            if (_helpUsed)
            {   
                if (_tomatoesInOrder[_indexTomatoesList] == _tomatoes[n])
                {
                _arrowAnimation.SetActive(false);
                }

                //if is not the last number in the list
                if (_indexTomatoesList < _tomatoesInOrder.Count - 1 && _tomatoes[n].GetComponentInChildren<TextMeshProUGUI>().text == _tomatoesInOrder[_indexTomatoesList].GetComponentInChildren<TextMeshProUGUI>().text)
                {
                    _tomatoes[n].GetComponent<Image>().color = _transparentColor;
                    _tomatoes[n].GetComponentInChildren<TextMeshProUGUI>().color = _transparentColor;
                    _pressed[n] = true;

                        // Reaching "?", or a repeat of the same value, ends the guided taps and
                        // lets the learner type.
                        if (_tomatoesInOrder[_indexTomatoesList + 1].GetComponentInChildren<TextMeshProUGUI>().text == "?" || _tomatoesInOrder[_indexTomatoesList + 1].GetComponentInChildren<TextMeshProUGUI>().text == _tomatoesInOrder[_indexTomatoesList].GetComponentInChildren<TextMeshProUGUI>().text)
                        {
                            _tomatoesInOrder[_indexTomatoesList + 1].GetComponent<Animator>().SetBool("Active", true);
                            _numberFound = true;
                            SetInputsTo(true);
                        }

                        _indexTomatoesList++;

                        //highlight the next tomato in the list
                        HighlightTomatoes();

                    // Stops an accepted tomato from being toggled back.
                    _tomatoes[n].GetComponentInChildren<Button>().interactable = false;
                }
            }
        } 
    }

    void HighlightTomatoes()
    { 
        // Any exception from the indexing below is caught and logged, so a tap never throws out of
        // SelectNumber.
        try {
           _tomatoesInOrder[_indexTomatoesList].GetComponent<Image>().sprite = _helpObjectSprites[_rnd0];
            _tomatoesInOrder[_indexTomatoesList].GetComponent<Image>().color = _fullColor;
            _tomatoesInOrder[_indexTomatoesList].GetComponentInChildren<TextMeshProUGUI>().color = _fullColor;
            _pressed[_indexTomatoesList] = false;
            _highlitedTomatoes.Add(_indexTomatoesList);
        }
        catch(Exception e){
            Debug.LogError("Help has not been reset correctly and ther is an index out of range \n" + e.Message);
        }
    }

    public override void OnSubmitButtonClick()
    {
        // A second submit while feedback is still running, or after completion, is dropped.
        if (!_isReady || CurrentState == State.completed) { return; }

        StartCoroutine(ManageResultCoroutine());
    }

    private System.Collections.IEnumerator ManageResultCoroutine()
    {
        LockUI();
        _isReady = false;

        LastResult = IsInputCorrect();
        _inputFieldBackground.color = LastResult ? Color.green : Color.red;
        // Correct answers show green for 1 second, wrong ones red for 2.
        yield return new WaitForSeconds(LastResult ? 1 : 2);

        // Stops the animation started on the "?" tomato when the guided sequence reached it.
        if (_numberFound) { _tomatoesInOrder[_indexTomatoesList].GetComponent<Animator>().SetBool("Active", false); }
        if (!LastResult) { ResetStatementOnIncorrectAnswer(); }

        // After a wrong answer in guided mode the expected result is shown in green for 2 more
        // seconds.
        if (_helpUsed && !LastResult)
        {
            InputField.Text = _statement[CurrentStatement]._result;
            _inputFieldBackground.color = Color.green;
            yield return new WaitForSeconds(2);
        }
        _inputFieldBackground.color = Color.white;
        InputField.Text = "";
        UnLockUI();
        // The base handling runs only after the feedback, with LastResult already set; _isReady
        // returns afterwards so another submit can start.
        base.OnSubmitButtonClick();
        _isReady = true;
        yield return null;
    }

    private bool IsInputCorrect()
    {
        return _statement[CurrentStatement]._result == InputField.Text;
    }

    protected override void OnSoundButtonClick()
    {
        // No new sound starts until the current one ends.
        if (_soundManager.IsPlaying) { return; }

        string[] args = new string[0];
        string textId;
        switch (_statement[CurrentStatement]._mode)
        {
            case 0:
                textId = "S12";
                break;
            case 1:
                textId = "S13";
                break;
            case 2:
                int firstNumber, lastNumber;
                // TryParse leaves 0 when a value is not a number, for example "?" at either end.
                Int32.TryParse(_statement[CurrentStatement]._numText[0], out firstNumber);
                Int32.TryParse(_statement[CurrentStatement]._numText[_statement[CurrentStatement]._numText.Length - 1], out lastNumber);
                textId = "C119";
                args = new string[] { TextTranslator.ValueToId(firstNumber), TextTranslator.ValueToId(lastNumber) };
                break;
            default:
                Debug.LogError("Incorrect statement!");
                return;
        }
        _soundManager.TargetTextTranslator.SetImmediate(textId, args);
        _soundManager.Play();
    }

    //loads statement of the game
    override protected void LoadStatement()
    {
        // Clears help state so a new statement starts unguided.
        _helpUsed = false;
        _numberFound = false;
        _indexTomatoesList = 0;
        _tomatoesInOrder.Clear();
        _highlitedTomatoes.Clear();
        _arrowAnimation.SetActive(false);
        InputField.Text = "";

        //makes all tomatoes inactive and resets sprites
        for (int i = 0; i< _tomatoes.Length; i++)
        {

            _tomatoes[i].SetActive(false);
            _tomatoes[i].GetComponent<Image>().color = _fullColor;
            _tomatoes[i].GetComponent<Image>().sprite = null;
            // Uses the sprite set from the previous statement; it is set again below once _rnd0 is
            // rolled.
            _tomatoes[i].GetComponent<Image>().sprite = _objectSprites[_rnd0];

            _tomatoes[i].GetComponent<RectTransform>().localScale = Vector3.one;
            _tomatoes[i].GetComponentInChildren<Button>(true).interactable = true;
            _tomatoes[i].GetComponentInChildren<TextMeshProUGUI>(true).color = _fullColor;
        }

        // Statement fields below are read only after this base call.
        base.LoadStatement();

        // Integer Range excludes the upper bound, giving 0, 1 or 2.
        _rnd0 = UnityEngine.Random.Range(0,3);

        _animationCounter = 0;
        _isAnimationRunning = false;

        for(int i = 0; i < _tomatoes.Length; i++)
        {
            _tomatoes[i].GetComponent<Image>().sprite = null;
            _tomatoes[i].GetComponent<Image>().sprite = _objectSprites[_rnd0];
        }


        string mStatement = "";
        string[] args = new string[0];

       // Mode 1 treats the "?" as already tapped, so it never pulses and input opens without a
       // tap.
       if (_statement[CurrentStatement]._mode == 0)
       {
                _questionmarkTomatoePressed = false;
                mStatement = "S12";
        }
        else if (_statement[CurrentStatement]._mode == 1)
        {
                mStatement = "S13";
                _questionmarkTomatoePressed = true;
        }
        else if(_statement[CurrentStatement]._mode == 2)
        {
                _questionmarkTomatoePressed = false;
                int firstNumber, lastNumber;
                Int32.TryParse(_statement[CurrentStatement]._numText[0], out firstNumber);
                Int32.TryParse(_statement[CurrentStatement]._numText[_statement[CurrentStatement]._numText.Length - 1], out lastNumber);
                mStatement = "C119";
                args = new string[] { TextTranslator.ValueToId(firstNumber), TextTranslator.ValueToId(lastNumber) };
        }

		StatementTextComponent.Translator.SetImmediate(mStatement, args);
        // Only the first _numText.Length tomatoes are activated and tracked.
        _pressed = new bool[_statement[CurrentStatement]._numText.Length];

        /*set lis ofs the txt currently being used*/
        for (int i = 0; i < _statement[CurrentStatement]._numText.Length; i++)
        {
            _numList.Add(_statement[CurrentStatement]._numText[i]);
            _pressed[i] = false;
            _tomatoes[i].SetActive(true);

        }

        System.Random rnd = new System.Random();

        int index = 0;
        int counter = 0;

        // Draws a random remaining value from _numList into each next slot until the pool is
        // empty; Remove drops the first equal string, which is fine since equal values look the
        // same.
        while (_numList.Count > 0)
        {
            index = rnd.Next(0, _numList.Count);
            var _tomatoText = _tomatoes[counter].GetComponentInChildren<TextMeshProUGUI>();
            _tomatoText.text = _numList[index];
            if(_numList[index] == "?")
            {
                _questionmarkTomatoe = counter;
                _questionmarkTomatoeImg = _tomatoes[counter].GetComponent<Image>();
                // Moving the "?" tomato's parent to the end of its siblings draws it on top of the
                // others.
                _tomatoes[counter].gameObject.transform.parent.transform.SetAsLastSibling();
            }

            _tomatoText.outlineColor = Color.black;
            _tomatoText.outlineWidth = 0.2f;
            _numList.Remove(_numList[index]);
            counter++;
        }

        // Limits typing to the length of the expected result.
        InputField.MaxCharacters = _statement[CurrentStatement]._result.ToString().Length;
        InputField.ManualSelect();
        SetInputsTo(true);
    }

    void Update()
    {
        if (!_questionmarkTomatoePressed && _isAnimationRunning) { HilightAnimation(_tomatoes[_questionmarkTomatoe]); }

        _animationCounter += Time.deltaTime;
        // Every 5 seconds the pulse switches on or off; subtracting 5 keeps the leftover time so
        // the timing does not drift.
        if (_animationCounter >= 5)
        {
            _isAnimationRunning = !_isAnimationRunning;
            if(!_isAnimationRunning) { _tomatoes[_questionmarkTomatoe].transform.localScale = Vector3.one; }
            _animationCounter -= 5;
        }

        // Evaluated every frame, so the submit button shows only while there is typed text.
        SubmitButton.gameObject.SetActive(!string.IsNullOrEmpty(InputField.Text));
    }

    void UnhighlighTomatoes()
    {
        _tomatoesInOrder[_indexTomatoesList].GetComponent<Image>().sprite = _objectSprites[_rnd0];
    }

    void ResetStatementOnIncorrectAnswer()
    {
        // Keeps _helpUsed and _tomatoesInOrder, so guided mode stays on after a wrong answer.
        _numberFound = false;
        _indexTomatoesList = 0;
        _highlitedTomatoes.Clear();
        _arrowAnimation.SetActive(false);
        InputField.Text = "";
        for (int i = 0; i < _statement[CurrentStatement]._numText.Length; i++)
        {
            _pressed[i] = false;
            _tomatoes[i].GetComponent<Image>().color = Color.white;
            _tomatoes[i].GetComponent<Image>().sprite = null;
            _tomatoes[i].GetComponent<Image>().sprite = _objectSprites[_rnd0];
            _tomatoes[i].GetComponent<RectTransform>().localScale = Vector3.one;
            _tomatoes[i].GetComponentInChildren<Button>().interactable = true;
            _tomatoes[i].GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
        }
    }

    protected override void HelpAction(bool calledByHelper)
    {
        // Help is refused while feedback holds the UI lock.
        if (UI.IsLocked) { return; }

        base.HelpAction(calledByHelper);
        _questionmarkTomatoePressed = true;
        _helpUsed = true;
        // Input stays closed in guided mode until the sequence reaches "?".
        SetInputsTo(false);

        CreateTomatoesInOrderList();

        EnableArrowAnimation();

        Color tomatoFull = new Color32(255, 255, 255, 255);

        for (int i = 0; i < _statement[CurrentStatement]._numText.Length; i++)
        {
            _pressed[i] = false;
            _tomatoes[i].GetComponent<Image>().color = tomatoFull;
            _tomatoes[i].GetComponent<Image>().sprite = null;
            _tomatoes[i].GetComponent<Image>().sprite = _objectSprites[_rnd0];
            _tomatoes[i].GetComponent<RectTransform>().localScale = Vector3.one;
            _tomatoes[i].GetComponentInChildren<Button>().interactable = true;
            _tomatoes[i].GetComponentInChildren<TextMeshProUGUI>().color = tomatoFull;
        }
        // When "?" is first in statement order there is nothing to tap, so it is activated at
        // once.
        if(_indexTomatoesList == 0 && _tomatoesInOrder[0].GetComponentInChildren<TextMeshProUGUI>().text == "?")
        {
            _tomatoesInOrder[_indexTomatoesList].GetComponent<Animator>().SetBool("Active", true);
            _numberFound = true;
            return;
        }

            _tomatoesInOrder[_indexTomatoesList].GetComponent<Image>().sprite = _helpObjectSprites[_rnd0];
    }

    void EnableArrowAnimation()
    {
        _arrowAnimation.SetActive(true);
        // Brings the first expected tomato to the front and moves the arrow into its parent.
        _tomatoesInOrder[_indexTomatoesList].transform.parent.SetAsLastSibling();
        _arrowAnimation.transform.SetParent(_tomatoesInOrder[0].transform.parent);
    }

    void CreateTomatoesInOrderList()
    {

        // _pressed marks tomatoes already claimed, so duplicate values map to distinct tomatoes;
        // HelpAction resets it afterwards.
        for (int i = 0; i < _pressed.Length; i++)
        {
            _pressed[i] = false;
        }

        // For each value in statement order, takes the first unclaimed tomato showing it. Example:
        // values {"3","3","?"} shown on slots as {"?","3","3"} give the order slot 1, slot 2, slot
        // 0.
        for (int i = 0; i < _statement[CurrentStatement]._numText.Length; i++)
        {
            int j = 0;
            bool found = false;

            while (!found && j < _statement[CurrentStatement]._numText.Length)
            {
                if (!_pressed[j] && _tomatoes[j].GetComponentInChildren<TextMeshProUGUI>().text == _statement[CurrentStatement]._numText[i])
                {
                    _tomatoesInOrder.Add(_tomatoes[j]);
                    _pressed[j] = true;
                    found = true;
                }
                else
                {
                    j++;
                }
            }
        }
    }

    void HilightAnimation(GameObject fruit)
    {
        // The scale swings at 5 rad/s within an envelope of 0.1·sin(π·counter/5), which is 0 at
        // the window's ends and peaks at 2.5 s, giving a scale between 0.9 and 1.1.
        fruit.transform.localScale = Vector3.one * (1 + Mathf.Cos(Time.time * 5) * (0.1f * Mathf.Sin(_animationCounter / 5 * Mathf.PI)));
    }

    void SetInputsTo(bool state)
    {
        // Closing hides the numeric keyboard; opening selects the field; the text is cleared in
        // both cases.
        if (!state) { Keyboard.CloseAnimatedNumericKeyboard(); }
        else { InputField.ManualSelect(); }
        InputField.Text = "";
        SubmitButton.gameObject.SetActive(state);
    }
}
