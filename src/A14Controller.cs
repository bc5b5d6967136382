using Core.Contents;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller for A14 applet.
/// </summary>
public class A14Controller : Applet
{
    #region Structs

    /// <summary>
    /// Struct that contains all the info related to a statement
    /// </summary>
    [System.Serializable]
    private struct Statement
    {
        /// <summary>
        /// Contains the 3 numbers of the statement
        /// </summary>
        public int[] _num;

        /// <summary>
        /// Contains the case index which have to be fulfilled by the student
        /// </summary>
        public int _activeCase;
    }

    #endregion

    #region Private fields
    /// <summary>
    /// All the staments of the applet
    /// </summary>
    [SerializeField]
    private Statement[] _statements;

    /// <summary>
    /// HUD for the student's input
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI[] _caseInput;

    /// <summary>
    /// Contains  true if is not doing anoter thing, false otherwise
    /// </summary>
    private bool _isReady;

    /// <summary>
    /// Bool to know if the help has been used
    /// </summary>
    private bool _helpUsed = false;

    [Header("UI")]
    /// <summary>
    /// The parent of the inputs
    /// </summary>
    [SerializeField]
    private GameObject _inputsView;

    /// <summary>
    /// The parent of the helps
    /// </summary>
    [SerializeField]
    private GameObject _helpView;

    /// <summary>
    /// Bossa gameobjects for the first number of the help
    /// </summary>
    [SerializeField]
    private GameObject[] _bossa1;

    /// <summary>
    /// Bossa gameobjects for the second number of the help
    /// </summary>
    [SerializeField]
    private GameObject[] _bossa2;

    /// <summary>
    /// Parent of the objects shown by the help
    /// </summary>
    [SerializeField]
    private Transform _totalHelp;

    /// <summary>
    /// Panels of the numbers
    /// </summary>
    [SerializeField]
    private Image[] _numberPanels;

    /// <summary>
    /// Colors of the operation
    /// </summary>
    [SerializeField]
    private Color[] _operationColor;


    /// <summary>
    /// True once the error in Update has been reported
    /// </summary>
    private bool _sentError;

    /// <summary>
    /// Time the student needs to select another input when the answer is wrong
    /// </summary>
    private readonly float LOCK_TIME = 2.6f;

    #endregion

    #region PublicAndProtectedMethods

    /// <summary>
    /// Initializes the applet and loads the first statement
    /// </summary>
    private void Start()
    {
        OnInit();
        _isReady = true;
        _helpUsed = false;
        LoadStatement();
    }

    /// <summary>
    /// Submits the answer if the applet is ready and the statement is not completed.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        //Checks if the mehtod can be executed
        if (!_isReady) return;

        // If the statement is already compliteded, then return
        if (CurrentState == State.completed) return;
        // A locked UI means another result or help sequence is still running, so a second submit
        // would start an overlapping coroutine.
        if (UI.IsLocked) return;

        StartCoroutine(ManageResultCoroutine());
    }
    #endregion

    #region PrivateMethods

    /// <summary>
    /// Checks the student's answer and shows the result on the input
    /// </summary>
    /// <returns>Nothing</returns>
    IEnumerator ManageResultCoroutine()
    {
        // Both guards are set before the first yield so that repeated submit clicks during the
        // wait are ignored by OnSubmitButtonClick.
        _isReady = false;
        LockUI();

        // The text component sits inside the input field, so the background image and the
        // controller are taken from its parents.
        Image caseImage = _caseInput[_statements[CurrentStatement]._activeCase].GetComponentInParent<Image>();
        QuavezoInputField caseInputTextController = _caseInput[_statements[CurrentStatement]._activeCase].GetComponentInParent<QuavezoInputField>();

        // The answer is a string comparison, so "07" or text with spaces counts as wrong even when
        // the number matches.
        LastResult = IsInputCorrect();

        if (LastResult)
        {
            //Green is for when the student fulfills the case correctly
            caseImage.color = Color.green;
            caseInputTextController.IsLocked = false;
        }
        else
        {
            // Before help is used, a wrong answer only flashes red and the pupil may retry after
            // half the lock time.
            if (!_helpUsed)
            {
                //Red is when the student have made an error
                caseImage.color = Color.red;
                caseInputTextController.IsLocked = true;
                yield return new WaitForSeconds(LOCK_TIME / 2);
                //Restore the state of "caseInputTextController"
                caseInputTextController.IsLocked = false;
            }
            else
            {
                // After help, a wrong answer is replaced by the correct number, so the pupil is
                // shown the answer instead of retrying.
                caseInputTextController.IsLocked = true;
                caseImage.color = Color.red;
                yield return new WaitForSeconds(LOCK_TIME / 2);
                caseImage.color = Color.green;
                // The expected value is read from the statement itself, the same source
                // IsInputCorrect compares against.
                _caseInput[_statements[CurrentStatement]._activeCase].text = _statements[CurrentStatement]._num[_statements[CurrentStatement]._activeCase].ToString();
                yield return new WaitForSeconds(LOCK_TIME / 2);
                caseInputTextController.IsLocked = false;
            }
        }
        // The ready flag and UI lock are released before the base submit runs, so the base class
        // sees the applet as idle.
        _isReady = true;
        UnLockUI();
        // The base submit runs last, after LastResult is set and any correction delay has
        // finished.
        base.OnSubmitButtonClick();
    }

    /// <summary>
    /// Loads the next statement
    /// Restore all the images to white, ets
    /// </summary>
    protected override void LoadStatement()
    {
        // Cleanup only applies from the second statement of a pack onward; the index
        // CurrentStatement-1 would point before the pack on the first one.
        if (CurrentStatement!=MinPackStatement)
        {
            //Disable focus
            _caseInput[_statements[CurrentStatement-1]._activeCase].GetComponentInParent<Image>().color = Color.white;

            // Each bossa returns to its template state: hidden, background image on, child label
            // off. HelpAction clones these templates, so they must be reset before the next help.
            for (int i = 0; i < _bossa1.Length; i++)
            {
                _bossa1[i].SetActive(false);
                _bossa1[i].GetComponent<Image>().enabled = true;
                _bossa1[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            for (int i = 0; i < _bossa2.Length; i++)
            {
                _bossa2[i].SetActive(false);
                _bossa2[i].GetComponent<Image>().enabled = true;
                _bossa2[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            // Help clones are destroyed from the last child backwards because destroying children
            // changes the indices while iterating.
            for (int i = _totalHelp.transform.childCount-1; i >= 0; i--)
            {
                Destroy(_totalHelp.GetChild(i).gameObject);
            }
            _helpView.SetActive(false);
            _helpUsed = false;

        }
        // The base call runs after the cleanup and before the inputs are filled, so
        // CurrentStatement already refers to the new statement below.
        base.LoadStatement();

        StatementTextComponent.Translator.SetImmediate("S56");
        // Only the active case is editable and empty; the other two show their numbers with input
        // disabled. There are three numbers, so _caseInput needs at least three entries.
        for (int i = 0; i < _statements[CurrentStatement]._num.Length; i++)
        {
            if (i == _statements[CurrentStatement]._activeCase)
            {
                _caseInput[i].GetComponentInParent<Image>().color = Color.white;
                _caseInput[i].text = "";
                _caseInput[i].gameObject.GetComponentInParent<QuavezoInputField>().enabled = true;
            } else
            {
                _caseInput[i].text = _statements[CurrentStatement]._num[i].ToString();

                _caseInput[i].GetComponentInParent<Image>().color = Color.white;
                _caseInput[i].gameObject.GetComponentInParent<QuavezoInputField>().enabled = false;
            }
        }
        // Focus is moved to the only editable input so the pupil can start typing at once.
        _caseInput[_statements[CurrentStatement]._activeCase].gameObject.GetComponentInParent<QuavezoInputField>().ManualSelect();
    }

    /// <summary>
    /// Checks if the input is correct or not
    /// </summary>
    /// <returns>True if the student has fulfilled the correct case correctly, false otherwise</returns>
    private bool IsInputCorrect()
    {
        return _statements[CurrentStatement]._num[_statements[CurrentStatement]._activeCase].ToString().Equals(_caseInput[_statements[CurrentStatement]._activeCase].text);
    }

    /// <summary>
    /// Clears the input and shows the second and third numbers split in hundreds, tens and units
    /// </summary>
    /// <param name="calledByHelper">True if the help was called by the helper</param>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);

        // The current attempt is cleared each time help is pressed, even when the help view is
        // already shown.
        _caseInput[_statements[CurrentStatement]._activeCase].GetComponentInParent<Image>().color = Color.white;
        _caseInput[_statements[CurrentStatement]._activeCase].text = "";

        // The breakdown is built only once per statement; _helpUsed is reset in LoadStatement.
        if (!_helpUsed)
        {
            // Only the second and third numbers are broken down; numberA is read but not drawn.
            int numberA = _statements[CurrentStatement]._num[0];
            int numberB = _statements[CurrentStatement]._num[1];
            int numberC = _statements[CurrentStatement]._num[2];
            int units;
            int index;

            int i = 0;

            _helpView.SetActive(true);

            // first number
            int length = numberB.ToString().Length;
            // The last digit is the units. For 47, units = 7 and newNumber = "4", which gives four
            // tens and seven units.
            units = (int)char.GetNumericValue((numberB.ToString())[length - 1]);
            string newNumber = numberB.ToString().Remove(numberB.ToString().Length - 1);

            // For a one-digit number newNumber is empty and TryParse fails, so only the units loop
            // runs, with i still 0.
            if (int.TryParse(newNumber, out index))
            {
                // A two-digit number draws one cloned bossa per ten, each labelled 10. The
                // template bossas stay active and reveal their label.
                if (newNumber.Length < 2)
                {
                    i = 0;
                    for (; i < index; i++)
                    {
                        _bossa1[i].SetActive(true);
                        _bossa1[i].GetComponent<Image>().enabled = false;
                        _bossa1[i].transform.GetChild(0).gameObject.SetActive(true);

                        GameObject go = Instantiate(_bossa1[i], _totalHelp);
                        go.GetComponentInChildren<TextMeshProUGUI>().text = 10 + "";

                        TextMeshProUGUI tmpGo = go.GetComponentInChildren<TextMeshProUGUI>();

                        tmpGo.fontSize = tmpGo.fontSize * 1.5f;
                    }
                }
                else
                {
                    // For three digits, the hundreds digit is one label and the tens digit is
                    // drawn as tens. For 347, newNumber goes from "34" to "3", giving arrow = 300
                    // and four tens; i moves past the hundreds and tens templates.
                    int tens = (int)char.GetNumericValue(newNumber[newNumber.Length - 1]);
                    newNumber = newNumber.Remove(newNumber.Length - 1);
                    if (int.TryParse(newNumber, out index))
                    {
                        int arrow = index * 100;

                        _bossa1[i].SetActive(true);
                        _bossa1[i].GetComponent<Image>().enabled = false;
                        _bossa1[i].transform.GetChild(0).gameObject.SetActive(true);

                        _bossa1[i].GetComponentInChildren<TextMeshProUGUI>().text = arrow + "";

                        GameObject go = Instantiate(_bossa1[i], _totalHelp);
                        // A wider grid cell makes room for the hundreds label with its "+" suffix.
                        // The units loop below sets the cell back to 40x40.
                        _totalHelp.GetComponent<GridLayoutGroup>().cellSize = new Vector2(80f, 40f);
                        go.GetComponentInChildren<TextMeshProUGUI>().text = arrow + "<color=black>  + </color=black>";

                        TextMeshProUGUI tmpGo = go.GetComponentInChildren<TextMeshProUGUI>();

                        tmpGo.fontSize = tmpGo.fontSize * 1.5f;
                        i++;
                        for (int t = 0; t < tens; t++, i++)
                        {
                            _bossa1[i].SetActive(true);
                            _bossa1[i].GetComponent<Image>().enabled = false;
                            _bossa1[i].transform.GetChild(0).gameObject.SetActive(true);

                            TextMeshProUGUI tenText = Instantiate(_bossa1[i], _totalHelp).GetComponentInChildren<TextMeshProUGUI>();
                            tenText.text = 10 + "";
                            tenText.fontSize = tenText.fontSize * 1.5f;
                        }
                    }

                }
            }
            // Units continue after the tens, so a number with tens t and units u needs t + u
            // bossas in _bossa1, and one more for a hundreds label. For 99 that is 18.
            for (int k = i; k < units + i; k++)
            {
                _bossa1[k].SetActive(true);

                GameObject go = Instantiate(_bossa1[k], _totalHelp);
                _totalHelp.GetComponent<GridLayoutGroup>().cellSize = new Vector2(40f, 40f);

            }

            //second number
            int length1 = numberC.ToString().Length;
            units = (int)char.GetNumericValue((numberC.ToString())[length1 - 1]);
            string newNumber1 = numberC.ToString().Remove(numberC.ToString().Length - 1);

            if (int.TryParse(newNumber1, out index))
            {
                if (newNumber1.Length < 2)
                {
                    // The second number follows the same layout. The tens clones are relabelled 10,
                    // and the grid cell size is not changed.
                    i = 0;
                    for (; i < index; i++)
                    {
                        _bossa2[i].SetActive(true);
                        _bossa2[i].GetComponent<Image>().enabled = false;
                        _bossa2[i].transform.GetChild(0).gameObject.SetActive(true);

                        GameObject go = Instantiate(_bossa2[i], _totalHelp);
                        go.GetComponentInChildren<TextMeshProUGUI>().text = 10 + "";
                        TextMeshProUGUI tmpGo = go.GetComponentInChildren<TextMeshProUGUI>();

                        tmpGo.fontSize = tmpGo.fontSize * 1.5f;
                    }
                }
                else
                {
                    i = 0;
                    int tens = (int)char.GetNumericValue(newNumber1[newNumber1.Length - 1]);
                    newNumber1 = newNumber1.Remove(newNumber1.Length - 1);
                    if (int.TryParse(newNumber1, out index))
                    {
                        int arrow = index * 100;

                        _bossa2[i].SetActive(true);
                        _bossa2[i].GetComponent<Image>().enabled = false;
                        _bossa2[i].transform.GetChild(0).gameObject.SetActive(true);

                        _bossa2[i].GetComponentInChildren<TextMeshProUGUI>().text = arrow + "";

                        GameObject go = Instantiate(_bossa2[i], _totalHelp);
                        TextMeshProUGUI tmpGo = go.GetComponentInChildren<TextMeshProUGUI>();

                        tmpGo.fontSize = tmpGo.fontSize * 1.5f;
                        i++;
                        for (int t = 0; t < tens; t++, i++)
                        {
                            _bossa2[i].SetActive(true);
                            _bossa2[i].GetComponent<Image>().enabled = false;
                            _bossa2[i].transform.GetChild(0).gameObject.SetActive(true);

                            TextMeshProUGUI tenText = Instantiate(_bossa2[i], _totalHelp).GetComponentInChildren<TextMeshProUGUI>();
                            tenText.text = 10 + "";
                            tenText.fontSize = tenText.fontSize * 1.5f;
                        }
                    }

                }
            }
            // i carries over from the tens loop or hundreds label and tens of the second number, or stays at the value left
            // by the first number when numberC has no tens.
            for (int k = i; k < units + i; k++)
            {
                _bossa2[k].SetActive(true);

                GameObject go = Instantiate(_bossa2[k], _totalHelp);
            }
            _helpView.SetActive(true);
            // Setting this flag also switches a later wrong submit into the "reveal the answer"
            // path.
            _helpUsed = true;

        }
    }

    /// <summary>
    /// Shows the submit button only when the active case has an input
    /// </summary>
    private void Update()
    {
        try
        {
            // Any index or null error here is caught and reported once. The submit button is then
            // forced visible so the pupil is not stuck.
            SubmitButton.gameObject.SetActive(!string.IsNullOrEmpty(_caseInput[_statements[CurrentStatement]._activeCase].text));
        }
        catch
        {
            if (!_sentError)
            {
                string errorText = "Error on LateUpdate";
                // The log records the indices involved so out-of-range statement or case data can
                // be identified. Building the message can throw again if CurrentStatement itself
                // is out of range.
                CrashlyticsHelper.Log(
                    errorText +
                    "\n Current statement:" + CurrentStatement +
                    "\n Total statements: " + _statements.Length +
                    "\n Case Input length: " + _caseInput.Length +
                    "\n Case index (statement active case): " + _statements[CurrentStatement]._activeCase);
                CrashlyticsHelper.LogException(new System.Exception(errorText));

                _sentError = true;
            }

            // The button stays visible every frame while the error persists; only the report is
            // limited to once.
            SubmitButton.gameObject.SetActive(true);
        }
    }
    #endregion
}
