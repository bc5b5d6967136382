/*
 * Runs a number-tapping exercise: each loaded statement activates up to 20 tomato buttons,
 * labelled with the statement's number strings in shuffled order, and the player toggles them
 * while a row of help panels counts how often each label is selected. On submit, the typed answer
 * is compared with the statement's result; a wrong answer outside help mode clears the selections
 * and counts. HelpAction switches to a guided mode that lines tomatoes up in the statement's label
 * order, shows an arrow and turns the next expected tomato green, so that SelectNumber accepts
 * only that tomato. _pressed serves as the selection state and, briefly, as the "already matched"
 * mark while that order is built.
 */
using Core.Contents;
using Core.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class A11Controller : Applet
{
    /// <summary>
    /// Caps how many labels LoadStatement copies and how many tomatoes it activates per statement.
    /// </summary>
    private const int _maxTomatoes = 20;
    /// <summary>
    /// Per-statement data, indexed by CurrentStatement.
    /// </summary>
    [SerializeField] private statement[] _statement;
    [SerializeField] private Sprite _tomatoeRed, _tomatoeGreen;
    /// <summary>
    /// Index i here matches _pressed[i] and the argument passed to SelectNumber.
    /// </summary>
    [SerializeField] private GameObject[] _tomatoes;
    [SerializeField] private GameObject _arrowAnimation;
    [SerializeField] private Image _inputFieldImage;
    /// <summary>
    /// One flag per label of the current statement, true while that tomato is selected;
    /// LoadStatement recreates it with the statement's label count.
    /// </summary>
    [SerializeField] private bool[] _pressed;
    private bool _isReady; // If true, the player can press continue button
    private bool _helpMode;  // If true, the buttons select tomatoe in order, if false, the buttons can be pressed in any order
    private bool _firstStatement;
    /// <summary>
    /// Position in _tomatoesInOrder of the tomato the player must press next in help mode.
    /// </summary>
    private int _indexTomatoesList;
    private AudioClip _currentAudio;
    /// <summary>
    /// Scratch list for the shuffle in LoadStatement, which empties it again.
    /// </summary>
    private List<string> _numList = new List<string>();
    /// <summary>
    /// Tomatoes in the order of the statement's labels, built by CreateTomatoesInOrderList.
    /// </summary>
    private List<GameObject> _tomatoesInOrder = new List<GameObject>();
    /// <summary>
    /// Receives an index each time HighlightTomatoes turns a tomato green.
    /// </summary>
    private List<int> _highlitedTomatoes = new List<int>();
    /// <summary>
    /// Panels are filled from the front; child 1 holds a tomato label and child 2 its count. Every
    /// loop over them stops at the first inactive panel, so the active ones must stay contiguous.
    /// </summary>
    [SerializeField] private GameObject[] _helpQuotes;


    void Start()
    {
        base.OnInit();
        _indexTomatoesList = 0;
        _firstStatement = true;
        _helpMode = false;
        _isReady = true;
        LoadStatement();
    }

    /// <summary>
    /// Tomato button handler. By default it toggles the tomato; in help mode it reacts only to the
    /// next tomato in _tomatoesInOrder.
    /// </summary>
    public void SelectNumber(int n)
    {
        if (!_helpMode) // Default mode
        {
            // Runs before _pressed[n] flips, because UpdateHelpBox reads the old value to decide
            // whether to raise or lower the count.
            UpdateHelpBox(n);

            if (!_pressed[n])
            {
                // Alpha 90 dims a selected tomato and its label; alpha 255 restores them.
                Color32 colorHighlited = new Color32(255, 255, 255, 90);
                _tomatoes[n].GetComponent<Image>().color = colorHighlited;
                _tomatoes[n].GetComponentInChildren<TextMeshProUGUI>().color = colorHighlited;
                _pressed[n] = true;
            }
            else
            {
                Color32 colorNotHighlited = new Color32(255, 255, 255, 255);
                _tomatoes[n].GetComponent<Image>().color = colorNotHighlited;
                _tomatoes[n].GetComponentInChildren<TextMeshProUGUI>().color = colorNotHighlited;
                _pressed[n] = false;
            }
        }
        // Presses on other tomatoes are ignored here, and once every tomato in order has been
        // pressed the index equals the count and nothing happens.
        if (_helpMode && _indexTomatoesList < _tomatoesInOrder.Count) // Help mode
        {
            if (_tomatoesInOrder[_indexTomatoesList] == _tomatoes[n])
                _arrowAnimation.SetActive(false);

            if (_tomatoesInOrder[_indexTomatoesList] == _tomatoes[n])
            {
                UpdateHelpBox(n);

                Color32 colorHighlited = new Color32(255, 255, 255, 90);
                _tomatoes[n].GetComponent<Image>().color = colorHighlited;
                _tomatoes[n].GetComponentInChildren<TextMeshProUGUI>().color = colorHighlited;
                _pressed[n] = true;
                // Advancing before HighlightTomatoes makes it turn the following tomato green.
                _indexTomatoesList++;
                HighlightTomatoes();
            }
        }
    }

    /// <summary>
    /// Keeps one panel per distinct label with a running count. Example: panel 1 shows "7" with
    /// count "2"; pressing an unselected "7" tomato sets it to "3", and pressing it again brings it
    /// back to "2".
    /// </summary>
    private void UpdateHelpBox(int n)
    {
        int indexHelp = 0;
        int counter = 0;
        bool statementAlreadySeen = false;
        while (indexHelp < _helpQuotes.Length && _helpQuotes[indexHelp].gameObject.activeSelf && !statementAlreadySeen)
        {
            // if the tomatoe has already been seen
            if (_tomatoes[n].GetComponentInChildren<TextMeshProUGUI>().text == _helpQuotes[indexHelp].transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text) 
            {
                _helpQuotes[indexHelp].transform.GetChild(1).GetComponent<Animator>().SetTrigger("Active");
                // If the text does not parse, counter stays 0 and becomes 1 or -1.
                int.TryParse(_helpQuotes[indexHelp].transform.GetChild(2).GetComponentInChildren<TextMeshProUGUI>().text, out counter);

                // The box keeps track of the number of times the tomatoe has been shown
                if (!_pressed[n]) //if unpressed
                {
                    counter++;
                }
                else    
                {
                    counter--;
                }

                _helpQuotes[indexHelp].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = (counter).ToString();
                statementAlreadySeen = true;
            }
            else
            {
                indexHelp++;
            }
        }

        // Create a new Help quote 
        if (!statementAlreadySeen && indexHelp < _helpQuotes.Length)   
        {
            // indexHelp is the first inactive panel here; when every panel is active and none
            // matches, the press is not counted.
            _helpQuotes[indexHelp].gameObject.SetActive(true);
            _helpQuotes[indexHelp].transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>().text = _tomatoes[n].GetComponentInChildren<TextMeshProUGUI>().text;
            // A new panel always starts at "1", whether the press selects or deselects.
            _helpQuotes[indexHelp].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = "1";
        }
    }

    private void HighlightTomatoes()
    {
        // Does nothing after the last tomato in order has been pressed.
        if (_indexTomatoesList < _tomatoesInOrder.Count) 
        {
            Color32 colorNotHighlited = new Color32(255, 255, 255, 255);
            _tomatoesInOrder[_indexTomatoesList].GetComponent<Image>().sprite = _tomatoeGreen;
            _tomatoesInOrder[_indexTomatoesList].GetComponent<Image>().color = colorNotHighlited;
            _tomatoesInOrder[_indexTomatoesList].GetComponentInChildren<TextMeshProUGUI>().color = colorNotHighlited;
            _highlitedTomatoes.Add(_indexTomatoesList);
        }
    }

    public override void OnSubmitButtonClick()
    {
        // Ignores submits while a result is still being shown or after the applet has completed.
        if (!_isReady || CurrentState == State.completed)
            return;

        StartCoroutine(ManageResultCoroutine());
    }

    IEnumerator ManageResultCoroutine()
    {
        // Blocks further submits until the wait at the end finishes.
        _isReady = false;
        // LastResult is set before the base submit handler runs.
        LastResult = IsInputCorrect();
        base.OnSubmitButtonClick();
        float waitTime = 1;
        Color clr = Color.green;
        if (!LastResult)
        {
            if (_helpMode)
            {
                // In help mode a wrong answer is replaced by the expected result, the colour stays
                // green and the pause lasts 2 seconds.
                InputField.Text = _statement[CurrentStatement]._result;
                waitTime = 2;
            }
            else
            {
                // Outside help mode a wrong answer turns red and clears the selections, the help
                // order and the panel counts; the panels themselves stay visible with "0".
                clr = Color.red;
                _indexTomatoesList = 0;
                _highlitedTomatoes.Clear();
                _arrowAnimation.SetActive(false);
                ResetTomatoes();

                int indexHelp = 0;
                while (indexHelp < _helpQuotes.Length && _helpQuotes[indexHelp].gameObject.activeSelf)
                {
                    _helpQuotes[indexHelp].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = "0";
                    indexHelp++;
                }
            }
        }
        InputField.transform.GetChild(0).GetComponent<Image>().color = clr;
        yield return new WaitForSeconds(waitTime);
        _inputFieldImage.color = Color.white;
        _isReady = true;
    }

    private bool IsInputCorrect()
    {
        // Exact string match with no trimming, so " 12" does not equal "12".
        return _statement[CurrentStatement]._result == (InputField.Text);
    }

    /// <summary>
    /// Salvataggio stato -> parte 2: reset sullo stato dell'activity
    /// </summary>
    protected override void OnPackIsReset()
    {
        base.OnPackIsReset();
        _helpMode = false;
        _indexTomatoesList = 0;
        _tomatoesInOrder.Clear();
        _highlitedTomatoes.Clear();
        _arrowAnimation.SetActive(false);
        InputField.Text = "";
        _inputFieldImage.color = Color.white;
        Color32 colorNotHighlited = new Color32(255, 255, 255, 255);

        // Cleanup uses the size of _pressed, which matches the statement last loaded, so only that
        // many tomato slots are reset.
        for (int i = 0; i < _pressed.Length; i++)
        {
            _pressed[i] = false;
            _tomatoes[i].SetActive(false);
            _tomatoes[i].GetComponent<Image>().color = colorNotHighlited;
            _tomatoes[i].GetComponent<Image>().sprite = _tomatoeRed;
            _tomatoes[i].GetComponent<RectTransform>().localScale = Vector3.one;
            _tomatoes[i].GetComponentInChildren<Button>(true).interactable = true;
            _tomatoes[i].GetComponentInChildren<TextMeshProUGUI>(true).color = colorNotHighlited;
        }

        int indexHelp = 0;

        while (indexHelp < _helpQuotes.Length && _helpQuotes[indexHelp].gameObject.activeSelf)
        {
            // Hiding the panels lets the next UpdateHelpBox refill them from the first slot.
            _helpQuotes[indexHelp].gameObject.SetActive(false);
            _helpQuotes[indexHelp].transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>(true).text = "0";
            indexHelp++;
        }
    }

    /// <summary>
    /// Replays the last clip given to the overload below.
    /// </summary>
    public void PlayCurrentAudio()
    {
        SoundManager.Instance.PlayVoice(_currentAudio);
    }

    public void PlayCurrentAudio(AudioClip newAudio)
    {
        _currentAudio = newAudio;
        SoundManager.Instance.PlayVoice(_currentAudio);
    }

    protected override void LoadStatement()
    {
        // On the first statement of the pack nothing is displayed yet, so the cleanup is skipped.
        if (CurrentStatement != MinPackStatement) // Reset the tomatoes(activity) if the current statement isn't the first one
        {
            _helpMode = false;
            _indexTomatoesList = 0;
            _tomatoesInOrder.Clear();
            _highlitedTomatoes.Clear();
            _arrowAnimation.SetActive(false);
            InputField.Text = "";
            _inputFieldImage.color = Color.white;
            Color32 colorNotHighlited = new Color32(255, 255, 255, 255);

            // The cleanup takes its size from statement CurrentStatement - 1, treated as the one
            // whose tomatoes are still shown.
            for (int i = 0; i < _statement[CurrentStatement - 1]._numText.Length; i++)
            {
                _pressed[i] = false;
                _tomatoes[i].SetActive(false);
                _tomatoes[i].GetComponent<Image>().color = colorNotHighlited;
                _tomatoes[i].GetComponent<Image>().sprite = _tomatoeRed;
                _tomatoes[i].GetComponent<RectTransform>().localScale = Vector3.one;
                _tomatoes[i].GetComponentInChildren<Button>(true).interactable = true;
                _tomatoes[i].GetComponentInChildren<TextMeshProUGUI>(true).color = colorNotHighlited;
            }

            int indexHelp = 0;

            while(indexHelp < _helpQuotes.Length && _helpQuotes[indexHelp].gameObject.activeSelf)
            {
                _helpQuotes[indexHelp].gameObject.SetActive(false);
                _helpQuotes[indexHelp].transform.GetChild(1).GetComponentInChildren<TextMeshProUGUI>(true).text = "0";
                indexHelp++;
            }
        }

        base.LoadStatement();

        Debug.Log(_statement[CurrentStatement]._result);

        StatementTextComponent.Translator.SetImmediate(_statement[CurrentStatement]._statementText, null);
        // Sized by the full label count, while the loop below stops at _maxTomatoes.
        _pressed = new bool[_statement[CurrentStatement]._numText.Length];
        for (int i = 0; i < _statement[CurrentStatement]._numText.Length && i < _maxTomatoes; i++)
        {
            _numList.Add(_statement[CurrentStatement]._numText[i]);
            _pressed[i] = false;
            _tomatoes[i].SetActive(true);
        }

        System.Random rand = new System.Random();
        int n = 0;
        int j = 0;

        // Fisher-Yates-like shuffle: each pass moves a random remaining label to the next tomato.
        // Example: with ["3","7","5"], picking 1 gives tomato 0 "7", then picking 0 gives tomato 1
        // "3", and tomato 2 gets "5".
        while (_numList.Count > 0)    // Shows the tomatoes with random text
        {
            n = rand.Next(0, _numList.Count);
            _tomatoes[j].GetComponentInChildren<TextMeshProUGUI>().text = _numList[n];
            // Remove drops the first equal string, which with duplicate labels has the same text
            // as index n, so the result is unchanged.
            _numList.Remove(_numList[n]);
            j++;
        }
        _firstStatement = false;
    }

    /// <summary>
    /// Enters guided mode: builds the order, shows the arrow, resets every tomato, turns the first
    /// target green and zeroes the panel counts.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        _helpMode = true;
        // Has to come before the loop below, because it uses _pressed as scratch marks that the
        // loop then clears.
        CreateTomatoesInOrderList();
        EnableArrowAnimation();
        Color32 colorNotHighlited = new Color32(255, 255, 255, 255);

        for (int i = 0; i < _statement[CurrentStatement]._numText.Length; i++)
        {
            _pressed[i] = false;
            _tomatoes[i].GetComponent<Image>().color = colorNotHighlited;
            _tomatoes[i].GetComponent<Image>().sprite = _tomatoeRed;
            _tomatoes[i].GetComponent<RectTransform>().localScale = Vector3.one;
            _tomatoes[i].GetComponentInChildren<Button>().interactable = true;
            _tomatoes[i].GetComponentInChildren<TextMeshProUGUI>().color = colorNotHighlited;
        }

        // Marks the tomato expected next; the arrow points the player to it.
        _tomatoesInOrder[_indexTomatoesList].GetComponent<Image>().sprite = _tomatoeGreen;

        int indexHelp = 0;

        while (indexHelp < _helpQuotes.Length && _helpQuotes[indexHelp].gameObject.activeSelf) 
        {
            _helpQuotes[indexHelp].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = "0";
            indexHelp++;
        }
    }

    /// <summary>
    /// Restores every tomato of the current statement to red, unselected, full opacity and normal
    /// scale, without touching the panels or help state.
    /// </summary>
    public void ResetTomatoes()
    {
        Color32 colorNotHighlited = new Color32(255, 255, 255, 255);

        for (int i = 0; i < _statement[CurrentStatement]._numText.Length; i++)
        {
            _pressed[i] = false;
            _tomatoes[i].GetComponent<Image>().color = colorNotHighlited;
            _tomatoes[i].GetComponent<Image>().sprite = _tomatoeRed;
            _tomatoes[i].GetComponent<RectTransform>().localScale = Vector3.one;
            _tomatoes[i].GetComponentInChildren<Button>().interactable = true;
            _tomatoes[i].GetComponentInChildren<TextMeshProUGUI>().color = colorNotHighlited;
        }
    }

    private void EnableArrowAnimation()
    {
        _arrowAnimation.SetActive(true);
        // Moves the current target's parent to the end of its sibling list so it draws above the
        // others, then places the arrow under the first ordered tomato's parent.
        _tomatoesInOrder[_indexTomatoesList].transform.parent.SetAsLastSibling();
        _arrowAnimation.transform.SetParent(_tomatoesInOrder[0].transform.parent);
    }

    /// <summary>
    /// Matches each statement label, in order, to the first tomato with that text not yet taken,
    /// using _pressed to mark taken ones. Example: labels ["5","5","2"] on tomatoes showing
    /// "5","2","5" give tomato 0, tomato 2, tomato 1; a label with no free tomato is skipped.
    /// </summary>
    private void CreateTomatoesInOrderList()    
    {
        // Create a pomodoro activity, where you have to press the buttons in order, following the shown statement
        for (int a = 0; a < _pressed.Length; a++) 
        {
            _pressed[a] = false;
        }

        for(int i = 0; i < _statement[CurrentStatement]._numText.Length; i++)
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

    private void Update()
    {
        // The submit button works only while the input field has text.
        SubmitButton.enabled = InputField.Text.Length != 0;
    }

    [System.Serializable]
    private struct statement
    {
        public string _statementText;
        public string[] _numText;
        public string _result;
    }
}
