/*
 * Runs a hundred-cell number grid exercise: each statement fills the cells with an arithmetic
 * sequence from a start number and interval, empties the asked numbers for the player to type, and
 * in some packs hides every cell except a set of visible numbers. Text cells and red marker cells
 * are parallel child lists indexed through CellIndex, so cell k in one grid lines up with cell k
 * in the other. When the keyboard reports a filled field, focus moves to the next empty input.
 * Submitting checks the typed strings against the asked numbers and marks errors in red, and the
 * help steps reveal a neighbouring cell, one answer or all answers for a few seconds. The _isReady
 * flag and LockUI/UnLockUI keep one submission from overlapping another while its coroutine waits.
 * _incorrectNumbers carries wrong answers from the check into the help and final-reveal steps
 * until the next statement clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = UnityEngine.Random;


public class A21Controller : global::Core.Contents.Applet
{
    /// <summary>
    /// One exercise item, set in the inspector and picked by CurrentStatement; all four fields are
    /// read against the same sequence so that CellIndex can place any of its numbers.
    /// </summary>
    [System.Serializable]
    private struct Statement
    {
        /// <summary>
        /// Numbers left showing in the packs that hide the grid; each should lie on the sequence,
        /// or CellIndex truncates it onto a nearby cell.
        /// </summary>
        public int[] _visibleNumbers;
        /// <summary>
        /// Numbers the player must type; the MaxCharacters pass in LoadStatement pairs them with
        /// active red cells in child order, so they need to be listed in the same order as their
        /// cells.
        /// </summary>
        public int[] _askedNumbers;
        /// <summary>
        /// First value of the sequence, written into cell 0.
        /// </summary>
        public int _startNumber;
        /// <summary>
        /// Step between neighbouring cells; CellIndex divides by it, so zero makes every lookup
        /// throw a divide-by-zero exception.
        /// </summary>
        public int _interval;
    }
    [SerializeField] private Statement[] _statements;
    /// <summary>
    /// True while no submission coroutine is running; OnSubmitButtonClick ignores clicks while it
    /// is false.
    /// </summary>
    private bool _isReady;

    [SerializeField] private GameObject _blueGrid = null;
    /// <summary>
    /// Backdrop shown only in the packs that hide the grid.
    /// </summary>
    [SerializeField] private GameObject _blackGrid = null;
    /// <summary>
    /// Red marker cells, one per text cell at the same child index; an active one flags an asked
    /// cell, and its Image colour equal to _wrongColor flags a wrong answer.
    /// </summary>
    [SerializeField] private GameObject _redGrid = null;
    /// <summary>
    /// Input cells holding the sequence; LoadStatement reaches children 0 to 99, so it needs at
    /// least 100 of them.
    /// </summary>
    [SerializeField] private GameObject _textGrid=null;
    [SerializeField] private Sprite _inputAnswerNormalSprite = null;
    [SerializeField] private Sprite _inputAnswerCornerSprite = null;
    [SerializeField] private AudioClip _statementAudio=null;
    /// <summary>
    /// Asked numbers found wrong by IsInputCorrect, appended on every check and emptied only in
    /// LoadStatement, so a number can appear more than once.
    /// </summary>
    private List<int> _incorrectNumbers;
    /// <summary>
    /// Pale red marking a wrong cell; equality with it decides whether a red cell is in the error
    /// state.
    /// </summary>
    private Color32 _wrongColor;
    void Start()
    {
        OnInit();
        _isReady = true;
        _incorrectNumbers = new List<int>();
        _wrongColor = new Color32(255, 175, 175, 255);
        // Every filled field reports here so focus can move on to the next empty cell.
        NumericKeyBoard.Instance.OnFieldFilled += KeyboardScript_OnFieldFilled;

        // Add listeners onto the input fields
        foreach (Transform child in _textGrid.transform)
        {
            // After at least one help step, selecting a cell fades its red marker from the error
            // colour back to white, matching the marker by sibling index.
            child.GetComponent<QuavezoInputField>().OnSelectEvent.AddListener(delegate (GameObject gameObject)
            {
                if (CurrentStep > 0)
                {
                    if (_redGrid.transform.GetChild(gameObject.transform.GetSiblingIndex()).GetComponent<Image>().color == _wrongColor)
                    {
                        StartCoroutine(LerpColor(_wrongColor, Color.white, _redGrid.transform.GetChild(gameObject.transform.GetSiblingIndex()).GetComponent<Image>()));
                    }
                };
            });
        }
        // Runs last because it clears _incorrectNumbers and compares against _wrongColor, both set
        // above.
        LoadStatement();
    }

    /// <summary>
    /// Fades target over about 0.75 seconds: t grows by deltaTime/0.75 after each frame, so at 60
    /// frames per second this takes about 45 frames, and the last colour set is the one for the
    /// final t below 1.
    /// </summary>
    IEnumerator LerpColor(Color32 origin, Color32 end, Image target)
    {
        float duration = 0.75f;
        float t = 0f;
        while (t < 1)
        {
            target.color = Color.LerpUnclamped(origin, end, t);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime / duration;
        }
    }

    //This trigger a function on "Kayboard"  every time you submit in an input field. 
    void KeyboardScript_OnFieldFilled(TextMeshProUGUI input)
    {
        bool encontrado = false;
        
        bool tapat = false;

        // Scans cells in child order; once the cell holding input is passed, the first empty cell
        // after it gets focus, and since the last cell never sets the found flag, filling it moves
        // focus nowhere.
        Transform seleccionarulti = _textGrid.transform.GetChild(_textGrid.transform.childCount-1);

        // Loops at most twice: reaching the last cell without an empty one restarts from the first
        // cell still in found mode, so the first empty cell anywhere is chosen, and tapat allows
        // only that one restart.
        bool volver = true;
        while (volver)
        {
            volver = false;
            foreach (Transform child in _textGrid.transform)
            {
                if (!encontrado)
                {
                    if(child.GetComponent<QuavezoInputField>().AttachedText == input && child != seleccionarulti)
                    {
                        encontrado = true;
                    }
                }
                else
                {
                    if (child.GetComponent<QuavezoInputField>().AttachedText.text == string.Empty)
                    {
                        child.GetComponent<QuavezoInputField>().ManualSelect();
                        return;
                    }
                    else if(!tapat&& child == seleccionarulti)
                    {
                        tapat = true;
                        volver = true;
                        break;
                    }
                }
            }
        }

    }

    #region CheckingStatementsAnswers

    public override void OnSubmitButtonClick()
    {
        // Clicks while a previous submission is still running are dropped.
        if (_isReady)
        {
            StartCoroutine(ManageResultCoroutine());
        }
    }

    IEnumerator ManageResultCoroutine()
    {
        // Cleared first so a second click during the waits below is ignored.
        _isReady = false;
        LockUI();
        // IsInputCorrect also appends each wrong number to _incorrectNumbers, which the last-step
        // reveal below reads.
        LastResult = IsInputCorrect();
        
        // If the answer is incorrect sow all the errors
        if (!LastResult)
        {
            // Wrong cells turn red and are emptied for another try; right ones lose their red
            // marker and are locked so later checks keep them.
            for(int j = _statements[CurrentStatement]._askedNumbers.Length-1; j>=0; j--)
            {
                // A cell is found from the number's position in the sequence, (n - start) / interval,
                // so 57 goes to cell 56 when the sequence starts at 1. This is the same
                // mapping used wherever asked or visible numbers are placed.
                if (_statements[CurrentStatement]._askedNumbers[j].ToString() != _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[j])).GetComponent<QuavezoInputField>().AttachedText.text)
                {
                    _redGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[j])).GetComponent<Image>().color = _wrongColor;
                    _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[j])).GetComponent<QuavezoInputField>().AttachedText.text = string.Empty;
                }
                else
                {
                    _redGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[j])).gameObject.SetActive(false);
                    _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[j])).GetComponent<QuavezoInputField>().interactable = false;
                }
            }
        }
        
        // If it is the last step show the correct answers
        if (CurrentStep == MaxHelps && !LastResult)
        {
            // On the last step the answers are written in; the cells just emptied above no longer
            // match, so every recorded wrong number is filled, and with nothing recorded all asked
            // numbers are checked instead.
            List<int> numbersHelp2 = new List<int>();
            if (_incorrectNumbers.Count == 0)
            {
                for (int i = 0; i < _statements[CurrentStatement]._askedNumbers.Length; i++)
                {
                    _incorrectNumbers.Add(_statements[CurrentStatement]._askedNumbers[i]);
                }
            }


            for (int j = 0; j < _incorrectNumbers.Count; j++)
            {
                Debug.Log("Compara: "+_textGrid.transform.GetChild(CellIndex(_incorrectNumbers[j])).GetComponent<QuavezoInputField>().AttachedText.text+" amb "+ _incorrectNumbers[j].ToString());
                if (_textGrid.transform.GetChild(CellIndex(_incorrectNumbers[j])).GetComponent<QuavezoInputField>().AttachedText.text != _incorrectNumbers[j].ToString())
                {
                    
                    _textGrid.transform.GetChild(CellIndex(_incorrectNumbers[j])).GetComponent<QuavezoInputField>().AttachedText.text = _incorrectNumbers[j].ToString();
                    numbersHelp2.Add(_incorrectNumbers[j]);
                }
            }
            
            // Holds the revealed answers on screen for three seconds before the base class handles
            // the submission.
            yield return new WaitForSeconds(3.0f);
        }

        // Runs after the reveal wait, and the UI stays locked until it returns.
        base.OnSubmitButtonClick();
        UnLockUI();
        _isReady = true;
    }


    #endregion

    #region ControlStatementGeneration

    protected override void LoadStatement()
    {
        int lastValue;
        string[] definitiveValues;
        // Resets all 100 cells to shown, locked and unmarked with white red markers, so nothing
        // from the previous statement survives; the numbering written here is replaced below.
        for (int i = 0; i < 100; i++)
        {
            _textGrid.transform.GetChild(i).GetComponent<QuavezoInputField>().interactable=false;
            if (!_textGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                _textGrid.transform.GetChild(i).gameObject.SetActive(true);
            }
            if (_redGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                _redGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            if (_redGrid.transform.GetChild(i).gameObject.GetComponent<Image>().color ==_wrongColor)
            {
                _redGrid.transform.GetChild(i).gameObject.GetComponent<Image>().color = Color.white;
            }
            if (_textGrid.transform.GetChild(i).gameObject.GetComponent<QuavezoInputField>().AttachedText.text != (i + 1).ToString())
            {
                _textGrid.transform.GetChild(i).gameObject.GetComponent<QuavezoInputField>().AttachedText.text = (i + 1).ToString();
            }
        }
        _blackGrid.SetActive(false);
        _incorrectNumbers.Clear();

        base.LoadStatement();
        int cellValue = _statements[CurrentStatement]._startNumber;

        // Cell i gets start + i * interval; start 5 and interval 5 give 5, 10, ..., 500.
        for (int i=0; i< 100; i++)
        {
            _textGrid.transform.GetChild(i).GetComponent<QuavezoInputField>().AttachedText.text = cellValue.ToString();
            cellValue+= _statements[CurrentStatement]._interval;
        }

        // Value of cell 99, e.g. 5 + 5 * 99 = 500; it and the start number fill the two slots of
        // the C118 statement text.
        lastValue =_statements[CurrentStatement]._startNumber+ (_statements[CurrentStatement]._interval*99);
        
        definitiveValues = new string[] { TextTranslator.ValueToId(_statements[CurrentStatement]._startNumber.ToString(), true), TextTranslator.ValueToId(lastValue.ToString(), true) };
        StatementTextComponent.Translator.SetImmediate("C118", definitiveValues);

        // These packs show the black backdrop and only the visible numbers; the asked cells are
        // shown again by the next loop.
        if (CurrentPack == 2 || CurrentPack == 3 || CurrentPack==4||CurrentPack==6||CurrentPack==7||CurrentPack==8)
        {
            _blackGrid.SetActive(true);
            for (int i = 0; i < 100; i++)
            {
                _textGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            for(int i=0; i < _statements[CurrentStatement]._visibleNumbers.Length; i++)
            {
                _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._visibleNumbers[i])).gameObject.SetActive(true);
            }
        }

        
        // Asked cells get their red marker, are emptied and become the only interactable inputs.
        for (int i=0; i< _statements[CurrentStatement]._askedNumbers.Length; i++)
        {
            _redGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).gameObject.SetActive(true);
            _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).gameObject.SetActive(true);
            _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().AttachedText.text = "";
            _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().interactable = true;
        }
        // Gives the j-th active red cell the digit count of the j-th asked number, e.g. 9 allows
        // one character and 12 two; lengths match only when asked numbers are listed in cell
        // order, and more active red cells than asked numbers would index past the array.
        var j = 0;
        for(int i = 0; i < _redGrid.transform.childCount; i++ )
        {
            if (_redGrid.transform.GetChild(i).gameObject.activeSelf)
            {
                _textGrid.transform.GetChild(i).GetComponent<QuavezoInputField>().MaxCharacters = _statements[CurrentStatement]._askedNumbers[j].ToString().Length;
                j++;
            }
        }
        ActiveFirstEmptyInput();
    }

    #endregion

    #region CheckingAnswers
    bool IsInputCorrect()
    {
        // An exact string match against each asked number's decimal text, so "07" for 7 or an
        // empty cell fails; an empty asked list returns true. Every mismatch is appended to
        // _incorrectNumbers even if it is already there.
        bool correct = true;
        for (int i = 0; i < _statements[CurrentStatement]._askedNumbers.Length; i++)
        {
            if (_statements[CurrentStatement]._askedNumbers[i].ToString() != _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().AttachedText.text)
            {
                print("expected: " + _statements[CurrentStatement]._askedNumbers[i].ToString() +" get: "+ _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().AttachedText.text);
                correct = false;
                _incorrectNumbers.Add(_statements[CurrentStatement]._askedNumbers[i]);
                
            }

        }
        return correct;
    }

    #endregion

    #region HelpSystem
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);

        // Packs 0, 1 and 5 reveal the first wrong asked number, while the other listed packs
        // uncover a neighbouring cell for every wrong one.
        if (CurrentStep == 1)
        {
            if (CurrentPack == 0 || CurrentPack == 1 || CurrentPack == 5)
            {

                bool testindviduo = true;
                // testindviduo stops the loop after the first mismatch, so one answer is revealed
                // per help.
                for (int i = 0; i < _statements[CurrentStatement]._askedNumbers.Length && testindviduo; i++)
                {
                    if (_statements[CurrentStatement]._askedNumbers[i].ToString() != _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().AttachedText.text)
                    {
                        StartCoroutine(Help1and2Coroutine(i));
                        testindviduo=false;
                    }

                }
            }
            else if (CurrentPack == 2 || CurrentPack == 3 || CurrentPack == 4 || CurrentPack == 6 || CurrentPack == 7 || CurrentPack == 8)
            {
                for (int i = 0; i < _statements[CurrentStatement]._askedNumbers.Length; i++)
                {
                    if (_statements[CurrentStatement]._askedNumbers[i].ToString() != _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().AttachedText.text)
                    {
                        // Last digit 1, 3, 6 or 0 uncovers the following cell, any other the
                        // preceding one; with start 1 and interval 1, 41 uncovers the cell holding
                        // 42 and 45 the cell holding 44.
                        if (_statements[CurrentStatement]._askedNumbers[i] % 10 == 1 || _statements[CurrentStatement]._askedNumbers[i] % 10 == 3 || _statements[CurrentStatement]._askedNumbers[i] % 10 == 6 || _statements[CurrentStatement]._askedNumbers[i] % 10 == 0)
                        {
                            // The index here is the cell after n's own cell, wrapping at 100.
                            _textGrid.transform.GetChild((CellIndex(_statements[CurrentStatement]._askedNumbers[i]) + 1) % 100).gameObject.SetActive(true);
                        }
                        else
                        {
                            // Adding 99 before % 100 steps back one cell with wrap, so cell 0
                            // gives cell 99.
                            _textGrid.transform.GetChild((CellIndex(_statements[CurrentStatement]._askedNumbers[i]) + 99) % 100).gameObject.SetActive(true);
                        }
                    }

                }
            }
        }
        else if (CurrentStep == 2)
        {
            StartCoroutine(SecondHelp());
        }
    }
    /// <summary>
    /// Shows the correct value in every recorded wrong cell that still differs, for three seconds
    /// with the UI locked, then empties only those cells again; cells already right are untouched,
    /// and with nothing recorded all asked numbers are checked.
    /// </summary>
    IEnumerator SecondHelp()
    {
        LockUI();
        List<int> numbersHelp2 = new List<int>();
        if (_incorrectNumbers.Count == 0)
        {
            for (int i = 0; i < _statements[CurrentStatement]._askedNumbers.Length; i++)
            {
                _incorrectNumbers.Add(_statements[CurrentStatement]._askedNumbers[i]);
            }
        }


        for (int j = 0; j < _incorrectNumbers.Count; j++)
        {
            Debug.Log("Compara: " + _textGrid.transform.GetChild(CellIndex(_incorrectNumbers[j])).GetComponent<QuavezoInputField>().AttachedText.text + " amb " + _incorrectNumbers[j].ToString());
            if (_textGrid.transform.GetChild(CellIndex(_incorrectNumbers[j])).GetComponent<QuavezoInputField>().AttachedText.text != _incorrectNumbers[j].ToString())
            {

                _textGrid.transform.GetChild(CellIndex(_incorrectNumbers[j])).GetComponent<QuavezoInputField>().AttachedText.text = _incorrectNumbers[j].ToString();
                numbersHelp2.Add(_incorrectNumbers[j]);
            }
        }

        yield return new WaitForSeconds(3.0f);

        for (int j = 0; j < numbersHelp2.Count; j++)
        {
            _textGrid.transform.GetChild(CellIndex(numbersHelp2[j])).GetComponent<QuavezoInputField>().AttachedText.text = "";
        }

        UnLockUI();
        ActiveFirstEmptyInput();
    }
    /// <summary>
    /// Writes the answer into the asked cell, locks it and fires the red cell's Active animation;
    /// after four seconds the marker is hidden and one copy of that number, parsed back from the
    /// text just written, is removed from _incorrectNumbers.
    /// </summary>
    IEnumerator Help1and2Coroutine(int i)
    {
        _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().AttachedText.text = _statements[CurrentStatement]._askedNumbers[i].ToString();
        _textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().interactable = false;
        _redGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<Animator>().SetTrigger("Active");
        
        yield return new WaitForSeconds(4.0f);

        _redGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).gameObject.SetActive(false);
        _incorrectNumbers.Remove(int.Parse(_textGrid.transform.GetChild(CellIndex(_statements[CurrentStatement]._askedNumbers[i])).GetComponent<QuavezoInputField>().AttachedText.text));
        ActiveFirstEmptyInput();
    }

    /// <summary>
    /// Only the first cell with empty text is considered: it is focused if interactable, and a
    /// locked empty cell ends the search with no selection.
    /// </summary>
    private void ActiveFirstEmptyInput()
    {
        for (int i = 0; i < _textGrid.transform.childCount; i++)
        {
            if (_textGrid.transform.GetChild(i).GetComponent<QuavezoInputField>().AttachedText.text=="")
            {
                if (_textGrid.transform.GetChild(i).GetComponent<QuavezoInputField>().interactable == false)
                {
                    break;
                }
                else
                {
                    _textGrid.transform.GetChild(i).GetComponent<QuavezoInputField>().ManualSelect();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The cell that holds number in the current statement's sequence.
    /// </summary>
    private int CellIndex(int number)
    {
        // Integer division truncates, so with start 3 and interval 4 both 23 and 25 land in cell
        // 5; % 100 wraps numbers past the hundredth term, so with start 1 and interval 1, 101 goes
        // to cell 0.
        return ((number - _statements[CurrentStatement]._startNumber) / _statements[CurrentStatement]._interval) % 100;
    }

    #endregion
}
