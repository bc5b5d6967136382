/*
 * Runs a number-line exercise in two hypersteps. First the learner drags an addition or
 * subtraction sign onto one of 21 squares along a train of balls. Then they type the resulting
 * number into an input field using an on-screen numeric keyboard. Each statement gives a start
 * number, a jump size and whether to add or subtract, and both steps expect start plus or minus
 * jump. LoadHyperStep lays out labels, arrows and signs for the current step, Update makes a
 * picked-up sign follow the pointer, and the select/deselect callbacks snap it to the square found
 * by FindGoalPosition. Submitting grades through IsInputOk and passes the result to the base
 * applet inside a coroutine.
 */
using System.Collections;
using Contents.Tools;
using Core.Contents;
using static Definitions.General;
using TMPro;
using UnityEngine;

public class A8Controller : Applet

{
    #region Serializable
    /// <summary>
    /// Its first child holds two groups of jump arrows, group 0 for addition and group 1 for
    /// subtraction; only the arrow at index salt-1 of the matching group is shown.
    /// </summary>
    [SerializeField] private GameObject _fletxesEnunciat;
    [SerializeField] private GameObject _cartellInici;
    
    /// <summary>
    /// Draggable signs; only the one matching the statement's _suma is active during step 0.
    /// </summary>
    [SerializeField] private GameObject _cartellColocarSuma;
    [SerializeField] private GameObject _cartellColocarResta;
    /// <summary>
    /// Answer field for step 1; its first child carries the QuavezoInputField whose text is graded.
    /// </summary>
    [SerializeField] private GameObject _cartellHyperstep2;
    
    /// <summary>
    /// Parents that mark a sign as placed on the train or not; a successful drop moves the sign
    /// under the placed one, and pick-up, LoadHyperStep and HelpAction move it back.
    /// </summary>
    [SerializeField] private GameObject _FletxesColocadesTren;
    [SerializeField] private GameObject _FletxesNOColocadesTren;

    [SerializeField] private GameObject _submitButton;
    
    [SerializeField] private SmartDraggAnimationController _smartDragAnimation;
    
    /// <summary>
    /// Balls of the train; the child at index numero±salt is the target of the demo drag.
    /// </summary>
    [SerializeField] private GameObject _trainBalls;

    [SerializeField] private GameObject _postBackground;
    #endregion

    /// <summary>
    /// Indexed by CurrentStatement. _salt must be at least 1 because arrow child salt-1 is looked
    /// up, and for subtraction numero-salt must still be a valid ball index.
    /// </summary>
    [SerializeField] private statement[] _statements;
    [System.Serializable]
    private struct statement
    {
        public int _numero;
        public int _salt;
        public bool _suma;
    }

    #region Private Variables
    private bool _isReady;

    private Vector3 _position = Vector3.zero;

    /// <summary>
    /// Square index where the sign was dropped, or -1 while it is not placed; step 0 compares it
    /// with numero±salt.
    /// </summary>
    private int _cartellColocatPos;

    private Vector3 _originalPosition = Vector3.zero;

    private bool _cartellIsSelected = false;

    private bool _helpDone = false;

    private bool _tutorialShowed = false;

    /// <summary>
    /// Rest position of the sign below the train, restored whenever a drop misses every square.
    /// </summary>
    private Vector3 _startingPosition = new Vector3(0, -400, 0);

    /// <summary>
    /// Starts true and is flipped by both hand-animation events; while it is true on the first
    /// statement, OnArrowSelected refuses to pick the sign up.
    /// </summary>
    private bool _handAnimationActive = true;

    /// <summary>
    /// Cleared on pick-up and on submit, set again on drop, in LoadHyperStep and in HelpAction, so
    /// the sign can't be grabbed twice or moved while grading.
    /// </summary>
    private bool _isDragAllowed = true;
    private bool _isArrowDeselectedAllowed = true;
    private Camera _mainCamera;
    #endregion

    #region Initialization & Destroy
    private void Start()
    {
        OnInit();

        _isReady = true;

        Cursor.visible = true;

        LoadHyperStep();
        _mainCamera = Camera.main;
        // One handler serves both events, so each event flips the flag. OnDestroy removes both
        // handlers so the animation controller stops calling into this applet once it is
        // destroyed.
        _smartDragAnimation.OnAnimationIsCompleted += ChangeHandAnimationState;
        _smartDragAnimation.OnLoopAnimationStart += ChangeHandAnimationState;
    }

    private void OnDestroy()
    {
        _smartDragAnimation.OnAnimationIsCompleted -= ChangeHandAnimationState;
        _smartDragAnimation.OnLoopAnimationStart -= ChangeHandAnimationState;
    }

    private void ChangeHandAnimationState()
    {
        _handAnimationActive = !_handAnimationActive;
    }

    private void ChangeDragAndArrowStatus(bool status)
    {
        _isDragAllowed = status;
        _isArrowDeselectedAllowed = status;
    }

    protected override void LoadHyperStep()
    {
        base.LoadHyperStep();
        ChangeDragAndArrowStatus(true);
        // Any sign left on the train goes back under the not-placed parent, so a new step starts
        // with nothing placed.
        foreach (Transform child in _FletxesColocadesTren.transform)//tots els fills a NO colocats
        {
            child.transform.SetParent(_FletxesNOColocadesTren.transform);
        }


        if (CurrentHyperStep == 0)
        {
            StatementTextComponent.Translator.SetImmediate("S30");
            _cartellColocatPos = -1;
            _submitButton.gameObject.SetActive(false);
            Keyboard.CloseAnimatedNumericKeyboard();
            _fletxesEnunciat.SetActive(true);
            _postBackground.SetActive(true);

            _helpDone = false;
            _cartellIsSelected = false;

            _position = Vector3.zero;

            _cartellInici.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _statements[CurrentStatement]._numero.ToString();

            _cartellColocarSuma.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "";
            _cartellColocarResta.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "";
            if (_cartellHyperstep2.activeSelf)
            {
                _cartellHyperstep2.transform.GetChild(0).GetComponent<QuavezoInputField>().AttachedText.text = "";
            }

            _cartellColocarSuma.SetActive(false);
            _cartellColocarResta.SetActive(false);
            _cartellHyperstep2.SetActive(false);

            foreach (Transform child in _fletxesEnunciat.transform.GetChild(0).GetChild(0))
            {
                child.gameObject.SetActive(false);
            }
            foreach (Transform child in _fletxesEnunciat.transform.GetChild(0).GetChild(1))
            {
                child.gameObject.SetActive(false);
            }

            // Only the arrow for this jump size is shown. The start label sits at -521.5 +
            // (numero+1)*52 and the answer field at numero±salt squares; for numero 5, salt 3,
            // addition, the label lands at x -209.5 and the field at x -105.5.
            if (_statements[CurrentStatement]._suma)
            {
                (_fletxesEnunciat.transform.GetChild(0).GetChild(0)).transform.GetChild(_statements[CurrentStatement]._salt - 1).gameObject.SetActive(true);
                _cartellInici.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + (_statements[CurrentStatement]._numero + 1) * 52, 25, 0);
                _cartellHyperstep2.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + (_statements[CurrentStatement]._numero + _statements[CurrentStatement]._salt) * 52, 25, 0);
                _originalPosition = _cartellColocarSuma.transform.localPosition = _startingPosition;
                _cartellColocarSuma.SetActive(true);
                // The sign's own jump arrows start hidden; HelpAction reveals the one for salt.
                foreach (Transform child in _cartellColocarSuma.transform.GetChild(1).GetChild(0))
                {
                    child.gameObject.SetActive(false);
                }
            }
            else
            {
                (_fletxesEnunciat.transform.GetChild(0).GetChild(1)).transform.GetChild(_statements[CurrentStatement]._salt - 1).gameObject.SetActive(true);
                _cartellInici.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + (_statements[CurrentStatement]._numero + 1) * 52, 25, 0);
                _cartellHyperstep2.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + (_statements[CurrentStatement]._numero - _statements[CurrentStatement]._salt) * 52, 25, 0);
                _originalPosition = _cartellColocarResta.transform.localPosition = _startingPosition;
                _cartellColocarResta.SetActive(true);
                foreach (Transform child in _cartellColocarResta.transform.GetChild(1).GetChild(0))
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
        else//CurrentHyperStep == 1
        {
            _fletxesEnunciat.SetActive(false);
            _postBackground.SetActive(false);
            Keyboard.OpenAnimatedNumericKeyboard();
            _submitButton.gameObject.SetActive(true);
            _cartellHyperstep2.transform.GetChild(0).GetComponent<QuavezoInputField>().AttachedText.text = "";
            _cartellHyperstep2.transform.GetChild(0).GetComponent<QuavezoInputField>().ManualSelect();
            if (_statements[CurrentStatement]._suma)
            {
                // In step 1 the field moves one square further right, matching the start label's
                // +1 offset; numero 5, salt 3 gives -521.5 + 9*52 = -53.5.
                _cartellHyperstep2.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + (_statements[CurrentStatement]._numero + _statements[CurrentStatement]._salt + 1) * 52, 25, 0);
            }
            else
            {
                _cartellHyperstep2.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + (_statements[CurrentStatement]._numero - _statements[CurrentStatement]._salt + 1) * 52, 25, 0);
            }
            _cartellHyperstep2.SetActive(true);

            if (_statements[CurrentStatement]._suma)
            {
                _cartellColocarSuma.transform.position = _originalPosition;
            }
            else
            {
                _cartellColocarResta.transform.position = _originalPosition;
            }
            // Both signs are hidden in step 1 because only the typed answer is graded there.
            _cartellColocarSuma.SetActive(false);
            _cartellColocarResta.SetActive(false);
        }


        // On the first statement the hand animation drags the matching sign onto the ball that is
        // the correct answer.
        if (IsFirstStatement == true)
        {
            if (_statements[CurrentStatement]._suma)
            {
                _smartDragAnimation.StartAnimation(_cartellColocarSuma, _trainBalls.transform.GetChild(_statements[CurrentStatement]._numero + _statements[CurrentStatement]._salt).gameObject, true);
            }
            else
            {
                _smartDragAnimation.StartAnimation(_cartellColocarResta, _trainBalls.transform.GetChild(_statements[CurrentStatement]._numero - _statements[CurrentStatement]._salt).gameObject, true);
            }


        }
    }


    #endregion

    private RectTransform _rectTransform;
    private Vector3 _lastAnchoredPosition;
    #region Update and Coroutines
    private void Update()
    {

        if (_cartellIsSelected)
        {
            // The pointer's screen position is converted to world space at z 0. The anchored z is
            // then zeroed as well, so the dragged UI element stays in the canvas plane.
            _position = Input.mousePosition;
            _position.z = 0;
            _position = _mainCamera.ScreenToWorldPoint(_position);
            _position.z = 0;
            if (_statements[CurrentStatement]._suma)
            {
                _cartellColocarSuma.transform.position = _position;
                _rectTransform = _cartellColocarSuma.GetComponent<RectTransform>();
            }
            else
            {
                _cartellColocarResta.transform.position = _position;
                _rectTransform = _cartellColocarResta.GetComponent<RectTransform>();
            }
            _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
            _lastAnchoredPosition.z = 0;
            _rectTransform.anchoredPosition3D = _lastAnchoredPosition;

        }
    }

    IEnumerator ResultAnimation(bool result)
    {
        // _isReady is false while the base submit handler runs, so a submit arriving during that
        // call is ignored by OnSubmitButtonClick.
        _isReady = false;

        LastResult = result;
        base.OnSubmitButtonClick();

        _isReady = true;
        yield return null;

    }

    #endregion

    #region Calls
    public override void OnSubmitButtonClick()
    {
        // Drag and deselect are turned off before the checks below, so they stay off even when the
        // click is rejected, until LoadHyperStep or HelpAction turns them on again.
        ChangeDragAndArrowStatus(false);
        if (!_isReady || CurrentState == State.completed)
            return;
        // An empty answer in step 1 is ignored rather than graded as wrong.
        if (CurrentHyperStep == 1 && _cartellHyperstep2.transform.GetChild(0).GetComponent<QuavezoInputField>().AttachedText.text == "")
        {
            return;
        }
        bool value = IsInputOk();

        StartCoroutine(ResultAnimation(value));
    }
    /// <summary>
    /// Maps a sign position to a square index from 0 to 20, or -1. The y coordinate must lie
    /// between -160 and 120. Square centres start at x -521.5 and are 52 apart, and each square
    /// accepts x strictly within 26 of its centre. For example, x 0 matches square 10, whose centre
    /// is -1.5. A point exactly on a boundary, such as x 24.5, matches neither neighbour and yields
    /// -1.
    /// </summary>
    private int FindGoalPosition(Vector3 positionCartell)
    {
        bool goalFound = false;
        int numQuadrat = 0;
        float qX = -521.5f;

        if (positionCartell.y > 120 || positionCartell.y < -160)
            return -1;

        // The loop ends once qX passes 521.5, so the last square tested is 20, at 518.5.
        while (!goalFound && qX <= 521.5f)//pos x de cada quadrat canvi de 52
        {
            if (qX - 26 < positionCartell.x && qX + 26 > positionCartell.x)//arrossegant inici de cartell pot estar fins a 52/2 a l'esquerra o dreta del quadrat
            {
                goalFound = true;
            }
            else
            {
                numQuadrat++;
                qX = -521.5f + numQuadrat * 52;
            }
        }
        if (goalFound)// "hem trobat un possible quadrat"
        {
            if (numQuadrat <= 20)//"el quadrat esta dins del nostre rang"
            {
                return numQuadrat;
            }
            return -1;//intent sortir del rang per la dreta
        }
        return -1;//fora del rang
    }

    /// <summary>
    /// Call From Trigger Event OnSelect
    /// </summary>
    public void OnArrowSelected()
    {

        // While the demo hand has the flag set on the first statement, the learner can't take the
        // sign.
        if (_handAnimationActive == true && IsFirstStatement == true)
        {
            return;
        }

        if (!_isDragAllowed)
        {
            return;
        }
        _isDragAllowed = false;

        // Stops the looping demo as soon as the learner picks the sign up.
        if (IsFirstStatement == true)
        {
            _smartDragAnimation.EndLoopAnimation();
        }

        _cartellIsSelected = true;
        // An addition sign that is still unplaced starts dragging as it is. Otherwise the sign is
        // lifted off the train by moving it back under the not-placed parent.
        if (_statements[CurrentStatement]._suma && _cartellColocarSuma.transform.parent == _FletxesNOColocadesTren.transform)
        {
            FindGoalPosition(_cartellColocarSuma.transform.localPosition);
            return;
        }
        if (_statements[CurrentStatement]._suma)
        {
            _cartellColocarSuma.transform.SetParent(_FletxesNOColocadesTren.transform);
        }
        else
        {
            _cartellColocarResta.transform.SetParent(_FletxesNOColocadesTren.transform);
        }
    }

    /// <summary>
    /// Call From Trigger Event OnDeselect
    /// </summary>
    public void OnArrowDeselected()
    {
        // Ignored after a submit until the flag is turned on again.
        if (!_isArrowDeselectedAllowed)
        {
            return;
        }
        // Starts at -1 so that a deselect without an active drag sends the sign back to its rest
        // position.
        var position = -1;
        if (_cartellIsSelected == true)
        {
            if (_statements[CurrentStatement]._suma)
            {
                position = FindGoalPosition(_cartellColocarSuma.transform.localPosition);
            }
            else
            {
                position = FindGoalPosition(_cartellColocarResta.transform.localPosition);
            }
        }
        if (position == -1)//si el resultat de trobar posicio es -1 = la fletxa esta mal posicionada 
        {
            // A miss hides submit and clears the placement, so nothing can be graded until a valid
            // drop.
            _submitButton.gameObject.SetActive(false);
            _cartellColocatPos = -1;
            if (_statements[CurrentStatement]._suma)
            {
                _cartellColocarSuma.transform.localPosition = _originalPosition = _startingPosition;
            }
            else
            {
                _cartellColocarResta.transform.localPosition = _originalPosition = _startingPosition;
            }
        }
        else// si el resultat de la funcio es un nombre
        {
            _submitButton.gameObject.SetActive(true);
            _cartellColocatPos = position;
            if (_statements[CurrentStatement]._suma)
            {
                _cartellColocarSuma.transform.SetParent(_FletxesColocadesTren.transform);
                // Snaps to x = -505 + position*52 and y 30 under the placed parent; square 8, for
                // example, gives x -89.
                _cartellColocarSuma.transform.localPosition = new Vector3(-505 + position * 52, 30, 0);
            }
            else
            {
                _cartellColocarResta.transform.SetParent(_FletxesColocadesTren.transform);
                _cartellColocarResta.transform.localPosition = new Vector3(-505 + position * 52, 30, 0);
            }
        }
        // Ends the drag and allows the next pick-up.
        _cartellIsSelected = false;
        _isDragAllowed = true;
    }

    /// <summary>
    /// Step 0 compares the dropped square with numero±salt. Step 1 compares the typed text with the
    /// decimal ToString of that value, so "05" or added spaces don't match. For subtraction with
    /// numero 5 and salt 3, square 2 or the text "2" passes.
    /// </summary>
    private bool IsInputOk()
    {
        if (CurrentHyperStep == 0)
        {
            if (_statements[CurrentStatement]._suma)
            {
                if (_cartellColocatPos == _statements[CurrentStatement]._numero + _statements[CurrentStatement]._salt)
                    return true;
            }
            else
            {
                if (_cartellColocatPos == _statements[CurrentStatement]._numero - _statements[CurrentStatement]._salt)
                    return true;
            }
        }
        else
        {
            if (_statements[CurrentStatement]._suma)
            {
                if (((_statements[CurrentStatement]._numero + _statements[CurrentStatement]._salt).ToString()) ==
                _cartellHyperstep2.transform.GetChild(0).GetComponent<QuavezoInputField>().AttachedText.text)
                    return true;
            }
            else
            {
                if (((_statements[CurrentStatement]._numero - _statements[CurrentStatement]._salt).ToString()) ==
                _cartellHyperstep2.transform.GetChild(0).GetComponent<QuavezoInputField>().AttachedText.text)
                    return true;
            }
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Returns step 0 to an unplaced state: it clears the placement, hides the statement arrows and
    /// submit, and re-enables dragging. The sign goes back to its rest position under the
    /// not-placed parent, showing the arrow for salt that LoadHyperStep leaves hidden.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        _helpDone = true;

        _cartellColocatPos = -1;
        _fletxesEnunciat.SetActive(false);
        _submitButton.gameObject.SetActive(false);
        StatementTextComponent.Translator.SetImmediate("S30");
        ChangeDragAndArrowStatus(true);

        if (_statements[CurrentStatement]._suma)
        {
            (_cartellColocarSuma.transform).SetParent(_FletxesNOColocadesTren.transform);
            _originalPosition = _cartellColocarSuma.transform.localPosition = _startingPosition;
            _cartellColocarSuma.SetActive(true);
            foreach (Transform child in _cartellColocarSuma.transform.GetChild(1).GetChild(0))
            {
                child.gameObject.SetActive(false);
            }
            _cartellColocarSuma.transform.GetChild(1).GetChild(0).GetChild(_statements[CurrentStatement]._salt - 1).gameObject.SetActive(true);
        }
        else
        {
            (_cartellColocarResta.transform).SetParent(_FletxesNOColocadesTren.transform);
            _originalPosition = _cartellColocarResta.transform.localPosition = _startingPosition;
            _cartellColocarResta.SetActive(true);
            foreach (Transform child in _cartellColocarResta.transform.GetChild(1).GetChild(0))
            {
                child.gameObject.SetActive(false);
            }
            _cartellColocarResta.transform.GetChild(1).GetChild(0).GetChild(_statements[CurrentStatement]._salt - 1).gameObject.SetActive(true);
        }

    }


}
