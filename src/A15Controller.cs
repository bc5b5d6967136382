using Core.Contents;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Controller of A15. 
/// </summary>
public class A15Controller : Applet
{
    #region Structs
    /// <summary>
    /// Struct that contains all the info related to a statement
    /// </summary>
    [System.Serializable]
    private struct Statement
    {
        /// <summary>
        /// Contains the questions that are in the panels
        /// </summary>
        public string[] _questions;
    }

    #endregion

    #region PrivateFields
    /// <summary>
    /// Array of statements in the applet
    /// </summary>
    [SerializeField]
    private Statement[] _statements;

    /// <summary>
    /// Array alswers for the questions.
    /// </summary>
    private int[] _realSolutions;

    /// <summary>
    /// Index for the selected panel from the user. It is -1 when none is selected.
    /// </summary>
    private int _selectedPanel = -1;

    /// <summary>
    /// Last position of the mouse
    /// </summary>
    private Vector2 _lastMousePosition = -Vector2.one;

    /// <summary>
    /// The difference between the panel position and the mouse position
    /// </summary>
    private Vector3 _distance;

    /// <summary>
    /// All panels on the level.
    /// </summary>
    [SerializeField]
    private GameObject[] _panels;

    /// <summary>
    /// This flag is cleared on select and set again only by UnSelectPanel, so only one panel can be
    /// grabbed per press.
    /// </summary>
    [SerializeField]
    private bool _isDragAllowed = true;

    /// <summary>
    /// Goal positions of pack 1
    /// </summary>
    [SerializeField]
    private Transform[] _pack1GoalPositions;

    /// <summary>
    /// Goal positions of pack 2
    /// </summary>
    [SerializeField]
    private Transform[] _pack2GoalPositions;

    /// <summary>
    /// Pack object (Clouds)
    /// </summary>
    [SerializeField]
    private GameObject[] _packObjects;

    /// <summary>
    /// Initial positions of all the panels
    /// </summary>
    private Vector3[] _initialPanelPositions;

    /// <summary>
    /// True if the answers are correct
    /// </summary>
    private bool[] _correctPositions;

    /// <summary>
    /// The text on all the panels
    /// </summary>
    private TextMeshProUGUI[] _textPanels;

    /// <summary>
    /// Panels that pops up when help is used
    /// </summary>
    [SerializeField]
    private GameObject[] _packsCartells;

    /// <summary>
    /// Index in _panels of the panel that has been moved by helpers in 1st help
    /// </summary>
    private int _panelMovedHelp1 = -1;

    /// <summary>
    /// Index in _panels of the panel that has been moved by helpers in 2nd help
    /// </summary>
    private int _panelMovedHelp2 = -1;

    /// <summary>
    /// Number of the help uses
    /// </summary>
    private int _actualHelps = 0;

    /// <summary>
    /// Main camera
    /// </summary>
    private Camera _mainCamera;

    /// <summary>
    /// This is a reused scratch reference to the dragged panel's RectTransform, refreshed every
    /// drag frame.
    /// </summary>
    private RectTransform _rectTransform;

    /// <summary>
    /// Anchored position of the dragged panel
    /// </summary>
    private Vector3 _lastAnchoredPosition;

    /// <summary>
    /// Position of the panel
    /// </summary>
    private Vector3 _position;
    #endregion

    #region IAnimation implementation

    /// <summary>
    /// True if is not doing another thing, false otherwise
    /// </summary>
    private bool _isReady;

    /// <summary>
    /// Initializes the panels and packs and loads the first statement
    /// </summary>
    void Start()
    {
        OnInit();
        _isReady = true;
        _mainCamera = Camera.main;
        _lastMousePosition = -Vector2.one;

        // The text components and start positions are cached in _panels order; LoadStatement and
        // CheckPostPosition index them the same way.
        _textPanels = new TextMeshProUGUI[_panels.Length];
        _initialPanelPositions = new Vector3[_panels.Length];

        _textPanels = new TextMeshProUGUI[_panels.Length];
        int i = 0;
        foreach(GameObject go in _panels)
        {
            _textPanels[i] = go.GetComponentInChildren<TextMeshProUGUI>();
            _initialPanelPositions[i] = go.transform.position;
            i++;
        }



        for (int i1 = 0; i1 < _packObjects.Length; i1++)
        {
            // Pack 2 reuses the clouds of pack 1, matching the goal arrays, where pack 2 also uses
            // _pack2GoalPositions.
            if (i1 == CurrentPack || (i1 == 1 && CurrentPack == 2))
            {

                _packObjects[i1].gameObject.SetActive(true);
            }
            else
            {
                _packObjects[i1].gameObject.SetActive(false);
            }
        }
        LoadStatement();
    }
    #endregion

    #region PublicAndProtectedMethods
    /// <summary>
    /// Select the panel
    /// </summary>
    /// <param name="index">Index that represents the panel</param>
    public void SelectPanel(int index)
    {
        //Checks if the mehtod can be executed
        if (!_isDragAllowed) return;
        if (!_isReady) return;

        _isDragAllowed = false;

        // Panels placed by help cannot be dragged. The drag flag is still cleared, so
        // UnSelectPanel must run before any other panel can be grabbed.
        if (index != _panelMovedHelp1 && index != _panelMovedHelp2)
        {
            _selectedPanel = index;
            // The offset keeps the grab point under the pointer instead of snapping the panel's
            // centre to it.
            _distance = _mainCamera.ScreenToWorldPoint(Input.mousePosition) - _panels[_selectedPanel].transform.position;
        }
    }

    /// <summary>
    /// Unselect the panel
    /// </summary>
    public void UnSelectPanel()
    {
        if (_isReady)
        {
            CheckPostPosition();

            _isDragAllowed = true;
        }
    }
    
    private bool CheckResult()
    {
        bool allCorrects = true;
        for(int i = 0; i < _correctPositions.Length; i++)
        {
            if (!_correctPositions[i])
            {
                allCorrects = false;
                break;
            }
        }
        return allCorrects;
    }

    /// <summary>
    /// Starts the submit animation
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        // Submit has no ready guard of its own; repeated clicks can start overlapping
        // SubmitAnimation coroutines.
        StartCoroutine("SubmitAnimation");
    }

    /// <summary>
    /// Checks if the panel is in a goal position
    /// </summary>
    private void CheckPostPosition()
    {
        if (_selectedPanel != -1)
        {
            // The sentinel is reset so the next drag skips moving on its first frame, avoiding a
            // jump from a stale pointer position.
            _lastMousePosition = -Vector2.one;
            Vector3? positionToSet;
            int goalPositionIndex = -1;
            positionToSet = null;
            Vector3 position = _panels[_selectedPanel].transform.position;
            // A drop that is not near any goal sends the panel back to its start position and
            // marks it wrong.
            if (!IsGoalPosition(position, out positionToSet, out goalPositionIndex))
            {
                positionToSet = _initialPanelPositions[_selectedPanel];
                _correctPositions[_selectedPanel] = false;
            }
            else
            {
                Statement actualStatement = _statements[CurrentStatement];

                // The loop always exits on its first pass. The check compares the nearest goal
                // index with the panel's computed answer, so goal slot i must stand for answer i.
                for (int i = 0; i < _realSolutions.Length; i++)
                {
                    if (goalPositionIndex == _realSolutions[_selectedPanel])
                    {
                        _correctPositions[_selectedPanel] = true;
                        break;
                    }
                    else
                    {
                        _correctPositions[_selectedPanel] = false;
                        break;
                    }


                }
            }

            // positionToSet is always non-null here: either the goal position from IsGoalPosition
            // or the initial position.
            _panels[_selectedPanel].transform.position = positionToSet.Value;
            _selectedPanel = -1;
        }
    }

    /// <summary>
    /// Counts the help use and starts the help coroutine
    /// </summary>
    /// <param name="calledByHelper">True if the help was called by the helper</param>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        // The help count decides the stage: the first help shows the sign, and every later help
        // moves wrong panels.
        _actualHelps++;
        StartCoroutine(HelpCoroutine());
    }

    #endregion
    #region PrivateMethods

    /// <summary>
    /// Submits the applet and locks the UI while the result is shown
    /// </summary>
    /// <returns></returns>
    private IEnumerator SubmitAnimation()
    {
        _isReady = false;
        LockUI();

        LastResult = CheckResult();

        base.OnSubmitButtonClick();

        yield return new WaitForSeconds(3);

        UnLockUI();

        _isReady = true;
    }

    /// <summary>
    /// First help shows the pack sign; the next ones move up to two wrong panels to their solutions
    /// </summary>
    /// <returns></returns>
    private IEnumerator HelpCoroutine()
    {
        LockUI();
        if (_actualHelps == 1)
        {
            // _packsCartells is indexed by CurrentPack, so it needs an entry for every pack,
            // including pack 2.
            _packsCartells[CurrentPack].SetActive(true);
        }
        else
        {
            int i = 0;
            int[] errorIndexes = new int[2];
            Vector3[] solutions = new Vector3[2];
            for (int j = 0; j < 2; j++)
            {
                errorIndexes[j] = -1;
                solutions[j] = Vector3.zero;
            }


            // At most two wrong panels are taken, in _panels order. They are marked correct before
            // they move, so a submit during the animation already counts them.
            for (int j = 0; j < _correctPositions.Length; j++)
            {
                if (_correctPositions[j] == false)
                {
                    solutions[i] = GetSolution(_realSolutions[j]);
                    errorIndexes[i] = j;
                    _correctPositions[j] = true;
                    i++;
                }
                if (i == 2) break;
            }

            // When no panel is wrong, nothing moves and the help is used up without any effect.
            if (errorIndexes[0] != -1 || errorIndexes[1] != -1)
            {
                float lerpInitT = Time.unscaledTime;
                bool endLerping = false;
                float t = -1;
                // Any panel being dragged is dropped first so that Update does not fight the lerp.
                UnSelectPanel();
                if (errorIndexes[0] != -1) _correctPositions[errorIndexes[0]] = true;
                if (errorIndexes[1] != -1) _correctPositions[errorIndexes[1]] = true;
                while (!endLerping)
                {
                    // Each frame lerps from the current position, so the motion eases out. The
                    // loop stops at t >= 0.3, about 0.6 s of unscaled time, before the panels
                    // fully reach their goals.
                    t = (Time.unscaledTime - lerpInitT) / 2;
                    _panels[errorIndexes[0]].transform.position = Vector3.Lerp(_panels[errorIndexes[0]].transform.position, solutions[0], t);
                    if (errorIndexes[1] != -1) _panels[errorIndexes[1]].transform.position = Vector3.Lerp(_panels[errorIndexes[1]].transform.position, solutions[1], t);
                    endLerping = t >= .3f;
                    yield return null;
                }
                // Remembering the moved panels blocks the pupil from dragging them away again.
                if (errorIndexes[0] != -1) _panelMovedHelp1 = errorIndexes[0];
                if (errorIndexes[1] != -1) _panelMovedHelp2 = errorIndexes[1];
            }
        }
        UnLockUI();
    }

    /// <summary>
    /// Method to translate a numeric question into a final number solution
    /// </summary>
    /// <remarks>
    /// No considered negative results nor decimals numbers.
    /// </remarks>
    /// <param name="question"> Numeric question</param>
    /// <returns> Real solution </returns>
    private int GetRealSolution(string question)
    {
        int result = -1;
        bool operationFound = false;
        string first = "";
        string second = "";
        char? operation = null; //Null if no simbol
        for (int i = 0; i < question.Length; i++)
        {
            // The string is split at the last operator symbol. Text before the first operator goes
            // to first, everything after it to second, and later operator characters are dropped.
            // For "12+5", first is "12" and second is "5".
            switch (question[i])
            {
                case '+':
                case '-':
                case '*':
                case '/':
                    //found operator
                    operation = question[i];
                    operationFound = true;
                    break;
                default:
                    if (!operationFound)
                    {
                        first += question[i].ToString();
                    }
                    else
                    {
                        second += question[i].ToString();
                    }
                    break;
            }
        }
        // int.Parse throws on text that is empty or not a number, and division is integer
        // division, so 7/2 gives 3.
        int firstInt = int.Parse(first);
        if (operation != null)
        {
            //Has operator
            int secondInt = int.Parse(second);
            if (operation == '+')
            {
                result = firstInt + secondInt;
            }
            else if (operation == '-')
            {
                result = firstInt - secondInt;
            }
            else if (operation == '*')
            {
                result = firstInt * secondInt;
            }
            else if (operation == '/')
            {
                result = firstInt / secondInt;
            }
        }
        else
        {
            //No operator
            result = firstInt;
        }
        return result;
    }

    /// <summary>
    /// Finds out if a position is a goal position
    /// </summary>
    /// <param name="position"> Position to check out </param>
    /// <param name="goalPosition"> Corresbonding goal position of receiived position </param>
    /// <param name="goalPositionIndex"> Index of the goal position </param>
    /// <returns>Is it goal position?</returns>
    private bool IsGoalPosition(Vector3 position, out Vector3? goalPosition, out int goalPositionIndex)
    {
        bool isGoalPosition = false;
        goalPosition = null;
        goalPositionIndex = -1;

        Transform[] goalPositionarray = null;
        if (CurrentPack == 0)
        {
            goalPositionarray = _pack1GoalPositions;
        }
        else if (CurrentPack == 1)
        {
            goalPositionarray = _pack2GoalPositions;
        }
        else if (CurrentPack == 2)
        {
            goalPositionarray = _pack2GoalPositions;
        }
        // A goal only counts within a squared distance of 1.4, about 1.18 world units. The nearest
        // goal within that range wins.
        float lowestSqrmangitude = 100;
        for (int i = 0; i < goalPositionarray.Length; i++)
        {
            float thisSqrmagnitude = (position - goalPositionarray[i].position).sqrMagnitude;
            if (thisSqrmagnitude < 1.4f && thisSqrmagnitude < lowestSqrmangitude)
            {
                lowestSqrmangitude = thisSqrmagnitude;
                goalPositionIndex = i;
                goalPosition = goalPositionarray[i].position;
                isGoalPosition = true;
            }
        }
        return isGoalPosition;
    }

    private void Update()
    {
        if (_selectedPanel != -1)
        {
            // The first frame after a grab only records the pointer, and movement starts on the
            // next frame.
            if (_lastMousePosition != -Vector2.one)
            {
                _panels[_selectedPanel].transform.position = _mainCamera.ScreenToWorldPoint(Input.mousePosition) - _distance;

                _rectTransform = _panels[_selectedPanel].GetComponent<RectTransform>();
                _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
                // The anchored z is zeroed after each move because ScreenToWorldPoint carries the
                // camera-depth z into the panel position.
                _lastAnchoredPosition.z = 0;
                _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
            }
            _lastMousePosition = _mainCamera.ScreenToWorldPoint(Input.mousePosition);

        }
    }
    /// <summary>
    /// Obtains a position from goal positions given it's answer. 
    /// </summary>
    /// <param name="realQuestion"> Answer of the requested question</param>
    /// <returns></returns>
    private Vector3 GetSolution(int realQuestion)
    {
        Transform[] goalPositionarray = null;
        if (CurrentPack == 0)
        {
            goalPositionarray = _pack1GoalPositions;
        }
        else if (CurrentPack == 1)
        {
            goalPositionarray = _pack2GoalPositions;
        }
        else if (CurrentPack == 2)
        {
            goalPositionarray = _pack2GoalPositions;
        }
        // The computed answer is used directly as a goal index, so answers must lie within 0..goal
        // count-1. A negative result, or the -1 default, would throw here.
        return goalPositionarray[realQuestion].position;
    }
    /// <summary>
    /// Loads the next statement
    /// </summary>
    protected override void LoadStatement()
    {
        StatementTextComponent.Translator.SetImmediate("S124");
        Statement actualStatement = _statements[CurrentStatement];


        // The correctness flags are sized to this statement's questions, not to _panels. Unused
        // panels are hidden and never checked.
        _correctPositions = new bool[actualStatement._questions.Length];
        for (int i = 0; i < _correctPositions.Length; i++)
        {
            _correctPositions[i] = false;
        }

        _panelMovedHelp1 = -1;
        _panelMovedHelp2 = -1;

        int panelCounter = 0;
        foreach (GameObject go in _panels)
        {
            // Panels are reset to their start positions before being hidden, so a panel placed in
            // a previous statement does not stay on a goal.
            go.transform.position = _initialPanelPositions[panelCounter];
            go.SetActive(false);
            panelCounter++;
        }
        //Show the questions on the panels
        panelCounter = 0;

        foreach (string question in actualStatement._questions)
        {
            _panels[panelCounter].SetActive(true);
            _textPanels[panelCounter].text = question;
            panelCounter++;
        }


        // Answers are parsed from the displayed text, so each question string must be a
        // non-negative integer sum that matches a goal slot.
        _realSolutions = new int[actualStatement._questions.Length];

        for (int i = 0; i < _realSolutions.Length; i++)
        {
            _realSolutions[i] = GetRealSolution(actualStatement._questions[i]);
        }

        // The sign and help count reset here, so the next help in a new statement shows the sign
        // again.
        _packsCartells[CurrentPack].SetActive(false);
        _actualHelps = 0;
        base.LoadStatement();
    }
    #endregion

}
