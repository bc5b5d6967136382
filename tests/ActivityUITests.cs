using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Contents.ActivitySelector;
using Core.TranslationModule;
using Core.TranslationModule.Components;
using Core.TranslationModule.Entities;
using Core.TranslationModule.NumberSoundManagers;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The activity UI, the translations, the selectors and the manipulative zone.
public class ActivityUITests
{
    public ActivityUITests()
    {
        Runtime.Reset();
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

    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    [Fact]
    public void TextsAndComposedTextsAreShownByKeyInTheUsersLanguage()
    {
        var go = new GameObject("text");
        var label = go.AddComponent<TextMeshProUGUI>();
        var translator = go.AddComponent<TextTranslator>();

        translator.SetImmediate("C1", new[] { "1200", "Anna" });
        Assert.Equal("You have 1,200 apples, Anna", label.text);
        Assert.Equal(new[] { "N1200", "S2" }, translator.DecodedTextKeys);

        // Switching language redraws the text on its own.
        LanguageManager.CurrentLanguage = SystemLanguage.Catalan;
        Assert.Equal("Tens 1\u00A0200 pomes, Anna", label.text);

        // A simple text set through the id is drawn once, at the end of the frame.
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        translator.Id = "S1";
        translator.Parameters = null;
        Runtime.Step();
        Assert.Equal("Hello", label.text);
        translator.IsMicroStatement = true;
        Assert.Equal("Hi", label.text);
    }

    [Fact]
    public void NumbersAreReadAsWordKeysInEachLanguage()
    {
        // 2345 in English: two thousand three hundred and forty-five.
        Assert.Equal(new[] { "N2", "S3177", "N300", "S6", "N45" },
            new EngNumberSoundManager().GetDecodedNumberAudioKeysFromNumberKey("N2345"));
        Assert.Empty(new EngNumberSoundManager().GetDecodedNumberAudioKeysFromNumberKey("N"));
    }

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
        Set(systemObject.GetComponent<NotificationComponentFactory>(), "_notificationBuilders", new NotificationComponent[] { component });
        Set(system, "_targetCanvas", new GameObject("canvas").AddComponent<Canvas>());
        Set(system, "_initialNotificationPosition", new GameObject("start").transform);
        Set(system, "_notificationsLerpMultiplier", 2f);
        NotificationsSystem.Instance = null;
        systemObject.SetActive(true);
        return system;
    }

    [Fact]
    public void NotificationsQueueOverwriteAndCloseAfterTheirDuration()
    {
        var system = CreateNotificationsSystem();

        var first = system.ShowNotification(new Notification("first", Notification.PriorityType.high, 1f), NotificationsSystem.NotificationShowMethod.queue);
        var second = system.ShowNotification(new Notification("second", Notification.PriorityType.low, 0f), NotificationsSystem.NotificationShowMethod.queue);
        Assert.Equal("first", ((TextMeshProUGUI)typeof(NotificationComponent).GetProperty("MessageField", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(first)).text);
        Assert.Equal((Color)new Color32(238, 93, 57, 191), ((Image)typeof(NotificationComponent).GetProperty("PanelImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(first)).color);

        // The first one closes after its second; the second has no duration and stays.
        Runtime.RunSeconds(1.5f);
        Assert.True(first.IsDestroying);
        Assert.False(second.IsDestroying);

        // Overwrite closes what is shown; the closing ones are gone after their exit delay.
        var third = system.ShowNotification(new Notification("third", Notification.PriorityType.medium, 0f));
        Assert.True(second.IsDestroying);
        Assert.False(third.IsDestroying);
        Runtime.RunSeconds(6f);
        Assert.True(first == null && second == null);
        Assert.True(third != null);
    }

    [Fact]
    public void ActivitySelectorListsTheBuildScenesAndLoadsTheChosenOne()
    {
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

        a3.GetComponent<Button>().onClick.Invoke();
        Runtime.RunFrames(2);
        Assert.Equal("A3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ComboClimbsEveryFourAnswersAndHelpsBringItDown()
    {
        var combo = new Core.UI.Components.ComboLevelHandler(2);
        for (int i = 0; i < 5; i++) combo.Add();
        Assert.Equal((1, 1), (combo.CurrentLevel, combo.CurrentStep));

        // The helper takes one step back, crossing into the level below.
        combo.Reduce(true);
        combo.Reduce(true);
        Assert.Equal((0, 3, 0.75f), (combo.CurrentLevel, combo.CurrentStep, combo.CurrentStepFillAmount));

        // Any other help drops a whole level, never under zero.
        combo.Reduce(false);
        Assert.Equal((0, 0), (combo.CurrentLevel, combo.CurrentStep));

        // At the top level the bar stays full.
        for (int i = 0; i < 12; i++) combo.Add();
        Assert.Equal((2, Core.UI.Components.ComboLevelHandler.MAX_FILL_AMOUNT), (combo.CurrentLevel, combo.CurrentStepFillAmount));
    }

    [Fact]
    public void ALockedUIComponentSwallowsClicksUntilEveryLockIsReleased()
    {
        var button = new GameObject("button", typeof(RectTransform)).AddComponent<Core.UI.UIComponent>();
        var image = new GameObject("icon", typeof(RectTransform)).AddComponent<Image>();
        image.transform.SetParent(button.transform);
        int clicks = 0;
        button.OnPointerClickEvent += () => clicks++;

        button.Lock();
        button.Lock();
        button.OnPointerClick(null);
        Assert.Equal(0.4f, image.color.a, 3);
        button.Unlock();
        button.OnPointerClick(null);
        Assert.Equal(0, clicks);
        Assert.Equal(0.4f, image.color.a, 3);

        button.Unlock();
        button.OnPointerClick(null);
        Assert.Equal(1, clicks);
        Assert.Equal(1f, image.color.a, 3);
        Assert.True(image.raycastTarget);
    }

    [Fact]
    public void ATextIsVoicedWordByWordWithItsNumbersReadAloud()
    {
        new GameObject("sound").AddComponent<SoundManager>();
        var go = new GameObject("voiced text");
        go.SetActive(false);
        go.AddComponent<TextMeshProUGUI>();
        var voice = go.AddComponent<SoundTextTranslator>();
        go.SetActive(true);
        var clipNames = new List<string>();
        bool played = false;
        voice.SoundTranslator.OnClipsAreUpdated += () => clipNames = voice.SoundTranslator.AreClipsLoaded ? GetClipNames(voice.SoundTranslator) : null;
        voice.SoundTranslator.OnClipsArePlayed += () => played = true;

        voice.SetImmediate("C1", new[] { "21", "Anna" });
        Assert.True(Runtime.RunUntil(() => played, 5f));
        Assert.Equal(new[] { "ENG_21", "ENG_apples" }, clipNames);
    }

    private static List<string> GetClipNames(SoundTranslator translator)
    {
        var clips = (List<AudioClip>)typeof(SoundTranslator).GetField("_audioClips", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(translator);
        return clips.Select(c => c.name).ToList();
    }

    [Fact]
    public void TheTutorialHandDragsAnObjectAndGivesItBack()
    {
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

        var hand = hands.DragAnimation(piece, new Vector3(3, 1, 0));
        Assert.Equal(Color.yellow, hand.HandImages[0].color);
        Assert.Equal(Color.blue, hand.ArmImage.color);
        Assert.Same(hand.transform, piece.transform.parent);

        // The clip's events: the drag starts, and at its end the hand checks whether to loop.
        bool ended = false;
        hand.OnDragAnimationEnd += () => ended = true;
        hand.StartDrag();
        Assert.True(Runtime.RunUntil(() => ended, 5f));
        Assert.Equal(new Vector3(3, 1, 0), hand.transform.localPosition);
        hand.CheckDragLoop();
        Runtime.Step();
        Assert.Same(board, piece.transform.parent);
        Assert.True(hand == null);
    }

    [Fact]
    public void PauseShowsItsPanelsAndIgnoresClicksWhileTheyMove()
    {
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
        Set(toggle, "_buttons", System.Array.CreateInstance(typeof(ButtonColorToggleSwitch).GetNestedType("buttonImages", BindingFlags.NonPublic), 0));
        Set(pause, "_toggle", toggle);
        int clicks = 0;
        pause.OnPointerClickEvent += () => clicks++;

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

    private static Core.Premium.Popup.PremiumPopupController CreatePremiumPopup()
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
}
