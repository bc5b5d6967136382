/*
 * Tests for the activity screen and its parts: translated and composed texts, number voicing,
 * notifications, the activity and applet selectors, the combo and progress bars, lockable buttons,
 * tutorials, the tutorial hand, pause, the helper, user switching, the premium offer and the
 * manipulative zone. Each test builds its objects in code, fills their private serialized fields
 * through Set, then calls their public methods and advances time with Runtime.Step, RunFrames,
 * RunSeconds or RunUntil. Objects are often added to inactive GameObjects and switched on only
 * after their fields are set, because Unity runs Awake and OnEnable on activation. The constructor
 * and Dispose bracket every test, and the builder methods at the end share the manipulative zone's
 * scaffolding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Selector;
using Contents.Tools;
using Core.Contents.ActivitySelector;
using Core.Game.Entities.UserManagement;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Canvas;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Resetter;
using Core.ManipulativeZone.Selector;
using Core.ManipulativeZone.Tools;
using Core.ManipulativeZone.Trash;
using Core.TranslationModule;
using Core.TranslationModule.Components;
using Core.TranslationModule.Entities;
using Core.TranslationModule.NumberSoundManagers;
using Core.UI;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A widget, a tool and a toggle of the test's own: the zone takes any IWidget, BaseTool and BaseToggleOption.
public class ZoneTestWidget : MonoBehaviour, IWidget
{
    /// <summary>
    /// Written only through Set by field name, so the zone test can hand each widget prefab its own
    /// configuration.
    /// </summary>
    [SerializeField] private WidgetConfiguration _configuration;
    public WidgetConfiguration WidgetConfiguration => _configuration;
    public GameObject RootGameObject => gameObject;
    /// <summary>
    /// Counts calls to Reset; the zone test expects exactly one after ClearAllWidgets.
    /// </summary>
    public int Resets;
    public void Reset() => Resets++;
}

/// <summary>
/// Binds to no widget: the zone test needs this tool only to be listed, dragged and thrown away.
/// </summary>
public class ZoneTestTool : BaseTool
{
    public override void LinkToWidget(IWidget widget) { }
}

public class ZoneTestToggle : BaseToggleOption
{
    /// <summary>
    /// Records every isOn value passed to OnClickToggle in order, so a test can check which state a
    /// click reported.
    /// </summary>
    public List<bool> Toggles = new List<bool>();
    public override void OnClickToggle(bool isOn) => Toggles.Add(isOn);
}

// The activity UI, the translations, the selectors and the manipulative zone.
public class ActivityUITests : SceneTest, System.IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each Fact, so this runs before every test: the runtime is
    /// reset, English is set and the same three texts and one composed text are loaded, whatever a
    /// previous test changed.
    /// </summary>
    public ActivityUITests()
    {
        Runtime.Reset();
        // Set before the texts are loaded, so every test starts in English even if an earlier one
        // left another language active.
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        // The texts as the loader hands them over after downloading them.
        TranslationsAPIHandler.UpdateReleaseTextsFile(
            new[]
            {
                new TextTranslatorEntity { id = "S1", engTraduction = "Hello", catTraduction = "Hola", microEngText = "Hi" },
                new TextTranslatorEntity { id = "S2", engTraduction = "apples", catTraduction = "pomes", audio = "apples" },
                new TextTranslatorEntity { id = "N21", audio = "21" },
            },
            new[]
            {
                new TextTranslatorComposedEntity { id = "C1", engTraduction = "You have {n} #S2#~ {who}", catTraduction = "Tens {n} #S2#~ {who}" },
            });
    }

    // The translators are destroyed after each test, as a scene change does, so none stays
    // subscribed to the language and voices its text in the next test.
    public void Dispose()
    {
        // Passing true also finds translators on inactive objects. DestroyImmediate is used
        // because Unity's Destroy waits for the end of a frame, and no frame runs after the test.
        foreach (var translator in Object.FindObjectsOfType<TextTranslator>(true))
            Object.DestroyImmediate(translator);
    }

    [Fact]
    public void TextsAndComposedTextsAreShownByKeyInTheUsersLanguage()
    {
        // The label and the translator sit on one object, so the translator writes into this
        // TextMeshProUGUI.
        var go = new GameObject("text");
        var label = go.AddComponent<TextMeshProUGUI>();
        var translator = go.AddComponent<TextTranslator>();

        // C1's template holds {n}, an embedded #S2# key and a '~' marker. The first parameter
        // fills {n} as a number with English grouping, so "1200" becomes "1,200"; #S2# becomes
        // "apples"; the expected text shows '~' rendered as a comma; the second parameter fills
        // {who}.
        translator.SetImmediate("C1", new[] { "1200", "Anna" });
        Assert.Equal("You have 1,200 apples, Anna", label.text);
        // The decoded keys list the number as a number key with its digits and the embedded text
        // key, in the order they appear in the template.
        Assert.Equal(new[] { "N1200", "S2" }, translator.DecodedTextKeys);

        // Switching language redraws the text on its own.
        LanguageManager.CurrentLanguage = SystemLanguage.Catalan;
        // Catalan groups thousands with a no-break space (U+00A0), not a comma, and the embedded
        // S2 key switches to its Catalan text as well.
        Assert.Equal("Tens 1\u00A0200 pomes, Anna", label.text);

        // A simple text set through the id is drawn once, at the end of the frame.
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        // Setting Id and clearing Parameters goes through the deferred path, unlike SetImmediate,
        // so the label only changes after a step.
        translator.Id = "S1";
        translator.Parameters = null;
        Runtime.Step();
        Assert.Equal("Hello", label.text);
        // The short text is swapped in at once, with no step, once IsMicroStatement is set,
        // because S1 has a microEngText.
        translator.IsMicroStatement = true;
        Assert.Equal("Hi", label.text);
    }

    [Fact]
    public void TextsReadFromTheSheetsCsvKeepTheirQuotedCommasAndNoLineEnd()
    {
        // The sheets' CSV export quotes a text that holds a comma and ends its rows with "\r\n".
        var processData = typeof(TranslationsAPIHandler).GetMethod("ProcessData", BindingFlags.Static | BindingFlags.NonPublic);
        // ProcessData is private and static, so it is called through reflection with a null
        // target. The second argument picks the table: 0 here for single texts, with its own
        // column order.
        processData.Invoke(null, new object[] {
            "id,audio,keySearch,catTraduction,castTraduction,engTraduction,microCatText,microCastText,microEngText,audioTet,audioSuperTet,audioSuperMegaTet,baskTraduction,microBaskText\r\n" +
            "S7,,,\"Hola, Anna\",\"Hola, Anna\",\"Hello, Anna\",,,,,,,Kaixo Anna,\r\n", 0 });
        // Table 1 holds composed texts, whose header differs from the single-text one: it has a
        // scene column and no audio columns.
        processData.Invoke(null, new object[] {
            "id,scene,catTraduction,castTraduction,engTraduction,microCatText,microCastText,microEngText,baskTraduction,microBaskText\r\n" +
            "C7,,\"Tens {n}, {who}\",\"Tienes {n}, {who}\",\"You have {n}, {who}\",,,,{n} dituzu {who},\r\n", 1 });

        var go = new GameObject("text");
        var label = go.AddComponent<TextMeshProUGUI>();
        var translator = go.AddComponent<TextTranslator>();
        // Shows that the quoted "Hello, Anna" field kept its comma instead of being split into two
        // columns.
        translator.SetImmediate("S7");
        Assert.Equal("Hello, Anna", label.text);
        translator.SetImmediate("C7", new[] { "3", "Anna" });
        // The composed template's own comma also survives, and {n} with "3" needs no grouping.
        Assert.Equal("You have 3, Anna", label.text);

        // The last field, empty, leaves the Basque short text to the long one.
        LanguageManager.CurrentLanguage = SystemLanguage.Basque;
        // The Basque short-text field is the empty last field of the row; that its value holds no
        // "\r" is what lets HasMicroStatement come out false.
        translator.IsMicroStatement = true;
        Assert.False(translator.HasMicroStatement);
        Assert.Equal("3 dituzu Anna", label.text);
        // The Basque long text of S7 came from an unquoted field, so quoting is not required for
        // texts without commas.
        translator.SetImmediate("S7");
        Assert.Equal("Kaixo Anna", label.text);
        // Restores English, as the next test's constructor does anyway.
        LanguageManager.CurrentLanguage = SystemLanguage.English;
    }

    [Fact]
    public void NumbersAreReadAsWordKeysInEachLanguage()
    {
        // 2345 in English: two thousand three hundred and forty-five.
        Assert.Equal(new[] { "N2", "S3177", "N300", "S6", "N45" },
            new EngNumberSoundManager().GetDecodedNumberAudioKeysFromNumberKey("N2345"));
        // A number key with no digits gives an empty list of audio keys rather than an error.
        Assert.Empty(new EngNumberSoundManager().GetDecodedNumberAudioKeysFromNumberKey("N"));
    }

    /// <summary>
    /// Builds a notifications system with one basic notification builder. A SoundManager is created
    /// first, which the notifications expect to find. The builder object is inactive so it serves
    /// as a template, with its message text and panel image as children. The system object stays
    /// inactive until its canvas, start position, lerp multiplier and builders are set.
    /// </summary>
    private static NotificationsSystem CreateNotificationsSystem()
    {
        new GameObject("sound").AddComponent<SoundManager>();

        var builder = new GameObject("builder", typeof(RectTransform));
        builder.SetActive(false);
        var component = builder.AddComponent<BasicNotificationComponent>();
        var message = new GameObject("message").AddComponent<TextMeshProUGUI>();
        var panel = new GameObject("panel").AddComponent<Image>();
        message.transform.SetParent(builder.transform);
        panel.transform.SetParent(builder.transform);
        Set(component, "_messageField", message);
        Set(component, "_panelImage", panel);

        var systemObject = new GameObject("notifications");
        systemObject.SetActive(false);
        var system = systemObject.AddComponent<NotificationsSystem>();
        // NotificationComponentFactory is looked up on the system object, not added here, so it
        // arrives together with NotificationsSystem.
        Set(systemObject.GetComponent<NotificationComponentFactory>(), "_notificationBuilders", new NotificationComponent[] { component });
        Set(system, "_targetCanvas", new GameObject("canvas").AddComponent<Canvas>());
        Set(system, "_initialNotificationPosition", new GameObject("start").transform);
        Set(system, "_notificationsLerpMultiplier", 2f);
        // The static instance is cleared just before activation, so the new system's activation
        // finds no instance left by an earlier test.
        NotificationsSystem.Instance = null;
        systemObject.SetActive(true);
        return system;
    }

    [Fact]
    public void NotificationsQueueOverwriteAndCloseAfterTheirDuration()
    {
        var system = CreateNotificationsSystem();

        // Both go through queue: the first is shown, and the second, with a zero duration, waits
        // behind it.
        var first = system.ShowNotification(new Notification("first", Notification.PriorityType.high, 1f), NotificationsSystem.NotificationShowMethod.queue);
        var second = system.ShowNotification(new Notification("second", Notification.PriorityType.low, 0f), NotificationsSystem.NotificationShowMethod.queue);
        // MessageField and PanelImage are non-public properties, read through reflection to check
        // the shown text and the high-priority panel colour.
        Assert.Equal("first", ((TextMeshProUGUI)typeof(NotificationComponent).GetProperty("MessageField", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(first)).text);
        Assert.Equal((Color)new Color32(238, 93, 57, 191), ((Image)typeof(NotificationComponent).GetProperty("PanelImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(first)).color);

        // The first one closes after its second; the second has no duration and stays.
        Runtime.RunSeconds(1.5f);
        // The first notification lasts 1 second, so after 1.5 seconds it is closing; the queued
        // second has a duration of 0, which the test expects to mean no automatic close.
        Assert.True(first.IsDestroying);
        Assert.False(second.IsDestroying);

        // Overwrite closes what is shown; the closing ones are gone after their exit delay.
        var third = system.ShowNotification(new Notification("third", Notification.PriorityType.medium, 0f));
        Assert.True(second.IsDestroying);
        Assert.False(third.IsDestroying);
        Runtime.RunSeconds(6f);
        // Unity's overloaded == reports destroyed objects as null, so the first two compare equal
        // to null after 6 seconds while the third is still alive.
        Assert.True(first == null && second == null);
        Assert.True(third != null);
    }

    [Fact]
    public void ActivitySelectorListsTheBuildScenesAndLoadsTheChosenOne()
    {
        // The build scene list is replaced: with four names given and three elements expected, the
        // selector's own scene is the one left out of the list.
        SceneManager.BuildScenes.Clear();
        SceneManager.BuildScenes.AddRange(new[] { "ActivitySelectorReview", "A1", "A2", "A3" });

        var list = new GameObject("list").transform;
        var row = new GameObject("row");
        row.transform.SetParent(list);
        var element = new GameObject("element");
        var elementComponent = element.AddComponent<ActivityElement>();
        var button = element.AddComponent<Button>();
        Set(elementComponent, "_playActivityButton", button);
        Set(elementComponent, "_activityNameText", element.AddComponent<TextMeshProUGUI>());

        var selectorObject = new GameObject("selector");
        selectorObject.SetActive(false);
        var selector = selectorObject.AddComponent<ActivitySelectorController>();
        // With 2 elements per row and 3 activities, the selector makes ceil(3 / 2) = 2 rows,
        // holding 2 and 1 elements.
        Set(selector, "_elementsPerRow", 2);
        Set(selector, "_activityRowElementPrefab", row);
        Set(selector, "_activityElementPrefab", element);
        selectorObject.SetActive(true);

        // Two rows are made next to the hidden row prefab: A1 and A2, then A3.
        var rows = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i)).Where(r => r.gameObject.activeSelf).ToList();
        Assert.Equal(2, rows.Count);
        Assert.Equal(new[] { 2, 1 }, rows.Select(r => r.childCount));
        var a3 = rows[1].GetChild(0).GetComponent<ActivityElement>();
        Assert.Equal("A3", a3.GetComponent<TextMeshProUGUI>().text);

        // Invoking onClick stands in for a tap; two frames are run before the active scene changes
        // to A3.
        a3.GetComponent<Button>().onClick.Invoke();
        Runtime.RunFrames(2);
        Assert.Equal("A3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ComboClimbsEveryFourAnswersAndHelpsBringItDown()
    {
        // The constructor argument is the top level: after enough answers the handler stops at
        // level 2. Levels take four steps each, so five Add calls give level 1, step 1.
        var combo = new Core.UI.Components.ComboLevelHandler(2);
        for (int i = 0; i < 5; i++) combo.Add();
        Assert.Equal((1, 1), (combo.CurrentLevel, combo.CurrentStep));

        // The helper takes one step back, crossing into the level below.
        combo.Reduce(true);
        // From (1, 1) the first helper Reduce gives (1, 0) and the second crosses down to (0, 3),
        // so the fill amount is 3 / 4 = 0.75.
        combo.Reduce(true);
        Assert.Equal((0, 3, 0.75f), (combo.CurrentLevel, combo.CurrentStep, combo.CurrentStepFillAmount));

        // Any other help drops a whole level, never under zero.
        combo.Reduce(false);
        // From (0, 3) a non-helper Reduce cannot drop below level 0, so it lands at (0, 0) with
        // the steps cleared too.
        Assert.Equal((0, 0), (combo.CurrentLevel, combo.CurrentStep));

        // At the top level the bar stays full.
        for (int i = 0; i < 12; i++) combo.Add();
        // From (0, 0), eight answers reach level 2 and the remaining four find no higher level, so
        // the fill stays at MAX_FILL_AMOUNT.
        Assert.Equal((2, Core.UI.Components.ComboLevelHandler.MAX_FILL_AMOUNT), (combo.CurrentLevel, combo.CurrentStepFillAmount));
    }

    [Fact]
    public void AQuickBarThatOverflowsEmptiesBeforeItFillsWithTheRest()
    {
        // The bar gets an image, an animator and three coins, each coin with its own animator.
        var bar = Make<Core.UI.Components.UIBarComponent>("bar");
        var image = Make<Image>("bar image", bar.transform);
        Set(bar, "_barImage", image);
        Set(bar, "_animator", bar.gameObject.AddComponent<Animator>());
        Set(bar, "_coins", Enumerable.Range(0, 3).Select(i =>
        {
            var coin = Make<CoinUpgrader>("coin " + i, bar.transform);
            Set(coin, "_animator", coin.gameObject.AddComponent<Animator>());
            return coin;
        }).ToArray());
        // Held as object so that Set, which writes through reflection, changes the same instance
        // that is then assigned to Inputs; a value-type local would be copied when boxed.
        object inputs = new Core.UI.Components.UIBarComponent.BarInputs();
        // A low lerp speed makes the bar move slowly, so the test waits up to 20 seconds for the
        // update event.
        Set(inputs, "_lerpSpeed", 0.01f);
        bar.Inputs = inputs;
        bool updated = false;
        bar.OnProgressIsUpdatedEvent += () => updated = true;

        // 1.3 at once fills the bar in a frame; it empties, then shows the 0.3 carried.
        bar.UpdateProgress(1.3f);
        Assert.True(Runtime.RunUntil(() => updated, 20f));
        // The height expected after the overflow is 564 * 0.3 + 65 = 234.2, to one decimal place,
        // showing that only the 0.3 left after a full bar is shown.
        Assert.Equal(564 * 0.3f + 65, image.rectTransform.sizeDelta.y, 1);
        // The bar locks while it animates and is expected to be free again once it has reported
        // the update.
        Assert.False(bar.IsLocked);
    }

    [Fact]
    public void ALockedUIComponentSwallowsClicksUntilEveryLockIsReleased()
    {
        // The icon is a child of the button, so the lock dimming applies to its Image.
        var button = new GameObject("button", typeof(RectTransform)).AddComponent<Core.UI.UIComponent>();
        var image = new GameObject("icon", typeof(RectTransform)).AddComponent<Image>();
        image.transform.SetParent(button.transform);
        int clicks = 0;
        button.OnPointerClickEvent += () => clicks++;

        // Locks are counted: two Lock calls need two Unlock calls before clicks get through.
        button.Lock();
        button.Lock();
        button.OnPointerClick(null);
        // While locked, the child image is dimmed to an alpha of 0.4, to three decimals.
        Assert.Equal(0.4f, image.color.a, 3);
        button.Unlock();
        button.OnPointerClick(null);
        Assert.Equal(0, clicks);
        // One Unlock after two Locks still swallows the click and keeps the dimming.
        Assert.Equal(0.4f, image.color.a, 3);

        button.Unlock();
        button.OnPointerClick(null);
        Assert.Equal(1, clicks);
        Assert.Equal(1f, image.color.a, 3);
        // Once every lock is released, the click counts, the alpha returns to 1 and the image
        // still takes raycasts.
        Assert.True(image.raycastTarget);
    }

    [Fact]
    public void ATutorialSwitchedToAnotherCompositionShowsItsOwnPagesAndFreesItsDoneButtonOnceRead()
    {
        // The page template is inactive and carries a TutorialPageLoad whose main text is a
        // TextTranslator with its label. The dot template is a plain Image, and the tutorial
        // object stays inactive while its parts are set.
        var pagePrefab = new GameObject("page");
        pagePrefab.SetActive(false);
        var pageText = Make<TextTranslator>("page text", pagePrefab.transform);
        pageText.gameObject.AddComponent<TextMeshProUGUI>();
        Set(pagePrefab.AddComponent<TutorialPageLoad>(), "_pageMainText", pageText);
        var dotPrefab = Make<Image>("dot");
        var tutorialObject = new GameObject("tutorial", typeof(RectTransform));
        tutorialObject.SetActive(false);
        var tutorial = tutorialObject.AddComponent<Core.UI.Components.UITutorialComponent>();
        foreach (var part in new[] { "_nextPageArrowImage", "_tutorialDoneImage" })
            Set(tutorial, part, new GameObject(part));
        var pages = new GameObject("pages");
        var dots = new GameObject("dots");
        Set(tutorial, "_tutorialPagesContainer", pages);
        Set(tutorial, "_tutorialPageIndicatorContainer", dots);
        Set(tutorial, "_tutorialPage", pagePrefab);
        Set(tutorial, "_tutorialPageNumber", dotPrefab.gameObject);
        Set(tutorial, "_actualColorPageSprite", Color.gray);
        Set(tutorial, "_emptyColorPageSprite", Color.white);
        Set(tutorial, "_backButton", Make<UIComponent>("back"));
        var done = Make<UIComponent>("done");
        Set(tutorial, "_tutorialDoneButton", done);
        // Two compositions of 2 and 3 pages, every page using the S1 text, so page counts are all
        // that differ between them.
        var compositions = new Core.UI.Components.UITutorialComponent.TutorialCompositions[2];
        compositions[0]._tutorialPages = new Core.UI.Components.UITutorialComponent.TutorialPages[2];
        compositions[1]._tutorialPages = new Core.UI.Components.UITutorialComponent.TutorialPages[3];
        foreach (var composition in compositions)
            for (int i = 0; i < composition._tutorialPages.Length; i++)
                composition._tutorialPages[i]._tutorialText = "S1";
        tutorial.Inputs = new Core.UI.Components.UITutorialComponent.TutorialInputs { _tutorialCompositions = compositions };

        // The activity picks its own composition in the same frame: only its first page and dot are lit.
        tutorial.ChangeTutorialComposition(1);
        Assert.Equal(new[] { true, false, false }, pages.transform.Cast<Transform>().Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { Color.white, Color.gray, Color.gray }, dots.transform.Cast<Transform>().Select(d => d.GetComponent<Image>().color));

        // Read to the end, it frees the done button; so does the next composition once read.
        tutorialObject.SetActive(true);
        // With the object active, three NextPage calls on the three-page composition free the done
        // button, one call per page.
        for (int i = 0; i < 3; i++) tutorial.NextPage();
        Assert.False(done.IsLocked);
        tutorialObject.SetActive(false);
        // Switching composition while inactive locks the done button again; the two-page
        // composition then needs two NextPage calls to free it.
        tutorial.ChangeTutorialComposition(0);
        Assert.True(done.IsLocked);
        tutorialObject.SetActive(true);
        tutorial.NextPage();
        tutorial.NextPage();
        Assert.False(done.IsLocked);
    }

    [Fact]
    public void ATextIsVoicedWordByWordWithItsNumbersReadAloud()
    {
        // The SoundTextTranslator is added while its object is inactive, next to a label, and
        // started by activation. A SoundManager is created first.
        new GameObject("sound").AddComponent<SoundManager>();
        var go = new GameObject("voiced text");
        go.SetActive(false);
        go.AddComponent<TextMeshProUGUI>();
        var voice = go.AddComponent<SoundTextTranslator>();
        go.SetActive(true);
        var clipNames = new List<string>();
        bool played = false;
        // Copies the clip names only when the clips report as loaded; otherwise the list is set to
        // null, which fails the later assert.
        voice.SoundTranslator.OnClipsAreUpdated += () => clipNames = voice.SoundTranslator.AreClipsLoaded ? GetClipNames(voice.SoundTranslator) : null;
        voice.SoundTranslator.OnClipsArePlayed += () => played = true;

        // With English active, the number parameter is voiced through N21, whose audio is "21",
        // and S2's audio is "apples". The expected names carry an "ENG_" prefix, and the {who}
        // parameter adds no clip.
        voice.SetImmediate("C1", new[] { "21", "Anna" });
        Assert.True(Runtime.RunUntil(() => played, 5f));
        Assert.Equal(new[] { "ENG_21", "ENG_apples" }, clipNames);
    }

    [Fact]
    public void AVoicedTextStoppedOrRewrittenWhileItPlaysLeavesNothingPlaying()
    {
        new GameObject("sound").AddComponent<SoundManager>();
        var go = new GameObject("voiced text");
        go.SetActive(false);
        go.AddComponent<TextMeshProUGUI>();
        var voice = go.AddComponent<SoundTextTranslator>();
        go.SetActive(true);
        var sound = voice.SoundTranslator;
        // AutoPlay is off, so nothing plays until Play is called explicitly.
        voice.AutoPlay = false;
        bool loaded = false, played = false;
        sound.OnClipsAreUpdated += () => loaded = sound.AreClipsLoaded;
        sound.OnClipsArePlayed += () => played = true;
        voice.SetImmediate("C1", new[] { "21", "Anna" });
        Assert.True(Runtime.RunUntil(() => loaded, 5f));
        // The private clip list is read through reflection, and the first clip is given a
        // one-second length so the sequence is still playing when the steps below run.
        var clips = (List<AudioClip>)typeof(SoundTranslator).GetField("_audioClips", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sound);
        clips[0].length = 1f;

        // A stop ends the playing state that the sound buttons wait on.
        sound.Play();
        Runtime.Step();
        Assert.True(sound.IsPlaying);
        // Stop clears IsPlaying at once, without a step.
        sound.Stop();
        Assert.False(sound.IsPlaying);

        // A shorter text loads during the first clip: the sequence goes on to its end.
        sound.Play();
        loaded = false;
        // S2 is loaded while the first clip of the previous text plays; the test waits for the new
        // clips, then for the played event, and expects nothing to be playing at the end.
        voice.SetImmediate("S2");
        Assert.True(Runtime.RunUntil(() => loaded, 5f));
        Assert.True(Runtime.RunUntil(() => played, 5f));
        Assert.False(sound.IsPlaying);
    }

    /// <summary>
    /// Reads the private _audioClips list of a SoundTranslator through reflection and returns the
    /// clip names in order.
    /// </summary>
    private static List<string> GetClipNames(SoundTranslator translator)
    {
        var clips = (List<AudioClip>)typeof(SoundTranslator).GetField("_audioClips", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(translator);
        return clips.Select(c => c.name).ToList();
    }

    [Fact]
    public void TheTutorialHandDragsAnObjectAndGivesItBack()
    {
        // The hand template has one skin image, an arm image and an animator. The controller
        // colours a new hand from its colour arrays, which hold a single colour each.
        var handPrefab = new GameObject("drag hand");
        var animation = handPrefab.AddComponent<Core.UI.TutorialHand.TutorialHandAnimation>();
        var skin = new GameObject("skin").AddComponent<Image>();
        var arm = new GameObject("arm").AddComponent<Image>();
        skin.transform.SetParent(handPrefab.transform);
        arm.transform.SetParent(handPrefab.transform);
        Set(animation, "_handImages", new[] { skin });
        Set(animation, "_armImage", arm);
        Set(animation, "_handAnimator", handPrefab.AddComponent<Animator>());

        var hands = new GameObject("hands").AddComponent<Core.UI.TutorialHand.TutorialHandController>();
        Set(hands, "_dragHandPrefab", handPrefab);
        Set(hands, "_skinColors", new[] { Color.yellow });
        Set(hands, "_armColors", new[] { Color.blue });
        var board = new GameObject("board").transform;
        var piece = new GameObject("piece");
        piece.transform.SetParent(board);
        piece.transform.localPosition = new Vector3(1, 1, 0);

        // The piece starts at local (1, 1, 0) under the board and is to be dragged to (3, 1, 0).
        // The returned hand takes the first skin and arm colours, and the piece is re-parented
        // under the hand.
        var hand = hands.DragAnimation(piece, new Vector3(3, 1, 0));
        Assert.Equal(Color.yellow, hand.HandImages[0].color);
        Assert.Equal(Color.blue, hand.ArmImage.color);
        Assert.Same(hand.transform, piece.transform.parent);

        // The clip's events: the drag starts, and at its end the hand checks whether to loop.
        bool ended = false;
        hand.OnDragAnimationEnd += () => ended = true;
        hand.StartDrag();
        // Waits up to 5 seconds for the drag end event; the hand is then at the target position,
        // in local coordinates.
        Assert.True(Runtime.RunUntil(() => ended, 5f));
        Assert.Equal(new Vector3(3, 1, 0), hand.transform.localPosition);
        // After CheckDragLoop and one step, the piece is back under the board and the hand has
        // been destroyed.
        hand.CheckDragLoop();
        Runtime.Step();
        Assert.Same(board, piece.transform.parent);
        Assert.True(hand == null);
    }

    [Fact]
    public void PauseShowsItsPanelsAndIgnoresClicksWhileTheyMove()
    {
        // Both panels start inactive, each with its own animator. The toggle switch gets an empty
        // buttons array.
        new GameObject("sound").AddComponent<SoundManager>();
        var pause = new GameObject("pause").AddComponent<Core.UI.Components.UIPauseComponent>();
        var text = new GameObject("pause text");
        var info = new GameObject("pause info");
        text.SetActive(false);
        info.SetActive(false);
        Set(pause, "_pausePanelText", text);
        Set(pause, "_pauseInfoPanel", info);
        Set(pause, "_pauseTextAnimator", text.AddComponent<Animator>());
        Set(pause, "_pauseInfoAnimator", info.AddComponent<Animator>());
        var toggle = new GameObject("toggle").AddComponent<ButtonColorToggleSwitch>();
        // The element type is a private nested type, so the empty array is made with
        // Array.CreateInstance from the type found through reflection.
        Set(toggle, "_buttons", System.Array.CreateInstance(typeof(ButtonColorToggleSwitch).GetNestedType("buttonImages", BindingFlags.NonPublic), 0));
        Set(pause, "_toggle", toggle);
        int clicks = 0;
        pause.OnPointerClickEvent += () => clicks++;

        // After the pause button and one step, a click is swallowed while the panels move in: the
        // component is locked until about 0.6 seconds have passed, then the next click counts.
        pause.PauseGameBtn();
        Runtime.Step();
        pause.OnPointerClick(null);
        Assert.True(text.activeSelf && info.activeSelf);
        Assert.True(pause.IsLocked);
        Runtime.RunSeconds(0.6f);
        Assert.False(pause.IsLocked);
        pause.OnPointerClick(null);
        Assert.Equal(1, clicks);

        // Pausing again hides the panels once they have moved away.
        pause.PauseGameBtn();
        Runtime.Step();
        Assert.True(text.activeSelf);
        Runtime.RunSeconds(0.6f);
        Assert.False(text.activeSelf || info.activeSelf);
    }

    [Fact]
    public void TheHelperAppearsAfterItsDelayTakesClicksAndItsBubbleStaysTenSeconds()
    {
        new GameObject("sound").AddComponent<SoundManager>();
        // Builds an inactive speech bubble on a RectTransform, with a text, a TextTranslator and a
        // SoundTranslator on the same object.
        UIAutosizeComponent Bubble(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var bubble = go.AddComponent<UIAutosizeComponent>();
            Set(bubble, "_thisGameObject", go);
            Set(bubble, "_text", go.AddComponent<TextMeshProUGUI>());
            go.AddComponent<TextTranslator>();
            go.AddComponent<SoundTranslator>();
            go.SetActive(false);
            return bubble;
        }
        var baffleObject = new GameObject("baffle");
        baffleObject.SetActive(false);
        var baffle = baffleObject.AddComponent<Core.UI.Others.UIBaffle>();
        var horizontal = Bubble("horizontal");
        Set(baffle, "_horizontalBaffle", horizontal);
        Set(baffle, "_verticalBaffle", Bubble("vertical"));
        // The baffle is activated only after both bubbles are set, so its activation sees them.
        baffleObject.SetActive(true);

        var characterPrefab = new GameObject("graph");
        var animator = characterPrefab.AddComponent<Animator>();
        characterPrefab.AddComponent<Core.UI.Others.HelpCharacterAnimationController>();
        // The character template is a separate object with an animator and its controller, and the
        // helper's character parent is the helper itself.
        var help = new GameObject("help", typeof(RectTransform)).AddComponent<Core.UI.Components.UIHelpComponentPro>();
        Set(help, "_baffle", baffle);
        Set(help, "_charactersParent", help.transform);
        Set(help, "_characterAnimators", new[] { animator });
        // Setting Inputs to the graph character with a 1-second delay is expected to create the
        // character under the helper, which the lookup on the next line relies on.
        help.Inputs = new Core.UI.Components.UIHelpComponentPro.HelpInputs { _character = Core.UI.Components.UIHelpComponentPro.Character.graph, _delayedAppearT = 1f };
        var character = help.GetComponentInChildren<Core.UI.Others.HelpCharacterAnimationController>();
        var characterAnimator = character.GetComponent<Animator>();

        // The first appearance waits its delay; the character shows idle only then.
        help.CurrentState = Core.UI.Components.UIHelpComponentPro.State.idle;
        Runtime.RunSeconds(0.5f);
        Assert.False(characterAnimator.GetBool("Idle"));
        Runtime.RunSeconds(1f);
        Assert.True(characterAnimator.GetBool("Idle"));

        // A locked helper ignores taps; an unlocked one hides and reports the tap.
        int taps = 0;
        help.OnCharacterClickEvent += () => taps++;
        // A click on the character while the helper is locked raises no event; once unlocked, one
        // click is reported and the helper moves to the disabled state.
        help.Lock();
        character.Click();
        Assert.Equal(0, taps);
        help.Unlock();
        character.Click();
        Assert.Equal(1, taps);
        Assert.Equal(Core.UI.Components.UIHelpComponentPro.State.disabled, help.CurrentState);

        // Its text shows in the bubble, which closes ten seconds later when no callback waits.
        bool finished = false;
        help.OnFinishedSpeaking += () => finished = true;
        // Shown in the horizontal bubble: still open after 9 seconds and closed after 10.5, when
        // OnFinishedSpeaking has also fired.
        help.ShowHelpText("S1");
        Assert.Equal("Hello", horizontal.Text.text);
        Assert.True(horizontal.gameObject.activeSelf);
        Runtime.RunSeconds(9f);
        Assert.True(horizontal.gameObject.activeSelf);
        Runtime.RunSeconds(1.5f);
        Assert.False(horizontal.gameObject.activeSelf);
        Assert.True(finished);
    }

    [Fact]
    public void ChoosingAnotherUserSignsItInAndReloadsTheSettingsOrShowsTheError()
    {
        // The backend is started and its data reset, then a token for an account found by its
        // email is given to RequestsController.
        Backend.Server.EnsureStarted();
        Backend.Server.ResetData();
        var account = Backend.Server.Data.FindAccount("family@example.com");
        RequestsController.Token = Backend.Server.Data.NewToken(account);
        // Two icons and two background colours, so the second user's icon index of 1 is within
        // range.
        var icons = ScriptableObject.CreateInstance<Core.Game.Login.Others.UserIconsScriptableObject>();
        Set(icons, "_userIcons", new[] { Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero) });
        Set(icons, "_iconBackgroundColors", new[] { Color.red, Color.green });
        // Builds a dropdown item for a user, filling its texts, images, icons and button, and
        // initialises it with no premium popup, false for the third argument and the shared
        // loading object.
        Contents.AppletSelector.UserDropdownItem Item(Core.Game.Entities.UserManagement.User user, GameObject loading)
        {
            var item = new GameObject(user.name).AddComponent<Contents.AppletSelector.UserDropdownItem>();
            Set(item, "_userNameText", new GameObject("name").AddComponent<TextMeshProUGUI>());
            Set(item, "_userImage", new GameObject("icon").AddComponent<Image>());
            Set(item, "_userImageBackground", new GameObject("icon background").AddComponent<Image>());
            Set(item, "_rowImage", new GameObject("row").AddComponent<Image>());
            Set(item, "_userIcons", icons);
            Set(item, "_button", item.gameObject.AddComponent<Button>());
            item.Init(user, null, false, loading);
            return item;
        }

        var loading = new GameObject("loading");
        loading.SetActive(false);
        // A tap on the user turns the loading object on at once; the test then waits up to 30
        // seconds for the settings scene and the new user's id and name in AccountData.
        Item(new Core.Game.Entities.UserManagement.User { id = 12, name = "Pau", password = "2222", icon = 1 }, loading).GetComponent<Button>().onClick.Invoke();
        Assert.True(loading.activeSelf);
        Assert.True(Runtime.RunUntil(() => SceneManager.GetActiveScene().name == "UI_AppletSelector_SettingsMenu", 30));
        Assert.Equal(12, Core.Game.Data.AccountData.UserId);
        Assert.Equal("Pau", Core.Game.Data.AccountData.User.name);

        // A wrong password leaves the user as it was and goes to the error scene.
        RequestsController.Token = Backend.Server.Data.NewToken(account);
        Item(new Core.Game.Entities.UserManagement.User { id = 11, name = "Ana", password = "9999", icon = 0 }, loading).GetComponent<Button>().onClick.Invoke();
        // With the wrong password, the error scene is loaded and the signed-in user stays the one
        // from the first attempt.
        Assert.True(Runtime.RunUntil(() => SceneManager.GetActiveScene().name == Definitions.Scenes.ERROR, 30));
        Assert.Equal(12, Core.Game.Data.AccountData.UserId);
    }

    /// <summary>
    /// Builds an inactive premium popup with its OK and close buttons and an animator; whatever
    /// opens it decides when it becomes active.
    /// </summary>
    internal static Core.Premium.Popup.PremiumPopupController CreatePremiumPopup()
    {
        var popupObject = new GameObject("premium popup");
        popupObject.SetActive(false);
        var popup = popupObject.AddComponent<Core.Premium.Popup.PremiumPopupController>();
        Set(popup, "_okButton", new GameObject("ok").AddComponent<Button>());
        Set(popup, "_closeButton", new GameObject("close").AddComponent<Button>());
        Set(popup, "_animator", popupObject.AddComponent<Animator>());
        return popup;
    }

    [Fact]
    public void TheAppletSelectorOffersPremiumToFreeAccountsAndOpensTheSettings()
    {
        // A subscription built with false and null makes the account free, so the selector is
        // expected to show the popup on activation. It is cleared at the end of the test.
        Core.Game.Data.AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Subscription(false, null);
        var popup = CreatePremiumPopup();
        var selectorObject = new GameObject("applet selector");
        selectorObject.SetActive(false);
        var selector = selectorObject.AddComponent<Contents.AppletSelector.AppletSelectorSceneManager>();
        Set(selector, "_premiumPopupController", popup);
        Set(selector, "_loadTransition", new GameObject("transition"));
        selectorObject.SetActive(true);
        Assert.True(popup.gameObject.activeSelf);

        // A locked user of the dropdown offers premium too; closing the offer from the selector leaves for the start.
        var icons = ScriptableObject.CreateInstance<Core.Game.Login.Others.UserIconsScriptableObject>();
        Set(icons, "_userIcons", new[] { Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero) });
        Set(icons, "_iconBackgroundColors", new[] { Color.red });
        var item = new GameObject("user").AddComponent<Contents.AppletSelector.UserDropdownItem>();
        var userName = new GameObject("name").AddComponent<TextMeshProUGUI>();
        Set(item, "_userNameText", userName);
        Set(item, "_userImage", new GameObject("icon").AddComponent<Image>());
        Set(item, "_userImageBackground", new GameObject("icon background").AddComponent<Image>());
        Set(item, "_rowImage", new GameObject("row").AddComponent<Image>());
        Set(item, "_userIcons", icons);
        var button = item.gameObject.AddComponent<Button>();
        Set(item, "_button", button);
        // A user marked isLocked is initialised with the popup, so a tap on it opens the offer;
        // the private _originalCaller field then holds ADD_USERS.
        item.Init(new Core.Game.Entities.UserManagement.User { name = "Pau", isLocked = true }, popup, false, new GameObject("loading"));
        Assert.Equal("Pau", userName.text);
        button.onClick.Invoke();
        Assert.Equal(Core.Premium.Popup.PremiumPopupController.OriginalCallerType.ADD_USERS, typeof(Core.Premium.Popup.PremiumPopupController).GetField("_originalCaller", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup));

        // The settings open two seconds after they are asked for.
        selector.LoadSceneSettings();
        Runtime.RunSeconds(1f);
        Assert.NotEqual("UI_AppletSelector_SettingsMenu", SceneManager.GetActiveScene().name);
        Runtime.RunSeconds(1.5f);
        Assert.Equal("UI_AppletSelector_SettingsMenu", SceneManager.GetActiveScene().name);
        Core.Game.Data.AccountData.Subscription = null;
    }

    /// <summary>
    /// Creates a child object with a component of type T; rect adds a RectTransform for UI parts,
    /// and a null parent leaves the object at the scene root.
    /// </summary>
    private static T Child<T>(Transform parent, string name, bool rect = false) where T : Component
    {
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Creates a UI label as a child: a TextMeshProUGUI with a TextTranslator on the same object.
    /// </summary>
    private static TextTranslator Label(Transform parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.AddComponent<TextMeshProUGUI>();
        return go.AddComponent<TextTranslator>();
    }

    /// <summary>
    /// Builds a widget configuration with the S1 name. The tool and option group are optional;
    /// without them the lists are set empty rather than left unset.
    /// </summary>
    private static WidgetConfiguration Configuration(ManipulativeZoneController.WidgetTypes type, CanvasController.WidgetCanvasTypes canvas, BaseTool tool = null, OptionGroup options = null)
    {
        var configuration = ScriptableObject.CreateInstance<WidgetConfiguration>();
        Set(configuration, "_widgetType", type);
        Set(configuration, "_canvasType", canvas);
        Set(configuration, "_nameId", "S1");
        var tools = new WidgetConfiguration.ReorderableTools();
        if (tool != null) tools.Add(tool);
        Set(configuration, "_tools", tools);
        var groups = new WidgetConfiguration.ReorderableOptionGroup();
        if (options != null) groups.Add(options);
        Set(configuration, "_optionGroups", groups);
        return configuration;
    }

    [Fact]
    public void TheZoneListsTheCoursesWidgetsCreatesOneAndTogglesDragsResetsAndTrashes()
    {
        // The activity screen the zone opens in.
        var activity = new GameObject("activity").AddComponent<ActivityUI>();
        // Disabled so Unity calls none of its update callbacks; the zone test only needs it as the
        // screen holding the 3D widgets parent.
        activity.enabled = false;
        Set(activity, "_widgets3DParent", new GameObject("3d widgets"));

        var zoneObject = new GameObject("zone");
        zoneObject.SetActive(false);
        var zone = zoneObject.AddComponent<ManipulativeZoneController>();
        Set(zone, "_animator", zoneObject.AddComponent<Animator>());

        // Selector with one course panel and its widget button template.
        var selector = Child<WidgetSelectorController>(zoneObject.transform, "selector");
        Set(selector, "_animator", selector.gameObject.AddComponent<Animator>());
        var coursePanel = Child<CoursePanelController>(selector.transform, "course panel");
        Set(coursePanel, "_title", Label(coursePanel.transform, "course title"));
        Set(coursePanel, "_courseWidgetsPanelParent", new GameObject("courses").transform);
        Set(coursePanel, "_movementButtons", new Button[0]);
        // The widgets panel and its button template are made at the root and kept inactive, so
        // only their clones appear in the selector.
        var widgetsPanel = Child<CourseWidgetsPanel>(null, "course widgets template");
        widgetsPanel.gameObject.SetActive(false);
        Set(widgetsPanel, "_widgetButtonsParent", widgetsPanel.transform);
        Set(widgetsPanel, "_scrollRect", widgetsPanel.gameObject.AddComponent<ScrollRect>());
        var buttonTemplate = Child<WidgetButton>(null, "widget button template", true);
        Set(buttonTemplate, "_button", buttonTemplate.gameObject.AddComponent<Button>());
        Set(buttonTemplate, "_backgroundImage", Child<Image>(buttonTemplate.transform, "background", true));
        Set(buttonTemplate, "_widgetImage", Child<Image>(buttonTemplate.transform, "icon", true));
        Set(buttonTemplate, "_nameTextTranslator", Label(buttonTemplate.transform, "name"));
        Set(widgetsPanel, "_widgetButtonPrefab", buttonTemplate);
        Set(coursePanel, "_courseWidgetsPanelPrefab", widgetsPanel);
        Set(selector, "_coursePanelController", coursePanel);

        var tools = Child<ToolController>(zoneObject.transform, "tools");
        Set(tools, "_toolsLayoutParent", Child<VerticalLayoutGroup>(tools.transform, "tool slots", true));
        Set(tools, "_widgetNameTextTranslator", Label(tools.transform, "widget name"));
        Set(tools, "_animator", tools.gameObject.AddComponent<Animator>());

        var options = Child<OptionsController>(zoneObject.transform, "options");
        Set(options, "_commonOptionsParent", new GameObject("common options").transform);
        Set(options, "_customOptionsParent", new GameObject("custom options").transform);

        var canvas = Child<CanvasController>(zoneObject.transform, "canvas");
        var single = new GameObject("single canvas");
        var multi = new GameObject("multi canvas");
        Set(canvas, "_singleWidgetCanvas", single);
        Set(canvas, "_multiWidgetCanvas", multi);
        Set(canvas, "_animator", canvas.gameObject.AddComponent<Animator>());

        var trashes = Child<TrashController>(zoneObject.transform, "trashes");
        var binPrefab = new GameObject("bin");
        var bin = binPrefab.AddComponent<Trash>();
        Set(bin, "_rootGameObject", binPrefab);
        Set(bin, "_animator", binPrefab.AddComponent<Animator>());
        var oldBinPrefab = new GameObject("old bin");
        Set(oldBinPrefab.AddComponent<OldDraggableGameObjectTrash>(), "_rootGameObject", oldBinPrefab);
        Set(trashes, "_trashPrefab", binPrefab);
        Set(trashes, "_oldDraggableGameObjectTrashPrefab", oldBinPrefab);
        Set(trashes, "_trashParent", trashes.transform);

        var resetter = Child<WidgetResetter>(zoneObject.transform, "resetter");
        Set(resetter, "_buttonGameObject", resetter.gameObject.AddComponent<Button>());
        Set(resetter, "_resetPopupGO", new GameObject("reset popup"));

        // The calculator comes with a tool and a group of two toggles; the other widgets are plain.
        var toolPrefab = new GameObject("tool", typeof(RectTransform));
        toolPrefab.AddComponent<ProDraggable>();
        toolPrefab.AddComponent<Collider2D>();
        var tool = toolPrefab.AddComponent<ZoneTestTool>();
        Set(tool, "_rootGameObject", toolPrefab);
        var colours = ScriptableObject.CreateInstance<OptionButtonConfiguration>();
        Set(colours, "_onColor", Color.green);
        Set(colours, "_offColor", Color.white);
        // Two toggles share one colour configuration, each with a button and one icon image.
        var toggles = new ZoneTestToggle[2];
        for (int i = 0; i < 2; i++)
        {
            var toggleObject = new GameObject("toggle " + i, typeof(RectTransform));
            toggles[i] = toggleObject.AddComponent<ZoneTestToggle>();
            Set(toggles[i], "_rootGameObject", toggleObject);
            Set(toggles[i], "_button", toggleObject.AddComponent<Button>());
            Set(toggles[i], "_optionButtonConfiguration", colours);
            Set(toggles[i], "_images", new List<Image> { Child<Image>(toggleObject.transform, "icon", true) });
        }
        // The first toggle is the one on by default within the group.
        var group = ScriptableObject.CreateInstance<ToggleOptionGroup>();
        var groupOptions = new OptionGroup.ReorderableBaseOption();
        groupOptions.Add(toggles[0]);
        groupOptions.Add(toggles[1]);
        Set(group, "_options", groupOptions);
        Set(group, "_optionEnabledByDefault", toggles[0]);

        var factory = Child<WidgetFactory>(zoneObject.transform, "factory");
        // WidgetTypeAndPrefab is a private nested type, so the list of it is built through
        // MakeGenericType and each entry with Activator.CreateInstance, passing true to allow a
        // non-public constructor.
        var entryType = typeof(WidgetFactory).GetNestedType("WidgetTypeAndPrefab", BindingFlags.NonPublic);
        var entries = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(entryType));
        // One prefab per value of WidgetTypes, so the factory can make any type the selector
        // offers.
        foreach (ManipulativeZoneController.WidgetTypes type in System.Enum.GetValues(typeof(ManipulativeZoneController.WidgetTypes)))
        {
            var widgetPrefab = new GameObject(type.ToString());
            bool calculator = type == ManipulativeZoneController.WidgetTypes.Calculator;
            // Only the calculator is a multi-widget with the tool and the toggle group; every
            // other type is a plain single-widget.
            Set(widgetPrefab.AddComponent<ZoneTestWidget>(), "_configuration", calculator
                ? Configuration(type, CanvasController.WidgetCanvasTypes.MultiWidget, tool, group)
                : Configuration(type, CanvasController.WidgetCanvasTypes.SingleWidget));
            var entry = System.Activator.CreateInstance(entryType, true);
            Set(entry, "_widgetType", type);
            Set(entry, "_prefab", widgetPrefab);
            entries.Add(entry);
        }
        Set(factory, "_widgetPrefabs", entries);

        var course = new Course { id = "1", intValue = 1, translation = "S1" };
        var courses = ScriptableObject.CreateInstance<CourseWidgetsConfigurations>();
        var courseConfiguration = new CourseWidgetsConfiguration();
        Set(courseConfiguration, "_courseType", course);
        // The course disables the abacus, so its button is expected to be made but hidden.
        Set(courseConfiguration, "_disabledWidgets", new List<ManipulativeZoneController.WidgetTypes> { ManipulativeZoneController.WidgetTypes.Abacus });
        var courseList = new CourseWidgetsConfigurations.ReorderableCourseWidgetsConfigurations();
        courseList.Add(courseConfiguration);
        Set(courses, "_reorderableCourseWidgetsConfiguration", courseList);

        Set(zone, "_courseWidgetsConfigurations", courses);
        Set(zone, "_widgetSelectorController", selector);
        Set(zone, "_toolController", tools);
        Set(zone, "_optionsController", options);
        Set(zone, "_canvasController", canvas);
        Set(zone, "_widgetFactory", factory);
        Set(zone, "_trashController", trashes);
        Set(zone, "_widgetResetter", resetter);
        // The user is rebooted before activation, so the zone starts from the account's default
        // state when it picks the course.
        Core.Game.Data.AccountData.RebootUser();
        zoneObject.SetActive(true);

        // The course's widgets are listed; the one the course disables is hidden.
        var buttons = zoneObject.GetComponentsInChildren<WidgetButton>(true).Concat(Object.FindObjectsOfType<WidgetButton>(true)).Distinct().Where(b => b != buttonTemplate).ToList();
        // Eleven buttons besides the template, one of them inactive: the one for the disabled
        // widget.
        Assert.Equal(11, buttons.Count);
        Assert.Equal(1, buttons.Count(b => !b.gameObject.activeSelf));

        // Choosing the calculator creates it in the zone with its tool and its two toggles.
        var calculatorButton = buttons.First(b => b.GetComponentInChildren<TextMeshProUGUI>() != null && b.gameObject.activeSelf);
        zone.SelectWidget(ManipulativeZoneController.WidgetTypes.Calculator);
        var calculatorWidget = zone.GetWidget<ZoneTestWidget>(ManipulativeZoneController.WidgetTypes.Calculator);
        // The calculator's configuration names the multi-widget canvas, so it is parented under
        // that canvas object.
        Assert.Same(multi.transform, calculatorWidget.transform.parent);
        Assert.Single(zone.GetCurrentTools());
        // Copies of the toggles are found the same way as the buttons, leaving out the two
        // templates; there are two, and the default one is on.
        var shownToggles = options.GetComponentsInChildren<ZoneTestToggle>(true).Concat(Object.FindObjectsOfType<ZoneTestToggle>(true)).Where(t => t != toggles[0] && t != toggles[1]).Distinct().ToList();
        Assert.Equal(2, shownToggles.Count);
        Assert.True(shownToggles[0].IsToggleOn);

        // Turning the second toggle on turns the first off.
        shownToggles[1].GetComponent<Button>().onClick.Invoke();
        Assert.True(shownToggles[1].IsToggleOn);
        Assert.False(shownToggles[0].IsToggleOn);
        Assert.Equal(new[] { true }, shownToggles[1].Toggles);

        // A tool dragged onto the bin is thrown away and a fresh one takes its place.
        var draggedTool = (ZoneTestTool)zone.GetCurrentTools()[0];
        var draggable = draggedTool.GetComponent<ProDraggable>();
        var pointer = new PointerEventData(null);
        // A pointer down and a drag start, then the bin's private OnTriggerEnter2D is invoked with
        // the tool's collider, because no physics runs; the bin template is excluded when the
        // shown bin is found.
        draggable.OnPointerDown(pointer);
        draggable.OnBeginDrag(pointer);
        var shownBin = Object.FindObjectsOfType<Trash>().First(t => t.gameObject.activeInHierarchy && t != bin);
        typeof(Trash).GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shownBin, new object[] { draggedTool.GetComponent<Collider2D>() });
        draggable.OnEndDrag(pointer);
        // After the drag ends and one step, the dragged tool is destroyed and the tool list again
        // holds exactly one, a different instance.
        Runtime.Step();
        Assert.True(draggedTool == null);
        Assert.Single(zone.GetCurrentTools());
        Assert.NotSame(draggedTool, zone.GetCurrentTools()[0]);

        // Reset clears the widgets, the tools and the options.
        zone.ClearAllWidgets();
        Runtime.Step();
        Assert.Equal(1, calculatorWidget.Resets);
        Assert.Empty(zone.GetCurrentTools());
        Assert.False(multi.activeSelf);
        Assert.Equal(0, Object.FindObjectsOfType<ZoneTestToggle>().Count(t => t != toggles[0] && t != toggles[1]));
    }

    [Fact]
    public void TheActivityScreenLocksItsButtonsTogetherAndExitsThroughTheTransition()
    {
        var screen = new GameObject("activity screen");
        var ui = screen.AddComponent<ActivityUI>();
        ui.enabled = false;
        // Makes a lockable UI child of the screen with a RectTransform.
        UIComponent Button(string name) => Child<UIComponent>(screen.transform, name, true);
        var audio = Button("audio");
        var widgets = Button("widgets");
        var submit = Button("submit");
        var tutorial = Button("tutorial");
        var pause = Child<Core.UI.Components.UIPauseComponent>(screen.transform, "pause", true);
        var help = Child<Core.UI.Components.UIHelpComponentPro>(screen.transform, "help", true);
        var inputObject = new GameObject("input", typeof(RectTransform));
        // The input field is kept on an inactive object; the test checks only its interactable
        // flag.
        inputObject.SetActive(false);
        var input = inputObject.AddComponent<QuavezoInputField>();
        Set(ui, "_audioButton", audio);
        Set(ui, "_manipulativeZoneButton", widgets);
        Set(ui, "_submitButton", submit);
        Set(ui, "_tutorialButton", tutorial);
        Set(ui, "_pauseComponent", pause);
        Set(ui, "_helpComponentPro", help);
        Set(ui, "_inputField", input);
        var transitionObject = new GameObject("transition");
        var transition = transitionObject.AddComponent<Contents.UI.Others.TransitionPanelController>();
        var up = new GameObject("up");
        // The up panel starts inactive, so its becoming active shows that the exit transition
        // began.
        up.SetActive(false);
        Set(transition, "_upAnimator", up.AddComponent<Animator>());
        Set(transition, "_downAnimator", new GameObject("down").AddComponent<Animator>());
        var transitionComponent = Child<Core.UI.Components.UITransitionPanelComponent>(screen.transform, "transition component", true);
        Set(transitionComponent, "_transitionPanel", transition);
        Set(ui, "_uiTransitionPanelComponent", transitionComponent);

        int locks = 0;
        // Two Lock calls raise OnLockEvent only once, and every button and the help and pause
        // components are locked with them.
        ui.OnLockEvent += () => locks++;
        ui.Lock();
        ui.Lock();
        Assert.Equal(1, locks);
        Assert.True(audio.IsLocked && submit.IsLocked && pause.IsLocked && help.IsLocked && tutorial.IsLocked && widgets.IsLocked);
        Assert.False(input.interactable);
        // Locks are counted here as well: after one UnLock the buttons stay locked; after the
        // second, all are free and the input field is interactable again.
        ui.UnLock();
        Assert.True(submit.IsLocked);
        ui.UnLock();
        Assert.False(audio.IsLocked || submit.IsLocked || pause.IsLocked || help.IsLocked || tutorial.IsLocked || widgets.IsLocked);
        Assert.True(input.interactable);

        // Leaving a curriculum activity goes back to the settings menu once the panel has come up.
        Core.Curriculum.CurriculumSession.StartActivity("A7", 2);
        // A second CloseApplication while the first is under way is tolerated; the up panel
        // appears and the curriculum session ends.
        ui.CloseApplication();
        ui.CloseApplication();
        Assert.True(up.activeSelf);
        Assert.False(Core.Curriculum.CurriculumSession.IsCurriculumSessionActive);
        // The panel's animation end is signalled by hand, and after one step the settings menu
        // scene is active.
        transition.OnAnimationEnd();
        Runtime.Step();
        Assert.Equal("UI_AppletSelector_SettingsMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
