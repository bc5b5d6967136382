/*
 * Drives a menu that goes from skills, to the activity list of one skill, to the pack grid of one
 * activity, and then loads the scene for the chosen pack. On Start it builds activity panels from
 * a CSV asset. After that, clicks on skills, panels and packs fill and show the next level and set
 * Animator triggers. _isOnTransition blocks further clicks until OnAnimationTransitionEnded clears
 * it. Static fields outlive scene loads, so when _fromActivity is true, Start reopens the last
 * skill and pack. Pack description strings are split on '#' into text, scene, pack number and
 * category, and '~' marks a disabled pack.
 */
using System.Collections.Generic;
using Contents.UI.Others;
using Core.Analytics;
using Core.Others;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Mathf;

public class ActivityManagerController : MonoBehaviour
{
    #region Private variables

    /// <summary>
    /// CSV source that GeneratePanels hands to AMCSVReader.FillList.
    /// </summary>
    [SerializeField] private TextAsset _appletCSV;

    /// <summary>
    /// Indexed by skill id; each panel's Image color tints the pack widgets and the skill
    /// background.
    /// </summary>
    [SerializeField] private GameObject[] _categoryPanels;

    [SerializeField] private List<ActivityInformation> _activityInformations;
    [SerializeField] private TextMeshProUGUI _activityTitleField;

    [SerializeField] private TextMeshProUGUI _activityDescriptionField;

    private readonly string[] MOTOR_SCENE_NAMES = { "Motor1", "Motor2", "Motor3", "Motor4", "Motor5" };

    [SerializeField] private GameObject[] _activityPanels;

    [SerializeField] private GameObject _packPanelPrefab;
    [SerializeField] private GameObject _packTogglePrefab;
    [SerializeField] private RectTransform _canvas;

    /// <summary>
    /// Pack objects built for the selected activity, kept so the next OnInfoPanelClick can destroy
    /// them.
    /// </summary>
    private GameObject[] _lastPacks;
    [SerializeField] private GameObject _testingSessionContainer;

    /// <summary>
    /// One list container per skill category, indexed by ActivityInformation._category.
    /// </summary>
    [SerializeField] private GameObject[] _skillActivities;
    /// <summary>
    /// Number of panels placed so far in each category; GeneratePanels fills it and SelectSkill
    /// reads it to size the list.
    /// </summary>
    [SerializeField] private int[] _informationCount;

    /// <summary>
    /// Skill whose list container is currently active, or -1 before any skill is chosen.
    /// </summary>
    private int _lastSkillId = -1;
    private ActivityInformation _selectedActivity;

    [SerializeField] private RectTransform _packsSliderContent;
    [SerializeField] private RectTransform _packsViewport;
    private bool _isOnTransition;

    private float _lastScrollValue;
    private float _timer;

    [SerializeField] private Animator _animator;

    [SerializeField] private GameObject _panelPrefab;

    [SerializeField] private GameObject _skillPanel;
    [SerializeField] private GameObject _activitiesListPanel;
    [SerializeField] private GameObject _activityPanel;

    [SerializeField] private Transform _gridLayout;
    [SerializeField] private Transform _gridToogleLayout;

    [SerializeField] private RectTransform _activitiesSliderContent;
    [SerializeField] private Image _skillBackground;
    [SerializeField] private Image _scrollHandle;
    [SerializeField] private Image _scrollHandlePack;
    /// <summary>
    /// Indexed by skill id, like _categoryPanels.
    /// </summary>
    [SerializeField] private Color[] _handleColors;

    [SerializeField] private ScrollRect _scrollRect;
    /// <summary>
    /// Whichever scrollbar was activated or deactivated last; Update and FadeTo both act on this
    /// one field.
    /// </summary>
    [SerializeField] private Scrollbar _scrollBar;

    [SerializeField] private GameObject _activityContent;
    [SerializeField] private RectTransform _bottomHalf;

    /// <summary>
    /// Cleared by GoLogin so that a second press cannot start a second scene load.
    /// </summary>
    private bool _isReady = true;
    /// <summary>
    /// The single pending HidePanelCounter routine, or null once it has finished.
    /// </summary>
    private System.Collections.IEnumerator _panelState;
    [SerializeField] private Transform _activityBackground;
    [SerializeField] private CompositionManager _compositionManager;
    [SerializeField] private Button _skillBack;
    [SerializeField] private Button _activityBack;
    [SerializeField] private Button _packBack;
    [SerializeField] private TransitionPanelController _transitionpanelcontroller;
    private bool _scrollBarActive;
    private bool _scrollBarPacksActive;

    #endregion

    #region Unity methods

    private void Start()
    {
        // Seeds the idle check in Update so that the first frame does not count as scroll
        // movement.
        _lastScrollValue = _scrollBar.value;
        GeneratePanels();

        if (_fromActivity)
        {
            StartCoroutine(GoToLastPack());
        }
    }

    /// <summary>
    /// Builds one ActivityPanel per CSV row in its category's container. Panels are stacked 241.6
    /// units apart in sort order, and the first child of every second panel is switched on. For
    /// example, the third panel of a category (count 2) lands at y = -483.2 and keeps the alternate
    /// child off.
    /// </summary>
    public void GeneratePanels()
    {
        ActivityPanel newPanel = null;
        // Counts start from zero on every call, so panel positions always restart at the top of
        // each category.
        _informationCount = new int[_skillActivities.Length];

        for (var a = 0;
            a < _skillActivities.Length;
            a++)
        {
            _informationCount[a] = 0;
        }

        _activityInformations = AMCSVReader.FillList(_appletCSV);
        // Sorts through ActivityInformation.CompareTo, so the number before ':' in _name sets the
        // order.
        _activityInformations.Sort();

        foreach (var act in _activityInformations)
        {
            // Rows whose category has no container are skipped and get no panel.
            if (act._category >= 0 && act._category < _skillActivities.Length)
            {
                var instantiatedPanel = Instantiate(_panelPrefab, _skillActivities[act._category].transform);

                var panelComponent = instantiatedPanel.GetComponent<ActivityPanel>();

                var gameObj = _compositionManager.GetGameObject(act._id,
                    CompositionManager.CompositionType.TeacherMiniature);

                // The miniature is optional; without one the panel keeps its empty image slot.
                if (gameObj != null)
                {
                    Instantiate(gameObj, panelComponent.ImageTransform);
                }

                var rectTransf = instantiatedPanel.GetComponent<RectTransform>();

                var position = rectTransf.anchoredPosition3D;

                position.y = -241.6f * _informationCount[act._category];

                rectTransf.anchoredPosition3D = position;

                newPanel = instantiatedPanel.GetComponent<ActivityPanel>();
                newPanel.Information = act;
                newPanel.OnClick += OnInfoPanelClick;
                newPanel.gameObject.SetActive(true);

                if (_informationCount[act._category] % 2 != 0)
                {
                    newPanel.transform.GetChild(0).gameObject.SetActive(true);
                }

                _informationCount[act._category]++;
            }
        }
    }

    /// <summary>
    /// Restores the menu state saved in the static fields after returning from an activity. It
    /// selects the skill first, then waits for that transition to end, because OnInfoPanelClick
    /// returns at once while _isOnTransition is set.
    /// </summary>
    private System.Collections.IEnumerator GoToLastPack()
    {
        if (_lastSkillSelected != -1)
        {
            SelectSkill(_lastSkillSelected);
        }

        yield return new WaitWhile(() => _isOnTransition);


        if (_lastPackSelected != -1 && _lastPackParent != -1)
        {
            // _lastPackParent and _lastPackSelected are the sibling indices recorded by the last
            // OnInfoPanelClick.
            ActivityPanel activityPanel =
                _activityContent.transform.GetChild(_lastPackParent).GetChild(_lastPackSelected)
                    .GetComponent<ActivityPanel>();
            OnInfoPanelClick(activityPanel);
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Leaves the menu for LastScene, or for "AppStartLoadingAllera" when LastScene is empty. It
    /// clears all saved selections so a later visit starts from the skill list.
    /// </summary>
    public void GoLogin()
    {
        if (!_isReady)
        {
            return;
        }

        _isReady = false;
        _fromActivity = false;
        if (_testingSessionContainer != null)
            Destroy(_testingSessionContainer);

        _testingSessionContainer = null;
        var device = _lastScene != string.Empty ? _lastScene : "AppStartLoadingAllera";
        _lastSkillSelected = -1;
        _lastPackSelected = -1;
        _lastPackParent = -1;
        _fromActivity = false;
        SceneLoader.LoadScene(device);
    }

    /// <summary>
    /// Opens the pack grid for the clicked activity. It rebuilds the grid unless the same panel is
    /// clicked again without having left for an activity, in which case only the animation runs.
    /// _isOnTransition stays set until OnAnimationTransitionEnded.
    /// </summary>
    private void OnInfoPanelClick(ActivityPanel panel)
    {
        if (_isOnTransition)
            return;

        _isOnTransition = true;

        _skillBack.interactable = false;
        _activityBack.interactable = false;
        _packBack.interactable = false;


        HidePanels(_activitiesListPanel);
        _activityPanel.SetActive(true);

        // Same sibling and parent index as last time means the pack grid still holds this
        // activity, so it is reused.
        if (!_fromActivity &&
            _lastPackSelected == panel.gameObject.transform.GetSiblingIndex()
            && _lastPackParent == panel.gameObject.transform.parent.GetSiblingIndex())
        {
            _animator.SetTrigger("Go");
            return;
        }

        _fromActivity = false;
        if (_lastPacks != null)
        {
            for (var b = 0;
                b < _lastPacks.Length;
                b++)
            {
                DestroyImmediate(_lastPacks[b]);
            }
        }

        // a never moves from 1: DestroyImmediate removes the child at once and childCount drops,
        // so the loop clears every child except the first.
        for (var a = 1;
            a < _gridToogleLayout.childCount;
            a--, a++)
        {
            DestroyImmediate(_gridToogleLayout.GetChild(a).gameObject);
        }

        // Same pattern; this removes the category clones from an earlier activity and keeps the
        // first child of the grid's parent.
        for (var a = 1; a < _gridLayout.parent.childCount; a--, a++)
        {
            DestroyImmediate(_gridLayout.parent.GetChild(a).gameObject);
        }

        _lastPackSelected = panel.gameObject.transform.GetSiblingIndex();
        _lastPackParent = panel.gameObject.transform.parent.GetSiblingIndex();

        _animator.SetTrigger("Go");
        _selectedActivity = panel.Information;
        if (_activityBackground.childCount > 0)
        {
            Destroy(_activityBackground.GetChild(0).gameObject);
        }

        var activityBackground =
            _compositionManager.GetGameObject(_selectedActivity._id, CompositionManager.CompositionType.TeacherBackground);

        if (activityBackground != null)
        {
            Instantiate(activityBackground, _activityBackground);
        }

        _activityTitleField.text = _selectedActivity._name;
        _activityDescriptionField.text = _selectedActivity._description;
        // Sized to the pack count; every slot is filled in the loop below.
        _lastPacks = new GameObject[_selectedActivity._packDescriptions.Count];


        // Distinct values of the fourth '#' field, in first-seen order. Descriptions with three or
        // fewer fields add no category.
        var categories = new List<string>();

        for (var i = 0; i < _selectedActivity._packDescriptions.Count; i++)
        {
            if (_selectedActivity._packDescriptions[i].Split('#').Length > 3)
            {
                var category = _selectedActivity._packDescriptions[i].Split('#')[3];
                if (!categories.Contains(category))
                {
                    categories.Add(category);
                }
            }
        }

        // Tabs appear only with two or more categories. Each category gets a clone of _gridLayout
        // (sibling index i + 1) and a toggle; only the first toggle keeps the skill color and the
        // others turn gray.
        if (categories.Count > 1)
        {
            var togglePacks = new GameObject[categories.Count];
            _gridLayout.gameObject.SetActive(false);
            for (var i = 0; i < categories.Count; i++)
            {
                var grayPanel = Instantiate(_gridLayout.gameObject, _gridLayout.parent);
                grayPanel.SetActive(true);
                grayPanel.name += _selectedActivity._name;

                var togglePack = Instantiate(_packTogglePrefab, _gridToogleLayout);
                togglePacks[i] = togglePack;

                // _lastSkillSelected must already be a valid skill index here, as set by
                // SelectSkill.
                var cortinaColor = _categoryPanels[_lastSkillSelected].GetComponent<Image>().color;
                cortinaColor.a = 1;
                togglePack.GetComponent<ActivityPackPanel>().ImagePack.color = cortinaColor;

                var aux = i;
                // aux copies i so that each listener keeps its own index and not the loop
                // variable's final value.
                togglePack.GetComponent<Button>().onClick.AddListener(() => { TogglePanelClick(aux); });
                togglePack.GetComponent<ActivityPackPanel>().Text =
                    categories[i].Replace("\\n", "\n").Replace("€", "\n");

                _gridToogleLayout.gameObject.SetActive(true);
                togglePack.SetActive(true);
                if (i == 0)
                {
                    grayPanel.SetActive(true);
                }
                else
                {
                    togglePack.GetComponent<ActivityPackPanel>().ImagePack.color = Color.gray;
                }
            }

            StartCoroutine(ChangeFontSize(togglePacks));
        }
        else
        {
            _gridLayout.gameObject.SetActive(true);
            _gridToogleLayout.gameObject.SetActive(false);
        }

        // Every description becomes one pack, whose number is the text before the first ':'. With
        // categories, the pack is moved into the clone whose category matches its fourth field.
        for (var i = 0; i < _selectedActivity._packDescriptions.Count; i++)
        {
            var newPack = Instantiate(_packPanelPrefab, _gridLayout);
            newPack.name += i + _selectedActivity._name;

            var cortinaColor = _categoryPanels[_lastSkillSelected].GetComponent<Image>().color;
            cortinaColor.a = 1;
            var packPanel = newPack.GetComponent<ActivityPackPanel>();
            packPanel.ImagePack.color = cortinaColor;
            packPanel.NumberText.color = cortinaColor;
            // For example, "3:Count\nto ten#Scene#2#Numbers" yields number "3" and text "Count"
            // and "to ten" on two lines.
            packPanel.NumberText.text = _selectedActivity._packDescriptions[i].Split('#')[0].Split(':')[0];
            _lastPacks[i] = newPack;

            if (!_selectedActivity._isMotor)
            {
                if (categories.Count > 1 && _selectedActivity._packDescriptions[i].Split('#').Length > 3)
                {
                    var category = _selectedActivity._packDescriptions[i].Split('#')[3];
                    for (var j = 0; j < categories.Count; j++)
                    {
                        if (category.Equals(categories[j]))
                        {
                            // Clones begin at sibling index 1, so category j lives at child j + 1.
                            newPack.transform.SetParent(_gridLayout.parent.GetChild(j + 1));
                        }
                    }
                }

                // Without '#', the text is the part after the first ':' of the whole string; the
                // literal "\n" and '€' both become line breaks.
                packPanel.Text =
                    _selectedActivity._packDescriptions[i].Contains("#")
                        ? _selectedActivity._packDescriptions[i].Split('#')[0].Split(':')[1].Replace("\\n", "\n")
                            .Replace("€", "\n")
                        : _selectedActivity._packDescriptions[i].Split(':')[1].Replace("\\n", "\n").Replace("€", "\n");
            }
            else
            {
                if (categories.Count > 1 && _selectedActivity._packDescriptions[i].Split('#').Length > 3)
                {
                    var category = _selectedActivity._packDescriptions[i].Split('#')[3];
                    for (var j = 0; j < categories.Count; j++)
                    {
                        if (category.Equals(categories[j]))
                        {
                            newPack.transform.SetParent(_gridLayout.parent.GetChild(j + 1));
                        }
                    }
                }

                // For motor activities an empty first field takes its text from the second field
                // instead. Here '€' is dropped rather than made a line break, and '~' is stripped
                // in both cases.
                var separatedText = _selectedActivity._packDescriptions[i].Split('#');
                packPanel.Text = separatedText[0];

                if (separatedText[0] != "")
                {
                    packPanel.Text = separatedText[0].Split(':')[1].Replace("\\n", "\n").Replace("€", "\n")
                        .Replace("~", "");
                }
                else
                {
                    packPanel.Text = separatedText[1].Replace("\\n", "\n").Replace("€", "").Replace("~", "");
                }
            }

            _lastPacks[i] = newPack;

            // A '~' anywhere in the description disables the pack, while its text still shows.
            if (_selectedActivity._packDescriptions[i].Contains("~"))
            {
                packPanel.Disable();
            }

            // Data keeps the pack's index into _packDescriptions.
            packPanel.Data = i;
            newPack.SetActive(true);
        }


        // With one category or none the packs sit in the first child; otherwise the first category
        // tab (child 1) sets the size.
        if (categories.Count < 2)
        {
            SetContentSize(0);
        }
        else
        {
            SetContentSize(1);
        }

        StartCoroutine(ChangeFontSingle(categories));

        _scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Sizes the scroll content to the pack grid in child childNumber of the grid's parent. It uses
    /// rows of five packs, minus one child, with at least two rows. For example, 12 children give
    /// ceil(11/5) = 3 rows, about 793.9 units. Scrolling turns on only when that exceeds the
    /// viewport height. The height is then raised to at least the canvas height less 1000.
    /// </summary>
    public void SetContentSize(int childNumber)
    {
        var sliderSize = _packsSliderContent.sizeDelta;
        var numberOfRows = CeilToInt((_gridLayout.parent.GetChild(childNumber).childCount - 1) / 5f);

        if (numberOfRows < 2)
        {
            numberOfRows = 2;
        }

        sliderSize.y = numberOfRows * 264.6225f;

        if (sliderSize.y > _packsViewport.rect.height)
        {
            _scrollRect.vertical = true;
        }
        else
        {
            _scrollRect.vertical = false;
        }

        sliderSize.y = Max(_canvas.sizeDelta.y - 1000, sliderSize.y);
        _packsSliderContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sliderSize.y);
    }

    /// <summary>
    /// Lets TextMeshPro auto-size every pack label, waits one frame for the layout, then fixes all
    /// labels at the smallest size found, capped at 100, so the packs read alike.
    /// </summary>
    private System.Collections.IEnumerator ChangeFontSingle(List<string> categories)
    {
        for (var i = 0; i < _lastPacks.Length; i++)
        {
            _lastPacks[i].GetComponent<ActivityPackPanel>().SuperText.enableAutoSizing = true;
            _lastPacks[i].GetComponent<ActivityPackPanel>().SuperText.ForceMeshUpdate();
        }

        yield return new WaitForEndOfFrame();
        var minFontSize = 100f;

        for (var i = 0; i < _lastPacks.Length; i++)
        {
            if (_lastPacks[i].transform.GetComponent<ActivityPackPanel>().SuperText.fontSize < minFontSize)
            {
                minFontSize = _lastPacks[i].transform.GetComponent<ActivityPackPanel>().SuperText.fontSize;
            }
        }

        for (var i = 0; i < _lastPacks.Length; i++)
        {
            _lastPacks[i].transform.GetComponent<ActivityPackPanel>().SuperText.enableAutoSizing = false;
            _lastPacks[i].transform.GetComponent<ActivityPackPanel>().SuperText.fontSize = minFontSize;
        }

        // Hiding the other category clones waits until after the sizes are read, so every pack is
        // still active while its text is measured. Only child 1, the first category, stays
        // visible.
        for (var i = 1; i < categories.Count; i++)
        {
            _gridLayout.parent.GetChild(i + 1).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same size matching for the category toggles, but it keeps whatever auto-sizing state the
    /// toggles already have before the wait.
    /// </summary>
    private System.Collections.IEnumerator ChangeFontSize(GameObject[] togglePacks)
    {
        yield return new WaitForEndOfFrame();
        var minFontSize = 100f;

        for (var i = 0; i < togglePacks.Length; i++)
        {
            if (togglePacks[i].transform.GetComponent<ActivityPackPanel>().SuperText.fontSize < minFontSize)
            {
                minFontSize = togglePacks[i].transform.GetComponent<ActivityPackPanel>().SuperText.fontSize;
            }
        }

        for (var i = 0; i < togglePacks.Length; i++)
        {
            togglePacks[i].transform.GetComponent<ActivityPackPanel>().SuperText.enableAutoSizing = false;
            togglePacks[i].transform.GetComponent<ActivityPackPanel>().SuperText.fontSize = minFontSize;
        }
    }

    /// <summary>
    /// Shows the clone at child panel + 1 and colors its toggle; every other index, including 0,
    /// goes gray and inactive. Toggle and clone children share indices, then the scroll content is
    /// resized to the shown category.
    /// </summary>
    public void TogglePanelClick(int panel)
    {
        var grayPanels = _gridLayout.parent;
        for (var i = 0; i < grayPanels.childCount; i++)
        {
            if (i == panel + 1)
            {
                var categoryImage = _categoryPanels[_lastSkillSelected].GetComponent<Image>();
                var cortinaColor = categoryImage.color;
                cortinaColor.a = 1;
                _gridToogleLayout.GetChild(i).GetComponent<ActivityPackPanel>().ImagePack.color = cortinaColor;
                grayPanels.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                _gridToogleLayout.GetChild(i).GetComponent<ActivityPackPanel>().ImagePack.color = Color.gray;
                grayPanels.GetChild(i).gameObject.SetActive(false);
            }
        }

        SetContentSize(panel + 1);
    }

    /// <summary>
    /// While either scrollbar is shown, the timer grows on frames where the bar value is unchanged
    /// and resets when it moves. About 0.5 of idle time fades both bars out.
    /// </summary>
    private void Update()
    {
        if (_scrollBarActive || _scrollBarPacksActive)
        {
            if (_lastScrollValue == _scrollBar.value)
            {
                _timer += Time.fixedDeltaTime;
                if (_timer > 0.5f)
                {
                    DeActivateScrollBar(_scrollBar.GetComponent<Animator>());
                    DeactivatePacksScroll(_scrollBar.GetComponent<Image>(), .5f);
                }
            }
            else
            {
                _timer = 0;
            }

            _lastScrollValue = _scrollBar.value;
        }

       
    }

    /// <summary>
    /// Empty.
    /// </summary>
    public void SelectActivity(int index)
    {
    }

    /// <summary>
    /// Starts the pack at index packId through TestingSession, then loads its scene behind the up
    /// transition. Nothing happens when TestingSession.Instance is null.
    /// </summary>
    public void SelectPack(int packId)
    {
        print(TestingSession.Instance);
        if (TestingSession.Instance != null)
        {
            if (!_selectedActivity._isMotor)
            {

                if (!(_selectedActivity._packDescriptions[packId].Contains("#")))
                {
                    // Plain descriptions run the activity's own scene with a 1-based pack number,
                    // so packId 0 starts pack 1.
                    TestingSession.Instance.StartActivity(_selectedActivity._sceneName, packId + 1);
                    _transitionpanelcontroller.StartAnimation(TransitionPanelController.Direction.up, () =>
                    {
                        LogAnalyticsCategory(_selectedActivity._category);
                        SceneLoader.LoadScene(_selectedActivity._sceneName);
                    });
                }
                else
                {

                    // '#' descriptions name their own scene in field 1 and their pack number in
                    // field 2.
                    var sceneName = _selectedActivity._packDescriptions[packId].Split('#')[1];

                    int packNum = 1;
                    int.TryParse(_selectedActivity._packDescriptions[packId].Split('#')[2], out packNum);
                    TestingSession.Instance.StartActivity(sceneName, packNum);
                    _transitionpanelcontroller.StartAnimation(TransitionPanelController.Direction.up, () =>
                    {
                        LogAnalyticsCategory(_selectedActivity._category);
                        SceneLoader.LoadScene(sceneName);
                    });
                }
            }
            else
            {
                // Motor packs always pass pack 1 and give field 2 as a third argument; int.Parse
                // throws if that field is not a whole number.
                TestingSession.Instance.StartActivity(
                    _selectedActivity._packDescriptions[packId].Split('#')[1],
                    1,
                    int.Parse(_selectedActivity._packDescriptions[packId].Split('#')[2])
                );
                _transitionpanelcontroller.StartAnimation(TransitionPanelController.Direction.up, () =>
                {
                    LogAnalyticsCategory(_selectedActivity._category);
                    SceneLoader.LoadScene(_selectedActivity._packDescriptions[packId].Split('#')[1]);
                });
            }
        }
    }

    /// <summary>
    /// Clears the saved skill and pack so that coming back does not reopen them.
    /// </summary>
    public void SelectManipulative()
    {
        if (TestingSession.Instance == null || _isOnTransition)
        {
            return;
        }

        _lastSkillSelected = -1;
        _lastPackSelected = -1;

        _transitionpanelcontroller.StartAnimation(TransitionPanelController.Direction.up,
            () => SceneLoader.LoadScene("ManipulativeZone"));
    }

    /// <summary>
    /// Only the Animator trigger is set here; _isOnTransition stays true until
    /// OnAnimationTransitionEnded.
    /// </summary>
    public void Back()
    {
        if (_isOnTransition)
            return;

        _isOnTransition = true;

        _animator.SetTrigger("Back");
    }

    /// <summary>
    /// The only place in this class that clears _isOnTransition and turns the back buttons on
    /// again.
    /// </summary>
    public void OnAnimationTransitionEnded()
    {
        _isOnTransition = false;

        _skillBack.interactable = true;
        _activityBack.interactable = true;
        _packBack.interactable = true;
    }

    /// <summary>
    /// Shows the activity list of one skill, hides the skill panel after a delay, and tints the
    /// background and scroll handles. It scrolls the list to the top and sizes it as count × 241.6
    /// + 90, at least 1280. For example, 4 activities give 1056.4, so the height is 1280; 6 give
    /// 1539.6.
    /// </summary>
    public void SelectSkill(int skillId)
    {
        if (_isOnTransition)
            return;

        _skillBack.interactable = false;
        _activityBack.interactable = false;
        _packBack.interactable = false;

        HidePanels(_skillPanel);

        _activitiesListPanel.SetActive(true);

        // Only one skill container is active at a time; the one shown before is turned off.
        if (_lastSkillId != -1 && _lastSkillId != skillId)
        {
            _skillActivities[_lastSkillId].SetActive(false);
        }

        _skillActivities[skillId].SetActive(true);
        _skillBackground.color = _categoryPanels[skillId].GetComponent<Image>().color;
        _scrollHandle.color = _handleColors[skillId];
        _scrollHandlePack.color = _handleColors[skillId];


        _isOnTransition = true;

        _lastSkillId = skillId;

        _lastScrollValue = _scrollBar.value;

        _lastSkillSelected = skillId;

        // 241.6f is the height of the activity prefab

        float contentHeight = (_informationCount[skillId] * 241.6f) + 90;
        contentHeight = contentHeight < 1280f ? 1280f : contentHeight;
        var contentPosition = (Vector2) _activitiesSliderContent.anchoredPosition3D;

        contentPosition.y = 0;

        _activitiesSliderContent.anchoredPosition3D = contentPosition;

        var sizeDelta = _activitiesSliderContent.sizeDelta;
        sizeDelta.y = contentHeight;
        _activitiesSliderContent.sizeDelta = sizeDelta;

        _animator.SetTrigger("Go");
    }

    /// <summary>
    /// Points _scrollBar at the list's bar and plays its fade-in, once until it is deactivated.
    /// </summary>
    public void ActivateScrollBar(Animator scroll)
    {
        if (!_scrollBarActive)
        {
            _scrollBar = scroll.GetComponent<Scrollbar>();
            scroll.Play("ScrollBarFadeAnimation");
            _scrollBarActive = true;
        }
    }

    public void DeActivateScrollBar(Animator scroll)
    {
        // The list bar does not fade out while the pack bar is still shown.
        if (_scrollBarActive && (!_scrollBarPacksActive))
        {
            if (scroll)
            {
                _scrollBar = scroll.GetComponent<Scrollbar>();
                scroll.Play("ScrollBarFadeOutAnimation");
            }

            _scrollBarActive = false;
        }
    }

    /// <summary>
    /// Ignored during transitions; otherwise it fades the pack bar in over 0.5.
    /// </summary>
    public void ActivatePacksScroll(Image scroll)
    {
        if (_isOnTransition)
        {
            return;
        }

        if (!_scrollBarPacksActive)
        {
            _scrollBar = scroll.GetComponent<Scrollbar>();
            _scrollBarPacksActive = true;
            StartCoroutine(FadeTo(1f, 0.5f));
        }
    }

    /// <summary>
    /// Scene that GoLogin returns to; static, so it survives scene loads.
    /// </summary>
    public static string LastScene
    {
        get => _lastScene;
        set => _lastScene = value;
    }


    /// <summary>
    /// Fades the pack bar to transparent over t, once until it is activated again.
    /// </summary>
    public void DeactivatePacksScroll(Image scroll, float t)
    {
        if (_scrollBarPacksActive)
        {
            _scrollBar = scroll.GetComponent<Scrollbar>();
            _scrollBarPacksActive = false;
            StartCoroutine(FadeTo(0f, t));
        }
    }

    /// <summary>
    /// These statics survive scene loads; Start reads them through GoToLastPack when _fromActivity
    /// is true, and GoLogin resets them.
    /// </summary>
    public static int _lastSkillSelected = -1;
    public static int _lastPackSelected = -1;
    public static int _lastPackParent = -1;
    private static string _lastScene = string.Empty;
    public static bool _fromActivity = false;
    /// <summary>
    /// Moves the alpha of the bar's Image and of its handle (child 0 of child 0) from the current
    /// alpha to aValue over aTime. The bar is white and the handle keeps its RGB. If a transition
    /// is running at the start, or begins mid-fade, the alpha jumps straight to aValue.
    /// </summary>
    private System.Collections.IEnumerator FadeTo(float aValue, float aTime)
    {
        var alpha = _scrollBar.GetComponent<Image>().color.a;
        var handleImage = _scrollBar.transform.GetChild(0).GetChild(0).GetComponent<Image>();

        if (_isOnTransition)
        {
            alpha = aValue;

            Color aColor0 = new Color(1, 1, 1, alpha);
            Color aColor = new Color(handleImage.color.r, handleImage.color.g, handleImage.color.b, alpha);
            _scrollBar.GetComponent<Image>().color = aColor0;
            handleImage.color = aColor;
            yield break;
        }

        var t = 0.0f;
        while (t < 1.0f)
        {
            Color aColor0 = new Color(1, 1, 1, Lerp(alpha, aValue, t));
            Color aColor = new Color(handleImage.color.r, handleImage.color.g, handleImage.color.b,
                Lerp(alpha, aValue, t));
            _scrollBar.GetComponent<Image>().color = aColor0;
            handleImage.color = aColor;
            yield return null;
            if (_isOnTransition)
            {
                break;
            }

            // t advances by deltaTime / aTime, so with aTime 0.5 it reaches 1 after about 0.5 of
            // elapsed time.
            t += Time.deltaTime / aTime;
        }

        alpha = aValue;
        var aColor0_ = new Color(1, 1, 1, alpha);
        var aColor_ = new Color(handleImage.color.r, handleImage.color.g, handleImage.color.b, alpha);
        _scrollBar.GetComponent<Image>().color = aColor0_;
        handleImage.color = aColor_;
    }

    /// <summary>
    /// Keeps a single delayed hide: a new call stops any pending one, so only the latest panel is
    /// deactivated, 1.15 after the call.
    /// </summary>
    public void HidePanels(GameObject panel)
    {
        if (_panelState == null)
        {
            _panelState = HidePanelCounter(panel);
            StartCoroutine(_panelState);
        }
        else
        {
            StopCoroutine(_panelState);
            _panelState = HidePanelCounter(panel);
            StartCoroutine(_panelState);
        }
    }

    private System.Collections.IEnumerator HidePanelCounter(GameObject item)
    {
        yield return new WaitForSeconds(1.15f);
        item.SetActive(false);
        _panelState = null;
    }


    #endregion

    #region Private methods
    /// <summary>
    /// Categories 0 to 4 log the matching a to e event; any other category logs nothing.
    /// </summary>
    private void LogAnalyticsCategory(int category)
    {
        TrackEventServicesType eventServicesUsed = GetEventServicesUsed();
        switch (category)
        {
            default: return;
            case 0:
                AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.school_home_applet_selector_a_started);
                return;
            case 1:
                AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.school_home_applet_selector_b_started);
                return;
            case 2:
                AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.school_home_applet_selector_c_started);
                return;
            case 3:
                AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.school_home_applet_selector_d_started);
                return;
            case 4:
                AnalyticsHelper.LogEvent(eventServicesUsed, AnalyticsHelper.EventType.school_home_applet_selector_e_started);
                return;
        }
    }

    private TrackEventServicesType GetEventServicesUsed()
    {
        return TrackEventServicesType.Everything;
    }

    #endregion

    #region Nested classes

    /// <summary>
    /// One CSV row. _packDescriptions entries follow the '#' layout read by OnInfoPanelClick and
    /// SelectPack. CompareTo orders rows by the number between the first character of _name and its
    /// first ':'. For example, "X3:…" sorts before "X12:…" because 3 - 12 = -9. short.Parse throws
    /// when that part is not a number.
    /// </summary>
    [System.Serializable]
    public struct ActivityInformation : System.IComparable
    {
        public string _id;
        public string _name;
        public string _description;
        public List<string> _packDescriptions;
        public string _sceneName;
        public int _category;
        public Sprite _image;
        public bool _isMotor;

        public int CompareTo(object obj)
        {
            ActivityInformation comparisonOj = (ActivityInformation) obj;
            var actNum1 = short.Parse(_name.Split(':')[0].Substring(1));
            var actNum2 = short.Parse(comparisonOj._name.Split(':')[0].Substring(1));
            return actNum1 - actNum2;
        }
    }

    #endregion
}
