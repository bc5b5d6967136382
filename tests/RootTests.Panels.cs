/*
 * Builds the activity manager from a CSV sheet, drives it with clicks, and separately checks the
 * intermediate loader. ActivityManager sets English, loads release texts so an id such as T12
 * reads "text T12", and creates a testing session. It then fills the inactive manager's fields,
 * including card, pack button and category tab templates and a transition panel, activates it and
 * runs one frame. The tests click a skill, a card, tabs and packs, and read the labels, the chosen
 * pack index in the session and the active scene. The loader test checks the switch to landscape
 * and the timed jump from the loader scene to the activity's scene.
 */
using System.Linq;
using Contents.UI.Others;
using Core.Curriculum;
using Core.Others;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The activity cards and pack buttons of the activity manager, and the loader to the game zone.
public partial class RootTests
{
    /// <summary>The activity manager's scene, its sheet given, with a testing session; the manager has started.</summary>
    private static (ActivityManagerController manager, GameObject[] skills, TransitionPanelController transition, TestingSession session) ActivityManager(string sheet)
    {
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        // Every listed id gets the English text "text " plus the id, so titles and descriptions
        // can be matched exactly.
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(new[] { "T3", "D3", "T12", "D12", "T7", "D7" }
            .Select(id => new Core.TranslationModule.Entities.TextTranslatorEntity { id = id, engTraduction = "text " + id }).ToArray(), null);
        // This static flag is cleared before each build, because static state carries over between
        // tests.
        ActivityManagerController._fromActivity = false;
        var session = new GameObject("TestingSession").AddComponent<TestingSession>();
        session.transform.SetParent(new GameObject("TestingSessionContainer").transform);

        var managerObject = new GameObject("activity manager", typeof(RectTransform));
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<ActivityManagerController>();
        // The header names the columns. In "A12_1,A12,T12,,D12,0,,,Easy,Medium,Hard~" the scene is
        // A12, the name is T12, the description is D12, the category is 0, and there are three
        // packs.
        Set(manager, "_appletCSV", new TextAsset("id,scene,name,,description,category,indexes,motor,pack1,pack2,pack3\n" + sheet));
        // There is one list per skill, matched by the category column: 0 goes to the first list
        // and 1 to the second.
        var skills = new[] { Child(managerObject, "skill 0 list"), Child(managerObject, "skill 1 list") };
        Set(manager, "_skillActivities", skills);
        Set(manager, "_categoryPanels", new[] { Make<Image>("skill 0").gameObject, Make<Image>("skill 1").gameObject });
        Set(manager, "_handleColors", new[] { Color.red, Color.blue });
        Set(manager, "_compositionManager", new GameObject("compositions").AddComponent<CompositionManager>());
        Set(manager, "_scrollBar", Make<Scrollbar>("scroll bar"));
        Set(manager, "_animator", managerObject.AddComponent<Animator>());
        foreach (var button in new[] { "_skillBack", "_activityBack", "_packBack" })
            Set(manager, button, Make<Button>(button));
        foreach (var panel in new[] { "_skillPanel", "_activitiesListPanel", "_activityPanel" })
            Set(manager, panel, new GameObject(panel));
        foreach (var image in new[] { "_skillBackground", "_scrollHandle", "_scrollHandlePack" })
            Set(manager, image, Make<Image>(image));
        foreach (var rect in new[] { "_activitiesSliderContent", "_packsSliderContent", "_packsViewport", "_canvas" })
            Set(manager, rect, Make<RectTransform>(rect));
        Set(manager, "_scrollRect", Make<ScrollRect>("packs scroll"));
        Set(manager, "_activityBackground", new GameObject("activity background").transform);
        Set(manager, "_activityTitleField", Make<TextMeshProUGUI>("title"));
        Set(manager, "_activityDescriptionField", Make<TextMeshProUGUI>("description"));
        var grids = new GameObject("grids", typeof(RectTransform));
        var grid = Child(grids, "grid");
        Set(manager, "_gridLayout", grid.transform);
        var toggles = new GameObject("toggles", typeof(RectTransform));
        Set(manager, "_gridToogleLayout", toggles.transform);

        // The card template: its name, description and picture, and the second look of odd rows.
        var card = new GameObject("card", typeof(RectTransform));
        // The card template is inactive; its hidden "odd row" child is the second look that the
        // manager uses on odd rows.
        card.SetActive(false);
        Child(card, "odd row").SetActive(false);
        var activityPanel = card.AddComponent<ActivityPanel>();
        Set(activityPanel, "_nameField", Make<TextMeshProUGUI>("name", card.transform));
        Set(activityPanel, "_descriptionField", Make<TextMeshProUGUI>("description", card.transform));
        Set(activityPanel, "_image", Child(card, "picture").transform);
        Set(manager, "_panelPrefab", card);

        // The pack button template in the grid, whose click goes back to the manager.
        var pack = Child(grid, "pack");
        pack.SetActive(false);
        var packPanel = pack.AddComponent<ActivityPackPanel>();
        // The pack template points back at the manager so that a pack click reaches it.
        Set(packPanel, "_reference", manager);
        Set(packPanel, "_text", Make<TextMeshProUGUI>("text", pack.transform));
        Set(packPanel, "_numberText", Make<TextMeshProUGUI>("number", pack.transform));
        Set(packPanel, "_image", pack.AddComponent<Image>());
        Set(packPanel, "_button", pack.AddComponent<Button>());
        Set(manager, "_packPanelPrefab", pack);

        var transition = new GameObject("transition").AddComponent<TransitionPanelController>();
        Set(transition, "_upAnimator", new GameObject("up").AddComponent<Animator>());
        Set(transition, "_downAnimator", new GameObject("down").AddComponent<Animator>());
        Set(manager, "_transitionpanelcontroller", transition);

        // The category tab template among the tabs, coloured and labelled by the manager.
        var toggle = Child(toggles, "tab");
        toggle.SetActive(false);
        var tabPanel = toggle.AddComponent<ActivityPackPanel>();
        Set(tabPanel, "_text", Make<TextMeshProUGUI>("text", toggle.transform));
        Set(tabPanel, "_image", toggle.AddComponent<Image>());
        toggle.AddComponent<Button>();
        Set(manager, "_packTogglePrefab", toggle);
        // The manager is activated only after every field is set, and one frame lets it start and
        // lay out the cards.
        managerObject.SetActive(true);
        Runtime.RunFrames(1);
        return (manager, skills, transition, session);
    }

    [Fact]
    public void Activity_manager_lists_the_activities_as_cards_and_a_pack_of_the_clicked_card_starts_its_scene()
    {
        // A12 and A3 are in category 0 and A7 is in category 1. A12's third pack ends in '~'.
        var (manager, skills, transition, session) = ActivityManager("A12_1,A12,T12,,D12,0,,,Easy,Medium,Hard~\nA3_1,A3,T3,,D3,0,,,Only\nA7_1,A7,T7,,D7,1,,,One");

        // Each skill lists its activities by number, one card under the other.
        var cards = skills[0].GetComponentsInChildren<ActivityPanel>();
        // Cards are ordered by activity number, so A3 comes before A12 even though it follows A12
        // in the sheet.
        Assert.Equal(new[] { "A3: text T3", "A12: text T12" }, cards.Select(c => c.Information._name));
        Assert.Equal("text D12", Get<TextMeshProUGUI>(cards[1], "_descriptionField").text);
        Assert.Equal(-241.6f, cards[1].GetComponent<RectTransform>().anchoredPosition3D.y, 3);
        Assert.Equal("A7: text T7", skills[1].GetComponentInChildren<ActivityPanel>().Information._name);

        manager.SelectSkill(0);
        // The end of the skill transition animation is signalled by hand before the card is
        // clicked, and two frames let the activity panel fill.
        manager.OnAnimationTransitionEnded();
        cards[1].OnPointerClick(null);
        Runtime.RunFrames(2);

        // The clicked card opens its activity with one button per pack; a pack marked '~' can't be chosen.
        Assert.Equal("A12: text T12", Get<TextMeshProUGUI>(manager, "_activityTitleField").text);
        var packs = Get<Transform>(manager, "_gridLayout").GetComponentsInChildren<ActivityPackPanel>();
        // Pack buttons are numbered 1 to 3. Their labels come from the pack columns, and "Hard~"
        // is left not interactable.
        Assert.Equal(new[] { "1", "2", "3" }, packs.Select(p => p.NumberText.text));
        Assert.Equal(new[] { "Easy", "Medium" }, packs.Take(2).Select(p => p.SuperText.text));
        Assert.False(Get<Button>(packs[2], "_button").interactable);

        packs[1].OnClick();
        // Clicking the second pack stores 1, so the pack index counts from zero. The scene loads
        // only when the transition animation ends.
        Assert.Equal(1, session.ActivityPack);
        transition.OnAnimationEnd();
        Assert.Equal("A12", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Activity_manager_sorts_the_packs_of_an_activity_into_tabs_by_category()
    {
        // The second row of the same activity adds its packs under another category.
        var (manager, skills, transition, session) = ActivityManager("A12_1,A12,T12,,D12,0,Plus,,Easy\nA12_2,A12,T12,,D12,0,Minus,,Hard,Harder");
        // The two rows share scene A12 but have the categories Plus and Minus.
        manager.SelectSkill(0);
        manager.OnAnimationTransitionEnded();
        skills[0].GetComponentInChildren<ActivityPanel>().OnPointerClick(null);
        Runtime.RunFrames(2);

        var grids = Get<Transform>(manager, "_gridLayout").parent;
        var tabs = Get<Transform>(manager, "_gridToogleLayout").GetComponentsInChildren<ActivityPackPanel>();
        // Tabs are labelled by the category column, in sheet order.
        Assert.Equal(new[] { "Plus", "Minus" }, tabs.Select(t => t.SuperText.text));
        // GetComponentsInChildren skips inactive objects by default, so this reads only the packs
        // of the grid currently shown.
        string[] Shown() => grids.GetComponentsInChildren<ActivityPackPanel>().Select(p => p.SuperText.text).ToArray();
        Assert.Equal(new[] { "Easy" }, Shown());

        tabs[1].GetComponent<Button>().OnPointerClick(null);
        // Clicking the second tab shows Minus's packs and greys the first tab.
        Assert.Equal(new[] { "Hard", "Harder" }, Shown());
        Assert.Equal(Color.gray, tabs[0].ImagePack.color);

        grids.GetComponentsInChildren<ActivityPackPanel>()[1].OnClick();
        // Harder is the second pack of its own tab and stores 1, so the index counts within the
        // tab.
        Assert.Equal(1, session.ActivityPack);
        transition.OnAnimationEnd();
        Assert.Equal("A12", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Activity_manager_keeps_the_packs_of_a_single_category_in_one_grid()
    {
        // There is a single category with two packs.
        var (manager, skills, _, _) = ActivityManager("A12_1,A12,T12,,D12,0,Plus,,Easy,Hard");
        manager.SelectSkill(0);
        manager.OnAnimationTransitionEnded();
        skills[0].GetComponentInChildren<ActivityPanel>().OnPointerClick(null);
        Runtime.RunFrames(2);

        // With one category, both packs stay in the manager's own grid.
        Assert.Equal(new[] { "Easy", "Hard" }, Get<Transform>(manager, "_gridLayout").GetComponentsInChildren<ActivityPackPanel>().Select(p => p.SuperText.text));
    }

    [Fact]
    public void Intermidiate_loader_takes_a_curriculum_activity_on_to_its_scene_after_two_seconds()
    {
        // The finally block closes the curriculum activity even if an assertion fails, so the
        // session does not carry into other tests.
        try
        {
            // The test starts in portrait so that the loader's switch to LandscapeLeft can be
            // seen.
            UnityEngine.Screen.orientation = ScreenOrientation.Portrait;
            CurriculumSession.StartActivity("A12", 3);
            SceneLoader.LoadScene("Intermidiate_Landscape");
            new GameObject("loader").AddComponent<IntermidiateLoader>();
            Assert.Equal(ScreenOrientation.LandscapeLeft, UnityEngine.Screen.orientation);

            Runtime.RunSeconds(1.5f);
            // The scene has not changed after 1.5 seconds and must change within one more second,
            // which brackets the two-second delay.
            Assert.Equal("Intermidiate_Landscape", SceneManager.GetActiveScene().name);
            Assert.True(Runtime.RunUntil(() => SceneManager.GetActiveScene().name == "A12", 1f));
        }
        finally
        {
            CurriculumSession.CloseActivity();
        }
    }
}
