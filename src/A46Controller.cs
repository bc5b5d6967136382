/*
 * Runs an exercise on the sum or difference of two numbers built from gadget reglets placed in one
 * or two boxes, split into hyper steps. In hyper step 0 the learner builds each operand in its
 * box; for '+' hyper step 1 then asks for the typed sum, and for '-' hyper step 1 asks for reglets
 * to be marked (blurred) and hyper step 2 for the typed difference. LoadHyperStep picks the
 * statement, clears the previous hyper step and pre-fills boxes, while trigger handlers registered
 * in Start track which reglets sit in which box. OnRegletBoxedIsPointerUp snaps a released reglet
 * into the first free prepared slot of its box, and every placement path shares the
 * _emptyBoxPreparedPositions flags, which are freed again when a reglet is destroyed.
 * OnSubmitButtonClick checks the work through IsResultOk, and HelpCoroutine reveals reglet values
 * and running counters while it blocks submission.
 */
using TMPro;
using Contents.Widgets.Base10;
using UnityEngine;
using Core.Contents;
using UnityEngine.UI;
using System.Collections.Generic;
using Core.TranslationModule.Components;
using static Definitions.General;

/// <summary>
/// Applet subclass that overrides LoadHyperStep, HelpAction and OnSubmitButtonClick, and reads base
/// members such as CurrentStep, CurrentHyperStep and CurrentStatement.
/// </summary>
public class A46Controller : Applet
{
    /// <summary>
    /// Source of every reglet; its creation events are hooked in Start, and it is locked during
    /// help and checking and in the pre-filled hyper steps.
    /// </summary>
    [SerializeField]
    Contents.Widgets.Base10.Base10Gadget _gadget;

    [SerializeField]
    GameObject _handAnimationFirstHelp;
    [SerializeField]
    GameObject _handDeleteAnimationFirstHelp;
    /// <summary>
    /// Indexed by CurrentStatement; _hyperStep1 holds the two operands and _hyperStep2 the
    /// operator, '+' or '-'. Operands are split with /10 and %10 into ten-reglets and unit reglets.
    /// </summary>
    [SerializeField]
    Statement[] _statements;
    [SerializeField]
    TextMeshProUGUI _hyperStep2Field;
    /// <summary>
    /// Trigger areas of box 0 and box 1; the code indexes exactly two, and box 1 is hidden for '-'
    /// statements.
    /// </summary>
    [SerializeField]
    TriggerEventCaller[] _hyperStep1Boxes;
    [SerializeField]
    TriggerEventCaller[] _outsideBoxes;
    [SerializeField]
    TextMeshProUGUI _hyperStep2Box;
    /// <summary>
    /// One root object per hyper step; LoadHyperStep activates only the one for CurrentHyperStep.
    /// </summary>
    [SerializeField]
    GameObject[] _hyperStepGameObjects;
    /// <summary>
    /// Per-box running counters shown by help in hyper step 0; SecondHelp parses them with
    /// int.Parse, so they must hold integer text whenever help updates them.
    /// </summary>
    [SerializeField]
    TextMeshProUGUI[] _hyperStep1TextFields;
    [SerializeField]
    TextMeshProUGUI _hyperStep2TextField;
    [SerializeField]
    TextMeshProUGUI _hyperStep2InputField;
    [SerializeField]
    TextMeshProUGUI _textHelpPrefab;
    [SerializeField]
    GameObject _keyboard;

    /// <summary>
    /// Copy of _statements[CurrentStatement], refreshed in LoadHyperStep; Start reads it only after
    /// its first LoadHyperStep call has set it.
    /// </summary>
    Statement _targetStatement;
    [SerializeField]
    GameObject _handClick;
    [SerializeField]
    GameObject _regletsContainer;
    /// <summary>
    /// Value labels revealed by FirstHelp, destroyed by ClearLastHyperStep.
    /// </summary>
    List<GameObject> _instantiatedHelpTexts = new List<GameObject>();
    /// <summary>
    /// Slots are grouped by reglet type as GetEmptyPosition expects: indices 0 to 8 for
    /// ten-reglets, 9 onward for unit reglets, and 18 onward for Reglet100.
    /// </summary>
    [SerializeField]
    Transform[] _box1PreparedPositions;
    [SerializeField]
    Transform[] _box2PreparedPositions;
    [SerializeField]
    AudioSource _helpSound;

    /// <summary>
    /// Reglets counted in each box; filled by the trigger handlers and the pre-fill loops, and
    /// summed by IsResultOk in hyper step 0.
    /// </summary>
    List<Reglet>[] _hyperStep1BoxReglets = new List<Reglet>[]{ new List<Reglet>(), new List<Reglet>() };
    List<Reglet> _hyperStep2BoxReglets = new List<Reglet>();
    int _checkingBox = -1;
    /// <summary>
    /// False while HelpCoroutine runs; OnSubmitButtonClick returns at once in that state.
    /// </summary>
    bool _isReady = true;
    [SerializeField]
    Image _inputColor;
    [SerializeField]
    TextMeshProUGUI _resultText;
    /// <summary>
    /// One free flag per prepared slot, box 0's slots first and then box 1's, so box 1's slot k
    /// sits at index box0Length + k. It is allocated in Start after the first LoadHyperStep, which
    /// is why ClearLastHyperStep checks it for null.
    /// </summary>
    bool[] _emptyBoxPreparedPositions;
    [SerializeField]
    private Button _base10Delete;
    /// <summary>
    /// Box whose trigger a reglet last entered, or -1 after any exit; OnRegletBoxedIsPointerUp
    /// places into this box, and -1 makes GetEmptyPosition find no slot, so the reglet is
    /// destroyed.
    /// </summary>
    int _lastRegletBox = -1;
    /// <summary>
    /// Used as a set of reglets currently inside a box trigger, with every value true; gadget
    /// reglets released while not in it are destroyed.
    /// </summary>
    Dictionary<Reglet, bool> _boxesReglets = new Dictionary<Reglet, bool>();
    [SerializeField]
    Transform _box1;
    [SerializeField]
    Transform _box2;
    int _clickedHelpReglets;
    string _resultValueText = "";
    /// <summary>
    /// Values compared by the last IsResultOk; OnSubmitButtonClick drops the submission when either
    /// is 0, and -1 marks a value that is not used.
    /// </summary>
    int _resultValue0 = 0;
    int _resultValue1 = 0;
    /// <summary>
    /// Outcome of the last IsResultOk, passed on as LastResult by ResultCoroutine.
    /// </summary>
    bool _result;

    /// <summary>
    /// Serializable so the statements can be filled in the Inspector.
    /// </summary>
    [System.Serializable]
    struct Statement
    {
        public int[] _hyperStep1;
        public char _hyperStep2;
    }
    /// <summary>
    /// Order matters here: LoadHyperStep runs before the handlers are attached and before
    /// _emptyBoxPreparedPositions exists, and the '-' check below depends on the _targetStatement
    /// it sets.
    /// </summary>
    private void Start()
    {
        OnInit();
        if (CurrentPack < 3)
        {
            ChangeHyperStepsComposition(2, new int[2] { 2, 2 }, new int[2] { 3, 3 });
        }
        LoadHyperStep();

        // Entering box 0 makes it the drop target, records the reglet as inside a box, counts it
        // in box 0, and makes its release snap it into a slot; the ContainsKey check keeps a
        // re-entering reglet from adding a duplicate key.
        _hyperStep1Boxes[0].OnTriggerEnterEvent += (GameObject g) =>
        {
            Reglet reglet = g.GetComponent<Reglet>();
            _lastRegletBox = 0;
            if (reglet != null)
            {
                if (!_boxesReglets.ContainsKey(reglet))
                {
                    _boxesReglets.Add(reglet, true);
                }
                _hyperStep1BoxReglets[0].Add(reglet);
                reglet.GetComponent<DraggableGameObject>().OnPointerUpEvent += OnRegletBoxedIsPointerUp;
            }
        };

        // Leaving undoes the enter steps, so a reglet dragged out is no longer counted and its
        // release no longer snaps it; _lastRegletBox drops to -1 even if another reglet is still
        // inside.
        _hyperStep1Boxes[0].OnTriggerExitEvent += (GameObject g) =>
        {
            _lastRegletBox = -1;
            Reglet reglet = g.GetComponent<Reglet>();
            if (reglet != null)
            {
                if (_boxesReglets.ContainsKey(reglet))
                {
                    _boxesReglets.Remove(reglet);
                }
                reglet.GetComponent<DraggableGameObject>().OnPointerUpEvent -= OnRegletBoxedIsPointerUp;
                _hyperStep1BoxReglets[0].Remove(reglet);
            }
        };

        // Same as box 0, and the reglet's destruction also reaches OnDestroyedReglet.
        _hyperStep1Boxes[1].OnTriggerEnterEvent += (GameObject g) =>
        {
            _lastRegletBox = 1;
            Reglet reglet = g.GetComponent<Reglet>();
            if (reglet != null)
            {
                reglet.OnDestroyEvent += OnDestroyedReglet;
            }
            if (reglet != null)
            {
                if (!_boxesReglets.ContainsKey(reglet))
                {
                    _boxesReglets.Add(reglet, true);
                }
                reglet.GetComponent<DraggableGameObject>().OnPointerUpEvent += OnRegletBoxedIsPointerUp;
                _hyperStep1BoxReglets[1].Add(reglet);
            }
        };

        _hyperStep1Boxes[1].OnTriggerExitEvent += (GameObject g) =>
        {
            _lastRegletBox = -1;
            Reglet reglet = g.GetComponent<Reglet>();
            if (reglet != null)
            {
                if (_boxesReglets.ContainsKey(reglet))
                {
                    _boxesReglets.Remove(reglet);
                }
                reglet.GetComponent<DraggableGameObject>().OnPointerUpEvent -= OnRegletBoxedIsPointerUp;
                _hyperStep1BoxReglets[1].Remove(reglet);
                
            }
        };

        // '-' statements use only box 0, so box 1's trigger is hidden.
        if (_targetStatement._hyperStep2 == '-')
        {
            _hyperStep1Boxes[1].gameObject.SetActive(false);
        }

        // Every slot starts free and the stored result values are reset.
        _emptyBoxPreparedPositions = new bool[_box1PreparedPositions.Length + _box2PreparedPositions.Length];
        _resultValue0 = 0;
        _resultValue1 = 0;
        _resultValueText = "";
        for (int i = 0; i < _box1PreparedPositions.Length + _box2PreparedPositions.Length; i++)
        {
            _emptyBoxPreparedPositions[i] = true;
        }
        // Each gadget-made reglet is destroyed when released unless a box trigger has put it in
        // _boxesReglets; dragging is switched off before the destroy.
        _gadget.OnRegletIsCreated += (Reglet reglet) =>
        {
            reglet.GetComponent<DraggableGameObject>().OnPointerUpEvent += (GameObject r) =>
            {
                if (!_boxesReglets.ContainsKey(r.GetComponent<Reglet>()))
                {
                    r.GetComponent<DraggableGameObject>().IsDragEnabled = false;
                    Destroy(r.gameObject);
                }
            };
        };
     
        // A reglet made by a click is placed as if dropped into _lastRegletBox; with no box
        // entered (-1) it gets no slot and is destroyed.
        _gadget.OnRegletCreatedByClick += (reglet) =>
        {
            OnRegletBoxedIsPointerUp(reglet.gameObject);
        };
    }
    /// <summary>
    /// Hooked on reglets entering box 1; for a '-' statement it removes the destroyed reglet from
    /// box 0's list, so box 0's sum in IsResultOk no longer includes it.
    /// </summary>
    private void OnDestroyedReglet(Reglet r)
    {
        if (_targetStatement._hyperStep2 == '-' && _hyperStep1BoxReglets[0].Contains(r))
        {
            _hyperStep1BoxReglets[0].Remove(r);
        }
    }
    /// <summary>
    /// Disables dragging before destroying the reglet, as the release handler in Start does.
    /// </summary>
    private void OnOutsideRegletPointerUp(Reglet reglet)
    {
        reglet.GetComponent<DraggableGameObject>().IsDragEnabled = false;
        Destroy(reglet.gameObject);
    }
   
    /// <summary>
    /// Runs after a reglet has been snapped into a slot: it hides the first help hand, and from
    /// help step 1 on it shows the reglet's value unless it already has a text child. In step 2 it
    /// also adds the value to the counter of the nearest box ('+') or of box 0 ('-').
    /// </summary>
    private void OnAddedReglet(Reglet r)
    {
        _handAnimationFirstHelp.SetActive(false);
        if (CurrentStep >= 1)
        {
            if (r.GetComponentInChildren<TextMeshProUGUI>() == null)
            {
                FirstHelp(r);
            }
            if (CurrentStep == 2)
            {
                if (_targetStatement._hyperStep2 == '+')
                {
                    SecondHelp(r, GetNearestBox(r));
                }
                else
                {
                    SecondHelp(r, 0);
                }
            }
        }
    }
    /// <summary>
    /// Resets state shared between hyper steps: removes the help labels and every gadget reglet,
    /// empties the per-box lists, hides all counters, and frees every slot once the flags exist.
    /// </summary>
    private void ClearLastHyperStep()
    {
        foreach (GameObject g in _instantiatedHelpTexts)
        {
            Destroy(g);
        }
        _instantiatedHelpTexts.Clear();
        _gadget.DestroyInstantiatedReglets();
        for (int i = 0; i < _hyperStep1BoxReglets.Length; i++)
        {
            _hyperStep1BoxReglets[i].Clear();
        }

        _hyperStep2BoxReglets.Clear();
        for (int i = 0; i < _hyperStep1TextFields.Length; i++)
        {
            _hyperStep1TextFields[i].gameObject.transform.parent.gameObject.SetActive(false);
        }
        _hyperStep2TextField.gameObject.transform.parent.gameObject.SetActive(false);
        if (_emptyBoxPreparedPositions != null)
        {
            for (int i = 0; i < _box1PreparedPositions.Length + _box2PreparedPositions.Length; i++)
            {
                _emptyBoxPreparedPositions[i] = true;
            }
        }
    }
    /// <summary>
    /// Returns the first free slot in the given box's band for one reglet type and writes its
    /// global flag index to index. It returns null with index -1 when the band is full or targetBox
    /// is neither 0 nor 1. additive is where the band starts (0 for tens, 9 for units, 18 for
    /// Reglet100), and finalPositionsOutOfBonds trims 9 slots off the end for tens so they stop
    /// before the unit band. Example with 18 slots per box: box 1 with additive 9 searches global
    /// indices 27 to 35.
    /// </summary>
    private Transform GetEmptyPosition(int targetBox, int additive, out int index)
    {
        int start = 0;
        int end = 0;
        Transform[] boxPositions = null;
        Transform empty = null;
        int finalPositionsOutOfBonds = 0;
        switch (additive)
        {
            case 9:
                finalPositionsOutOfBonds = 0;
                break;
            case 0:
                finalPositionsOutOfBonds = 9;
                break;
            case 18:
                finalPositionsOutOfBonds = 0;
                break;
        }
        switch (targetBox)
        {
            case 0:
                start = 0;
                end = _box1PreparedPositions.Length - finalPositionsOutOfBonds;
                boxPositions = _box1PreparedPositions;
                break;
            case 1:
                start = _box1PreparedPositions.Length;
                end = _box1PreparedPositions.Length + _box2PreparedPositions.Length - finalPositionsOutOfBonds;
                boxPositions = _box2PreparedPositions;
                break;
        }
        // The band offset is added after the box offset, so for box 1 the search begins at
        // box0Length + additive.
        start += additive;
        index = -1;
        for (int i = start; i < end; i++) 
        {
            if (_emptyBoxPreparedPositions[i])
            {
                index = i;
                // i - start + additive turns the global index back into an index into this box's
                // own array; for box 1 with 18 slots in box 0, global 27 maps to slot 9.
                empty = boxPositions[i - start + additive];
                break;
            }
        }
        return empty;
    }
    /// <summary>
    /// Places a released reglet into _lastRegletBox: its type picks the band, the slot is marked
    /// taken, and the reglet is moved onto it. If the band is full or no box was entered, the
    /// reglet is destroyed instead. Dragging is disabled first in both cases.
    /// </summary>
    private void OnRegletBoxedIsPointerUp(GameObject g)
    {
        Reglet r = g.GetComponent<Reglet>();
        g.GetComponent<DraggableGameObject>().IsDragEnabled = false;
        int targetIndex = -1;
        int additive = 0;
        switch (r.Type)
        {
            case Reglet.Types.Reglet1:
                additive = 9;
                break;
            case Reglet.Types.Reglet10:
                additive = 0;
                break;
            case Reglet.Types.Reglet100:
                additive = 18;
                break;
        }
        Transform transform = GetEmptyPosition(_lastRegletBox, additive, out targetIndex);
        if (transform != null)
        {
            _emptyBoxPreparedPositions[targetIndex] = false;
            g.transform.position = transform.position;
            OnAddedReglet(r);
            // The destroy handler frees this exact slot through the captured targetIndex. In help
            // step 2 it also subtracts the value from the counter of the nearest box ('+') or box
            // 0 ('-').
            r.OnDestroyEvent += (Reglet destroyedReglet) =>
            {
                if (CurrentStep == 2)
                {
                    if (_targetStatement._hyperStep2 == '+')
                    {
                        SecondHelp(destroyedReglet, GetNearestBox(destroyedReglet), false);
                    }
                    else
                    {
                        SecondHelp(destroyedReglet, 0, false);
                    }
                }
                _emptyBoxPreparedPositions[targetIndex] = true;
            };
        }
        else
        {
            Destroy(g);
        }
    }
   
    /// <summary>
    /// Writes the second operand as a sum of tens and units into _resultText, colouring as many
    /// terms blue as there are blurred reglets of each value. Example: operand 23 with one blurred
    /// ten and no blurred units gives "23 =&lt;color=blue&gt;10+&lt;/color&gt;10+1+1+1". The local
    /// _resultValueText hides the field of the same name and holds tag-free text that is used only
    /// for sizing.
    /// </summary>
    private void CreateHelp2Text()
    {
        string _resultValueText = "";
        int regletInBoxOfTens = 0;
        int regletInBoxOfHundreds = 0;
        for (int i = 0; i < _gadget.RegletsParent.childCount; i++)
        {
            Reglet r = _gadget.RegletsParent.GetChild(i).GetComponent<Reglet>();
            if (r.Value == 10 && r.BluredReglet)
            {
                regletInBoxOfTens++;
            }
            else if (r.Value == 1 && r.BluredReglet)
            {
                regletInBoxOfHundreds++;
            }
            // Reglets that are not blurred get the image on their second child reset to white.
            if (!r.BluredReglet)
            {
                r.gameObject.transform.GetChild(1).GetComponent<Image>().color = Color.white;
            }
        }
        // tens counts the ten terms and hundreds holds value % 10, the number of unit terms.
        int tens = _targetStatement._hyperStep1[1] / 10;
        int hundreds = _targetStatement._hyperStep1[1] % 10;
        tens = int.Parse(tens.ToString() + "0");
        tens = tens / 10;
        _resultText.text = _targetStatement._hyperStep1[1] + " =";
        _resultValueText = _targetStatement._hyperStep1[1] + " =";
        for (int i = 0; i < tens; i++)
        {
            if (regletInBoxOfTens > 0)
            {
                _resultText.text += "<color=blue>";
                _resultText.text += "10";
                _resultValueText += "10";
                if (i != tens - 1)
                {
                    _resultText.text += "+";
                }
                _resultText.text += "</color>";
                regletInBoxOfTens--;
            }
            else
            {
                _resultText.text += "10";
                _resultValueText += "10";
                if (i != tens - 1)
                {
                    _resultText.text += "+";
                    _resultValueText += "+";
                }
            }
        }
        if (hundreds != 0)
        {
            if (tens != 0)
            {
                // If the last ten term was blue, the text ends with '>', so the joining '+' is
                // drawn blue as well.
                if (_resultText.text[_resultText.text.Length-1] == '>')
                {
                    _resultText.text += "<color=blue>";
                    _resultText.text += "+";
                    _resultValueText += "+";
                    _resultText.text += "</color>";
                }
                else
                {
                    _resultText.text += "+";
                    _resultValueText += "+";
                }
            }
            for (int i = 0; i < hundreds; i++)
            {
                if (regletInBoxOfHundreds > 0)
                {
                    _resultText.text += "<color=blue>";
                    _resultText.text += "1";
                    _resultValueText += "1";
                    if (i != hundreds - 1)
                    {
                        _resultText.text += "+";
                    }
                    _resultText.text += "</color>";
                    regletInBoxOfHundreds--;
                }
                else
                {
                    _resultText.text += "1";
                    _resultValueText += "1";
                    if (i != hundreds - 1)
                    {
                        _resultText.text += "+";
                        _resultValueText += "+";
                    }
                }
            }
        }
        // Widens the parent box to the tag-free text length times the font size, keeping its
        // height.
        _resultText.gameObject.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(_resultValueText.Length * _resultText.fontSize, _resultText.gameObject.transform.parent.GetComponent<RectTransform>().sizeDelta.y);
    }
 
    /// <summary>
    /// Shows the first hand animation when no reglet exists yet, then starts the help sequence.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        
        if (_regletsContainer.gameObject.transform.childCount == 0)
        {
            _handAnimationFirstHelp.SetActive(true);
        }
        StartCoroutine(HelpCoroutine());
    }

    /// <summary>
    /// Started by ResultCoroutine; hides the delete hint three seconds later.
    /// </summary>
    System.Collections.IEnumerator HideDeleteHandAnimation()
    {
        yield return new WaitForSeconds(3);
        _handDeleteAnimationFirstHelp.SetActive(false);
    }

    /// <summary>
    /// Help sequence that runs over several frames: step 1 reveals each reglet's value, and step 2
    /// also rebuilds the counters. While it runs, _isReady is false and the UI, help component and
    /// gadget are locked.
    /// </summary>
    System.Collections.IEnumerator HelpCoroutine()
    {
        _isReady = false;
        LockUI();
        HelpComponent.Lock();
        _gadget.Lock();
        if(CurrentHyperStep==HyperStepsCount-1)
            _inputColor.color = Color.white;

        // Counters restart at "0" because the loop below adds every reglet again through
        // SecondHelp.
        if (CurrentStep==2)
        {
            if(CurrentHyperStep==0)
            {
                for(int i = 0; i < _hyperStep1TextFields.Length;i++)
                {
                    _hyperStep1TextFields[i].text="0";
                    _hyperStep1TextFields[i].gameObject.transform.parent.gameObject.SetActive(true);
                    _handAnimationFirstHelp.SetActive(false);
                }
            }
            else
            {
                _hyperStep2TextField.text="0";
                _hyperStep2TextField.gameObject.transform.parent.gameObject.SetActive(true);
            }
        }


        // In blur mode only blurred reglets are shown; each one plays a sound and stays
        // highlighted for half a second.
        if (CurrentStep == 1)
        {
            foreach (Transform t in _regletsContainer.transform)
            {
                Reglet reglet = t.GetComponent<Reglet>();
                if (reglet != null)
                {
                    if (!_gadget.BlurDeletedReglets || (_gadget.BlurDeletedReglets && t.gameObject.GetComponent<Reglet>().BluredReglet))
                    {
                        FirstHelp(t.gameObject.GetComponent<Reglet>());
                        _helpSound.Play();
                        t.gameObject.GetComponent<Reglet>().SelectImage(true);
                        yield return new WaitForSeconds(0.5f);
                        t.gameObject.GetComponent<Reglet>().SelectImage(false);
                    }
                }
            }
        }
        if (CurrentStep == 2)
        {
            foreach (Transform t in _regletsContainer.transform)
            {
                Reglet reglet = t.GetComponent<Reglet>();
                if (reglet != null)
                {
                    if (!_gadget.BlurDeletedReglets || (_gadget.BlurDeletedReglets && reglet.BluredReglet))
                    {
                        if (_gadget.BlurDeletedReglets)
                        {
                            FirstHelp(reglet);
                        }

                        if (_targetStatement._hyperStep2 == '+')
                        {
                            SecondHelp(reglet, GetNearestBox(reglet));
                        }
                        else
                        {
                            SecondHelp(reglet, 0);
                        }
                        _helpSound.Play();
                        reglet.SelectImage(true);
                        yield return new WaitForSeconds(0.5f);
                        reglet.SelectImage(false);
                    }
                }
            }
        }
        UnLockUI();
        HelpComponent.Unlock();
        _handClick.gameObject.SetActive(false);
        _isReady = true;
        // The gadget is unlocked again only in hyper step 0; later hyper steps keep the lock that
        // LoadHyperStep set.
        if (CurrentHyperStep == 0)
        {
            _gadget.Unlock();
        }
    }
   
    /// <summary>
    /// Shows the reglet's own value on its label; raycastTarget false stops the label from catching
    /// pointer events meant for the reglet. The label is recorded so ClearLastHyperStep destroys
    /// it.
    /// </summary>
    private void FirstHelp(Reglet r)
    {
        r.RegletValueTMP.text = r.Value.ToString();
        r.RegletValueTMP.raycastTarget = false;
        r.RegletValueTMP.gameObject.SetActive(true);
        _instantiatedHelpTexts.Add(r.RegletValueTMP.gameObject);
    }
    /// <summary>
    /// Adds or subtracts the reglet's value on a visible counter: the counter of targetBox in hyper
    /// step 0, or the single hyper step 2 counter later. Outside hyper step 0 a value counts as
    /// added only for box 0, or for box 1 in a '+' statement, and is subtracted otherwise. Example:
    /// later hyper step, '-' statement, box 1, counter 30 and a 10 reglet being added gives 20. The
    /// counter's Animator then plays Zoom.
    /// </summary>
    private void SecondHelp(Reglet r, int targetBox, bool isAdding=true)
    {
        int i;
        TextMeshProUGUI text;
        if (CurrentHyperStep == 0)
        {
            // int.Parse throws on text that is not an integer; HelpCoroutine seeds these fields
            // with "0".
            i = int.Parse(_hyperStep1TextFields[targetBox].text);
            text = _hyperStep1TextFields[targetBox];
        }
        else
        {
            i = int.Parse(_hyperStep2TextField.text);
            text = _hyperStep2TextField;
        }
        isAdding = CurrentHyperStep==0? (isAdding): (targetBox==0 & isAdding) || (targetBox==1 & isAdding && _statements[CurrentStatement]._hyperStep2=='+')? true: false;
        text.text = (i + (isAdding ? r.Value : -r.Value)).ToString();
        text.gameObject.GetComponent<Animator>().Play("Zoom");
    }
    /// <summary>
    /// Compares distances to the two box centres; a tie goes to box 1.
    /// </summary>
    private int GetNearestBox(Reglet r)
    {
        float dist1 = Vector3.Distance(r.transform.position, _box1.position);
        float dist2 = Vector3.Distance(r.transform.position, _box2.position);
        if (dist1< dist2)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Sets up the current hyper step after base.LoadHyperStep: it shows only that step's root
    /// object, shows InputField only on the last hyper step, refreshes _targetStatement, and then
    /// pre-fills the boxes according to the operator. LimitUnitUsage starts at 2, and the
    /// pre-filled cases change it.
    /// </summary>
    protected override void LoadHyperStep()
    {
        _gadget.Unlock();
        base.LoadHyperStep();
        _gadget.LimitUnitUsage = 2;

        int i;
        for(i = 0; i < _hyperStepGameObjects.Length; i++)
        {
            if (i != CurrentHyperStep && _hyperStepGameObjects[i].activeSelf)
            {
                _hyperStepGameObjects[i].SetActive(false);
            }
            else if(i == CurrentHyperStep)
            {
                _hyperStepGameObjects[i].SetActive(true);
            }
        }
        if (!IsFirstStatement)
            _inputColor.color = Color.white;

        if (CurrentHyperStep==HyperStepsCount-1)
        {
            InputField.gameObject.SetActive(true);
        }else
            InputField.gameObject.SetActive(false);

        _targetStatement = _statements[CurrentStatement];



        // The keyboard and the typed-answer field appear only in the hyper step that asks for a
        // typed result: 1 for '+', 2 for '-'.
        _keyboard.SetActive((_targetStatement._hyperStep2 == '+' && CurrentHyperStep == 1) || (_targetStatement._hyperStep2 == '-' && CurrentHyperStep == 2));
        _hyperStep2InputField.transform.parent.gameObject.SetActive((_targetStatement._hyperStep2 == '+' && CurrentHyperStep == 1) || (_targetStatement._hyperStep2 == '-' && CurrentHyperStep == 2));

        switch (CurrentHyperStep)
        {
            // Building hyper step: blur mode is off, everything is cleared, and the gadget is
            // usable.
            case 0:
                _gadget.BlurDeletedReglets = false;
                ClearLastHyperStep();
                if (_gadget.IsLocked)
                {
                    _gadget.Unlock();
                }
                if (_hyperStep2InputField.transform.parent.gameObject.activeSelf)
                {
                    _hyperStep2InputField.transform.parent.gameObject.SetActive(false);
                }
                // Box labels show the operands; box 1 is labelled only for '+', since it is hidden
                // for '-'.
                _hyperStep1Boxes[0].GetComponentInChildren<TextMeshProUGUI>().text = _targetStatement._hyperStep1[0].ToString();
                if (_targetStatement._hyperStep2 == '+')
                {
                    _hyperStep1Boxes[1].GetComponentInChildren<TextMeshProUGUI>().text = _targetStatement._hyperStep1[1].ToString();
                }
                StatementTextComponent.Translator.SetImmediate("S527");
                break;
            // The numeric keyboard is opened and fixed for both operators in hyper step 1.
            case 1:
                NumericKeyBoard.Instance.OpenAnimatedNumericKeyboard();
                NumericKeyBoard.Instance.IsFixed = true;
                switch (_targetStatement._hyperStep2)
                {
                    case '+':
                        ClearLastHyperStep();
                        StatementTextComponent.Translator.SetImmediate("S528");
                        _hyperStep2InputField.text = "";
                        _hyperStep2InputField.transform.parent.parent.gameObject.GetComponent<QuavezoInputField>().Select();
                        if (_targetStatement._hyperStep2 == '+')
                        {
                            // For 23 and 14 the box reads "23+14", with no spaces.
                            _hyperStep2Box.text = _targetStatement._hyperStep1[0].ToString() + _targetStatement._hyperStep2.ToString() + _targetStatement._hyperStep1[1].ToString();
                        }
                        else if (_targetStatement._hyperStep2 == '-')
                        {
                            _hyperStep2Box.text = _targetStatement._hyperStep1[1].ToString();
                        }
                        // Each operand is rebuilt in its own box: 23 becomes two ten-reglets in
                        // slots 0 and 1 and three unit reglets in slots 9 to 11 of box 0, all
                        // undraggable and counted in the box list. A reglet that finds no free
                        // slot is skipped.
                        for (int j = 0; j < 2; j++)
                        {
                            int tens = _targetStatement._hyperStep1[j] / 10;
                            int hundreds = _targetStatement._hyperStep1[j] % 10;
                            Transform transform = null;
                            int targetIndex = -1;
                            for (int r = 0; r < tens; r++)
                            {
                                transform = GetEmptyPosition(j, 0, out targetIndex);
                                if (transform != null)
                                {
                                    Reglet reglet = _gadget.CreateRegletExplicit(Reglet.Types.Reglet10, false, transform.position);
                                    reglet.gameObject.GetComponent<DraggableGameObject>().IsDragEnabled = false;
                                    _hyperStep1BoxReglets[j].Add(reglet);
                                    _emptyBoxPreparedPositions[targetIndex] = false;
                                }
                            }
                            for (int r = 0; r < hundreds; r++)
                            {
                                transform = GetEmptyPosition(j, 9, out targetIndex); 
                                if (transform != null)
                                {
                                    Reglet reglet = _gadget.CreateRegletExplicit(Reglet.Types.Reglet1, false, transform.position);
                                    reglet.gameObject.GetComponent<DraggableGameObject>().IsDragEnabled = false;
                                    _emptyBoxPreparedPositions[targetIndex] = false;
                                    _hyperStep1BoxReglets[j].Add(reglet);
                                }
                            }
                        }
                        // The gadget is locked because the learner only types the sum here.
                        _gadget.Lock();
                        break;
                    // Marking hyper step for '-': box 0 is refilled with the first operand, blur
                    // mode is switched on, and the box text combines two translated strings around
                    // the second operand. IsResultOk then sums the values of blurred reglets and
                    // compares that sum with the second operand.
                    case '-':
                        SoundManager.Instance.StopVoice();
                        ClearLastHyperStep();
                        StatementTextComponent.Translator.SetImmediate("S530");
                        _gadget.BlurDeletedReglets=true;
                        _gadget.Lock();
                        int tensHyperStep1 = _targetStatement._hyperStep1[0] / 10;
                        int hundredsHyperStep1 = _targetStatement._hyperStep1[0] % 10;
                        Transform transformHyperStep0 = null;
                        int targetIndexHyperStep0 = -1;
                        for (int j = 0; j < tensHyperStep1; j++)
                        {
                            transformHyperStep0 = GetEmptyPosition(0, 0, out targetIndexHyperStep0);
                            if (transformHyperStep0 != null)
                            {
                                Reglet reglet = _gadget.CreateRegletExplicit(Reglet.Types.Reglet10, false, transformHyperStep0.position);
                                reglet.gameObject.GetComponent<DraggableGameObject>().IsDragEnabled = false;
                                _hyperStep1BoxReglets[0].Add(reglet);
                                _emptyBoxPreparedPositions[targetIndexHyperStep0] = false;
                            }
                        }
                        for (int j = 0; j < hundredsHyperStep1; j++)
                        {
                            transformHyperStep0 = GetEmptyPosition(0, 9, out targetIndexHyperStep0);
                            if (transformHyperStep0 != null)
                            {
                                Reglet reglet = _gadget.CreateRegletExplicit(Reglet.Types.Reglet1, false, transformHyperStep0.position);
                                reglet.gameObject.GetComponent<DraggableGameObject>().IsDragEnabled = false;
                                _emptyBoxPreparedPositions[targetIndexHyperStep0] = false;
                                _hyperStep1BoxReglets[0].Add(reglet);
                            }
                        }
                        if (_hyperStep2InputField.transform.parent.gameObject.activeSelf)
                        {
                            _hyperStep2InputField.transform.parent.gameObject.SetActive(false);
                        }
                        _hyperStep2Box.text = GetStringFromId("S1854") + " " + _targetStatement._hyperStep1[1].ToString() + " " + GetStringFromId("S1229");
                        _gadget.LimitUnitUsage = 0;
                        break;
                }
                break;
            // Typing hyper step for '-': box 0 is rebuilt holding only the difference, so 45 - 12
            // leaves three ten-reglets and three unit reglets, and hyper step 1's root object is
            // shown again alongside this one.
            case 2:
                switch (_targetStatement._hyperStep2)
                {
                    case '-':
                        _gadget.LimitUnitUsage = 2;
                        StatementTextComponent.Translator.SetImmediate("S528");
                        _gadget.BlurDeletedReglets = false;
                        ClearLastHyperStep();
                        _hyperStepGameObjects[1].SetActive(true);
                        _gadget.Lock();
                        _hyperStep2InputField.text = "";
                        _hyperStep2InputField.transform.parent.parent.gameObject.GetComponent<QuavezoInputField>().Select();
                        _hyperStep2Box.text = _targetStatement._hyperStep1[0].ToString() + " - " + _targetStatement._hyperStep1[1].ToString();

                        int tensHyperStep1 = (_targetStatement._hyperStep1[0] - _targetStatement._hyperStep1[1]) / 10;
                        int hundredsHyperStep1 = (_targetStatement._hyperStep1[0] - _targetStatement._hyperStep1[1]) % 10;
                        Transform transformHyperStep0 = null;
                        int targetIndexHyperStep0 = -1;
                        for (int j = 0; j < tensHyperStep1; j++)
                        {
                            transformHyperStep0 = GetEmptyPosition(0, 0, out targetIndexHyperStep0);
                            if (transformHyperStep0 != null)
                            {
                                Reglet reglet = _gadget.CreateRegletExplicit(Reglet.Types.Reglet10, false, transformHyperStep0.position);
                                reglet.gameObject.GetComponent<DraggableGameObject>().IsDragEnabled = false;
                                _hyperStep1BoxReglets[0].Add(reglet);
                                _emptyBoxPreparedPositions[targetIndexHyperStep0] = false;
                            }
                        }
                        for (int j = 0; j < hundredsHyperStep1; j++)
                        {
                            transformHyperStep0 = GetEmptyPosition(0, 9, out targetIndexHyperStep0);
                            if (transformHyperStep0 != null)
                            {
                                Reglet reglet = _gadget.CreateRegletExplicit(Reglet.Types.Reglet1, false, transformHyperStep0.position);
                                reglet.gameObject.GetComponent<DraggableGameObject>().IsDragEnabled = false;
                                _emptyBoxPreparedPositions[targetIndexHyperStep0] = false;
                                _hyperStep1BoxReglets[0].Add(reglet);
                            }
                        }

                        _gadget.LimitUnitUsage = 0;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Handles a wrong answer. When there is nothing to judge (no reglet at all, or no blurred
    /// reglet in blur mode), it only shows the matching hand hint, and the delete hint hides after
    /// three seconds. Otherwise it passes the false result on to base.OnSubmitButtonClick.
    /// </summary>
    System.Collections.IEnumerator ResultCoroutine()
    { 
        LockUI();
        _gadget.Lock();
        bool reglets = true;
        if (_regletsContainer.gameObject.transform.childCount == 0)
        {
            _handAnimationFirstHelp.SetActive(true);
            reglets = false;
        }
        if (_gadget.BlurDeletedReglets)
        {
            if(_handDeleteAnimationFirstHelp != null)
            {
                bool entering = false;
                foreach (Transform r in _regletsContainer.transform)
                {
                    if (r.GetComponent<Reglet>().BluredReglet)
                    {
                        entering = true; break;
                    }
                }
                if (!entering)
                {
                    _handDeleteAnimationFirstHelp.SetActive(true);
                    reglets = false;
                    StartCoroutine(HideDeleteHandAnimation());
                }
            }
        }
        if(reglets)
        {
            LastResult = _result;
            base.OnSubmitButtonClick();
        }
        UnLockUI();
        yield return null;
    }
    /// <summary>
    /// Checks the current hyper step and stores the compared values in _resultValue0 and
    /// _resultValue1 for the zero check in OnSubmitButtonClick.
    /// </summary>
    bool IsResultOk()
    {
        bool isResultOk = false;

        switch (CurrentHyperStep)
        {
            case 0:
                switch (_targetStatement._hyperStep2)
                {
                    // Each box's sum must equal its own operand: for 23 and 14, box 0 needs two
                    // tens and three units, and box 1 one ten and four units.
                    case '+':
                        int[] sum = new int[2];
                        for (int j = 0; j < _hyperStep1BoxReglets.Length; j++)
                        {
                            sum[j] = 0;
                            foreach (Reglet r in _hyperStep1BoxReglets[j])
                            {
                                sum[j] += r.Value;
                            }
                        }
                        _resultValue0 = sum[0];
                        _resultValue1 = sum[1];
                        isResultOk = (_targetStatement._hyperStep1[0] == sum[0] && _targetStatement._hyperStep1[1] == sum[1]);
                        break;
                    // Both lists are summed, but only the first operand is checked; _resultValue1
                    // = -1 keeps the zero check off the unused value.
                    case '-':
                        int sumAux = 0;
                        for (int j = 0; j < _hyperStep1BoxReglets.Length; j++)
                        {
                            foreach (Reglet r in _hyperStep1BoxReglets[j])
                            {
                                sumAux += r.Value;
                            }
                        }
                        _resultValue0 = sumAux;
                        _resultValue1 = -1;
                        isResultOk = (_targetStatement._hyperStep1[0] == sumAux);
                        break;
                }
                break;
            case 1:
                // Text is split on '.' and the first two pieces are joined, so "1.234" reads as
                // 1234 and pieces after a second '.' are dropped; int.Parse throws on any other
                // non-digit text.
                string[] temp0 = _hyperStep2InputField.text.Split('.');
                string inputAux = temp0.Length == 1 ? _hyperStep2InputField.text: temp0[0] + temp0[1];
                switch (_targetStatement._hyperStep2)
                {
                    case '+':
                        // Empty input becomes -1, which never equals the sum of the operands.
                        int getResult = inputAux != "" ? int.Parse(inputAux) : -1;
                        int operation = -1;
                        operation = _targetStatement._hyperStep1[0] + _targetStatement._hyperStep1[1];
                        _resultValue0 = getResult;
                        _resultValue1 = -1;
                        isResultOk = getResult == operation;
                        break;
                    // The blurred reglets must add up to the second operand; a count of 0 means
                    // nothing was marked, and the submit is then ignored.
                    case '-':
                        int count = 0;
                        for (int j = 0; j < _gadget.RegletsParent.transform.childCount; j++)
                        {
                            Reglet r = _gadget.RegletsParent.GetChild(j).GetComponent<Reglet>();
                            if (r != null && r.BluredReglet)
                            {
                                count += r.Value;
                            }
                        }
                        _resultValue0 = count;
                        _resultValue1 = -1;
                        isResultOk = _targetStatement._hyperStep1[1] == count;
                        break;
                }
                break;
            case 2:
                string[] temp = _hyperStep2InputField.text.Split('.');
                string input = temp.Length == 1 ? _hyperStep2InputField.text : temp[0] + temp[1];
                switch (_targetStatement._hyperStep2)
                {
                    case '-':
                        int getResult = input != "" ? int.Parse(input) : -1;
                        int operation = -1;
                        operation = _targetStatement._hyperStep1[0] - _targetStatement._hyperStep1[1];
                        // _resultValue0 holds the expected difference rather than the typed value,
                        // so the zero check here does not depend on the input.
                        _resultValue0 = operation;
                        _resultValue1 = -1;
                        isResultOk = getResult == operation;
                        break;
                }
                break;
        }
        return isResultOk;
    }
    /// <summary>
    /// Ignored while help runs, when box 0 is empty in hyper step 0, or when a compared value is 0
    /// (an empty box 1, a typed 0, no blurred reglets). Otherwise the gadget is locked. A right
    /// answer goes straight to the base with LastResult true and a green field on the last hyper
    /// step; a wrong one turns that field red and goes through ResultCoroutine.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        if (!_isReady)
        {
            return;
        }
       
        if (CurrentHyperStep==0 && _hyperStep1BoxReglets[0].Count <= 0)
        {
            return;
        }
        _result = IsResultOk();
        if (_resultValue0 == 0 || _resultValue1 == 0)
        {
            return;
        }
        _gadget.Lock();

        if (_result)
        {
            LastResult = _result;
            if(CurrentHyperStep==HyperStepsCount-1)
                _inputColor.color = Color.green;
            
            base.OnSubmitButtonClick();
        }
        else
        {
            if(CurrentHyperStep==HyperStepsCount-1)
                _inputColor.color = Color.red;
            
            StartCoroutine(ResultCoroutine());
        }  
    }
    public void SubmitResult()
    { 

    }
   
    /// <summary>
    /// Looks up the id in the current language through TextTranslator, ignoring whether a
    /// translation was found.
    /// </summary>
    string GetStringFromId(string _id)
    {
        bool _isTranslationFound;
        return TextTranslator.GetCurrentLanguageValue(_id, 0, out _isTranslationFound, false);
    }


}
