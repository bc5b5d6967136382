/*
 * Runs a sorting exercise in which a falling melon carries an arithmetic statement or result, and
 * the player swipes it left or right into one of three lanes before it lands. LoadStatement picks
 * or generates the statement for the current pack and labels the boxes, and CreateOneBall spawns a
 * Melon with a correctness flag for each lane. Swipes arrive through DragStarts and DragEnds and
 * either move the melon or change its fall speed. When the Melon raises OnGoal, OnMelonGoal scores
 * the lane, and TittleAnimation either destroys the melon or, after a wrong first try, sends it
 * back up through HelpAction. A tutorial runs first, and no melon is spawned until StartActivity
 * ends it.
 */
using Core.Contents;
using System;
using System.Collections;
using UnityEngine;

public class A27Controller : Applet
{
    /// <summary>
    /// Per-pack configuration indexed by CurrentPack. _boxValue is the comparison number for
    /// non-multiple-choice packs, and a value of 1000 also selects generated statements. _taules
    /// lists table numbers, one per box in multiple-choice packs. _statements is the fixed list
    /// indexed by CurrentStatement.
    /// </summary>
    [SerializeField]
    private PackInformation[] _packsData;
    /// <summary>
    /// Multiplication tables 0 to 12, built at runtime by GenerateTaules. Packs refer to them by
    /// table number through PackInformation._taules.
    /// </summary>
    [HeaderAttribute ("     Packs")]
    [HeaderAttribute ("Pack 0: Sumes 1")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 1: Sumes 2")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 2: Sumes 3")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 3: Restes 1")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 4: Restes 2")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 5: Restes 3")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 6: Sumes  4")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 7: Restes 4")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 8: Sumes  5")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 9: Restes 5")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 10: Sumes  6")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 11: Restes 6")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 12: Sumes  7")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 13: Taula del 2")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 14: Taula del 5")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 15: Taula del 8")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 16: Taula del 3")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 17: Taula del 2,3,5")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 18: Taula del 9")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 19: Taula del 3,6,9")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 20: Escollir Taula (2,5,10)")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 21: Escollir Taula (4,5,8)")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 22: Escollir Taula (3,4,6)")]
    [SpaceAttribute (-10f)]
    [HeaderAttribute ("Pack 23: Escollir Taula (7,8,9)")]
    [HeaderAttribute ("↓↓↓  ATRIBUTS ACTIVITAT   ↓↓↓")]
    [SpaceAttribute (5f)]
    private Taules[] _taules;
    /// <summary>
    /// Answer boxes. The non-multiple-choice path labels exactly indices 0, 1 and 2, and
    /// multiple-choice packs label one table per box.
    /// </summary>
    [SerializeField]
    private Transform[] _boxes;
    /// <summary>
    /// Melon colours. CreateBallSetUp uses one random index into both this array and _ballExplsion,
    /// so the two must line up, and _ballExplsion must be at least as long.
    /// </summary>
    [SerializeField]
    private Sprite[] _ballSprites;
    [SerializeField]
    private Sprite[] _ballExplsion;
    [SerializeField]
    private GameObject _ballPrefab;
    /// <summary>
    /// Lane targets passed to each Melon. Indices 0 to 2 match the melon's CurrentLocation, and 1
    /// is the middle lane where every melon starts.
    /// </summary>
    [SerializeField]
    private Transform[] _goalPositions;
    /// <summary>
    /// The melon stays parented under this container while its current lane is correct, and under
    /// _melonsIncorrectContainer otherwise. Spawning, each lateral swipe and HelpCorroutine all
    /// reapply this rule.
    /// </summary>
    [SerializeField]
    private Transform _melonsCorrectContainer;
    [SerializeField]
    private Transform _melonsIncorrectContainer;
    [SerializeField]
    private GameObject _melonsTutorial;

    private Statement _currentStatementInfo;
    /// <summary>
    /// Whether the melon's current lane is correct. OnSubmitButtonClick copies it into LastResult.
    /// </summary>
    private bool _result;
    private Vector3 _lastMousePosition;
    private Melon _currentMelon;
    private Melon _lastMelon;
    /// <summary>
    /// Swipes are ignored once the melon has fallen to this world height or lower.
    /// </summary>
    private const float MINIMUM_MELON_HEIGHT = -2.15f;

    /// <summary>
    /// GenerateTaules must run before LoadStatement, which reads _taules for multiplication packs.
    /// In tutorial mode LoadStatement spawns no melon.
    /// </summary>
    private void Start()
    {
        OnInit();
        _melonsTutorial.SetActive(true);
        _melonsTutorial.GetComponent<MelonTutorialController>().OnFaseOne += ContinueTutorialStep2;
        StatementTextComponent.Translator.SetImmediate("S115");
        // Overrides the 40-pixel default, so a swipe must cover more than 10% of screen height,
        // for example 108 pixels on a screen 1080 pixels tall.
        _minimumLenghtDisplacement = 0.1f * Screen.height;
        GenerateTaules();
        LoadStatement();
    }

    private void GenerateTaules()
    {
        // Table i holds entries from i x 0 to i x 10. For example, _taules[7]._taula[3] is "7x3"
        // with solution 21.
        _taules = new Taules[13];
        for (int i = 0; i < _taules.Length; i++)
        {
            _taules[i]._taula = new Statement[11];
            for (int j = 0; j < _taules[i]._taula.Length; j++)
            {
                _taules[i]._taula[j]._value = i + "x" + j;
                _taules[i]._taula[j]._solution = i * j;
            }
        }
    }

    /// <summary>
    /// Called by the Melon when it lands. A wrong lane on step 1 bursts and disables the melon
    /// before scoring. On other steps the melon stays, so HelpAction can send it back up.
    /// </summary>
    private void OnMelonGoal()
    {
        if (_currentMelon.ResultLocations[_currentMelon.CurrentLocation])
        {
            _result = true;
        }
        else
        {
            _result = false;
            if (CurrentStep == 1)
            {
                _currentMelon.Explota();
                _currentMelon.PlayPartido();
                _currentMelon.IsActive = false;
            }
        }
        OnSubmitButtonClick();
    }

    #region IInput

    /// <summary>
    /// Records the press position that DragEnds measures the swipe from.
    /// </summary>
    public void DragStarts()
    {
        _lastMousePosition = Input.mousePosition;
    }

    public void DragEnds()
    {

        // Swipes no longer than the threshold are ignored entirely.
        if ((Input.mousePosition - _lastMousePosition).magnitude > _minimumLenghtDisplacement)
        {
            // During the tutorial only a leftward swipe counts. It advances the tutorial animation
            // and starts CorrectTuto.
            if (_tutoMode)
            {
                if (Input.mousePosition.x < _lastMousePosition.x)
                {
                    _melonsTutorial.GetComponent<Animator>().SetTrigger("StepLateral");
                    CorrectTuto();
                }
            }
            else
            {
                // No swipe has any effect unless there is a movable melon that is still above
                // MINIMUM_MELON_HEIGHT.
                if (_currentMelon == null)
                    return;
                if (!_currentMelon.IsMovable)
                    return;
                if (_currentMelon.transform.position.y <= MINIMUM_MELON_HEIGHT)
                    return;

                // The swipe angle is scaled so that right is 0, straight up is 100, straight down
                // is -100 and left is 200. The windows 75 to 130 and -75 to -130 cover roughly 67
                // to 117 degrees up or down, and are treated as vertical swipes.
                var angle = Mathf.Atan2(Input.mousePosition.y - _lastMousePosition.y, Input.mousePosition.x - _lastMousePosition.x) * 200 / Mathf.PI;
                if (angle > 75 && angle < 130 || angle < -75 && angle > -130)
                {
                    // Swiping down speeds the fall to 30, and swiping up restores the normal speed
                    // of 11.
                    if (Input.mousePosition.y < _lastMousePosition.y)
                        _currentMelon.Speed = 30f;
                    else
                        _currentMelon.Speed = 11f;
                    return;
                }
                else if (Input.mousePosition.x < _lastMousePosition.x)
                {
                    // The lane index stays within 0 to 2. The property is decremented before Move
                    // is called, so the new lane is recorded even while the melon is rising, when
                    // Move only flags the change for later.
                    if (_currentMelon.CurrentLocation > 0)
                    {
                        _currentMelon.Move(--_currentMelon.CurrentLocation);
                        _currentMelon.transform.SetParent(_currentMelon.ResultLocations[_currentMelon.CurrentLocation] ? _melonsCorrectContainer : _melonsIncorrectContainer);
                        _result = _currentMelon.ResultLocations[_currentMelon.CurrentLocation];
                    }
                }
                else if (Input.mousePosition.x > _lastMousePosition.x)
                {
                    if (_currentMelon.CurrentLocation < 2)
                    {
                        _currentMelon.Move(++_currentMelon.CurrentLocation);
                        _currentMelon.transform.SetParent(_currentMelon.ResultLocations[_currentMelon.CurrentLocation] ? _melonsCorrectContainer : _melonsIncorrectContainer);
                        _result = _currentMelon.ResultLocations[_currentMelon.CurrentLocation];
                    }
                }
                // Any lateral swipe also returns a fast fall to normal speed.
                _currentMelon.Speed = 11f;
            }
        }
    }

    #endregion IInput

    private void CreateBallSetUp()
    {
        Debug.Log("nova bola");
        // One random index picks the matching normal and burst sprites for the melon.
        var ballColorRnd = new System.Random().Next(0, _ballSprites.Length);
        CreateOneBall(ballColorRnd);
    }

    private void CreateOneBall(int colorId)
    {
        // One correctness flag per box, which becomes the Melon's ResultLocations.
        var validResult = new bool[_boxes.Length];
        // In multiple-choice packs a box is correct when its table contains the solution, so
        // several boxes can be correct at once. For example, 40 appears in the 4, 5 and 8 tables.
        // The pack's _taules needs at least as many entries as there are boxes.
        if (_packsData[CurrentPack]._isMultipleChoice)
        {
            for (int i = 0; i < validResult.Length; i++)
            {
                validResult[i] = _taules[_packsData[CurrentPack]._taules[i]].TaulaContainsResult(_currentStatementInfo._solution);
            }
        }
        else
        {
            // In comparison packs, boxes 0, 1 and 2 are correct for a solution below, equal to and
            // above _boxValue. For example, with 1000 a solution of 950 is correct only in box 0.
            validResult[0] = _currentStatementInfo._solution < _packsData[CurrentPack]._boxValue;
            validResult[1] = _currentStatementInfo._solution == _packsData[CurrentPack]._boxValue;
            validResult[2] = _currentStatementInfo._solution > _packsData[CurrentPack]._boxValue;
        }

        // Melon.Set puts the melon in the middle lane, so its first parent follows validResult[1].
        _currentMelon = Instantiate(_ballPrefab, validResult[1] ? _melonsCorrectContainer : _melonsIncorrectContainer).GetComponent<Melon>();
        // Multiple-choice melons show the product and keep the expression as help text. Other
        // packs show the expression and keep the number.
        _currentMelon.Set(_packsData[CurrentPack]._isMultipleChoice ? _currentStatementInfo._solution.ToString() : _currentStatementInfo._value,
             _ballSprites[colorId],
            _ballExplsion[colorId],
             _currentStatementInfo._solution,
             _goalPositions,
             validResult,
             _packsData[CurrentPack]._isMultipleChoice ? _currentStatementInfo._value : _currentStatementInfo._solution.ToString());
        _currentMelon.OnGoal += OnMelonGoal;
        _currentMelon.OnGoalFailed += OnGoalFailed;
    }

    /// <summary>
    /// Raised by the Melon once it has stayed landed too long. It marks the answer correct and runs
    /// TittleAnimation directly, without the _isReady check in OnSubmitButtonClick.
    /// </summary>
    private void OnGoalFailed()
    {
        LastResult = true;
        StartCoroutine(TittleAnimation());
    }

    public override void OnSubmitButtonClick()
    {
        // Ignored while a previous TittleAnimation is still within its 2.2-second lock.
        if (!_isReady)
            return;

        LastResult = _result;
        StartCoroutine(TittleAnimation());
    }

    private bool _isReady = true;
    /// <summary>
    /// Locks input and reports the result through the base submit. It then either destroys a
    /// correctly placed melon or hands a wrong one to HelpAction, and the lock lifts 2.2 seconds
    /// later.
    /// </summary>
    private IEnumerator TittleAnimation()
    {
        _isReady = false;
        // Freezes the melon after a correct answer, and on step 1 after any answer.
        if (CurrentStep == 1 || _result)
            _currentMelon.IsMovable = false;
        base.OnSubmitButtonClick();
        if (!_result)
            HelpAction(false);
        else
            DestroyCurrentMelon();
        yield return new WaitForSeconds(2.2f);
        _isReady = true;
    }

    /// <summary>
    /// Unsubscribes before destroying, so the controller's handlers are detached from the discarded
    /// melon. A null field is skipped.
    /// </summary>
    private void DestroyCurrentMelon()
    {
        if (_currentMelon != null)
        {
            _currentMelon.OnGoal -= OnMelonGoal;
            _currentMelon.OnGoalFailed -= OnGoalFailed;
            Destroy(_currentMelon.gameObject);
        }
    }

    /// <summary>
    /// Each new statement replaces any melon still present.
    /// </summary>
    protected override void LoadStatement()
    {
        DestroyCurrentMelon();
        if (CurrentStatement > 0)
            LastResult = false;
        base.LoadStatement();
        var randomTableNumber = -1;
        // Multiplication packs draw a random table from the pack, then an entry index from 2 to
        // 10, because Range's upper bound is exclusive. So x0 and x1 are never asked.
        if (_packsData[CurrentPack]._isMultiplication)
        {
            randomTableNumber = UnityEngine.Random.Range(0, _packsData[CurrentPack]._taules.Length);
            _currentStatementInfo = _taules[_packsData[CurrentPack]._taules[randomTableNumber]]._taula[UnityEngine.Random.Range(2, _taules[_packsData[CurrentPack]._taules[randomTableNumber]]._taula.Length)];
        }
        else if (_packsData[CurrentPack]._boxValue == 1000)
            _currentStatementInfo = GenerateRndStatement();
        else
            _currentStatementInfo = _packsData[CurrentPack]._statements[CurrentStatement];
        if (_packsData[CurrentPack]._isMultipleChoice)
        {
            // Each box is labelled with its table number.
            for (int i = 0; i < _boxes.Length; i++)
            {
                _boxes[i].GetComponentInChildren<Core.TranslationModule.Components.TextTranslator>().SetImmediate("C173", new[] { _packsData[CurrentPack]._taules[i] + "" });
            }
        }
        else
        {
            // For pack 24, when a table was drawn, the comparison value is rewritten from that
            // table's position in the pack's list: index 0 gives 10 and index 1 gives 15. The
            // write goes into the pack array itself, so it persists for later statements.
            if (CurrentPack == 24 && randomTableNumber != -1)
                _packsData[CurrentPack]._boxValue = (randomTableNumber + 2) * 5;
            var valCadena = new[] { _packsData[CurrentPack]._boxValue + "" };
            // All three boxes show the same value, each with its own text key.
            _boxes[0].GetComponentInChildren<Core.TranslationModule.Components.TextTranslator>().SetImmediate("C171", valCadena);
            _boxes[1].GetComponentInChildren<Core.TranslationModule.Components.TextTranslator>().SetImmediate("C174", valCadena);
            _boxes[2].GetComponentInChildren<Core.TranslationModule.Components.TextTranslator>().SetImmediate("C172", valCadena);
        }
        // In tutorial mode the first melon is created later by StartActivity.
        if (!_tutoMode)
            CreateBallSetUp();
        // OnSoundButtonClick runs only for the first statement loaded.
        if (_firtsStatement)
        {
            OnSoundButtonClick();
            _firtsStatement = false;
        }
    }

    /// <summary>
    /// Builds statements whose result lies close to 1000, for the packs that compare against 1000.
    /// Any pack other than 25 to 30 gets a default Statement with a null _value and a _solution of
    /// 0.
    /// </summary>
    private Statement GenerateRndStatement()
    {
        var statement = new Statement();
        int tot;
        int rnd;
        switch (CurrentPack)
        {
            // Hundreds sum. tot is 300 to 900, and rnd is 1000 - tot plus or minus a hundreds
            // offset, because Range(1, 3) makes the sign -1 or +1. For example, tot 700 allows
            // offsets of 0 to 200, so rnd is 100 to 500 and the solution is 800 to 1200. tot 900
            // always gives 900+100.
            case 25: 
                tot = 100 * UnityEngine.Random.Range(3, 10); 
                rnd = (int)(1000 - tot + Math.Pow(-1, UnityEngine.Random.Range(1, 3)) * 100 * UnityEngine.Random.Range(0, 10 - tot / 100));
                statement._solution = tot + rnd;                             
                statement._value = tot + "+" + rnd;
                break;
            // Hundreds difference. tot is 1300 to 1900 and rnd is 100 x (rnd2-2 to rnd2+1), so the
            // solution is 900 to 1200. For example, rnd2 5 gives 1500 minus 300 to 600.
            case 26: var rnd2 = UnityEngine.Random.Range(3, 10); 
                        tot = 1000 + 100 * rnd2; 
                        rnd = 100 * UnityEngine.Random.Range(rnd2 - 2, rnd2 + 2); 
                        statement._solution = tot - rnd; 
                        statement._value = tot + "-" + rnd;
                        break;
            // Same as case 25 but in tens. tot is 300 to 990, and the offset is a multiple of 10
            // below 1000 - tot.
            case 27: tot = 10 * UnityEngine.Random.Range(30, 100); 
                        rnd = (int)(1000 - tot + Math.Pow(-1, UnityEngine.Random.Range(1, 3)) * 10 * UnityEngine.Random.Range(0, 100 - tot / 10)); 
                        statement._solution = tot + rnd; 
                        statement._value = tot + "+" + rnd;
                break;
            // Tens difference. tot is 1300 to 1990, and rnd runs from 100 below to 90 above 10 x
            // rnd3, giving a solution of 910 to 1100.
            case 28: var rnd3 = UnityEngine.Random.Range(30, 100); 
                        tot = 1000 + 10 * rnd3; 
                        rnd = 10 * UnityEngine.Random.Range(rnd3 - 10, rnd3 + 10); 
                        statement._solution = tot - rnd; 
                        statement._value = tot + "-" + rnd; 
                        break;
            // Units version of case 25. tot is 300 to 999, and the offset is 0 up to 999 - tot in
            // either direction.
            case 29: tot = UnityEngine.Random.Range(300, 1000); 
                        rnd = (int)(1000 - tot + Math.Pow(-1, UnityEngine.Random.Range(1, 3)) * UnityEngine.Random.Range(0, 1000 - tot)); 
                        statement._solution = tot + rnd; 
                        statement._value = tot + "+" + rnd;
                break;
            // Units difference. rnd is rnd4 - 100 to rnd4 + 99, so the solution is 901 to 1100.
            case 30: var rnd4 = UnityEngine.Random.Range(300, 1000);
                        tot = 1000 + rnd4;
                        rnd = UnityEngine.Random.Range(rnd4 - 100, rnd4 + 100);
                        statement._solution = tot - rnd;
                        statement._value = tot + "-" + rnd;
                break;
        }
        return statement;
    }

    /// <summary>
    /// Handler for the tutorial's OnFaseOne event, subscribed in Start.
    /// </summary>
    public void ContinueTutorialStep2()
    {
        _melonsTutorial.GetComponent<Animator>().SetTrigger("StepFletxa");
    }

    public void CorrectTuto()
    {
        StartCoroutine(TutorialCorrectCoroutine());
    }

    /// <summary>
    /// Tutorial success sequence: wait 2.2 s, report a correct result, wait another 2.2 s, then
    /// begin the real activity.
    /// </summary>
    private IEnumerator TutorialCorrectCoroutine()
    {
        yield return new WaitForSeconds(2.2f);
        LastResult = true;
        ManageExpressionAppearances();
        yield return new WaitForSeconds(2.2f);
        StartActivity();
    }

    /// <summary>
    /// Only the first call while in tutorial mode has any effect: it hides the tutorial and spawns
    /// the first melon.
    /// </summary>
    public void StartActivity()
    {
        if (_tutoMode)
        {
            _tutoMode = false;
            _melonsTutorial.SetActive(false);
            CreateBallSetUp();
        }
    }

    /// <summary>
    /// On step 0 a wrong answer sends the melon back up for a second try from the middle lane, and
    /// _result is recomputed for that lane.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        if (CurrentStep == 0)
        {
            _currentMelon.SecondTry();
            _currentMelon.CurrentLocation = 1;
            _result = _currentMelon.ResultLocations[1];
            StartCoroutine(HelpCorroutine());
        }
    }

    /// <summary>
    /// The reparenting waits one second after the melon starts rising.
    /// </summary>
    private IEnumerator HelpCorroutine()
    {
        yield return new WaitForSeconds(1);
        _currentMelon.transform.SetParent(_result ? _melonsCorrectContainer : _melonsIncorrectContainer);
    }

    [Serializable]
    struct PackInformation
    {
        public int _boxValue;
        public bool _isMultipleChoice;
        public bool _isMultiplication;
        public int[] _taules;
        public Statement[] _statements;
    }

    [Serializable]
    struct Statement
    {
        public string _value;
        public int _solution;
    }

    /// <summary>
    /// Not serialized, and filled only by GenerateTaules.
    /// </summary>
    struct Taules
    {
        public Statement[] _taula;

        /// <summary>
        /// Linear search of the table's products. Table 5 contains 35 (5x7) but not 36.
        /// </summary>
        public bool TaulaContainsResult(int result)
        {
            for (int i = 0; i < _taula.Length; i++)
            {
                if (_taula[i]._solution == result)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Starts true, so loaded statements spawn no melon until StartActivity clears this flag.
    /// </summary>
    private bool _tutoMode = true;
    private bool _firtsStatement = true;
    private float _minimumLenghtDisplacement = 40f;
}
