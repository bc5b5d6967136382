using System.Linq;
using System.Reflection;
using Contents.AppletControllers.A1;
using Contents.AppletControllers.A3;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using Core.UI.Others;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Applet controllers (group A): each applet started as its scene starts it, a statement generated
// from its pack, a right and a wrong answer checked.
public class Applets1Tests
{
    public Applets1Tests()
    {
        Runtime.Reset();
        Core.Others.SessionController.RebootState();
    }

    [Fact]
    public void A1NumberButtonsHoldTheAnswerOnceAndAWrongPickIsMarked()
    {
        var ui = Screen("S4", "C286", "C156");
        var o = Inactive("A1");
        var applet = o.AddComponent<A1Controller>();
        var buttons = Enumerable.Range(0, 6).Select(i =>
        {
            var button = Make<A1Button>("button " + i);
            Set(button, "_activityController", applet);
            Set(button, "_image", button.gameObject.AddComponent<Image>());
            Set(button, "_buttonText", Make<TextMeshProUGUI>("text", button.transform));
            return button;
        }).ToArray();
        Set(applet, "_buttons", buttons);
        Set(applet, "_packInfo", Pack(applet, "PackInfo", ("_packType", "OneNumber"), ("_answer", Range(applet, 1, 9)), ("_randomNumbers", Range(applet, 1, 9))));
        Set(applet, "_additionalTranslator", Voice("additional"));
        Set(applet, "_screenBackground", Make<Image>("background"));
        Set(applet, "_screenImage", Make<Image>("screen"));
        Set(applet, "_screenAnimator", o.AddComponent<Animator>());
        Set(applet, "_screenFeedback", new[] { new Sprite(), new Sprite(), new Sprite() });
        Set(applet, "_buttonColors", new[] { Color.green, Color.red });
        Set(applet, "_screenColors", new[] { Color.green, Color.red, Color.white });
        Start(applet, ui, 1);

        // Pack 0: "which is this number?", six different numbers, the spoken one among them.
        int answer = (int)Get(applet, "_answer");
        Assert.Equal("S4", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.Equal(6, buttons.Select(b => b._answer).Distinct().Count());
        Assert.Single(buttons, b => b._answer == answer);

        // Buttons stay locked four seconds; then a wrong pick turns red and the step moves on.
        Runtime.RunUntil(() => buttons[0].ButtonInteraction, 10f);
        var wrong = buttons.First(b => b._answer != answer);
        wrong.OnPointerClick(null);
        Assert.Equal(Color.red, wrong.GetComponent<Image>().color);
        EndExpression(ui);
        Assert.Equal(1, applet.CurrentStep);

        // The right one turns green, fills the bar and a new statement is drawn.
        Runtime.RunUntil(() => !ui.IsLocked && buttons.First(b => b._answer == answer).ButtonInteraction, 10f);
        buttons.First(b => b._answer == answer).OnPointerClick(null);
        Assert.Equal(Color.green, buttons.First(b => b._answer == answer).GetComponent<Image>().color);
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f);
        EndExpression(ui);
        Assert.Equal(0, applet.CurrentStep);
    }

    [Fact]
    public void A3BallsOnTheTrainAreCountedOnTheButtonsAndAWrongBoxTurnsRed()
    {
        var ui = Screen("S17");
        var o = Inactive("A3");
        var applet = o.AddComponent<A3Controller>();
        var buttons = Enumerable.Range(0, 6).Select(i =>
        {
            var button = Make<A3Button>("button " + i);
            Set(button, "_text", Make<TextMeshProUGUI>("text", button.transform));
            Set(button, "_image", button.gameObject.AddComponent<Image>());
            return button;
        }).ToArray();
        Set(applet, "_buttons", buttons);
        Set(applet, "_packInfos", Pack(applet, "PackInfos", ("_categories", new[] { "Balls" }), ("_min", 1), ("_max", 10), ("_tempsRepeticio", 2), ("_buttonsNumber", 3)));
        var train = Make<TrainBallsController>("train");
        var balls = Enumerable.Range(0, 21).Select(i => Make<Image>("ball " + i, train.transform)).ToArray();
        Set(train, "_balls", balls);
        Set(train, "_ballsTransform", balls.Select(b => b.transform).ToArray());
        Set(train, "_ballsObjects", balls.Select(b => b.gameObject).ToArray());
        Set(train, "_gripper", new GameObject("gripper").transform);
        Set(applet, "_trainBallsController", train);
        Set(applet, "_gridLayoutCollarets", new GameObject("balls grid"));
        Set(applet, "_gridLayoutDaus", new GameObject("dice grid"));
        Set(applet, "_parentGridLayout", Make<GridLayoutGroup>("grid"));
        var grids = Inactive("grids").AddComponent<Contents.AppletControllers.A3.Components.AdaptableGridLayout>();
        Set(grids, "_parentRectTransform", grids.GetComponent<RectTransform>());
        grids.gameObject.SetActive(true);
        Set(applet, "_adaptableGridLayout", grids);
        Set(applet, "_appletAnimator", o.AddComponent<Animator>());
        var references = new Contents.Motors.Shared.InterfaceReferences();
        foreach (var part in new[] { "_widgetButtons", "_pauseButton", "_helpCharactersHolder" })
            Set(references, part, new GameObject(part));
        Set(applet, "_interfaceReferences", references);
        Set(applet, "_normalColor", Color.white);
        Set(applet, "_correctColor", Color.green);
        Set(applet, "_incorrectColor", Color.red);
        Start(applet, ui, 1);

        // The gripper stops at the counted ball; three boxes show, one with that count.
        int result = (int)Get(applet, "_result");
        Assert.InRange(result, 1, 10);
        Assert.False(balls[result].gameObject.activeSelf);
        Assert.Equal("S17", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.Equal(3, buttons.Count(b => b.gameObject.activeSelf));
        int right = System.Array.FindIndex(buttons, b => b.Text.text == result.ToString());
        Assert.True(buttons[right].Correcte);

        int wrong = right == 0 ? 1 : 0;
        applet.OnBoxSelected(wrong + 1);
        Assert.Equal(Color.red, buttons[wrong].ButtonImage.color);
        EndExpression(ui);
        Assert.Equal(1, applet.CurrentStep);

        // The help hides one wrong box; the right box then turns green and fills the bar.
        Assert.True(Runtime.RunUntil(() => !(bool)Get(applet, "_isClick"), 10f));
        Assert.True(buttons[right].gameObject.activeSelf);
        applet.OnBoxSelected(right + 1);
        Assert.Equal(Color.green, buttons[right].ButtonImage.color);
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f);
    }

    // ---- the activity screen of an applet scene ----

    /// <summary>The activity screen of an applet's scene: buttons, bar, statement, help, expressions and sounds.</summary>
    private static ActivityUI Screen(params string[] texts)
    {
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(
            texts.Where(id => id[0] != 'C').Select(id => new Core.TranslationModule.Entities.TextTranslatorEntity { id = id, engTraduction = id }).ToArray(),
            texts.Where(id => id[0] == 'C').Select(id => new Core.TranslationModule.Entities.TextTranslatorComposedEntity { id = id, engTraduction = id }).ToArray());
        new GameObject("queue").AddComponent<AnimationsQueueController>();
        var audios = Inactive("audios");
        Set(audios.AddComponent<AppletAudiosWrapper>(), "_correctClips", new[] { new AudioClip(), new AudioClip() });
        Set(audios.GetComponent<AppletAudiosWrapper>(), "_errorClips", new[] { new AudioClip() });
        audios.SetActive(true);

        var screen = Inactive("activity screen");
        var ui = screen.AddComponent<ActivityUI>();
        ui.enabled = false;
        foreach (var button in new[] { "_audioButton", "_tutorialButton", "_submitButton", "_pauseButton", "_manipulativeZoneButton" })
            Set(ui, button, Make<UIComponent>(button, screen.transform));
        Set(ui, "_pauseComponent", Make<UIPauseComponent>("pause", screen.transform));
        Set(ui, "_offlineModePanel", new GameObject("offline"));
        var input = Inactive("input");
        Set(ui, "_inputField", input.AddComponent<QuavezoInputField>());
        Set(input.GetComponent<QuavezoInputField>(), "_attachedText", Make<TextMeshProUGUI>("input text", input.transform));
        input.SetActive(true);

        var bar = Make<UIBarComponent>("bar", screen.transform);
        Set(bar, "_barImage", Make<Image>("bar image", bar.transform));
        Set(bar, "_animator", bar.gameObject.AddComponent<Animator>());
        Set(bar, "_coins", new CoinUpgrader[0]);
        Set(ui, "_progressBarComponent", bar);
        Set(ui, "_tutorialComponent", Inactive("tutorial").AddComponent<UITutorialComponent>());

        var text = Inactive("statement");
        text.AddComponent<TextMeshProUGUI>();
        text.AddComponent<TextTranslator>();
        text.AddComponent<SoundTranslator>();
        var statement = text.AddComponent<UIStatementTextComponent>();
        Set(statement, "_textToSize", text.GetComponent<TextMeshProUGUI>());
        Set(statement, "_rect", text.GetComponent<RectTransform>());
        Set(statement, "_animator", text.AddComponent<Animator>());
        text.SetActive(true);
        statement.Inputs = new UIStatementTextComponent.TextInputs();
        Set(ui, "_statementText", statement);

        // The character that plays an expression after each answer.
        var character = Inactive("character");
        var expression = character.AddComponent<UIExpressionCharacter>();
        var animated = new GameObject("animated");
        animated.transform.SetParent(character.transform);
        animated.AddComponent<TextMeshProUGUI>();
        animated.AddComponent<TextTranslator>();
        animated.AddComponent<SoundTranslator>();
        Set(expression, "_targetCharacter", animated.AddComponent<UICharacterExpressionAnimationController>());
        Set(expression, "_animator", animated.AddComponent<Animator>());
        Set(expression, "_expressions", System.Enum.GetValues(typeof(UIExpressionCharacter.Expression)).Cast<object>().Select(e =>
        {
            object entry = new UIExpressionCharacter.CharacterExpression();
            Set(entry, "_targetExpression", e);
            return (UIExpressionCharacter.CharacterExpression)entry;
        }).ToArray());
        character.SetActive(true);
        var expressions = Make<UICharacterExpressionsComponent>("expressions", screen.transform);
        Set(expressions, "_characterExpressions", new[] { expression });
        Set(expressions, "_charactersParent", expressions.transform);
        object expressionInputs = new UICharacterExpressionsComponent.ExpressionsInputs();
        Set(expressionInputs, "_positionsRange", new[] { new GameObject("from").transform, new GameObject("to").transform });
        expressions.Inputs = expressionInputs;
        Set(ui, "_characterExpressionsComponent", expressions);

        // The help character and its speech baffles.
        var helpObject = Inactive("help");
        helpObject.transform.SetParent(screen.transform);
        var help = helpObject.AddComponent<UIHelpComponentPro>();
        var baffle = Make<UIBaffle>("baffle", helpObject.transform);
        baffle.gameObject.SetActive(false);
        foreach (var side in new[] { "_horizontalBaffle", "_verticalBaffle" })
        {
            var sideObject = new GameObject(side, typeof(RectTransform));
            sideObject.AddComponent<TextMeshProUGUI>();
            sideObject.AddComponent<TextTranslator>();
            sideObject.AddComponent<SoundTranslator>();
            var autosize = sideObject.AddComponent<UIAutosizeComponent>();
            Set(autosize, "_thisGameObject", sideObject);
            Set(baffle, side, autosize);
        }
        baffle.gameObject.SetActive(true);
        var helpCharacter = new GameObject("help character");
        helpCharacter.AddComponent<Animator>();
        helpCharacter.AddComponent<HelpCharacterAnimationController>();
        helpCharacter.SetActive(false);
        Set(help, "_baffle", baffle);
        Set(help, "_characterAnimators", new[] { helpCharacter.GetComponent<Animator>() });
        Set(help, "_charactersParent", helpObject.transform);
        helpObject.SetActive(true);
        help.Inputs = new UIHelpComponentPro.HelpInputs();
        Set(ui, "_helpComponentPro", help);

        screen.SetActive(true);
        return ui;
    }

    /// <summary>The applet's object comes alive with its screen, steps and helps as its scene sets them.</summary>
    private static void Start(Applet applet, ActivityUI ui, int steps, int helps = 1, int pack = 0)
    {
        Set(applet, "_activityUI", ui);
        object parameters = Get(applet, "_nonHyperstepsAppletParameters");
        Set(parameters, "_maxSteps", steps);
        Set(parameters, "_maxHelps", helps);
        Set(applet, "_nonHyperstepsAppletParameters", parameters);
        // Ten statements in each pack.
        var packs = System.Array.CreateInstance(typeof(Applet).GetNestedType("Pack", BindingFlags.NonPublic), pack + 1);
        for (int i = 0; i <= pack; i++)
        {
            object entry = packs.GetValue(i);
            Set(entry, "_maxStatement", 9);
            packs.SetValue(entry, i);
        }
        Set(applet, "_packs", packs);
        Set(applet, "_currentPack", pack);
        applet.gameObject.SetActive(true);
        Runtime.RunFrames(2);
    }

    /// <summary>The character's expression animation plays: its start and end events fire.</summary>
    private static void EndExpression(ActivityUI ui)
    {
        foreach (var character in ui.GetUIComponent<UICharacterExpressionsComponent>().GetComponentsInChildren<UICharacterExpressionAnimationController>())
        {
            character.OnAnimationStart();
            character.OnAnimationEnd();
        }
        Runtime.RunFrames(1);
    }

    /// <summary>A text that is also voiced (text, voice and the pair of them).</summary>
    private static SoundTextTranslator Voice(string name)
    {
        var voice = Inactive(name);
        voice.AddComponent<TextMeshProUGUI>();
        voice.AddComponent<TextTranslator>();
        voice.AddComponent<SoundTranslator>();
        var pair = voice.AddComponent<SoundTextTranslator>();
        voice.SetActive(true);
        return pair;
    }

    /// <summary>One entry of an applet's nested serialized pack type, its fields set by name (enums by their name).</summary>
    private static System.Array Pack(object owner, string type, params (string field, object value)[] fields)
    {
        var packType = owner.GetType().GetNestedType(type, BindingFlags.NonPublic | BindingFlags.Public);
        object entry = System.Activator.CreateInstance(packType);
        foreach (var (field, value) in fields)
        {
            var info = Field(packType, field);
            Set(entry, field, Enums(info.FieldType, value));
        }
        var array = System.Array.CreateInstance(packType, 1);
        array.SetValue(entry, 0);
        return array;
    }

    /// <summary>Enum values given by name (one, or an array of them); other values as they are.</summary>
    private static object Enums(System.Type type, object value)
    {
        if (value is string name && type.IsEnum)
            return System.Enum.Parse(type, name);
        if (value is string[] names && type.IsArray && type.GetElementType().IsEnum)
        {
            var array = System.Array.CreateInstance(type.GetElementType(), names.Length);
            for (int i = 0; i < names.Length; i++)
                array.SetValue(System.Enum.Parse(type.GetElementType(), names[i]), i);
            return array;
        }
        return value;
    }

    private static object Range(object owner, int min, int max)
    {
        object range = System.Activator.CreateInstance(owner.GetType().GetNestedType("NumberRange", BindingFlags.NonPublic));
        Set(range, "_min", min);
        Set(range, "_max", max);
        return range;
    }

    private static GameObject Inactive(string name)
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.SetActive(false);
        return gameObject;
    }

    private static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent);
        return gameObject.AddComponent<T>();
    }

    private static FieldInfo Field(System.Type type, string name)
    {
        FieldInfo field = null;
        for (; field == null && type != null; type = type.BaseType)
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        return field;
    }

    private static object Get(object target, string name) => Field(target.GetType(), name).GetValue(target);

    private static void Set(object target, string name, object value) => Field(target.GetType(), name).SetValue(target, value);
}
