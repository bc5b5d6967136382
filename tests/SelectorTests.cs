/*
 * xUnit tests that build an activity screen and its helpers by hand in a scene, then drive them
 * with a stepped runtime. They cover the language switch, the statement bubble, the answer streak,
 * the expression character, analytics, hyperstep metrics, the progress bar, pause timing, composed
 * texts and notifications. The constructor resets the runtime, sets English and loads a single
 * text entry, and Dispose reboots the session state and removes every TextTranslator, so each test
 * starts from the same translations and language. StartActivity wires the screen's parts into
 * private fields through Set while their objects are inactive, then activates them. It returns an
 * Activity whose Answer and PlayExpression stand for a submit click and a whole expression
 * animation.
 */
using System.Linq;
using System.Reflection;
using Core.TranslationModule;
using Core.TranslationModule.Components;
using Core.TranslationModule.Entities;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The language switch of the activity selector's screens and the activity screen's statement,
// streak, character expressions, progress bar and pause.
public class SelectorTests : SceneTest, System.IDisposable
{
    /// <summary>
    /// Each test gets a fresh instance, so this runs before every test. The only text entry is S1:
    /// "Hello" in English, "Hola" in Catalan, and "Hi" as its short form, which the statement test
    /// shows once the bubble's time is up.
    /// </summary>
    public SelectorTests()
    {
        Runtime.Reset();
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        TranslationsAPIHandler.UpdateReleaseTextsFile(
            new[]
            {
                new TextTranslatorEntity { id = "S1", engTraduction = "Hello", catTraduction = "Hola", microEngText = "Hi" },
            },
            new TextTranslatorComposedEntity[0]);
    }

    /// <summary>
    /// Runs after every test. FindObjectsOfType with true also returns translators on inactive
    /// objects, so none of them outlives the test and answers the next test's language changes.
    /// </summary>
    public void Dispose()
    {
        Core.Others.SessionController.RebootState();
        foreach (var translator in Object.FindObjectsOfType<TextTranslator>(true))
            Object.DestroyImmediate(translator);
    }

    /// <summary>
    /// Builds a TextMeshProUGUI label with a TextTranslator on the same object and gives it a text
    /// id. The translator writes its translation into that label, which the tests read back.
    /// </summary>
    private static TextTranslator Label(string id)
    {
        var label = Make<TextMeshProUGUI>("label");
        var translator = label.gameObject.AddComponent<TextTranslator>();
        translator.Id = id;
        return translator;
    }

    [Fact]
    public void ChoosingAnotherLanguageInTheDevToolsReloadsTheActivityWithItsTextsInThatLanguage()
    {
        // The activity scene is loaded first, so the dev tool built below and the language change
        // it makes belong to the A3 scene.
        SceneManager.LoadScene("A3");
        // The object stays inactive until every field is set, because Unity runs Awake and
        // OnEnable only when the object becomes active. The component therefore never sees empty
        // references.
        var devToolObject = new GameObject("dev tool", typeof(RectTransform));
        devToolObject.SetActive(false);
        var devTool = devToolObject.AddComponent<UIDevToolComponent>();
        var languages = Make<TMP_Dropdown>("languages", devToolObject.transform);
        // Set assigns the component's field named by the string. The dev tool's dropdown, buttons
        // and texts are all supplied this way.
        Set(devTool, "_languagesDropDown", languages);
        var selectorButton = Make<Button>("activity selector", devToolObject.transform);
        Set(devTool, "_activitySelectorButton", selectorButton);
        foreach (var button in new[] { "_timeScalePlusButton", "_timeScaleMinusButton", "_nextPackButton", "_previousPackButton" })
            Set(devTool, button, Make<Button>(button, devToolObject.transform));
        Set(devTool, "_timeScaleText", Make<TextMeshProUGUI>("time scale", devToolObject.transform));
        Set(devTool, "_sceneText", Make<TextMeshProUGUI>("scene", devToolObject.transform));
        // Activating here runs the dev tool's start-up with every field in place, including the
        // dropdown it fills with languages.
        devToolObject.SetActive(true);
        var label = Label("S1");
        // After one runtime step the label holds its English text.
        Runtime.Step();
        Assert.Equal("Hello", label.GetComponent<TextMeshProUGUI>().text);

        // The dropdown lists the game's languages and shows the current one.
        Assert.Equal(new[] { "Catalan", "Spanish", "English", "Basque" }, languages.options.Select(o => o.text));
        // The index follows the option order above: 0 is Catalan, 1 Spanish, 2 English, 3 Basque.
        Assert.Equal(2, languages.value);

        // Picking Catalan reloads the activity; its texts come back in Catalan.
        int loads = SceneManager.LoadedSceneNames.Count;
        // Setting the value to 0 picks Catalan, and the dev tool's change handler runs within this
        // assignment.
        languages.value = 0;
        Assert.Equal(SystemLanguage.Catalan, LanguageManager.CurrentLanguage);
        Assert.Equal(new[] { "A3" }, SceneManager.LoadedSceneNames.Skip(loads));
        // Unity's == compares a destroyed object as null, so this holds because the reload of A3
        // destroyed the old label.
        Assert.True(label == null);
        var reloaded = Label("S1");
        Runtime.Step();
        Assert.Equal("Hola", reloaded.GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void TheLanguageFieldGivesBasqueTheFirstLabelAndFlag()
    {
        // Three sprites, so the asserts can tell which flag index the field picked.
        var flags = Enumerable.Range(0, 3).Select(i => Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
        var fieldObject = new GameObject("language field", typeof(RectTransform));
        // Kept inactive until _languageSprites and _languageImage are set, so the field starts
        // with both in place.
        fieldObject.SetActive(false);
        fieldObject.AddComponent<TextMeshProUGUI>();
        var translator = fieldObject.AddComponent<TextTranslator>();
        var field = fieldObject.AddComponent<LanguageTextField>();
        var flag = Make<Image>("flag");
        Set(field, "_languageSprites", flags);
        Set(field, "_languageImage", flag);
        fieldObject.SetActive(true);
        Runtime.Step();
        // With English current, the field gives the translator id S3739 and shows the third flag.
        Assert.Equal(("S3739", flags[2]), (translator.Id, flag.sprite));

        // No runtime step is taken: the field updates as soon as the language changes.
        LanguageManager.CurrentLanguage = SystemLanguage.Basque;
        Assert.Equal(("S3737", flags[0]), (translator.Id, flag.sprite));
    }

    [Fact]
    public void TheStatementReopensWithItsTextTurnsShortAfterItsTimeAndTheAudioButtonBringsItBack()
    {
        var activity = StartActivity();
        var label = activity.Statement.GetComponent<TextMeshProUGUI>();
        var bubble = activity.Statement.GetComponent<Animator>();

        // The bubble is still closed straight after the text is set. Only after 0.6 s does it show
        // the text and report "open".
        activity.Applet.SetStatementText("S1");
        Assert.False(bubble.GetBool("open"));
        Runtime.RunSeconds(0.6f);
        Assert.Equal("Hello", label.text);
        Assert.True(bubble.GetBool("open"));

        // After its five seconds, with no voice playing, the short statement takes its place.
        Runtime.RunSeconds(6f);
        Assert.Equal("Hi", label.text);

        // The audio button brings back the whole statement.
        activity.Statement.OnAudioButtonIsPressed();
        // After another 0.6 s the full statement text is back.
        Runtime.RunSeconds(0.6f);
        Assert.Equal("Hello", label.text);
    }

    [Fact]
    public void RightAnswersRaiseTheStreakToTheDoubleMultiplierAndARetryDropsIt()
    {
        var activity = StartActivity();
        var multiplier = activity.Streak.transform.Find("multiplier").GetComponent<TextMeshProUGUI>();
        // Both are found by the names StartActivity gives them under the streak.
        var comboBar = activity.Streak.transform.Find("combo bar").GetComponent<Image>();
        // A session's streak starts one step up.
        Assert.Equal(("1", 0.25f), (multiplier.text, comboBar.fillAmount));

        activity.Answer(true);
        Runtime.RunSeconds(2f);
        // One right answer adds a quarter, from 0.25 to 0.5.
        Assert.Equal(0.5f, comboBar.fillAmount);
        activity.PlayExpression();
        activity.Answer(true);
        Runtime.RunSeconds(2f);
        activity.PlayExpression();
        activity.Answer(true);
        Runtime.RunSeconds(2f);
        // The third right answer brings the fill to 1.0 (0.25 + 3 × 0.25). The streak then moves
        // up to Double, shows "2" and empties the bar to 0.
        Assert.Equal(StatementStreakHandler.ComboType.Double, activity.Streak.CurrentComboType);
        Assert.Equal(("2", 0f), (multiplier.text, comboBar.fillAmount));
        Assert.Equal(new Color(0.93f, 0.49f, 0.19f), comboBar.color);
        activity.PlayExpression();

        // A wrong answer: the retry costs the level.
        activity.Answer(false);
        activity.PlayExpression();
        Runtime.RunSeconds(2f);
        Assert.Equal(StatementStreakHandler.ComboType.Normal, activity.Streak.CurrentComboType);
        Assert.Equal("1", multiplier.text);
    }

    [Fact]
    public void TheCharacterIsHappyWithARightAnswerCheersAWrongOneAndIsHappierForTheRetry()
    {
        var activity = StartActivity();
        var animator = activity.Character.CharacterAnimator;
        // Kept so the asserts can show that a right answer moves on by exactly one statement.
        int statement = activity.Applet.CurrentStatement;

        activity.Answer(true);
        // Each expression uses the animator controller named after its enum value, as
        // StartActivity builds them, so the controller's name shows which expression is playing.
        Assert.Equal("happy", animator.runtimeAnimatorController.name);
        Assert.True(animator.gameObject.activeSelf);
        var position = activity.Character.TargetCharacter.transform.position;
        // StartActivity sets the positions range from the origin to (100, 50, 0), and the
        // character is placed within it.
        Assert.InRange(position.x, 0, 100);
        Assert.InRange(position.y, 0, 50);
        // The screen stays locked while the expression plays; then the next statement comes.
        activity.PlayExpression();
        Assert.False(activity.UI.IsLocked);
        Assert.False(animator.gameObject.activeSelf);
        Assert.Equal(statement + 1, activity.Applet.CurrentStatement);

        // A wrong answer plays "cheer" and, with _maxSteps at 1, moves the same statement to step
        // 1, its retry.
        activity.Answer(false);
        Assert.Equal("cheer", animator.runtimeAnimatorController.name);
        activity.PlayExpression();
        Assert.Equal(1, activity.Applet.CurrentStep);
        activity.Answer(true);
        // A right answer on the retry plays "veryHappy" rather than "happy".
        Assert.Equal("veryHappy", animator.runtimeAnimatorController.name);
    }

    [Fact]
    public void AnActivityStartedAtHomeIsTrackedAsAFamilyOneAndAtSchoolAsASchoolOne()
    {
        // With no school information, starting the activity logs "family_activity". The event list
        // is cleared first, so only this test's events are compared.
        Core.Game.Data.AccountData.SchoolInformation = null;
        Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Clear();
        var activity = StartActivity();
        Assert.Equal(new[] { "family_activity" }, Firebase.Analytics.FirebaseAnalytics.LoggedEvents);

        Core.Game.Data.AccountData.SchoolInformation = new Core.Game.Login.LoginSchoolInformation();
        // The private LogAnalyticsActivityStart is called again by reflection with school
        // information set, and it adds "school_activity". The school information is cleared
        // afterwards so it does not carry into later code.
        typeof(Core.Contents.Applet).GetMethod("LogAnalyticsActivityStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity.Applet, null);
        Core.Game.Data.AccountData.SchoolInformation = null;
        Assert.Equal(new[] { "family_activity", "school_activity" }, Firebase.Analytics.FirebaseAnalytics.LoggedEvents);
    }

    [Fact]
    public void AHyperstepActivityCountsEachOfItsHyperstepsAndTheStatementsNeverReached()
    {
        var activity = StartActivity();
        // Four hypersteps with no retry: more hypersteps than steps.
        activity.Applet.ChangeHyperStepsComposition(4, new[] { 0, 0, 0, 0 }, new[] { 0, 0, 0, 0 });

        for (int i = 0; i < 4; i++)
        {
            activity.Answer(true);
            activity.PlayExpression();
        }
        // All four right answers belong to one statement, so the statement index ends at 1 and not
        // at 4.
        Assert.Equal(1, activity.Applet.CurrentStatement);

        // One statement right at first try, the other 99 of the pack never reached.
        var metrics = (Core.Game.Entities.SessionsModule.UserAppletMetrics)typeof(Core.Contents.Applet).GetMethod("SetMetrics", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(activity.Applet, new object[] { new Core.Game.Entities.SessionsModule.UserAppletMetrics() });
        // Pack 0 has a hundred statements: one answered right at the first try, and the other 99
        // never reached.
        Assert.Equal("1-99", metrics.metric);
    }

    [Fact]
    public void TheBarFillsByTheSizeOfThePackTheSessionGivesNotTheScenesDefaultOne()
    {
        // The scene's default pack has a hundred statements; the session plays the one of ten.
        var activity = StartActivity(pack: 1);
        var bar = activity.UI.GetUIComponent<UIBarComponent>();

        activity.Answer(true);
        // Finishing the ten statements fills 130% of the bar: 0.13 a statement.
        Assert.Equal(0.13f, bar.TotalProgress, 3);
    }

    [Fact]
    public void APauseTakenAfterHalfTheTimeGivesBackTheTimeSinceTheHalf()
    {
        // The back end gives the time limit in seconds, as the activity counts its time.
        var activity = StartActivity(maxDuration: 20);
        Runtime.RunSeconds(12f);

        // Paused after 12 s and resumed: the time counted goes back to the half, 10 s.
        activity.UI.PauseButtonComponent.OnPointerClick(null);
        Runtime.RunSeconds(0.6f);
        activity.UI.PauseButtonComponent.OnPointerClick(null);

        // 9 s more is 19 s counted, still short of the limit: the activity goes on.
        Runtime.RunSeconds(9f);
        activity.Answer(true);
        activity.PlayExpression();
        // Get reads the applet's private state, which is still inited, so the time limit has not
        // ended the activity.
        Assert.Equal(Core.Contents.Applet.State.inited, Get(activity.Applet, "_currentState"));
        Assert.False(activity.UI.IsLocked);
    }

    [Fact]
    public void AComposedTextTranslatesAnIdGivenAsParameterAndLeavesTheMissingOnesEmpty()
    {
        // The composed text C2 has two placeholders, and only "fruit" gets a value.
        TranslationsAPIHandler.UpdateReleaseTextsFile(
            new[] { new TextTranslatorEntity { id = "S2", engTraduction = "apples", catTraduction = "pomes" } },
            new[] { new TextTranslatorComposedEntity { id = "C2", engTraduction = "{fruit} for {who}", catTraduction = "{fruit} per a {who}" } });
        var translator = Label("S2");
        var text = translator.GetComponent<TextMeshProUGUI>();

        // A parameter wrapped in # is read as a text id and translated. The placeholder with no
        // value is left empty, which gives "apples for ".
        translator.SetImmediate("C2", new[] { "#S2#" });
        Assert.Equal("apples for ", text.text);
        // The translator records the id it decoded from the parameter.
        Assert.Equal(new[] { "S2" }, translator.DecodedTextKeys);
        // Switching to Catalan translates both the composed text and its decoded parameter again.
        LanguageManager.CurrentLanguage = SystemLanguage.Catalan;
        Assert.Equal("pomes per a ", text.text);
    }

    /// <summary>
    /// Builds an inactive notification builder of type T with a message field and a panel image. It
    /// is kept inactive so NotificationComponentFactory can use it as the source for notifications
    /// of that type.
    /// </summary>
    private static T Builder<T>(string name) where T : Core.UI.NotificationModule.NotificationComponent
    {
        var builder = new GameObject(name, typeof(RectTransform));
        builder.SetActive(false);
        var component = builder.AddComponent<T>();
        var message = Make<TextMeshProUGUI>("message", builder.transform);
        Set(component, "_messageField", message);
        Set(component, "_panelImage", Make<Image>("panel", builder.transform));
        // The TextTranslator found on the builder object is pointed at the same message field, so
        // a translated notification writes its text there.
        Set(builder.GetComponent<TextTranslator>(), "_attachedText", message);
        return component;
    }

    [Fact]
    public void NotificationsAreBuiltByTheirTypeStackBelowEachOtherAndAnUnknownTypeLeavesThemAlone()
    {
        // A SoundManager is created alongside the notification system, which is built inactive.
        new GameObject("sound").AddComponent<SoundManager>();
        var systemObject = new GameObject("notifications");
        systemObject.SetActive(false);
        var system = systemObject.AddComponent<Core.UI.NotificationModule.NotificationsSystem>();
        // The factory registers only two builders, translatable and basic. A notification type
        // with neither is refused further down.
        Set(systemObject.GetComponent<Core.UI.NotificationModule.NotificationComponentFactory>(), "_notificationBuilders", new Core.UI.NotificationModule.NotificationComponent[]
        {
            Builder<Core.UI.NotificationModule.NotificationTypes.TranslatableNotification.TranslatableNotificationComponent>("translatable"),
            Builder<Core.UI.NotificationModule.NotificationTypes.BasicNotificationComponent>("basic"),
        });
        var canvas = new GameObject("canvas").AddComponent<Canvas>();
        // At a scale of 0.01 the slots come out at canvas-scaled positions such as -1.1 for the
        // second notification.
        canvas.transform.localScale = Vector3.one * 0.01f;
        Set(system, "_targetCanvas", canvas);
        Set(system, "_initialNotificationPosition", new GameObject("start").transform);
        Set(system, "_notificationsLerpMultiplier", 2f);
        // Instance is a static field, so a value left by an earlier test would otherwise still be
        // there when this system is activated.
        Core.UI.NotificationModule.NotificationsSystem.Instance = null;
        systemObject.SetActive(true);

        var queue = Core.UI.NotificationModule.NotificationsSystem.NotificationShowMethod.queue;
        // The first notification has the highest priority and a duration of 0, and it is still
        // open at the end of the test. The second has very low priority and 1 s.
        var first = system.ShowNotification(new Core.UI.NotificationModule.NotificationTypes.TranslatableNotification.TranslatableNotification("S1", null, Core.UI.NotificationModule.NotificationTypes.Notification.PriorityType.highest, 0f), queue);
        var second = system.ShowNotification(new Core.UI.NotificationModule.NotificationTypes.Notification("second", Core.UI.NotificationModule.NotificationTypes.Notification.PriorityType.veryLow, 1f), queue);
        // The factory picks the builder that matches the notification's type.
        Assert.IsType<Core.UI.NotificationModule.NotificationTypes.TranslatableNotification.TranslatableNotificationComponent>(first);
        Assert.IsType<Core.UI.NotificationModule.NotificationTypes.BasicNotificationComponent>(second);
        var firstMessage = first.transform.Find("message").GetComponent<TextMeshProUGUI>();
        Assert.Equal("Hello", firstMessage.text);
        Assert.Equal("second", second.transform.Find("message").GetComponent<TextMeshProUGUI>().text);
        // At the highest priority, the panel gets this color.
        Assert.Equal((Color)new Color32(230, 55, 55, 191), first.transform.Find("panel").GetComponent<Image>().color);

        // They slide down into their slots, one under the other; the translated one follows the language.
        Runtime.RunSeconds(0.5f);
        // After 0.5 s the first sits at the start position and the second 1.1 below it.
        Assert.Equal(0f, first.transform.position.y, 3);
        Assert.Equal(-1.1f, second.transform.position.y, 3);
        LanguageManager.CurrentLanguage = SystemLanguage.Catalan;
        Assert.Equal("Hola", firstMessage.text);

        // A type with no builder is refused and the shown ones stay as they are.
        Assert.ThrowsAny<System.Exception>(() => system.ShowNotification(new Core.UI.NotificationModule.NotificationTypes.NetworkNotification.NetworkNotification(true)));
        Assert.False(first.IsDestroying || second.IsDestroying);

        // The second closes after its second and rises above the first, which keeps its slot.
        Runtime.RunSeconds(2.5f);
        Assert.True(second.IsDestroying);
        Assert.Equal(1f, second.transform.position.y, 3);
        Assert.Equal(0f, first.transform.position.y, 3);
    }

    /// <summary>An applet as the activities are: it starts itself and answers through the submit button.</summary>
    public class SelectorTestApplet : Core.Contents.Applet
    {
        public bool Right;
        /// <summary>
        /// Start calls OnInit, so the applet starts itself as soon as its object is active, with no
        /// outside call.
        /// </summary>
        private void Start() => OnInit();
        public override void OnSubmitButtonClick()
        {
            // The result is set before the base handler runs, so that handler reads this answer's
            // result.
            LastResult = Right;
            base.OnSubmitButtonClick();
        }
        /// <summary>
        /// Hides the base member with new, so the tests can read the current statement index.
        /// </summary>
        public new int CurrentStatement => base.CurrentStatement;
    }

    /// <summary>
    /// The parts of one built activity screen, with helpers that play an answer and an expression
    /// the way the screen receives them.
    /// </summary>
    private sealed class Activity
    {
        public SelectorTestApplet Applet;
        public Core.UI.ActivityUI UI;
        public UIStatementTextComponent Statement;
        public StatementStreakHandler Streak;
        public Core.UI.Others.UIExpressionCharacter Character;

        /// <summary>
        /// Marks the answer right or wrong and clicks the screen's submit button, which reaches
        /// SelectorTestApplet.OnSubmitButtonClick.
        /// </summary>
        public void Answer(bool right)
        {
            Applet.Right = right;
            UI.SubmitButton.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }

        /// <summary>The character's expression animation plays: its start and end events fire.</summary>
        public void PlayExpression()
        {
            // The expression's animation start and end events are fired directly. The UI must be
            // locked between the two.
            var character = Character.TargetCharacter;
            character.OnAnimationStart();
            Assert.True(UI.IsLocked);
            character.OnAnimationEnd();
        }
    }

    /// <summary>The activity screen that an activity's scene holds, with the activity in a session: its pack and its time limit in seconds.</summary>
    private static Activity StartActivity(int pack = 0, int maxDuration = 1000)
    {
        // The user is set as not logged in, and the session holds one activity, A3, with the given
        // pack and time limit.
        Core.Game.Data.AccountData.IsLogged = false;
        Core.Others.SessionController.Set(new Core.CityBuilder.Entities.SessionEntity
        {
            session = 1,
            activities = new[] { new Core.Game.Entities.SessionsModule.Activity { codename = "A3", scene_name = "A3", pack = pack, max_duration = maxDuration, min_duration = 1000 } },
        });
        new GameObject("sound").AddComponent<SoundManager>();
        var audios = new GameObject("audios");
        audios.SetActive(false);
        // Two correct clips and one error clip are set while the object is inactive.
        Set(audios.AddComponent<Core.Contents.AppletAudiosWrapper>(), "_correctClips", new[] { new AudioClip(), new AudioClip() });
        Set(audios.GetComponent<Core.Contents.AppletAudiosWrapper>(), "_errorClips", new[] { new AudioClip() });
        audios.SetActive(true);

        var screenObject = new GameObject("activity screen", typeof(RectTransform));
        screenObject.SetActive(false);
        var ui = screenObject.AddComponent<Core.UI.ActivityUI>();
        // ActivityUI is added disabled. Its fields are then filled in while the screen object is
        // inactive.
        ui.enabled = false;
        foreach (var button in new[] { "_audioButton", "_tutorialButton", "_submitButton", "_pauseButton", "_manipulativeZoneButton" })
            Set(ui, button, Make<Core.UI.UIComponent>(button, screenObject.transform));
        Set(ui, "_pauseComponent", Make<UIPauseComponent>("pause", screenObject.transform));
        Set(ui, "_offlineModePanel", new GameObject("offline"));
        var input = new GameObject("input", typeof(RectTransform));
        input.SetActive(false);
        // The input field's object stays inactive until its attached text is set.
        Set(ui, "_inputField", input.AddComponent<QuavezoInputField>());
        Set(input.GetComponent<QuavezoInputField>(), "_attachedText", Make<TextMeshProUGUI>("input text", input.transform));
        input.SetActive(true);
        var tutorial = new GameObject("tutorial", typeof(RectTransform));
        tutorial.SetActive(false);
        Set(ui, "_tutorialComponent", tutorial.AddComponent<UITutorialComponent>());

        // The progress bar and its statement streak.
        var bar = Make<UIBarComponent>("bar", screenObject.transform);
        Set(bar, "_barImage", Make<Image>("bar image", bar.transform));
        Set(bar, "_animator", bar.gameObject.AddComponent<Animator>());
        Set(bar, "_coins", new CoinUpgrader[0]);
        var streak = Make<StatementStreakHandler>("streak", bar.transform);
        Set(streak, "_comboBarImage", Make<Image>("combo bar", streak.transform));
        Set(streak, "_parent", new GameObject("combo"));
        Set(streak, "_normalEffectCompleted", new GameObject("level up").AddComponent<ParticleSystem>());
        Set(streak, "_maxMultiplierEffect", new GameObject("max"));
        Set(streak, "_multiplierText", Make<TextMeshProUGUI>("multiplier", streak.transform));
        Set(streak, "_streakFxHandler", streak.gameObject.AddComponent<StatementStreakFxHandler>());
        Set(bar, "_statementStreakHandler", streak);
        // The bar and, later, the statement, help and expressions each take an Inputs object.
        bar.Inputs = new UIBarComponent.BarInputs();
        Set(ui, "_progressBarComponent", bar);

        // The statement bubble.
        var textObject = new GameObject("statement", typeof(RectTransform));
        textObject.SetActive(false);
        textObject.AddComponent<TextMeshProUGUI>();
        textObject.AddComponent<TextTranslator>();
        textObject.AddComponent<SoundTranslator>();
        var statement = textObject.AddComponent<UIStatementTextComponent>();
        Set(statement, "_textToSize", textObject.GetComponent<TextMeshProUGUI>());
        Set(statement, "_rect", textObject.GetComponent<RectTransform>());
        Set(statement, "_animator", textObject.AddComponent<Animator>());
        textObject.SetActive(true);
        // Held as object, so the writes made by reflection land on the very instance that is
        // assigned to Inputs next.
        object textInputs = new UIStatementTextComponent.TextInputs();
        // 5 s is the bubble's time before the short text replaces the statement.
        Set(textInputs, "_timeToClose", 5);
        statement.Inputs = textInputs;
        Set(ui, "_statementText", statement);

        // The character that shows an expression after each answer, one animation per expression.
        var expressionsAnimations = System.Enum.GetValues(typeof(Core.UI.Others.UIExpressionCharacter.Expression)).Cast<Core.UI.Others.UIExpressionCharacter.Expression>()
            .Select(e => new RuntimeAnimatorController { name = e.ToString() }).ToArray();
        var characterObject = new GameObject("character");
        characterObject.SetActive(false);
        var character = characterObject.AddComponent<Core.UI.Others.UIExpressionCharacter>();
        var animated = new GameObject("animated");
        animated.transform.SetParent(characterObject.transform);
        animated.AddComponent<TextMeshProUGUI>();
        animated.AddComponent<TextTranslator>();
        animated.AddComponent<SoundTranslator>();
        Set(character, "_targetCharacter", animated.AddComponent<UICharacterExpressionAnimationController>());
        Set(character, "_animator", animated.AddComponent<Animator>());
        animated.SetActive(false);
        Set(character, "_expressions", expressionsAnimations.Select((animation, i) =>
        {
            // Each entry pairs the i-th Expression value with the controller of the same index. It
            // is boxed, so the reflected writes stick before it is cast back.
            object entry = new Core.UI.Others.UIExpressionCharacter.CharacterExpression();
            Set(entry, "_targetExpression", (Core.UI.Others.UIExpressionCharacter.Expression)i);
            Set(entry, "_targetAnimatorController", animation);
            return (Core.UI.Others.UIExpressionCharacter.CharacterExpression)entry;
        }).ToArray());
        characterObject.SetActive(true);
        var expressions = Make<UICharacterExpressionsComponent>("expressions", screenObject.transform);
        Set(expressions, "_characterExpressions", new[] { character });
        Set(expressions, "_charactersParent", expressions.transform);
        object expressionInputs = new UICharacterExpressionsComponent.ExpressionsInputs();
        var from = new GameObject("from").transform;
        var to = new GameObject("to").transform;
        // The expressions component places the character between these two points.
        to.position = new Vector3(100, 50, 0);
        Set(expressionInputs, "_positionsRange", new[] { from, to });
        expressions.Inputs = expressionInputs;
        // characterObject is not parented under the expressions component, so the character found
        // in its children is the one the screen created. The tests use that one.
        character = expressions.GetComponentInChildren<Core.UI.Others.UIExpressionCharacter>(true);
        Set(ui, "_characterExpressionsComponent", expressions);

        // The help character and its speech baffles.
        var helpObject = new GameObject("help", typeof(RectTransform));
        helpObject.transform.SetParent(screenObject.transform);
        helpObject.SetActive(false);
        var help = helpObject.AddComponent<UIHelpComponentPro>();
        var baffle = Make<Core.UI.Others.UIBaffle>("baffle", helpObject.transform);
        baffle.gameObject.SetActive(false);
        foreach (var side in new[] { "_horizontalBaffle", "_verticalBaffle" })
        {
            var sideObject = new GameObject(side, typeof(RectTransform));
            sideObject.AddComponent<TextMeshProUGUI>();
            sideObject.AddComponent<TextTranslator>();
            sideObject.AddComponent<SoundTranslator>();
            var autosize = sideObject.AddComponent<Core.UI.UIAutosizeComponent>();
            Set(autosize, "_thisGameObject", sideObject);
            Set(baffle, side, autosize);
        }
        baffle.gameObject.SetActive(true);
        Set(help, "_baffle", baffle);
        var helpCharacter = new GameObject("help character");
        helpCharacter.AddComponent<Animator>();
        helpCharacter.AddComponent<Core.UI.Others.HelpCharacterAnimationController>();
        helpCharacter.SetActive(false);
        Set(help, "_characterAnimators", new[] { helpCharacter.GetComponent<Animator>() });
        Set(help, "_charactersParent", helpObject.transform);
        helpObject.SetActive(true);
        help.Inputs = new UIHelpComponentPro.HelpInputs();
        Set(ui, "_helpComponentPro", help);
        screenObject.SetActive(true);

        // The pause panel, shown and hidden by the pause button.
        var pause = ui.PauseButtonComponent;
        foreach (var panel in new[] { "_pausePanelText", "_pauseInfoPanel" })
        {
            var panelObject = new GameObject(panel);
            panelObject.SetActive(false);
            Set(pause, panel, panelObject);
            // The animator field name is derived from the panel name: "_pausePanelText" becomes
            // "_pauseTextAnimator" and "_pauseInfoPanel" becomes "_pauseInfoAnimator".
            Set(pause, panel.Replace("PanelText", "TextAnimator").Replace("InfoPanel", "InfoAnimator"), panelObject.AddComponent<Animator>());
        }
        var toggle = new GameObject("toggle").AddComponent<ButtonColorToggleSwitch>();
        // buttonImages is a non-public nested type, so its empty array is made through
        // Array.CreateInstance.
        Set(toggle, "_buttons", System.Array.CreateInstance(typeof(ButtonColorToggleSwitch).GetNestedType("buttonImages", BindingFlags.NonPublic), 0));
        Set(pause, "_toggle", toggle);

        // The activity: a pack of a hundred statements and one of ten, one retry after a wrong answer, no helps.
        var appletObject = new GameObject("A3");
        appletObject.SetActive(false);
        var applet = appletObject.AddComponent<SelectorTestApplet>();
        Set(applet, "_activityUI", ui);
        // Pack is a non-public nested type, so the two packs are made and filled by reflection.
        // _maxStatement 99 gives a hundred statements and 9 gives ten.
        var packType = typeof(Core.Contents.Applet).GetNestedType("Pack", BindingFlags.NonPublic);
        var packs = System.Array.CreateInstance(packType, 2);
        for (int i = 0; i < 2; i++)
        {
            object entry = System.Activator.CreateInstance(packType);
            Set(entry, "_maxStatement", i == 0 ? 99 : 9);
            packs.SetValue(entry, i);
        }
        Set(applet, "_packs", packs);
        var parametersType = typeof(Core.Contents.Applet).GetNestedType("NonHyperstepsAppletParameters", BindingFlags.NonPublic);
        object parameters = System.Activator.CreateInstance(parametersType);
        // A _maxSteps of 1 gives a statement one retry after a wrong answer.
        Set(parameters, "_maxSteps", 1);
        Set(applet, "_nonHyperstepsAppletParameters", parameters);
        appletObject.SetActive(true);
        // Activating the applet runs Start and so OnInit, and the step lets the screen settle
        // before the tests act.
        Runtime.Step();
        return new Activity { Applet = applet, UI = ui, Statement = statement, Streak = streak, Character = character };
    }
}
