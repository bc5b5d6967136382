/*
 * Runs an exercise in which spots hide some of the shown apples and the player types how many are
 * under each spot, or how many there are in total. Each entry in _statements sets which apples
 * show, up to three spot objects and the two expected numbers, and _demanaTotal picks which number
 * is checked. LoadStatement resets the per-statement state, lays out apples and labels, then
 * starts CauNeuAnimation, which keeps the UI locked while the spots appear. A submit runs
 * ResultAnimation, which colours the input, reveals the answer on the last step and only then
 * calls the base submit. HelpAction either shows a subtraction aid or fades all but the last spot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Contents;
using static Definitions.General;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class A23Controller : Applet
{
    [SerializeField] private GameObject[] _applesGameObject;
    [SerializeField] private GameObject _spots;
    [SerializeField] private TextMeshProUGUI _postText;
    [SerializeField] private GameObject _postContainer;
    [SerializeField] private AudioClip _soCauNeu;
    [SerializeField] private Image _inputFieldBackground;

    [SerializeField] private GameObject _operationHelpContainer;
    
    [SerializeField] private TextMeshProUGUI _totalSumText;
    [SerializeField] private TextMeshProUGUI _firstOperandText;
    
    /// <summary>
    /// One exercise entry: _pomesActives is a comma-separated list of 0/1 flags, one per apple
    /// slot; _respostaPomes is checked when _demanaTotal is false and _numTotalPomes when it is
    /// true.
    /// </summary>
    [Serializable]
    private struct statement
    {
        public GameObject _taca1;
        public GameObject _taca2;
        public GameObject _taca3;
        public string _pomesActives;
        public int _numTotalPomes;
        public int _respostaPomes;
        public bool _demanaTotal;
        public string _enunciatText;
    }

    [SerializeField]
    private statement[] _statements;
    
    /// <summary>
    /// Count of non-null spot objects in the current statement; HelpAction uses it to decide how
    /// many spots to fade.
    /// </summary>
    private int _spotsCounter;
    /// <summary>
    /// Splits on commas and keeps only entries that parse as integers, so "1,0,1" gives [1,0,1] but
    /// "1,x,1" gives [1,1], moving later flags to lower indices; an empty string gives an empty
    /// array.
    /// </summary>
    private static int[] StringToIntArray(string myNumbers) 
    {
        List<int> myInt = new List<int>();
        Array.ForEach(myNumbers.Split(",".ToCharArray()), s => 
        {
            int a;
            if (Int32.TryParse(s, out a))
            {
                myInt.Add(a);
            }
        }
        );
        return myInt.ToArray();
    }
    
    /// <summary>
    /// Holds the UI lock for 1.5 seconds while each spot is re-enabled at full alpha (undoing any
    /// fade from HelpAction), the spots animation plays, and the sound plays on every statement
    /// except the first; focus goes to the input before unlocking.
    /// </summary>
    private IEnumerator CauNeuAnimation()
    {
        LockUI();
        var spotsAnimation = _spots.GetComponent<Animation>();
        if (_statements[CurrentStatement]._taca1 != null)
        {
            _statements[CurrentStatement]._taca1.SetActive(true);
            _statements[CurrentStatement]._taca1.GetComponent<Image>().CrossFadeAlpha(1, 0, true);
        }
        if (_statements[CurrentStatement]._taca2 != null)
        {
            _statements[CurrentStatement]._taca2.SetActive(true);
            _statements[CurrentStatement]._taca2.GetComponent<Image>().CrossFadeAlpha(1, 0, true);
        }
        if (_statements[CurrentStatement]._taca3 != null)
        {
            _statements[CurrentStatement]._taca3.SetActive(true);
            _statements[CurrentStatement]._taca3.GetComponent<Image>().CrossFadeAlpha(1, 0, true);
        }
        spotsAnimation.Play();
        yield return new WaitForSeconds(0.5f);
        if (!IsFirstStatement)
        {
            SoundManager.Instance.PlaySoundEffect(_soCauNeu, 1, true);
        }
        yield return new WaitForSeconds(1f);
        InputField.Select();
        UnLockUI();
    }

    private int _actualResult = -1;

    /// <summary>
    /// Subscribed to TutorialComponent.OnClose in Start; for the first statement this is where
    /// LoadStatement is called, since Start does not call it.
    /// </summary>
    public void OnCloseTutorial()
    {
        if (IsFirstStatement)
        {
            LoadStatement();
        }
    }

    private bool _firstTimeTutorial = true;
    /// <summary>
    /// Answers are limited to two characters, so expected values above 99 cannot be typed.
    /// </summary>
    private void Start()
    {
        InputField.MaxCharacters = 2;
        OnInit();

        TutorialComponent.OnClose += OnCloseTutorial;
        // Packs 0-1, 2, 3-4 and 5-6 map to compositions 0 to 3; any other pack leaves the
        // composition unchanged.
        switch (CurrentPack)
        {
            case 0:
            case 1: TutorialComponent.ChangeTutorialComposition(0); break;
            case 2: TutorialComponent.ChangeTutorialComposition(1); break;
            case 3:
            case 4: TutorialComponent.ChangeTutorialComposition(2); break;
            case 5:
            case 6: TutorialComponent.ChangeTutorialComposition(3); break;
        }
    }

    private void Update()
    {
        // The submit button is visible only while the input holds text.
        SubmitButton.gameObject.SetActive(!string.IsNullOrEmpty(InputField.Text));
    }

    protected override void LoadStatement()
    {
        base.LoadStatement();
        // _spotsCounter must be zeroed before FillSpots, which only increments it; without this
        // the count would grow across statements.
        _spotsCounter = 0;
        _actualResult = -1;
        FillApples(_statements[CurrentStatement]._pomesActives);
        FillSpots();
        _operationHelpContainer.SetActive(false);
        InputField.Text = string.Empty;
        _postText.text = _statements[CurrentStatement]._numTotalPomes.ToString();
        // The total label is shown only when the player is asked for the per-spot number; when the
        // total is asked, each spot's first child shows the per-spot number instead.
        _postContainer.SetActive(!_statements[CurrentStatement]._demanaTotal);
        if (_statements[CurrentStatement]._demanaTotal)
        {
            if (_statements[CurrentStatement]._taca1 != null)
            {
                _statements[CurrentStatement]._taca1.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                _statements[CurrentStatement]._taca1.gameObject.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>().text =
                    _statements[CurrentStatement]._respostaPomes.ToString();
            }
            
            if (_statements[CurrentStatement]._taca2 != null)
            {
                _statements[CurrentStatement]._taca2.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                _statements[CurrentStatement]._taca2.gameObject.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>().text =
                    _statements[CurrentStatement]._respostaPomes.ToString();
            }
            
            if (_statements[CurrentStatement]._taca3 != null)
            {
                _statements[CurrentStatement]._taca3.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                _statements[CurrentStatement]._taca3.gameObject.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>().text =
                    _statements[CurrentStatement]._respostaPomes.ToString();
            }
        }
        
        FixStatementIdFromOldStatements();
        switch (CurrentPack)
        {
            case 0:
            case 1: TutorialComponent.ChangeTutorialComposition(0); break;
            case 2: TutorialComponent.ChangeTutorialComposition(1); break;
            case 3:
            case 4: TutorialComponent.ChangeTutorialComposition(2); break;
            case 5:
            case 6: TutorialComponent.ChangeTutorialComposition(3); break;
        }
        
        StartCoroutine(CauNeuAnimation());
    }

    /// <summary>
    /// Chooses a translation id from the exact _enunciatText of the statement; text that matches
    /// none of the three strings passes the id as initialised.
    /// </summary>
    private void FixStatementIdFromOldStatements()
    {
        string statementID = "";
        if (_statements[CurrentStatement]._enunciatText == "quantes pomes hi ha sota la taca?")
        {
            statementID = "S103";
        }
        else if (_statements[CurrentStatement]._enunciatText == "quantes pomes hi ha sota cada taca?")
        {
            statementID = "S102";
        }
        else if (_statements[CurrentStatement]._enunciatText == "quantes pomes hi ha en total?")
        {
            statementID = "S105";
        }

        StatementTextComponent.Translator.SetImmediate(statementID);
    }
    
    /// <summary>
    /// Sets apple i active only when flag i equals 1; apples past the end of the list keep their
    /// earlier state, and the list must not have more entries than _applesGameObject.
    /// </summary>
    private void FillApples(string appleText)
    {
        int[] aux = StringToIntArray(appleText);
		for(int i=0; i < aux.Length; i++)
		{	
			_applesGameObject[i].SetActive(aux[i] == 1);
		}
    }
    
    private void FillSpots()
    {
        // Hides every child of _spots before counting, so the spots only reappear through
        // CauNeuAnimation.
        for (int i = 0; i < _spots.gameObject.transform.childCount; i++)
        {
            _spots.gameObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (_statements[CurrentStatement]._taca1 != null)
        {
            _spotsCounter++;
        }
        if (_statements[CurrentStatement]._taca2 != null)
        {
            _spotsCounter++;
        }
        if (_statements[CurrentStatement]._taca3 != null)
        {
            _spotsCounter++;
        }
    }

    /// <summary>
    /// Colours the input green or red for 2 seconds; on a wrong answer at the last step it turns
    /// green and writes the expected value (per-spot or total, matching IsInputOk) into the input.
    /// </summary>
    private IEnumerator ResultAnimation()
    {
        LockUI();
        LastResult = IsInputOk();
        _inputFieldBackground.color = LastResult ? Color.green : Color.red;
        if (!LastResult && CurrentStep == MaxSteps)
        {
            _inputFieldBackground.color = Color.green;
            if (!_statements[CurrentStatement]._demanaTotal)
            {
                InputField.Text = _statements[CurrentStatement]._respostaPomes.ToString();
            }
            else 
            {
                InputField.Text = _statements[CurrentStatement]._numTotalPomes.ToString();
            }
        }
        yield return new WaitForSeconds(2f);
        // The input is cleared except on the last step, so the revealed answer stays visible.
        if (CurrentStep != MaxSteps)
        {
            InputField.Text = string.Empty;
        }
        _inputFieldBackground.color = Color.white;
        InputField.ManualSelect();
        UnLockUI();
        // The base submit runs only after the UI is unlocked and the feedback delay has passed,
        // using LastResult set above.
        base.OnSubmitButtonClick();
    }

    public override void OnSubmitButtonClick()
    {
        // Submits are ignored once the applet is completed or while the UI is locked, which blocks
        // a second ResultAnimation while one is running.
        if (CurrentState == State.completed || UI.IsLocked) return;
        StartCoroutine(ResultAnimation());
    }
    
    private bool IsInputOk()
    {
        // Compares the text exactly with the number's string, so an entry such as "05" does not
        // match 5.
        if (_statements[CurrentStatement]._demanaTotal)
        {
            return _statements[CurrentStatement]._numTotalPomes.ToString() == InputField.Text;
        }

        return _statements[CurrentStatement]._respostaPomes.ToString() == InputField.Text;
    }

    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        LockUI();
        // When the per-spot number is asked, the aid shows the total and the visible part; for
        // example a total of 7 with 3 under the spot shows 7 and 4.
        if (!_statements[CurrentStatement]._demanaTotal)
        {
            _operationHelpContainer.SetActive(true);
            
            int total = _statements[CurrentStatement]._numTotalPomes;
            int firstPart = _statements[CurrentStatement]._numTotalPomes - _statements[CurrentStatement]._respostaPomes;

            _totalSumText.text = total.ToString();
            _firstOperandText.text = firstPart.ToString();
        }
        else
        {
            // When the total is asked, the number labels are hidden on the first one or two spots,
            // matching the spots faded below.
            if (_spotsCounter == 2)
            {
                _statements[CurrentStatement]._taca1.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
            else if (_spotsCounter == 3)
            {
                _statements[CurrentStatement]._taca1.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                _statements[CurrentStatement]._taca2.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        // Fades the first one or two spots to transparent over one second so only the last spot
        // stays covered; with a single spot nothing fades.
        if (_spotsCounter == 2)
        {
            _statements[CurrentStatement]._taca1.GetComponent<Image>().CrossFadeAlpha(0, 1, true);
        }
        else if (_spotsCounter == 3)
        {
            _statements[CurrentStatement]._taca1.GetComponent<Image>().CrossFadeAlpha(0, 1, true);
            _statements[CurrentStatement]._taca2.GetComponent<Image>().CrossFadeAlpha(0, 1, true);
        }

        UnLockUI();
    }

    void OnDestroy()
    {
        // Removes the handler added in Start.
        TutorialComponent.OnClose -= OnCloseTutorial;
    }
}
