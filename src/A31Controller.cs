/*
 * Runs a two-stage number-track exercise driven by the current entry of _statements. In hyperstep
 * 0 the player drags an addition or subtraction arrow sign along a track of 21 slots spaced 52
 * units apart. OnArrowDeselected snaps the sign to a slot index, and IsInputOk later compares that
 * index with the expected slot. In hyperstep 1 the player types the result, which IsInputOk
 * compares as text with _numero plus or minus _salt. Start builds the track and subscribes the
 * tutorial handlers before LoadHyperStep lays out the signs, and OnDestroy removes those handlers.
 */
using System.Collections;
using Core.Contents;
using Definitions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class A31Controller : Applet
{
    /// <summary>
    /// Serialized so each exercise is set in the inspector. _salt is used as the child index _salt
    /// - 1 among arrow variants, so it must be at least 1 and no larger than the number of
    /// variants.
    /// </summary>
    [System.Serializable]
    private struct statement
    {
        /// <summary>
        /// Only its last digit (_numero % 10) picks the start slot; the full value is used for the
        /// typed answer.
        /// </summary>
        public int _numero;
        public int _salt;
        /// <summary>
        /// True selects the addition sign, arrows and tutorial pages; false selects the subtraction
        /// ones.
        /// </summary>
        public bool _suma;
    }

    [SerializeField] private GameObject _LiniesReferencia;
    [SerializeField] private GameObject _fletxesEnunciat;
    [SerializeField] private GameObject _cartellInici;
    [SerializeField] private GameObject _cartellColocarSuma;
    [SerializeField] private GameObject _cartellColocarResta;
    [SerializeField] private GameObject _cartellHyperstep2;
    /// <summary>
    /// Signs dropped on the track are parented here; LoadHyperStep and HelpAction move them back
    /// under _FletxesNOColocadesTren.
    /// </summary>
    [SerializeField] private GameObject _FletxesColocadesTren;
    [SerializeField] private GameObject _FletxesNOColocadesTren;
    [SerializeField] private QuavezoInputField _inputText;
    [SerializeField] private RectTransform _sumRectTransform;
    [SerializeField] private RectTransform _substractionRectTransform;
    [SerializeField] private statement[] _statements;
    [SerializeField] private GameObject _controlClick;
    [SerializeField] private GameObject _cartellsBackground;

    /// <summary>
    /// World-space pointer position, recomputed each frame while a sign is being dragged.
    /// </summary>
    private Vector3 _position = Vector3.zero;
    /// <summary>
    /// World position the active sign returns to on an invalid drop, on help and in hyperstep 1. It
    /// is captured in LoadHyperStep before any drag can move the sign.
    /// </summary>
    private Vector3 _originalPosition = Vector3.zero;


    /// <summary>
    /// False until Start runs and while ManageResult is evaluating, so submits and drops are
    /// ignored at those times.
    /// </summary>
    private bool _isReady = false;
    /// <summary>
    /// Slot index 0 to 20 where the sign was dropped, or -1 when nothing is placed.
    /// </summary>
    private int _cartellColocatPos = -1;
    private bool _cartellIsSelected = false;
    /// <summary>
    /// Cleared on pick-up and restored on drop, so a second pick-up cannot begin before the first
    /// one ends.
    /// </summary>
    private bool _isDragAllowed = true;
    private bool _ajuda1Feta = false;
    private UnityEngine.Camera _mainCamera;
    private RectTransform _rectTransform;
    private Vector3 _lastAnchoredPosition;

    /// <summary>
    /// Chooses the tutorial composition: 0 or 1 for addition and 2 or 3 for subtraction, using the
    /// second of each pair in hyperstep 1.
    /// </summary>
    private void OnStartTutorial()
    {
        if (_statements[CurrentStatement]._suma)
        {
            TutorialComponent.ChangeTutorialComposition(CurrentHyperStep == 0 ? 0 : 1);
        }
        else
        {
            TutorialComponent.ChangeTutorialComposition(CurrentHyperStep == 0 ? 2 : 3);
        }
    }
    /// <summary>
    /// When the tutorial closes in hyperstep 1, focus moves to the answer field so typing can start
    /// at once.
    /// </summary>
    public void TancaTutorial()
    {
        if (CurrentHyperStep == 1)
        {
            _inputText.ManualSelect();
        }
    }

    private void Start()
    {
        base.OnInit();
        _isReady = true;

        Cursor.visible = true;
        _mainCamera = Camera.main;
        if (_LiniesReferencia != null)
        {
            // Builds 21 grey marks, one per slot index 0 to 20, at x = -521.5 + i * 52. Mark 0
            // sits at -521.5 and mark 20 at 518.5, the same spacing that FindGoalPosition and the
            // sign layout use.
            for (int i = 0; i < 21; i++)
            {
                var go = new GameObject();
                go.AddComponent<Image>().color = new Color32(160, 160, 160, 255);
                go.GetComponent<RectTransform>().SetParent(_LiniesReferencia.transform);
                go.transform.localScale = Vector3.one;

                go.transform.localPosition = new Vector3(-521.5f + i * 52, -58, 0);
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(10, 50);
                go.SetActive(true);
            }
            // Once the marks are added, the container's first child is hidden.
            _LiniesReferencia.transform.GetChild(0).gameObject.SetActive(false);
        }

        // Subscribed here and removed in OnDestroy, so the handlers do not outlive this object.
        TutorialComponent.OnClose += TancaTutorial;
        TutorialComponent.OnOpen += OnStartTutorial;
        TutorialComponent.gameObject.SetActive(true);

        LoadHyperStep();
    }

    /// <summary>
    /// Resets the board for the current statement and hyperstep. It is called from Start, and the
    /// base version runs first.
    /// </summary>
    protected override void LoadHyperStep()
    {
        base.LoadHyperStep();

        // Restart de les fletxes
        foreach (Transform t in _FletxesColocadesTren.transform)
        {
            t.transform.SetParent(_FletxesNOColocadesTren.transform);
        }

        // The answer text goes back to black after ManageResult has coloured it red or green.
        _inputText.AttachedText.color = Color.black;
        if (CurrentHyperStep == 0)
        {
            StatementTextComponent.Translator.SetImmediate("S117");

            _cartellColocatPos = -1;
            if (_cartellsBackground != null)
                _cartellsBackground.SetActive(true);
            SubmitButton.gameObject.SetActive(false);

            Keyboard.CloseAnimatedNumericKeyboard();

            _fletxesEnunciat.SetActive(true);

            _ajuda1Feta = false;

            _cartellIsSelected = false;
            _position = Vector3.zero;

            // The start sign shows the full number, not only the digit used for its slot.
            _cartellInici.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _statements[CurrentStatement]._numero.ToString();
            _cartellColocarSuma.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "";
            _cartellColocarResta.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "";
            _inputText.AttachedText.text = "";
            _cartellColocarSuma.SetActive(false);
            _cartellColocarResta.SetActive(false);
            _cartellHyperstep2.SetActive(false);

            foreach (Transform t in _fletxesEnunciat.transform.GetChild(0).GetChild(0))
            {
                t.gameObject.SetActive(false);
            }

            foreach (Transform t in _fletxesEnunciat.transform.GetChild(0).GetChild(1))
            {
                t.gameObject.SetActive(false);
            }

            // Only the arrow for this jump size (child _salt - 1) is shown. The start sign sits at
            // slot _numero % 10 and the target sign _salt slots to its right. For _numero 23 and
            // _salt 4, the start is slot 3 at x -365.5 and the target is slot 7 at x -157.5.
            if (_statements[CurrentStatement]._suma)
            {
                _fletxesEnunciat.transform.GetChild(0).GetChild(0).transform.GetChild(_statements[CurrentStatement]._salt - 1).gameObject.SetActive(true);

                _cartellInici.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + (_statements[CurrentStatement]._numero % 10) * 52, 25, 0);

                _cartellHyperstep2.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + ((_statements[CurrentStatement]._numero % 10) + _statements[CurrentStatement]._salt) * 52, 25, 0);

                // Captured while the sign still sits at its starting place, before any drag moves
                // it.
                _originalPosition = _cartellColocarSuma.transform.position;

                _cartellColocarSuma.SetActive(true);
                // Hides the arrows inside the sign; HelpAction later turns on the one that matches
                // _salt.
                foreach (Transform t in _cartellColocarSuma.transform.GetChild(1).GetChild(0))
                {
                    t.gameObject.SetActive(false);
                }
            }
            else
            {
                // Subtraction starts ten slots further right so the leftward jump stays on the
                // track. For _numero 23 and _salt 4, the start is slot 13 at x 154.5 and the
                // target is slot 9 at x -53.5.
                _fletxesEnunciat.transform.GetChild(0).GetChild(1).transform.GetChild(_statements[CurrentStatement]._salt - 1).gameObject.SetActive(true);

                _cartellInici.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + ((_statements[CurrentStatement]._numero % 10) + 10) * 52, 25, 0);

                _cartellHyperstep2.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + (((_statements[CurrentStatement]._numero % 10) + 10) - _statements[CurrentStatement]._salt) * 52, 25, 0);
                _originalPosition = _cartellColocarResta.transform.position;

                _cartellColocarResta.SetActive(true);
                foreach (Transform t in _cartellColocarResta.transform.GetChild(1).GetChild(0))
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // In hyperstep 1 the target sign marks where the jump ended and the player types the
            // number.
            StatementTextComponent.Translator.SetImmediate("S119");

            if (_cartellsBackground != null)
                _cartellsBackground.SetActive(false);
            _fletxesEnunciat.SetActive(false);

            // Only the addition layout is recomputed here; the subtraction position stays as
            // hyperstep 0 set it.
            if(_statements[CurrentStatement]._suma)
                _cartellHyperstep2.GetComponent<RectTransform>().localPosition = new Vector3(-521.5f + ((_statements[CurrentStatement]._numero % 10) + _statements[CurrentStatement]._salt) * 52, 25, 0);

            _cartellHyperstep2.SetActive(true);

            // Puts the dragged sign back at its start before both signs are hidden.
            if (_statements[CurrentStatement]._suma)
            {
                _cartellColocarSuma.transform.position = _originalPosition;
            }
            else
            {
                _cartellColocarResta.transform.position = _originalPosition;
            }

            _cartellColocarSuma.SetActive(false);
            _cartellColocarResta.SetActive(false);

            SubmitButton.gameObject.SetActive(true);


            // On the first statement the tutorial opens first, and TancaTutorial focuses the input
            // when it closes; on later statements the input is focused directly.
            if (IsFirstStatement)
            {
                TutorialComponent.gameObject.SetActive(true);
            }
            else
            {
                _inputText.ManualSelect();
            }
        }

        _controlClick.SetActive(false);
    }

    /// <summary>
    /// While a sign is held, it follows the pointer converted to world space. Afterwards the
    /// anchored z of the matching RectTransform is reset to 0, clearing any depth offset the
    /// conversion left.
    /// </summary>
    private void Update()
    {
        if (_cartellIsSelected)
        {
            _position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            _position.z = 0f;
            if (_statements[CurrentStatement]._suma)
            {
                _cartellColocarSuma.transform.position = _position;
                _rectTransform = _sumRectTransform;
                _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
                _lastAnchoredPosition.z = 0f;
                _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
            }
            else
            {
                _cartellColocarResta.transform.position = _position;
                _rectTransform = _substractionRectTransform;
                _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
                _lastAnchoredPosition.z = 0f;
                _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
            }
        }

        // In hyperstep 1 the submit button is shown only while the answer field has text, and it
        // is toggled only when that state changes.
        if (CurrentHyperStep > 0)
        {
            if (!string.IsNullOrEmpty(_inputText.AttachedText.text) && !SubmitButton.gameObject.activeSelf)
            {
                SubmitButton.gameObject.SetActive(true);
            }
            else if (string.IsNullOrEmpty(_inputText.AttachedText.text) && SubmitButton.gameObject.activeSelf)
            {
                SubmitButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Used after a wrong typed answer: keeps the UI locked for 2 seconds while the correct answer
    /// is shown, then submits through the base class.
    /// </summary>
    IEnumerator DelayedSubmit()
    {
        LockUI();
        yield return new WaitForSeconds(2f);
        UnLockUI();
        base.OnSubmitButtonClick();
    }

    public override void OnSubmitButtonClick()
    {
        // Ignored before Start, once the applet is completed, and while the UI is locked or
        // ManageResult is running (_isReady is false then).
        if (!_isReady || CurrentState == State.completed || UI.IsLocked) return;
        // Started by name, so this string must match the coroutine's method name.
        StartCoroutine("ManageResult");
    }

    /// <summary>
    /// Evaluates the answer, stores it in LastResult and submits. A wrong typed answer turns red;
    /// after 2 seconds it is replaced in green by the correct value, and DelayedSubmit submits 2
    /// seconds later. Dragging and submits are restored 2.5 seconds after either branch finishes.
    /// </summary>
    IEnumerator ManageResult()
    {
        LockUI();
        _isDragAllowed = false;
        _isReady = false;

        var result = IsInputOk();

        LastResult = result;

        // A wrong placement in hyperstep 0 takes the else branch and is submitted at once with
        // LastResult false.
        if (CurrentHyperStep != 0 && !LastResult)
        {
            _inputText.AttachedText.color = Color.red;
            if (_statements[CurrentStatement]._suma)
            {
                yield return new WaitForSeconds(2f);
                _inputText.AttachedText.color = Color.green;
                _inputText.AttachedText.text = (_statements[CurrentStatement]._numero + _statements[CurrentStatement]._salt).ToString();
            }
            else
            {
                yield return new WaitForSeconds(2f);
                _inputText.AttachedText.color = Color.green;
                // For _numero 23 and _salt 4 this shows 19.
                _inputText.AttachedText.text = (_statements[CurrentStatement]._numero - _statements[CurrentStatement]._salt).ToString();
            }
            StartCoroutine(DelayedSubmit());
        }
        else
        {
            _inputText.AttachedText.color = Color.green;
            base.OnSubmitButtonClick();
        }
        yield return new WaitForSeconds(2.5f);

        _isDragAllowed = true;
        _isReady = true;
        UnLockUI();
    }


    /// <summary>
    /// Maps a local position to a slot index. It rejects y above 120 or below -160, then steps
    /// through slot centres -521.5 + res * 52 until x lies strictly within 26 of one. For x -150,
    /// slot 7 (centre -157.5) matches. An x exactly halfway between two centres, or outside the
    /// outer edges, returns -1.
    /// </summary>
    private int FindGoalPosition(Vector3 positionCartell)
    {
        bool isFinded = false;
        float pos = -1 * 521.5f;
        int res = 0;
        if ((positionCartell.y > 120) || (positionCartell.y < -160))
        {
            return -1;
        }

        while (isFinded == false && pos <= 521.5f)
        {
            if (pos - 26 < positionCartell.x && pos + 26 > positionCartell.x)
            {
                isFinded = true;
            }
            else
            {
                res++;
                pos = -1 * 521.5f + res * 52;
            }
        }
        if (isFinded == false)
        {
            return -1;
        }

        int restaPerComprovar = 0;
        if (res + restaPerComprovar > (20))
        {
            return -1;
        }

        return res;
    }

    /// <summary>
    /// Called on pick-up: starts the drag that Update drives and moves the sign under
    /// _FletxesColocadesTren.
    /// </summary>
    public void OnArrowSelected()
    {
        if (!_isDragAllowed)
        {
            return;
        }
        _isDragAllowed = false;


        _cartellIsSelected = true;
        if(_statements[CurrentStatement]._suma && (_cartellColocarSuma.transform.parent == _FletxesColocadesTren.transform))
        {
            FindGoalPosition(_cartellColocarSuma.transform.localPosition);
        }
        else if(_statements[CurrentStatement]._suma)
        {
            _cartellColocarSuma.transform.SetParent(_FletxesColocadesTren.transform);
        }
        else
        {
            _cartellColocarResta.transform.SetParent(_FletxesColocadesTren.transform);
        }
            
    }

    /// <summary>
    /// On drop, a valid slot snaps the sign to that slot at y 25 and shows submit. If there is no
    /// valid slot or no drag in progress, the sign returns to _originalPosition, the placement is
    /// cleared and submit is hidden.
    /// </summary>
    public void OnArrowDeselected()
        {

            // Drops during ManageResult are ignored, leaving _isDragAllowed as ManageResult set
            // it.
            if (!_isReady)
            {
                return;
            }

            int newPos = -1;

            if (_cartellIsSelected)
            {
                if (_statements[CurrentStatement]._suma)
                {
                    newPos = FindGoalPosition(_cartellColocarSuma.transform.localPosition);
                }
                else
                {
                    newPos = FindGoalPosition(_cartellColocarResta.transform.localPosition);
                }
            }

            if (newPos == -1)
            {
                SubmitButton.gameObject.SetActive(false);

                _cartellColocatPos = -1;
                if (_statements[CurrentStatement]._suma)
                {

                    _cartellColocarSuma.transform.position = _originalPosition;
                }
                else
                {
                    _cartellColocarResta.transform.position = _originalPosition;
                }

            }
            else
            {
                SubmitButton.gameObject.SetActive(true);

                _cartellColocatPos = newPos;
                if (_statements[CurrentStatement]._suma)
                {
                    _cartellColocarSuma.transform.SetParent(_FletxesColocadesTren.transform);


                    _cartellColocarSuma.transform.localPosition = new Vector3(-521.5f + (newPos) * 52, 25, 0);

                }
                else
                {
                    _cartellColocarResta.transform.SetParent(_FletxesColocadesTren.transform);
                    _cartellColocarResta.transform.localPosition = new Vector3(-521.5f + newPos * 52, 25, 0);
                }

            }

            _cartellIsSelected = false;
            _isDragAllowed = true;

        }

    #region A3-1-B REFACTOR

    /// <summary>
    /// Hyperstep 0 compares the dropped slot with the target slot: _numero % 10 + _salt for
    /// addition, _numero % 10 + 10 - _salt for subtraction. Hyperstep 1 compares the typed text
    /// with the exact decimal result, so for 19 the input "019" or "19 " counts as wrong.
    /// </summary>
    private bool IsInputOk()
    {
        if(CurrentHyperStep == 0)
        {
            if (_statements[CurrentStatement]._suma)
            {
                if (_cartellColocatPos == ((_statements[CurrentStatement]._numero % 10) + _statements[CurrentStatement]._salt))
                {
                    return true;
                }
            }
            else
            {
                if (_cartellColocatPos == ((_statements[CurrentStatement]._numero % 10) + 10 - _statements[CurrentStatement]._salt))
                {
                    return true;
                }
            }
        }
        else
        {
            if (_statements[CurrentStatement]._suma)
            {
                return ((_statements[CurrentStatement]._numero + _statements[CurrentStatement]._salt).ToString() == _inputText.AttachedText.text);
            }
            else
            {
                return ((_statements[CurrentStatement]._numero - _statements[CurrentStatement]._salt).ToString() == _inputText.AttachedText.text);
            }
        }

        return false;
    }

    #endregion

    /// <summary>
    /// Withdraws any placed sign to its start under _FletxesNOColocadesTren and hides the statement
    /// arrows and the submit button. Inside the sign it shows only the arrow for _salt, so the
    /// player must drag again.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);

        _ajuda1Feta = true;
        _cartellColocatPos = -1; //aixo es per si es clica a la ajuda un cop ja s'ha posat el cartell
        _fletxesEnunciat.SetActive(false);
        SubmitButton.gameObject.SetActive(false);

        if (_statements[CurrentStatement]._suma)
        {
            _cartellColocarSuma.transform.SetParent(_FletxesNOColocadesTren.transform);
            _cartellColocarSuma.transform.position = _originalPosition;
            _cartellColocarSuma.SetActive(true);

            // posar fletxa colocada en el offset
            foreach (Transform t in _cartellColocarSuma.transform.GetChild(1).GetChild(0))
            {
                t.gameObject.SetActive(false);
            }

            _cartellColocarSuma.transform.GetChild(1).GetChild(0).GetChild(_statements[CurrentStatement]._salt - 1).gameObject.SetActive(true);
        }
        else
        {
            _cartellColocarResta.transform.SetParent(_FletxesNOColocadesTren.transform);
            _cartellColocarResta.transform.position = _originalPosition;
            _cartellColocarResta.SetActive(true);

            // posar fletxa colocada en el offset
            foreach (Transform t in _cartellColocarResta.transform.GetChild(1).GetChild(0))
            {
                t.gameObject.SetActive(false);
            }

            _cartellColocarResta.transform.GetChild(1).GetChild(0).GetChild(_statements[CurrentStatement]._salt - 1).gameObject.SetActive(true);
        }

    }    
    
    /// <summary>
    /// Removes the handlers that Start subscribed.
    /// </summary>
    private void OnDestroy()
    {
        TutorialComponent.OnClose -= TancaTutorial;
        TutorialComponent.OnOpen -= OnStartTutorial;
    }
}
