using Core.Contents;
using static Definitions.General;
using TMPro;
using UnityEngine;
using static System.Math;

/// <summary>
/// Represents the behavior for controlling the Cow and Barn Puzzle applet's behavior within a specific step.
/// </summary>
public class A20_controller : Applet
{
    [Header("ATRIBUTS ACTIVITAT")]
    [SerializeField] private Statement[] _statements;
    [SerializeField] private A20.Cow[] _cows;
    [SerializeField] private A20.Corral[] _corrals;
    [System.NonSerialized] public bool _helpUsed;
    [System.NonSerialized] public bool _help2Used;
    private bool _firstStatement = true;
    private int _cowsInQ2;
    private int _cowsSelectedCounter;
    [SerializeField] private Transform[] _boxesGoals;
    [SerializeField] public AudioClip[] _soundEfects;
    [System.NonSerialized] public Color32 _STD_COLOR = new Color32(103, 57,15,255);

    private const int OCCUPED_WIDTH = 6;
    private const int OCCUPED_HEIGHT = 7;
    [SerializeField] private Transform _vaquesQ1;
    [SerializeField] private Transform _vaquesQ2;
    [SerializeField] private TextMeshProUGUI _counterHelp2;
    [SerializeField] private TextMeshProUGUI _totalCows;
    [SerializeField] private GameObject _panelQ2;
    [SerializeField] private GameObject _handClickAnimationHelp2;
    [SerializeField] private GameObject _animationCowDragDrop;
    [SerializeField] private float _goalSize;

    /// <summary>
    /// A structure representing a statement with the number of cows, number of corrals, and the number of active cows for that statement.
    /// The structure includes information required to evaluate student's answers and set up the objects in the environment.
    /// </summary>
    [System.Serializable] public struct Statement
    {
        public int _activeCows;      // Total number of cows.
        public int _activeCorrals;   // Number of corrals to place the cows.
        public int _vaquesCorrals;   // Number of cows per corral.
    }
    [System.NonSerialized] public Statement _currentStatement;
    public static A20_controller Instance { get; private set; }

    private void Awake()
    {
        // Reference to this instance for shared access among scripts.
        Instance = this;
    }

    // Initializes the applet and calls the base class method.
    private void Start()
    {
        // OnInit must run before the cows are wired and the first step is loaded.
        OnInit();
        
        foreach (A20.Cow _cow in _cows)
        {
            // Every cow starts hidden; LoadHyperStep shows only as many as the statement needs.
            _cow.gameObject.SetActive(false);
            _cow.GetComponent<Contents.Tools.ProDraggable>().OnPointerDownEvent += OnBallSelected;
            _cow.GetComponent<Contents.Tools.ProDraggable>().OnPointerUpEvent += OnBallDeselected;

            _cow.OnCowIsClicked += (GameObject cowClicked) =>
            {
              // Clicks only count while the second step's counting hint is active.
              if(CurrentHyperStep == 1 && _help2Used && _cow.transform.parent == _vaquesQ2)
              {
                _cow.transform.SetParent(_vaquesQ1);
                _counterHelp2.text = (++_cowsSelectedCounter).ToString();
                _counterHelp2.transform.parent.transform.GetChild(1).GetComponent<Animator>().SetTrigger("Active");
                _counterHelp2.transform.parent.GetComponent<Animator>().SetTrigger("Pump");

                // After a click moves a cow back to _vaquesQ1, the hand hint moves to the next
                // leftover cow, or hides once none remain.
                if(_vaquesQ2.transform.childCount > 0)
                {
                  Vector3 position=_vaquesQ2.transform.GetChild(0).transform.position;
                  position.y -= 0.7f;
                  _handClickAnimationHelp2.transform.position = position;
                }
                else
                {
                    _handClickAnimationHelp2.SetActive(false);
                }
              }
            };
        }

        LoadHyperStep();
        // Answers are limited to two digits; totals never exceed 20.
        InputField.MaxCharacters = 2;
    }
    
    private void HideCartellsText()
    {
      for(int i = 0; i<_corrals.Length; i++)
      {
         _corrals[i].SignText.gameObject.SetActive(false);
      }
    }

    private void ShowCartellsText()
    {
      for(int i = 0; i<_corrals.Length; i++)
      {
         _corrals[i].SignText.gameObject.SetActive(true);
      }
    }

    private void LoadStatementText()
    {
      if(CurrentPack == 0 || CurrentPack == 1)
      {
        StatementTextComponent.Translator.SetImmediate((CurrentHyperStep == 0) ? "S90" : "S91");
      }
      else if(CurrentPack == 2 || CurrentPack == 3 || CurrentPack == 4)
      {
        StatementTextComponent.Translator.SetImmediate((CurrentHyperStep == 0) ? "S92" : "S93");
      }

      else if(CurrentPack == 5){
        if(CurrentHyperStep == 0)
        {
          string [] parameters =  {(Core.TranslationModule.Components.TextTranslator.ValueToId(_currentStatement._vaquesCorrals))};
          StatementTextComponent.Translator.SetImmediate("C140", parameters);
        }else{
           StatementTextComponent.Translator.SetImmediate("S93");
        }
      }
    }

    /// <summary>
    /// Handles when a ball (cow) game object is selected by the student to locate it in the work area.
    /// </summary>
    /// <param name="cow">The game object representing the ball (cow) being selected.</param>
    public void OnBallSelected(GameObject cow)
    {
      if (_animationCowDragDrop.activeSelf) _animationCowDragDrop.SetActive(false);
      bool stop = false;
      int i = 0;
      A20.Cow cowScript = cow.GetComponent<A20.Cow>();
      cow.transform.SetAsLastSibling();

      // Searches every goal box, not only active ones, so the slot is freed wherever the cow was
      // picked up.
      while (!stop && i < _boxesGoals.Length)
      {
        if (IsGoalPosition(i, cow))
        {
          // Each corral owns three consecutive goal boxes, so goal index i belongs to corral i /
          // 3; e.g. goals 3 to 5 map to corral 1.
          int corralID = (int)Truncate(i / (double)3);     // Corral slot index.
          // Assumes PositionInCorral is a valid slot whenever the cow sits on a goal box; a cow
          // dropped there is always placed through PutBallOnGoal.
          _corrals[corralID].OccupedPositions[cowScript.PositionInCorral] = false;
          _corrals[corralID].UpdateCorral();
          cowScript.PositionInCorral = -1;         // Cow not in any corral slot.
          cowScript.Corral = -1;
          stop = true;
        }
        else { ++i; }
      }
    }

    /// <summary>
    /// Handles when a ball (cow) game object is deselected by the student to locate it in the work area.
    /// </summary>
    /// <param name="cow">The game object representing the ball (cow) being selected.</param>
    public void OnBallDeselected(GameObject cow)
    {
      A20.Cow cowScript = cow.GetComponent<A20.Cow>();
      // Only the goal boxes of active corrals are tested, three per corral.
      for (int i = 0; i < _currentStatement._activeCorrals * 3; ++i)
      {
        if(IsGoalPosition(i, cow))
        {
          int corralID = (int)Truncate(i / (double)3);         // Corral slot index.
          int corralPos = _corrals[corralID].GetEmptyPosition();
          if (corralPos != -1) { PutBallOnGoal(corralID, corralPos, cowScript); }
          else { cowScript.ToOriginalPosition(); }
          return;
        }
        // Cow wasn't dragged to any corral slot, it didn't get out of bounds.
        else if (i == _currentStatement._activeCorrals * 3 - 1)
        {
          cowScript.ToOriginalPosition();
        }
      }
    }

    /// <summary>
    /// Whether a cow has been dragged to a corral place.
    /// </summary>
    /// <param name="i">The index of the corral place.</param>
    /// <param name="cow">The game object representing the ball (cow) being deselected.</param>
    /// <returns> True if a cow has been dragged to a corral place.</returns>
    private bool IsGoalPosition(int i, GameObject cow)
    {
      // Depth is ignored so that only the on-screen 2D distance decides a hit.
      Vector3 ballPos = cow.transform.position; ballPos.z = 0f;
      Vector3 goalPos = _boxesGoals[i].position;
      Vector3 diffVector = ballPos - goalPos; diffVector.z = 0f;

      // Ball is inside a corral place
      if (diffVector.sqrMagnitude < _goalSize) { return true; }
      return false;
    }

    /// <summary>
    /// Where a cow is put in the corral slot.
    /// </summary>
    /// <param name="corralId">Index of the corral slot that comprises the zone of action.</param>
    /// <param name="corralPos">Index of the corral slot in the zone of action where a cow is put.</param>
    /// <param name="cow">The game object representing the ball (cow) being put on the corral place.</param>
    private void PutBallOnGoal(int corralId, int corralPos, A20.Cow cow)
    {
      cow.Corral = corralId;                      // Cow is in the corral slot index corralID.
      cow.PositionInCorral = corralPos;      // Cow is in the position on its corral slot index corralPos.
      cow.transform.position = _corrals[corralId].InnerPositions[corralPos].position; // Cow is placed on the corral place position.
      _corrals[corralId].OccupedPositions[corralPos] = true; // The corral slot position is set to occuped.
      _corrals[corralId].UpdateCorral();
      if (_animationCowDragDrop.activeSelf) _animationCowDragDrop.SetActive(false);
    }

    /// <summary>
    /// Calls when the Submit button is pressed to evaluate student's answer.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
      if (CurrentState == State.completed) { return; }
      LastResult = (CurrentHyperStep == 0) ? IsInputOk() : IsInputQ2Ok();
      // Once the counting hint has been used in the second step, a wrong answer is replaced by the
      // correct remainder before the base class handles the submit.
      if (CurrentHyperStep == 1 && _help2Used && !LastResult)
      {
        if (CurrentPack == 5)
        {
          // Mirrors IsInputQ2Ok for pack 5: full corrals are capped at 6, so any cows beyond 6
          // full corrals count as left over too.
          int colsPerCorral = Mathf.Clamp(_currentStatement._activeCows / _currentStatement._vaquesCorrals, 0, 6);
          InputField.Text = (_currentStatement._activeCows - colsPerCorral * _currentStatement._vaquesCorrals).ToString();
        }
        else
        {
          InputField.Text = (_currentStatement._activeCows - _currentStatement._activeCorrals * _currentStatement._vaquesCorrals).ToString();
        }
      }
      base.OnSubmitButtonClick();
    }

    /// <summary>
    /// Verifies the corrals placement to determine whether the student's answer is correct during the first sub-step.
    /// </summary>
    /// <returns>True if the student has placed cows correctly on the active barns; otherwise, false.</returns>
    private bool IsInputOk()
    {
      if (CurrentPack == 5)
      {
        int res;
        // Cows per corral equal to the integer quotient of cows and corrals.
        if (int.TryParse(InputField.Text, out res))
        {
          // In pack 5 the first step is a typed count of full corrals, accepted as the integer
          // quotient; 6 is also accepted whenever the quotient exceeds 6, since only 6 corrals are
          // shown.
          if ( (res == _currentStatement._activeCows / _currentStatement._vaquesCorrals) ||
               ( res == 6 /* the corral capacity */ && (_currentStatement._activeCows / _currentStatement._vaquesCorrals) > 6 /* the corral capacity */) ) { return true; }
          else { return false; }
        }
        else { return false; }
      }

      for (int i = 0; i < _currentStatement._activeCorrals; ++i)
      {
        if (_corrals[i].GetNumberOccupedPositions() != _currentStatement._vaquesCorrals)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Verifies the answer to determine whether the student's answer for the second sub-step is correct.
    /// </summary>
    /// <returns>True if the student has provided the correct answer for the second sub-step; otherwise, false.</returns>
    private bool IsInputQ2Ok()
    {
      if (CurrentPack == 5)
      {
        // The same cap of 6 full corrals as in IsInputOk; e.g. 20 cows at 2 per corral gives 6
        // full corrals and 20 - 12 = 8 left over.
        int colsPerCorral = Mathf.Clamp(_currentStatement._activeCows / _currentStatement._vaquesCorrals, 0, 6);
        int res = _currentStatement._activeCows - colsPerCorral * _currentStatement._vaquesCorrals;
        // This is a plain string comparison, so "08" or a leading space is rejected even though it
        // has the right value.
        return (res.ToString() == InputField.Text);
      }

      int result;
      // For the fixed statements the remainder is total cows minus corrals times cows per corral,
      // which assumes the statement data holds no more corral places than cows.
      return ( int.TryParse(InputField.Text, out result) && ( _currentStatement._activeCows - _currentStatement._activeCorrals * _currentStatement._vaquesCorrals == result ) ) ;
    }

    // Updates the state of the Submit button based on user input and hyper step status.
    private void Update()
    {
      // The Submit button shows when the second step has typed input, when the first step has at
      // least one cow placed, or whenever the visible input field holds text, which covers pack
      // 5's typed first step.
      SubmitButton.gameObject.SetActive(InputField.Text.Length > 0 && CurrentHyperStep == 1 ||
                                        CurrentHyperStep == 0 && GetNumOfCowsInCorrals() > 0 ||
                                        InputField.gameObject.activeSelf && InputField.Text.Length > 0);
    }

    private void PutCowsInCorralsCorrectly()
    {
      // Clears any placement the learner made before the cows are laid out correctly.
      foreach(A20.Cow cow in _cows) cow.ToOriginalPosition();
      for (int j = 0; j < _currentStatement._activeCorrals; ++j) _corrals[j].ResetCorral();
      int i = 0;
      
      // The number of filled corrals is 6 at most.
      int corralsToAccommodate = (CurrentPack == 5) ? Mathf.Clamp(_currentStatement._activeCows / _currentStatement._vaquesCorrals, 0, 6) : _currentStatement._activeCorrals;
      for (int j = 0; j < corralsToAccommodate; ++j)
      {
        for (int k = 0; k < _currentStatement._vaquesCorrals; ++k)
        {
          // Cows are used in array order, so the first cows fill the corrals and the rest from
          // index i on are the leftovers.
          _cows[i].transform.position = _corrals[j].InnerPositions[k].position;
          _corrals[j].OccupedPositions[k] = true;
          ++i;
        }
        _corrals[j].UpdateCorral();
      }
      // The remaining cows are placed in Q2.
      for (int j = i; j < _currentStatement._activeCows; ++j)
      {
        // Leftover cows are moved under _vaquesQ2, where the counting hint lets the learner click
        // them one by one.
        _cows[j].transform.SetParent(_vaquesQ2);
        _cowsInQ2++;
      }
      // Points the hand hint at the first leftover cow, slightly below it.
      if(_cowsInQ2 > 0){
        Vector3 position = _vaquesQ2.transform.GetChild(0).transform.position;
        position.y -= 0.7f;
        _handClickAnimationHelp2.transform.position = position;
      }
    }

    // Resets the game by positioning the cows in the zoo and resetting their status
    private void ResetStatement()
    {
      foreach (A20.Cow _cow in _cows)
      {
        _cow.GetComponent<Contents.Tools.ProDraggable>().enabled = true;
        _cow.ToOriginalPosition();
        _cow.gameObject.SetActive(false);
      }
      for (int i = 0; i < _currentStatement._activeCorrals; ++i)
      {
        _corrals[i].ResetCorral();
        _corrals[i].gameObject.SetActive(false);
      }

      if(_vaquesQ2.childCount != 0)
      {
        // Always takes child 0, because each SetParent removes it from _vaquesQ2; the loop runs
        // once per child counted at the start.
        for(int cont = _vaquesQ2.transform.childCount; cont>0; cont--)
        {
          Transform cow= _vaquesQ2.transform.GetChild(0).transform;
          cow.SetParent(_vaquesQ1);
          cow.SetAsLastSibling();
        }
      }
      _helpUsed = false;
      _help2Used = false;
      _panelQ2.SetActive(false);
      InputField.Text = "";
      Keyboard.CloseAnimatedNumericKeyboard();
      _counterHelp2.text= "0";
      _counterHelp2.transform.parent.gameObject.SetActive(false);
      _handClickAnimationHelp2.SetActive(false);
      _animationCowDragDrop.SetActive(false);
      _cowsSelectedCounter = 0;
      _cowsInQ2 = 0;
    }

    // Sequentially loads and configures each hyper step for the applet. Combines turn-based steps and statement-based steps in each hyper step.
    protected override void LoadHyperStep()
    {
      base.LoadHyperStep();
      if (CurrentHyperStep == 0)
      {
        // Resets the cows and corrals of the previous statement.
        if (!_firstStatement) ResetStatement();

        // Displays instructions with animations for the first statement.
        if (_firstStatement) {_animationCowDragDrop.SetActive(true); _firstStatement = false;}
        // Generate data instance if the game pack is the 5.
        if (CurrentPack == 5)
        {
          int colsPerCorral = UnityEngine.Random.Range(2, 8);
          // Picks between 2 and floor(20 / colsPerCorral) full corrals, so the full corrals alone
          // hold at most 20 cows; e.g. 7 per corral gives Range(2, 3), always 2 corrals.
          int corrals = UnityEngine.Random.Range(2, (20 / colsPerCorral) + 1);
          // The extra cows stay below colsPerCorral and keep the total at 20 or fewer; e.g. 7 per
          // corral and 2 corrals gives 14 plus 0 to 6 extra, 14 to 20 cows.
          _currentStatement = new Statement
          {
            _activeCorrals = 6,
            _vaquesCorrals = colsPerCorral,
            _activeCows = (colsPerCorral * corrals) + UnityEngine.Random.Range(0, Min(colsPerCorral - 1, 20 - (colsPerCorral * corrals)) + 1)
          };
          Debug.Log("vaques corrals: " + _currentStatement._vaquesCorrals);
        }
        else
        {
          _currentStatement = _statements[CurrentStatement];
          // The input field is hidden in the first step only for fixed statements; pack 5 answers
          // with a typed number.
          InputField.gameObject.SetActive(false);
        }
        _totalCows.gameObject.transform.parent.gameObject.SetActive(true);
        _totalCows.text = _currentStatement._activeCows.ToString();
        // Turn on the corresponding corrals.
        for(int i = 0; i < _currentStatement._activeCorrals; ++i) { _corrals[i].SignText.text = _currentStatement._vaquesCorrals.ToString(); _corrals[i].gameObject.SetActive(true); }
        // The corral signs are hidden in question 1 for the game packs 2, 3, 4 and 5.
        if(CurrentPack == 2 || CurrentPack == 3 || CurrentPack == 4 || CurrentPack == 5) HideCartellsText();
        // Turn on the corresponding cows.
        for(int i = 0; i < _currentStatement._activeCows; ++i) { _cows[i].gameObject.SetActive(true); }
      }
      else if (CurrentHyperStep == 1) // Prepares the applet for the turn-taking step.
      {
        _animationCowDragDrop.SetActive(false);
        _totalCows.gameObject.transform.parent.gameObject.SetActive(false);
        InputField.gameObject.SetActive(true);
        InputField.Text = "";
        InputField.Select();
        // Cows are locked in the second step so the correct layout cannot be changed.
        foreach (A20.Cow _cow in _cows) _cow.GetComponent<Contents.Tools.ProDraggable>().enabled = false;
        _panelQ2.SetActive(true);
        _panelQ2.transform.GetChild(0).gameObject.SetActive(true);
        PutCowsInCorralsCorrectly();
      }
      LoadStatementText();
    }

    /// <summary>
    /// Shows some visual feedback when the student clicks on the help button.
    /// </summary>
    /// <param name="calledByHelper">Flag indicating if the action was called by a helper.</param>
    protected override void HelpAction(bool calledByHelper)
    {
      base.HelpAction(calledByHelper);
      // The first hint is given once per statement; _helpUsed is cleared again in ResetStatement.
      if (CurrentHyperStep == 0 && !_helpUsed) //Activate corrals to show correct the first Hyper Step.
      {
        Keyboard.CloseAnimatedNumericKeyboard();
        _helpUsed = true;
        // Highlight corrals.
        for(int i = 0; i < _currentStatement._activeCorrals; ++i) { _corrals[i].UpdateCorral(); }
        // More hinting with the corral signs for the game packs 2, 3, 4 and 5.
        if(CurrentPack == 2 || CurrentPack == 3 || CurrentPack == 4 || CurrentPack == 5) ShowCartellsText();
      }
      if (CurrentHyperStep == 1 && !_help2Used)
      {
        InputField.Text = "";
        if(_vaquesQ2.transform.childCount > 0){
          _handClickAnimationHelp2.transform.position = _vaquesQ2.transform.GetChild(0).transform.position- new Vector3(0, 0.8f, 0);
          _handClickAnimationHelp2.SetActive(true);
        }
        _counterHelp2.transform.parent.gameObject.SetActive(true);
        _help2Used = true;
      }
    }

    /// <summary>
    /// Counts the number of cows in the active corrals.
    /// </summary>
    private int GetNumOfCowsInCorrals()
    {
      int result = 0;
      for(int i = 0; i < _currentStatement._activeCorrals; i++)
      {
        result += _corrals[i].GetNumberOccupedPositions();
      }
      return result;
    }
}
