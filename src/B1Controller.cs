/*
 * Runs a picture-ordering exercise in which image panels are dragged and dropped to swap their
 * slots, and the order is right when each slot holds its matching panel. _actualSorting is the
 * shared state: for each slot it holds the panel object currently there, while
 * _initialPanelPositions holds each slot's home position captured in Start. LoadStatement shuffles
 * the panels into slots, the pointer handlers swap or snap back a dragged panel, HelpAction fixes
 * one misplaced slot, and SubmitResult scores the order. Three-panel statements use _panels, slot
 * positions and number labels offset by one index.
 */
using Core.Contents;
using Contents.Tools;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class B1Controller : Applet
{
    [Serializable]
    struct Statement
    {
        public Sprite[] _panelSprites;
    }

    [SerializeField] Image[] _panels = null;
    [SerializeField] GameObject[] _numberPanels = null;
    [SerializeField] Statement[] _statements = null;

    /// <summary>
    /// Each slot's home position, indexed like _panels and captured once in Start before any
    /// shuffle moves the panels.
    /// </summary>
    Vector3[] _initialPanelPositions = null;
    /// <summary>
    /// Current order: entry i is the panel object sitting in slot i. LoadStatement rebuilds it with
    /// one entry per sprite.
    /// </summary>
    [SerializeField] GameObject[] _actualSorting = null;

    /// <summary>
    /// Slot index of the panel being dragged, or -1 when none is being dragged. It blocks a second
    /// drag from starting.
    /// </summary>
    int _selectedPanel = -1;

    private bool _lastUIState = false;
    // Start is called before the first frame update
    void Start()
    {
        base.OnInit();
        _initialPanelPositions = new Vector3[_panels.Length];
        int i = 0;

        foreach (Image panel in _panels)
        {
            ProDraggable _proDraggable = panel.gameObject.GetComponent<ProDraggable>();
            _proDraggable.OnPointerDownEvent += OnPanelPointerDown;
            _proDraggable.OnPointerUpEvent += OnPanelPointerUp;
            _initialPanelPositions[i] = panel.transform.position;
            i++;
        }

        LoadStatement();

    }

    private void OnDestroy()
    {
        foreach (Image panel in _panels)
        {
            if (panel != null)
            {
                var proDra = panel.gameObject.GetComponent<ProDraggable>();
                proDra.OnPointerDownEvent -= OnPanelPointerDown;
                proDra.OnPointerUpEvent -= OnPanelPointerUp;
            }
        }
    }

    /// <summary>
    /// Swaps two slots. The panel in slot panel moves to otherPanel's current position, and the
    /// other panel goes to slot panel's home position, not to the dragged panel's current spot.
    /// additiveIndex is the three-panel offset into the position array.
    /// </summary>
    void InterChangePanels(int panel, int otherPanel, int additiveIndex = 0)
    {
        var aux = _actualSorting[panel];
        var panelAux = _initialPanelPositions[panel + additiveIndex];
        _actualSorting[panel].transform.position = _actualSorting[otherPanel].transform.position;
        _actualSorting[otherPanel].transform.position = panelAux;

        _actualSorting[panel] = _actualSorting[otherPanel];
        _actualSorting[otherPanel] = aux;
    }

	protected override void HelpAction(bool calledByHelper)
	{
		base.HelpAction(calledByHelper);
        int numOfPanels = this._statements[CurrentStatement]._panelSprites.Length;
        // A four-panel statement uses offset 0 and a three-panel statement uses offset 1. For any
        // other count the offset is 0.
        int index = numOfPanels == 4 ? 0 : numOfPanels == 3 ? 1 : 0;

        int IndexToChange = -1;
        int goalIndex = -1;
        // Finds the first slot holding the wrong panel, then the later slot holding the panel that
        // belongs there, and swaps them so each help fixes one slot. For B, A, C the first slot
        // takes A from the second slot.
        for (int i = 0; i < _actualSorting.Length; i++)
        {
            if(IndexToChange == -1 && _panels[i + index].gameObject != _actualSorting[i])
            {
                IndexToChange = i;
            }
            else if(IndexToChange != -1 && _actualSorting[i].gameObject == _panels[IndexToChange + index].gameObject)
            {
                goalIndex = i;
                break;
            }
        }
        if (IndexToChange != -1)
        {
            InterChangePanels(IndexToChange, goalIndex, index);
        }
        
	}

	private void LateUpdate()
    {
        // Panel raycasts follow the UI lock and are updated only when the lock state changes.
        if (UI.IsLocked != _lastUIState)
        {
            for (int i = 0; i < _panels.Length; i++)
            {
                _panels[i].raycastTarget = UI.IsLocked ? false : true;
            }
            _lastUIState = UI.IsLocked;
        }
    }
    /// <summary>
    /// Returns the first other slot whose panel lies within sqrt(3) world units of the dragged
    /// panel (squared distance under 3), or -1 if none does.
    /// </summary>
    int IsGoalPosition(int unconsideredIndex)
    {
     
        int index = 0;
        foreach (var panel in _actualSorting)
        {
            if (unconsideredIndex != index)
            {
                if ((panel.transform.position - _actualSorting[unconsideredIndex].transform.position).sqrMagnitude < 3.0f)
                {
                    break;
                }
            }
            index++;
        }
        if (index == _actualSorting.Length) return -1;
        return index;
    }

	private void OnPanelPointerUp(GameObject g)
    {
        // Ignores a release when no drag was accepted by OnPanelPointerDown.
        if (_selectedPanel == -1) return;
        int numOfPanels = this._statements[CurrentStatement]._panelSprites.Length;
        int index = numOfPanels == 4 ? 0 : numOfPanels == 3 ? 1 : 0;

        for (int i = 0; i < _statements[CurrentStatement]._panelSprites.Length; i++)
        {
            _numberPanels[i + index].SetActive(true);
        }

        // Dropping near another slot's panel swaps the two. Otherwise the panel snaps back to its
        // own slot's home position.
        int goalIndex = IsGoalPosition(_selectedPanel);
        if (goalIndex != -1)
        {
            InterChangePanels(_selectedPanel, goalIndex, index);
        }
        else
        {
            _actualSorting[_selectedPanel].transform.position = _initialPanelPositions[_selectedPanel + index];

        }

        foreach(var pan in _actualSorting)
        {
            pan.GetComponent<ProDraggable>().IsDraggable = true;
        }

       

        _selectedPanel = -1;
    }

    private void OnPanelPointerDown(GameObject g)
    {
        // Only one drag runs at a time, and none starts while the UI is locked.
        if (_selectedPanel != -1 || UI.IsLocked) return;
        // Moves the dragged panel to the last sibling so that it renders above the others.
        g.transform.SetAsLastSibling();

        int numOfPanels = this._statements[CurrentStatement]._panelSprites.Length;
        int index = numOfPanels == 4 ? 0 : numOfPanels == 3 ? 1 : 0;

        int i = 0, panel = -1;
        // Finds the slot of the pressed panel and hides the number labels of every slot while it
        // is dragged. A panel not in _actualSorting leaves _selectedPanel at -1.
        foreach(var pan in _actualSorting)
        {
            if (panel == -1 && g == pan)
            {
                panel = i;
            }
            _numberPanels[i + index].SetActive(false);
            i++;
        }

        _selectedPanel = panel;
        Debug.Log("Selected panel: " + _selectedPanel);
    }

    public void SubmitResult()
    {
        // Once the applet is completed, further submits are ignored.
        if (CurrentState == State.completed) return;
        StartCoroutine(ResultSubmitted());
    }

    System.Collections.IEnumerator ResultSubmitted()
    {
        // The result is read while the UI is locked, and LastResult is set just before the base
        // submit logic uses it.
        LockUI();
        bool result = IsResultOk();

        yield return new WaitForSeconds(0.1f);
        LastResult = result;
        base.OnSubmitButtonClick();
        UnLockUI();
    }

    protected override void LoadStatement()
    {
        base.LoadStatement();

        // Number labels for every panel index are hidden first, and then only the used slots are
        // shown again.
        if (IsFirstStatement) StatementTextComponent.Translator.SetImmediate("S980", null);

        int i = 0;
        foreach (var pF in _panels)
        {
            _numberPanels[i].SetActive(false);
            i++;
        }

        // Despite its name, this is false while every panel placed so far sits in its own slot.
        bool isWholeSequencePresent = false;
        int numOfPanels = this._statements[CurrentStatement]._panelSprites.Length;
        List<int> availableIndexes = new List<int>();
        for (int i1 = 0; i1 < numOfPanels; i1++)
        {
            availableIndexes.Add(i1);
        }
        _actualSorting = new GameObject[numOfPanels];
        List<int> indexesUsed = new List<int>();
        int index = numOfPanels == 4 ? 0 : numOfPanels == 3 ? 1 : 0;

        for (int i1 = 0; i1 < numOfPanels; i1++)
        {
            // When the second-to-last slot is reached with every earlier panel in its own slot,
            // the last two are placed swapped (for four panels: 0, 1, 3, 2) and the loop ends.
            // This keeps the starting order from already being solved.
            if (isWholeSequencePresent || i1 != numOfPanels-2)
            {
                // Random.Range excludes its upper bound, so with n indexes left this picks from
                // the first n-1, and with one left it returns 0.
                int random = UnityEngine.Random.Range(0, availableIndexes.Count - 1);
                int value = availableIndexes[random];

                _panels[value + index].transform.position = _initialPanelPositions[i1+index];
                _panels[value+index].sprite = this._statements[CurrentStatement]._panelSprites[value];
                _actualSorting[i1] = _panels[value+index].gameObject;

                if (!isWholeSequencePresent)
                {
                    isWholeSequencePresent = value != i1 ? true : false;
                }
                availableIndexes.RemoveAt(random);

                
                if (!_panels[value+index].gameObject.activeSelf) _panels[value+index].gameObject.SetActive(true);
                indexesUsed.Add(value+index);

                _numberPanels[i1+index].SetActive(true);
                
                var panelText = _numberPanels[i1+index].GetComponentInChildren<TextMeshProUGUI>();
                if (panelText) panelText.text = (i1 + 1).ToString();
                

            }
            else
            {

                _panels[i1+index].transform.position = _initialPanelPositions[i1 + 1+index];
                _panels[i1+index].sprite = this._statements[CurrentStatement]._panelSprites[i1];
                _actualSorting[i1] = _panels[i1+1+index].gameObject;
                indexesUsed.Add(i1+index);indexesUsed.Add(i1+index+1);

                _panels[i1+index].gameObject.SetActive(true);

                _panels[i1+1+index].transform.position = _initialPanelPositions[i1+ index];
                _panels[i1 + 1+index].sprite = this._statements[CurrentStatement]._panelSprites[i1+1];
                _actualSorting[i1 + 1] = _panels[i1+index].gameObject;

                _panels[i1 + 1+index].gameObject.SetActive(true);

                _numberPanels[i1+index].SetActive(true);
                _numberPanels[i1 + 1+index].SetActive(true);
               
                var panelText = _numberPanels[i1+index].GetComponentInChildren<TextMeshProUGUI>();
                if (panelText) panelText.text = (i1 + 1).ToString();
               
                panelText = _numberPanels[i1 + 1+index].GetComponentInChildren<TextMeshProUGUI>();
                if (!panelText) break;
                panelText.text = (i1 + 2).ToString();
              

                break;
            }
        }

        // Panels not placed for this statement are hidden, such as panel 0 and any extras in the
        // three-panel layout.
        for (int i1 = 0; i1 < _panels.Length; i1++)
        {
            if (!indexesUsed.Contains(i1))
            {
                _panels[i1].gameObject.SetActive(false);
            }
        }
    }

    private bool IsResultOk()
    {

        int index = 0;
        int numOfPanels = this._statements[CurrentStatement]._panelSprites.Length;
        int indexToUse = numOfPanels == 4 ? 0 : numOfPanels == 3 ? 1 : 0;

        // Counts the leading slots that hold their matching panel, stopping at the first mismatch.
        // The order is correct only if the count reaches the number of sprites.
        foreach(var a in _actualSorting)
        {
            if(a != _panels[index + indexToUse].gameObject)
            {
                break;
            }
            index++;
        }
        return index == _statements[CurrentStatement]._panelSprites.Length;
    }
}
