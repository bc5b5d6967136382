/*
 * Runs a three-hyperstep counting exercise for each statement. In hyperstep 0 the learner types
 * how many garlics each group holds. In hyperstep 1 the learner drags big bags onto each other,
 * merging their counts, until one bag holds 10. In hyperstep 2 the learner types the total of all
 * groups. LoadHyperStep prepares the panels and the shared _bagValues array, every answer goes
 * through IsResultOk and the ManageResult coroutine, and in hyperstep 1 SelectBag, the pointer-up
 * handler, Update and OnBagsJoined together drive each drag, snap and merge.
 */
using Core.Contents;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class A22Controller : Applet
{
    // Activity-specific native variables
    #region Native

    private Color SELECTED_COLOR { get { return new Color(0.75f, 0.75f, 0.75f, 1); } }

    [SerializeField]
    private Statement[] _statements;
    /// <summary>
    /// Statement picked by the base CurrentStatement index. Every hyperstep reads its garlic counts
    /// from here.
    /// </summary>
    private Statement ActualStatement { get { return _statements[CurrentStatement]; } }  
    [SerializeField]
    private string[] _hypersepsStatement;
    
    [SerializeField]
    private GameObject[] _activityHyperSteps;

    [SerializeField]
    private GameObject _arrowHelp;

    [SerializeField]
    private Sprite _closedBagSprite, _openBigBagSprite;

    /// <summary>
    /// Tinted green or red by ManageResult to show the result, then reset to white.
    /// </summary>
    [SerializeField]
    private Image _inputBoxImage;

    //Hyperstep 1
    [Header("HyperStep1")]
    [SerializeField]
    private Image[] _staticBags;
    [SerializeField]
    private TextMeshProUGUI[] _staticBagTexts;
    [SerializeField]
    private Garlic[] _garlicsList;

    //Hypersteps 2 & 3
    [Header("HyperStep2 && 3")]
    [SerializeField]
    private BigBag[] _bigBagList;   //Hyperstep 2 & 3

    
    /// <summary>
    /// Index into ActualStatement._garlics of the group being counted in hyperstep 0.
    /// </summary>
    private int _actualGarlic;
    /// <summary>
    /// Index of the bag being dragged. -1 means none, and Update and OnBigBagPointerUp check for
    /// that value.
    /// </summary>
    private int _selectedBag = -1;
    /// <summary>
    /// Index of the closest candidate bag found while dragging. -1 means none.
    /// </summary>
    private int _nearestBag = -1;
    /// <summary>
    /// Captured in Start from the first static bag, so hyperstep 0 can reopen bags it closed
    /// earlier.
    /// </summary>
    private Sprite _openBagSprite;

    /// <summary>
    /// While true, Update animates the released bag. _lerpInitT holds the release time in unscaled
    /// seconds.
    /// </summary>
    private bool _isLerping;
    private float _lerpInitT;
    /// <summary>
    /// Set while a drag or a result is in progress. SelectBag refuses new selections while it is
    /// true.
    /// </summary>
    private bool _bagsLocked;

    /// <summary>
    /// Current count per big bag, shared by hypersteps 1 and 2. -1 marks a bag merged into another;
    /// such bags are skipped by NearestCollidingBag and by help in hyperstep 2.
    /// </summary>
    private int[] _bagValues;
    /// <summary>
    /// Number of garlics tapped so far in help mode. It is also the index of the next garlic that
    /// must be tapped.
    /// </summary>
    private int _selectedGarlics;

    private bool _helpMode;
    private bool _helpUsed;

    /// <summary>
    /// Makes the second failure behave differently from the first in hypersteps 1 and 2. Each
    /// hyperstep resets it when it loads.
    /// </summary>
    private bool _hasAlreadyFailed;
    /// <summary>
    /// Once Update decides the bag returns to its start, this keeps it returning until the snap
    /// ends.
    /// </summary>
    private bool _goingToStart;

    /// <summary>
    /// The snap ends when elapsed / 1.5 reaches 0.7, i.e. 1.05 s after release.
    /// </summary>
    private const float SNAP_PERCENTAGE = 0.7f;
    /// <summary>
    /// World-space distance under which the dragged bag highlights and may join the nearest bag.
    /// </summary>
    private const int DISTANCE_BAGS_BEFORE_JOINT = 2;

    /// <summary>
    /// Garlic icon references set in the inspector.
    /// </summary>
    [System.Serializable]
    private struct Garlic
    {
        [SerializeField]
        private GameObject _garlic;
        [SerializeField]
        private Transform _garlicTransform;
        [SerializeField]
        private Image _imageGarlic;
        [SerializeField]
        private TextMeshProUGUI _textGarlic;

        public GameObject GarlicObject { get { return _garlic; } }
        public Transform GarlicTransform { get { return _garlicTransform; } }
        public Image ImageGarlic { get { return _imageGarlic; } }
        public TextMeshProUGUI TextGarlic { get { return _textGarlic; } }
    }

    /// <summary>
    /// Draggable bag references set in the inspector. Each bag carries its own garlic icons so help
    /// can open it and show its contents.
    /// </summary>
    [System.Serializable]
    private struct BigBag
    {
        [SerializeField]
        private Transform _bigBagTransform;
        [SerializeField]
        private DraggableGameObject _draggableComponent;
        [SerializeField]
        private Image _bigBagImage;
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private GameObject _bagEffect;
        [SerializeField]
        private GameObject _garlicContainer;
        [SerializeField]
        private Garlic[] _garlicsOnBag;
        [SerializeField]
        private Animator _bigBagAnimator;

        /// <summary>
        /// World position recorded in Start. Resets and failed drops return the bag here.
        /// </summary>
        public Vector3 StartPosition { get; set; }

        public Transform BigBagTransform { get { return _bigBagTransform; } }
        public DraggableGameObject DraggableComponent { get { return _draggableComponent; } }
        public Image BigBagImage { get { return _bigBagImage; } }
        public TextMeshProUGUI TextMesh { get { return _text; } }
        public GameObject BagEffect { get { return _bagEffect; } }
        public GameObject GarlicContainer { get { return _garlicContainer; } }
        public Garlic[] GarlicsOnBag { get { return _garlicsOnBag; } }
        public Animator AnimatorComponent { get { return _bigBagAnimator; } }
    }

    /// <summary>
    /// Exercise data. _garlics holds the count per group or bag. _selectedBag is the bag that help
    /// opens in hyperstep 1 and that becomes the 10 in hyperstep 2.
    /// </summary>
    [System.Serializable]
    private struct Statement
    {
        public int[] _garlics;
        public int _selectedBag;
    }
    
    #endregion

    void Start()
    {
        OnInit();

        // The sprite must be read before LoadHyperStep changes any static bag.
        _openBagSprite = _staticBags[0].sprite;

        for(int i = 0; i < _bigBagList.Length; i++)
        {
            _bigBagList[i].DraggableComponent.OnPointerUpEvent += OnBigBagPointerUp;
            _bigBagList[i].DraggableComponent.IsDragEnabled = false;
            // Start positions must be recorded before LoadHyperStep, because it moves every bag
            // back to them.
            _bigBagList[i].StartPosition = _bigBagList[i].BigBagTransform.position;
        }

        LoadHyperStep();
    }

    /// <summary>
    /// While lerping, moves the released bag either back to its start or onto the nearest bag.
    /// While a bag is only being dragged, tracks the nearest bag and toggles its highlight.
    /// </summary>
    void Update()
    {
        if(_isLerping)
        {
            float timeProccessed = Time.unscaledTime - _lerpInitT;
            // Vector3.Lerp clamps its t argument, so the bag reaches its target after 1 s. The 0.7
            // check on nextTime then ends the snap at 1.05 s.
            float nextTime = timeProccessed / 1.5f;
            var nextPosition = Vector3.zero;

            float distanceFromStart = Vector3.Distance(_bigBagList[_selectedBag].BigBagTransform.position, _bigBagList[_selectedBag].StartPosition);
            float distanceFromNearest = Vector3.Distance(_bigBagList[_selectedBag].BigBagTransform.position, _bigBagList[_nearestBag].BigBagTransform.position);
            
            // Example: a bag dropped 3 units from its neighbour exceeds the joint distance of 2,
            // so it goes back to its start. The same happens if its start is closer than the
            // neighbour.
            if(distanceFromNearest > DISTANCE_BAGS_BEFORE_JOINT || distanceFromStart < distanceFromNearest)
            {
                _goingToStart = true;
            }

            if (_goingToStart)
            {
                // Each frame interpolates from the current position rather than the release point,
                // so the motion eases toward the start.
                nextPosition = Vector3.Lerp(_bigBagList[_selectedBag].BigBagTransform.position, _bigBagList[_selectedBag].StartPosition, timeProccessed);
                
                _bigBagList[_selectedBag].BigBagTransform.position = nextPosition;

                if (nextTime >= SNAP_PERCENTAGE)
                {
                    _goingToStart = false;
                    _isLerping = false;
					SetBagsDrag(false);
                    EnableBagsEffects();

                    // Drag is re-enabled on all bags and the selection is cleared, so a new bag
                    // can be picked.
                    _selectedBag = _nearestBag = -1;
                }
            }
            else
            {
                // The UI stays locked during the join. ManageResult's hyperstep 1 branch unlocks
                // it after the automatic submit.
                if (InputField.interactable)
				    LockUI();

                nextPosition = Vector3.Lerp(_bigBagList[_selectedBag].BigBagTransform.position, _bigBagList[_nearestBag].BigBagTransform.position, timeProccessed);

                _bigBagList[_selectedBag].BigBagTransform.position = nextPosition;

                if (nextTime >= SNAP_PERCENTAGE)
                {
                    _isLerping = false;
                    // The merge itself, which also triggers the automatic submit, happens only
                    // after the snap reaches the target.
                    OnBagsJoined();
                }
            }
        }
        else if(_selectedBag != -1)
        {
            // The previous nearest bag is kept so its highlight can be turned off when another bag
            // becomes the nearest.
            var temp = _nearestBag;
            _nearestBag = NearestCollidingBag();

            if (_nearestBag != -1)
            {
                if (temp != -1 && temp != _nearestBag)
                {
                    _bigBagList[temp].BagEffect.SetActive(false);
                }

                float distance = Vector3.Distance(_bigBagList[_selectedBag].BigBagTransform.position, _bigBagList[_nearestBag].BigBagTransform.position);
                // The highlight shows only while the join would succeed on release.
                _bigBagList[_nearestBag].BagEffect.SetActive(distance < DISTANCE_BAGS_BEFORE_JOINT);
            }
        }

        // Re-evaluated every frame, so submitting needs at least one typed character.
        SubmitButton.enabled = InputField.Text.Length > 0;
    }

    /// <summary>
    /// Detaches the pointer-up handlers attached in Start.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < _bigBagList.Length; i++)
        {
            _bigBagList[i].DraggableComponent.OnPointerUpEvent -= OnBigBagPointerUp;
        }
    }

    /// <summary>
    /// Handles the end of a drag. A drop near a candidate bag starts the snap in Update, while a
    /// drop with no candidate returns the bag at once.
    /// </summary>
    void OnBigBagPointerUp(GameObject g)
    {
        // Ignores releases with no selection, and extra releases while a snap is already running.
        if (_selectedBag == -1 || _isLerping)
            return;

        // Stops the bag from being dragged again while it snaps.
        _bigBagList[_selectedBag].DraggableComponent.IsDragEnabled = false;

        if (_nearestBag != -1)
        {
            _bigBagList[_selectedBag].BigBagImage.color = Color.white;
            _lerpInitT = Time.unscaledTime;
            _isLerping = true;
        }
        else
        {
            // No other bag is on screen to join, so the bag jumps back and all bags become
            // draggable again.
            _bigBagList[_selectedBag].BigBagTransform.position = _bigBagList[_selectedBag].StartPosition;
			SetBagsDrag(false);
			_nearestBag = _selectedBag = -1;
        }
    }

    /// <summary>
    /// Help differs by hyperstep. Hyperstep 0 starts guided counting, while hyperstep 1 and 2 open
    /// one bag to show its garlics and leave help mode at once.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);
        _helpMode = true;

        switch(CurrentHyperStep)
        {
            case 0:
                // Points the arrow at garlic 0 and hides the input until OnGarlicIsSelected has
                // counted the whole group.
                _arrowHelp.SetActive(true);
                SetHelpArrowPosition(0);
                InputField.gameObject.SetActive(false);
                SubmitButton.gameObject.SetActive(false);
                break;
            case 1:
                // Undoes any merges by restoring every statement bag to its original value and
                // position.
                for (int i = 0; i < ActualStatement._garlics.Length; i++)
                {
                    _bigBagList[i].BigBagTransform.gameObject.SetActive(true);
                    _bigBagList[i].BigBagTransform.position = _bigBagList[i].StartPosition;
                    _bagValues[i] = ActualStatement._garlics[i];
                    _bigBagList[i].TextMesh.text = _bagValues[i].ToString();
                }

                // Opens the statement's chosen bag and shows as many garlic icons as its value.
                var index = ActualStatement._selectedBag;

                _bigBagList[index].GarlicContainer.SetActive(true);
                _bigBagList[index].BigBagImage.sprite = _openBigBagSprite;
                for (int i = 0; i < _bigBagList[index].GarlicsOnBag.Length; i++)
                {
                    if (i < _bagValues[index])
                        _bigBagList[index].GarlicsOnBag[i].GarlicObject.SetActive(true);
                    else
                        _bigBagList[index].GarlicsOnBag[i].GarlicObject.SetActive(false);
                }
                _helpMode = false;
                break;
            case 2:
                // Finds the first bag that is neither full (10) nor merged away (-1). Example:
                // values {10, -1, 5} give index 2.
                int indexFullBag = 0;
                foreach(int value in _bagValues)
                {
                    if (value == 10 || value == -1)
                        indexFullBag++;
                    else
                        break;
                }
                _bigBagList[indexFullBag].GarlicContainer.SetActive(true);
                _bigBagList[indexFullBag].BigBagImage.sprite = _openBigBagSprite;
                for (int i = 0; i < _bigBagList[indexFullBag].GarlicsOnBag.Length; i++)
                {
                    if (i < _bagValues[indexFullBag])
                        _bigBagList[indexFullBag].GarlicsOnBag[i].GarlicObject.SetActive(true);
                    else
                        _bigBagList[indexFullBag].GarlicsOnBag[i].GarlicObject.SetActive(false);
                }
                _helpMode = false;
                break;
        }

        // Replays the current hyperstep's text after the help changes.
        OnSoundButtonClick();
    }

    /// <summary>
    /// Also called by BagAnimationEffect after a merge, so hyperstep 1 submits without a button
    /// press.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        SubmitButton.gameObject.SetActive(false);

        LastResult = IsResultOk();
        StartCoroutine(ManageResult());
    }

    protected override void LoadHyperStep()
    {
        // Leaving help clears the arrow, the tap counter and the bag lock before the new hyperstep
        // sets its own state.
        if (_helpMode)
            EndHelp();

        // Closes any bag that help had opened.
        for (int i = 0; i < _bigBagList.Length; i++)
        {
            if (_bigBagList[i].GarlicContainer.activeSelf)
            {
                _bigBagList[i].GarlicContainer.SetActive(false);
                _bigBagList[i].BigBagImage.sprite = _closedBagSprite;
            }
        }

        //HYPERSTEPS (3 por cada estatuto)
        for (int i = 0; i < _activityHyperSteps.Length; i++)
        {
            if (i == CurrentHyperStep)
            {
                _activityHyperSteps[i].SetActive(true);
            }
            else if (_activityHyperSteps[i].activeSelf)
            {
                // Panel 1 stays visible in hyperstep 2, which keeps working with the merged bags.
                if (CurrentHyperStep != 2 || i != 1)
                    _activityHyperSteps[i].SetActive(false);
            }

        }

        switch (CurrentHyperStep)
        {
            case 0:
                SubmitButton.gameObject.SetActive(true);
                InputField.gameObject.SetActive(true);
                InputField.Text = "";
                if (!InputField.IsFocused)
                    InputField.Select();
                ((UnityEngine.Behaviour)InputField).enabled = true;

                // Counting starts with the first group, and ManageResult advances _actualGarlic
                // through the rest.
                LoadGarlics(ActualStatement._garlics[0]);
                _actualGarlic = 0;

                // Shows one open static bag per group and hides the extra bags.
                for (int i = 0; i < _staticBags.Length; i++)
                {
                    if (i < ActualStatement._garlics.Length)
                    {
                        _staticBags[i].gameObject.SetActive(true);
                        _staticBags[i].sprite = _openBagSprite;
                        _staticBagTexts[i].gameObject.SetActive(false);
                    }
                    else
                        _staticBags[i].gameObject.SetActive(false);
                }
                break;
            case 1:
                // Hyperstep 1 starts with fresh bag values and with drag enabled through
                // SetBagsDrag(false).
                _hasAlreadyFailed = false;

                InputField.gameObject.SetActive(false);
                SubmitButton.gameObject.SetActive(false);

                SetBagsDrag(false);

                // A new array drops any values left from an earlier statement.
                _bagValues = new int[ActualStatement._garlics.Length];

                for (int i = 0; i < _bigBagList.Length; i++)
                {
                    if (i < ActualStatement._garlics.Length)
                    {
                        _bigBagList[i].BigBagTransform.gameObject.SetActive(true);
                        _bigBagList[i].BigBagTransform.position = _bigBagList[i].StartPosition;
                        _bagValues[i] = ActualStatement._garlics[i];
                        _bigBagList[i].TextMesh.text = _bagValues[i].ToString();
                    }
                    else
                        _bigBagList[i].BigBagTransform.gameObject.SetActive(false);
                }

                break;
            case 2:
                {
                    _hasAlreadyFailed = false;

                    InputField.gameObject.SetActive(true);
                    SubmitButton.gameObject.SetActive(true);

                    if (!InputField.IsFocused)
                        InputField.Select();

                    InputField.Text = "";

                    // Locks the bags so the merged layout can't change while the total is typed.
                    SetBagsDrag(true);

                    // If no bag reached 10 in hyperstep 1, the full bag is built here from the
                    // statement.
                    bool noFullBag = true;
                    foreach (var bagValue in _bagValues)
                    {
                        if (bagValue == 10)
                        {
                            noFullBag = false;
                            break;
                        }
                    }

                    // Example: garlics {7, 3, 5} with _selectedBag 0 give valor 3, so bag 1 is
                    // hidden as -1, bag 0 shows 10 and bag 2 keeps 5. This relies on some bag
                    // holding the complement. If several do, the last one is hidden.
                    if (noFullBag)
                    {
                        var index10 = ActualStatement._selectedBag;
                        var valor = 10 - ActualStatement._garlics[index10];
                        var index_valor = -1;
                        for (int i = 0; i < ActualStatement._garlics.Length; i++)
                        {
                            if (ActualStatement._garlics[i] == valor)
                                index_valor = i;
                            else
                            {
                                if (!_bigBagList[i].BigBagTransform.gameObject.activeSelf)
                                    _bigBagList[i].BigBagTransform.gameObject.SetActive(true);
                            }
                            _bigBagList[i].BigBagTransform.position = _bigBagList[i].StartPosition;
                            _bagValues[i] = ActualStatement._garlics[i];
                            _bigBagList[i].TextMesh.text = _bagValues[i].ToString();
                        }

                        _bagValues[index_valor] = -1;
                        _bigBagList[index_valor].BigBagTransform.gameObject.SetActive(false);

                        _bagValues[index10] = 10;
                        _bigBagList[index10].TextMesh.text = "10";
                        // A bag left open by help is closed so it doesn't show its old garlics
                        // under the label 10.
                        if (_bigBagList[index10].GarlicContainer.activeSelf)
                        {
                            _bigBagList[index10].BigBagImage.sprite = _closedBagSprite;
                            _bigBagList[index10].GarlicContainer.SetActive(false);
                        }
                    }
                    break;
                }
        }

        // Plays the new hyperstep's text before the base class finishes loading it.
        OnSoundButtonClick();
        base.LoadHyperStep();
    }

    protected override void OnSoundButtonClick()
    {
        // Sets the current hyperstep's text at once, before the base call.
        StatementTextComponent.Translator.SetImmediate(_hypersepsStatement[CurrentHyperStep], null);
        base.OnSoundButtonClick();
    }

    /// <summary>
    /// Called when a garlic is tapped. Only the next garlic in order counts, and only in help mode.
    /// </summary>
    public void OnGarlicIsSelected(int idGarlic)
    {
        if (!_helpMode || idGarlic != _selectedGarlics)
            return;

        _garlicsList[_selectedGarlics].ImageGarlic.color = SELECTED_COLOR;
        
        if (_garlicsList[_selectedGarlics].TextGarlic != null)
        {
            _garlicsList[_selectedGarlics].TextGarlic.gameObject.SetActive(true);
            // Labels are 1-based, so the first garlic tapped shows 1.
            _garlicsList[_selectedGarlics].TextGarlic.text = (_selectedGarlics + 1).ToString();
        }

        _selectedGarlics++;
        // Example: a group of 3 needs taps on garlics 0, 1 and 2. After the third tap the counter
        // equals 3, help ends and the input comes back.
        if (_selectedGarlics == ActualStatement._garlics[_actualGarlic])
        {
            EndHelp();

            InputField.gameObject.SetActive(true);
            if (!InputField.IsFocused)
                InputField.Select();
            SubmitButton.gameObject.SetActive(true);
        }
        else
            SetHelpArrowPosition(_selectedGarlics);
    }

    /// <summary>
    /// Clears help state and also releases the bag lock.
    /// </summary>
    private void EndHelp()
    {
        _bagsLocked = _helpMode = false;
        _selectedGarlics = 0;
        _arrowHelp.SetActive(false);
    }

    private void SetHelpArrowPosition(int idGarlic)
    {
        // Places the arrow half a unit above the garlic to tap next.
        _arrowHelp.transform.position = _garlicsList[idGarlic].GarlicTransform.position + Vector3.up * 0.5f;
    }

	private int NearestCollidingBag()
	{
        // Compares squared distances, which is enough to order bags by nearness. Candidates are
        // limited to bags used by the statement, other than the one being dragged and not merged
        // away. If no bag qualifies, -1 is returned.
        int result = -1;
        float nearestDistance = Mathf.Infinity;
        int garlicsInStatement = ActualStatement._garlics.Length;

        for (int i = 0; i < _bigBagList.Length; i++)
        {
            if (i < garlicsInStatement && _bigBagList[i].DraggableComponent != _bigBagList[_selectedBag].DraggableComponent && _bagValues[i] != -1)
            {
                float distanceFromBag = (_bigBagList[i].BigBagTransform.position - _bigBagList[_selectedBag].BigBagTransform.position).sqrMagnitude;
                if (nearestDistance > distanceFromBag)
                {
                    result = i;
                    nearestDistance = (_bigBagList[i].BigBagTransform.position - _bigBagList[_selectedBag].BigBagTransform.position).sqrMagnitude;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Starts a drag in hyperstep 1 only, when no bag is selected, snapping or locked.
    /// </summary>
    public void SelectBag(int idBigBag)
    {
		if (_isLerping || _bagsLocked || _selectedBag != -1 || CurrentHyperStep!=1)
			return;

		// Locks every other bag and leaves the chosen bag's drag state to the next lines.
		SetBagsDrag(true, _bigBagList[idBigBag].DraggableComponent);

		_selectedBag = idBigBag;
        _bigBagList[_selectedBag].DraggableComponent.IsDragEnabled = true;
        // Moving the bag to the last sibling draws it above the other UI siblings while it is
        // dragged.
        _bigBagList[_selectedBag].BigBagTransform.SetAsLastSibling();
    }

    /// <summary>
    /// Shows the first garlics icons, untinted and unlabelled, and hides the rest.
    /// </summary>
    private void LoadGarlics(int garlics)
    {
        for (int i = 0; i < _garlicsList.Length; i++)
        {
            if (i < garlics)
            {
                _garlicsList[i].GarlicObject.SetActive(true);
                _garlicsList[i].ImageGarlic.color = Color.white;
                _garlicsList[i].TextGarlic.gameObject.SetActive(false);
            }
            else
                _garlicsList[i].GarlicObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks the answer for the current hyperstep. Any other hyperstep counts as wrong.
    /// </summary>
    private bool IsResultOk()
    {
        switch (CurrentHyperStep)
        {
            case 0:
                // Compares strings exactly, so "05" or " 5" don't match a count of 5.
                return ActualStatement._garlics[_actualGarlic].ToString() == InputField.Text;
            case 1:
                for (int i = 0; i < _bagValues.Length; i++)
                {
                    // Hyperstep 1 succeeds as soon as any bag holds exactly 10.
                    if (_bagValues[i] == 10)
                        return true;
                }
                break;
            case 2:
                int sumStatement = 0;
                for (int i = 0; i < ActualStatement._garlics.Length; i++)
                    sumStatement += ActualStatement._garlics[i];

                // Example: garlics {7, 3, 5} need the answer "15".
                return InputField.Text == sumStatement.ToString();
        }

        return false;
    }

    /// <summary>
    /// Merges the dragged bag into the nearest bag. The dragged bag is hidden and marked -1, and
    /// the target gets the sum.
    /// </summary>
    private void OnBagsJoined()
    {
        // Example: dropping a 7 onto a 3 gives 10, which the automatic submit then accepts.
        int total = _bagValues[_selectedBag] + _bagValues[_nearestBag];
        int idOpenBag = -1;

        // A bag opened by help is closed, so its icons don't show a stale count after the merge.
        if (_bigBagList[_selectedBag].GarlicContainer.activeSelf)
            idOpenBag = _selectedBag;
        else if (_bigBagList[_nearestBag].GarlicContainer.activeSelf)
            idOpenBag = _nearestBag;

        if (idOpenBag != -1)
        {
            _bigBagList[idOpenBag].BigBagImage.sprite = _closedBagSprite;
            _bigBagList[idOpenBag].GarlicContainer.SetActive(false);
        }

        _bigBagList[_nearestBag].AnimatorComponent.SetTrigger("Scale");
        _bagValues[_nearestBag] = total;
        _bigBagList[_nearestBag].TextMesh.text = _bagValues[_selectedBag].ToString();

        // -1 removes the dragged bag from NearestCollidingBag and from help's search for a bag
        // that is not full.
        _bagValues[_selectedBag] = -1;

        _bigBagList[_nearestBag].BagEffect.SetActive(false);

        _bigBagList[_selectedBag].BigBagTransform.gameObject.SetActive(false);

        // StartCoroutine runs BagAnimationEffect up to its first yield, so it captures _nearestBag
        // before the reset on the next line.
        StartCoroutine(BagAnimationEffect(0.2f, total.ToString()));

        _selectedBag = _nearestBag = -1;
    }
    
    /// <summary>
    /// true locks: it sets _bagsLocked and disables drag on every bag except exceptionBag. false
    /// unlocks and enables drag on all bags. The exception bag is left as it was.
    /// </summary>
    private void SetBagsDrag(bool state, DraggableGameObject exceptionBag = null)
    {
        _bagsLocked = state;
        for (int i = 0; i < _bigBagList.Length; i++)
        {
            if(_bigBagList[i].DraggableComponent != exceptionBag)
                _bigBagList[i].DraggableComponent.IsDragEnabled = !state;
        }
    }

    /// <summary>
    /// Turns every bag's highlight effect off.
    /// </summary>
    private void EnableBagsEffects()
    {
        for (int i = 0; i < _bigBagList.Length; i++)
        {
            _bigBagList[i].BagEffect.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Shows the result and runs the follow-up for the current hyperstep. _bagsLocked stays set
    /// until the coroutine ends.
    /// </summary>
    private IEnumerator ManageResult()
    {
        _bagsLocked = true;
        _inputBoxImage.color = (LastResult) ? Color.green : Color.red;
        // Submit stays hidden in hyperstep 1, where answers come from merges.
        SubmitButton.gameObject.SetActive(!(CurrentHyperStep==1));
        switch (CurrentHyperStep)
        {
            case 0:
                // A first wrong answer without help clears the input and calls NextStep(false).
                // Any later answer advances to the next group, even a wrong one.
                if (!LastResult && !_helpUsed)
                {
                    LockUI();
                    yield return new WaitForSeconds(1.25f);
                    _inputBoxImage.color = Color.white;
                    InputField.Text = "";
                    NextStep(false);
                    _helpUsed = true;
                    UnLockUI();
                }
                else
                {
                    // Advances to the next group. The group just answered gets a closed bag
                    // labelled with its count.
                    if (++_actualGarlic != ActualStatement._garlics.Length)
                    {
                        LockUI();
                        yield return new WaitForSeconds(1.25f);
                        _inputBoxImage.color = Color.white;
                        InputField.Text = "";
                        _staticBags[_actualGarlic - 1].sprite = _closedBagSprite;
                        _staticBagTexts[_actualGarlic - 1].gameObject.SetActive(true);
                        _staticBagTexts[_actualGarlic - 1].text = ActualStatement._garlics[_actualGarlic-1].ToString();
                        LoadGarlics(ActualStatement._garlics[_actualGarlic]);
                        if (!InputField.IsFocused)
                            InputField.Select();
                        
                        if (_helpMode)
                            EndHelp();
                        
                        _helpUsed = false;
                        UnLockUI();
                    }
                    else
                    {
                        // Last group: its bag is labelled, the input is hidden and the base submit
                        // handling takes over.
                        _helpUsed = false;
                        _staticBags[_actualGarlic - 1].sprite = _closedBagSprite;
                        _staticBagTexts[_actualGarlic - 1].gameObject.SetActive(true);
                        _staticBagTexts[_actualGarlic - 1].text = ActualStatement._garlics[_actualGarlic - 1].ToString();
                        InputField.gameObject.SetActive(false);
                        SubmitButton.gameObject.SetActive(false);
                        base.OnSubmitButtonClick();
                    }
                }
                break;
            case 1: //Llenado de recipiente
                // Releases the lock set by Update during the join.
                if (!InputField.interactable)
                    UnLockUI();

                base.OnSubmitButtonClick();
                yield return new WaitForSeconds(3);

                // After the 3 s pause, the bags stay locked unless this is the first wrong result,
                // which allows one retry. The flag below is set after every hyperstep 1
                // submission.
                SetBagsDrag(true);
                if (!LastResult)
                {
                    if (!_hasAlreadyFailed)
                        SetBagsDrag(false);                  
                }
                _hasAlreadyFailed = true;

                break;
            case 2://Sacado de cuentas
                SubmitButton.gameObject.SetActive(false);
                base.OnSubmitButtonClick();

                // After an earlier failure, the correct total is shown in green during the pause.
                if (_hasAlreadyFailed)
                {
                    _inputBoxImage.color = Color.green;
                    int total = 0;
                    for (int i = 0; i < ActualStatement._garlics.Length; i++)
                    {
                        total += ActualStatement._garlics[i];
                    }

                    InputField.Text = total.ToString();
                }
                yield return new WaitForSeconds(2.5f);

                // A wrong answer allows another try with the input focused.
                if (!LastResult)
                {
                    _hasAlreadyFailed = true;
                    SubmitButton.gameObject.SetActive(true);
                    InputField.Select();
                }
                InputField.Text = "";
                _inputBoxImage.color = Color.white;
                break;
        }
        // Common reset for every branch: plain input box, empty text and bags unlocked.
        _inputBoxImage.color = Color.white;
        InputField.Text = "";
        _bagsLocked = false;
    }

    /// <summary>
    /// Shows the merged total on the target bag after delay seconds, then submits 1.25 s later so
    /// IsResultOk checks for a full bag.
    /// </summary>
    private IEnumerator BagAnimationEffect(float delay, string text)
    {
        var selectedBag = _nearestBag;
        yield return new WaitForSeconds(delay);
        _bigBagList[selectedBag].TextMesh.text = text;
        yield return new WaitForSeconds(1.25f);
        OnSubmitButtonClick();
    }
}
