/*
 * Builds Unity objects for tests by hand and fills their serialized private fields by name through
 * reflection, so components behave as if loaded from a scene or prefab. Field finds a field
 * anywhere up the type chain, and Get and Set read or write it on the target's runtime type. The
 * builders often create an object inactive, wire its fields, then activate it, so that Awake and
 * OnEnable run only once the wiring is done. Screen assembles a whole activity screen, and Join
 * then points an Applet at it with a chosen pack and limits.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contents.Tools;
using Contents.Widgets.RectangularMultiplicationModel;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// What the scene tests share: a scene's serialized fields set by name, and the activity screen of an applet's scene.
public abstract class SceneTest
{
    protected static FieldInfo Field(System.Type type, string name)
    {
        // Starts at the given type and steps to each base type until a match is found, because
        // GetField with these flags does not return private fields declared on a base class.
        // Yields null when no type in the chain declares the name, and Get and Set then throw
        // NullReferenceException.
        FieldInfo field = null;
        for (; field == null && type != null; type = type.BaseType)
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        return field;
    }

    /// <summary>
    /// Uses the target's runtime type, so a field declared on any base class of the object is still
    /// found.
    /// </summary>
    protected static object Get(object target, string name) => Field(target.GetType(), name).GetValue(target);

    /// <summary>
    /// Throws InvalidCastException when the stored value is not a T; a null value comes back as
    /// null for reference types.
    /// </summary>
    protected static T Get<T>(object target, string name) => (T)Get(target, name);

    /// <summary>
    /// When target is a boxed struct, the write lands in the box, so the caller must store that box
    /// back into its owner, as Keyboard and Join do.
    /// </summary>
    protected static void Set(object target, string name, object value) => Field(target.GetType(), name).SetValue(target, value);

    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        // Every object built here carries a RectTransform from creation; a null parent leaves the
        // object at the scene root.
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent);
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Unity's serializer gives every serialized event field an (empty) event; the stand-in's
    /// AddComponent leaves them null, so they are created here.
    /// </summary>
    protected static T WithEvents<T>(T component) where T : Component
    {
        // Visits each level of the hierarchy with DeclaredOnly, so each declared field, private
        // ones of base classes included, is seen exactly once. Only UnityEventBase fields that are
        // still null get a fresh event from the type's parameterless constructor; fields already
        // holding an event are left as they are.
        for (var type = component.GetType(); type != null; type = type.BaseType)
            foreach (FieldInfo info in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(info.FieldType) && info.GetValue(component) == null)
                    info.SetValue(component, System.Activator.CreateInstance(info.FieldType));
        return component;
    }

    protected static GameObject Child(GameObject parent, string name)
    {
        // Parenting goes through the parent's transform, so the child inherits the parent's active
        // state.
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// A cell template as the widget's prefabs hold it: the cell, its input field with a text and
    /// a background, and its box of corner pieces with their colour feedback.
    /// </summary>
    protected static GameObject CellTemplate<T>(Cell.Type type) where T : Cell
    {
        var template = new GameObject(typeof(T).Name, typeof(RectTransform));
        // The template is never activated, so the cell and its parts stay dormant until copies are
        // made from it.
        template.SetActive(false);

        var input = Child(template, "Input");
        var text = Child(input, "Text").AddComponent<TextMeshProUGUI>();
        // Events are created before the field is wired, so listeners can be added to the input
        // field right away.
        var field = WithEvents(input.AddComponent<QuavezoInputField>());
        Set(field, "_attachedText", text);
        field.targetGraphic = input.AddComponent<Image>();

        var boxObject = Child(template, "Box");
        var box = boxObject.AddComponent<CellBox>();
        // Each of the eight outline and background corners gets its own child object under the
        // box.
        foreach (var corner in new[] { "_outlineTopRightCorner", "_outlineTopLeftCorner", "_outlineBottomLeftCorner", "_outlineBottomRightCorner",
                     "_backgroundTopRightCorner", "_backgroundTopLeftCorner", "_backgroundBottomLeftCorner", "_backgroundBottomRightCorner" })
            Set(box, corner, Child(boxObject, corner));
        var feedback = boxObject.AddComponent<ColorFeedbackEffect>();
        // The feedback effect drives a single image, the box's Background.
        Set(feedback, "_feedbackImages", new[] { Child(boxObject, "Background").AddComponent<Image>() });
        Set(box, "_colorFeedbackEffect", feedback);

        // The cell is added only after all its parts exist, and is then wired to its input field,
        // its type and its box.
        var cell = template.AddComponent<T>();
        Set(cell, "_inputField", field);
        Set(cell, "_type", type);
        Set(cell, "_cellBox", box);
        // Only decomposition cells get a lines control, with a top and a left line as children.
        if (cell is DecompositionCell)
        {
            var lines = Child(template, "Lines").AddComponent<LinesControl>();
            Set(lines, "_lineTop", Child(lines.gameObject, "Top"));
            Set(lines, "_lineLeft", Child(lines.gameObject, "Left"));
            Set(cell, "_linesControl", lines);
        }
        return template;
    }

    /// <summary>The on-screen number keyboard.</summary>
    protected static NumericKeyBoard Keyboard()
    {
        var keyboardObject = new GameObject("keyboard", typeof(RectTransform));
        // Kept inactive until every field below is set; activation at the end lets the keyboard
        // start with its caret, animator and decimal parts in place.
        keyboardObject.SetActive(false);
        var keyboard = keyboardObject.AddComponent<NumericKeyBoard>();
        var caret = Make<CaretController>("caret", keyboardObject.transform);
        // The caret gets a single child object as its line.
        new GameObject("caret line", typeof(RectTransform)).transform.SetParent(caret.transform);
        Set(keyboard, "_caretBlink", caret);
        Set(keyboard, "_animator", keyboardObject.AddComponent<Animator>());
        // Creates the decimal components from the field's own type, with true allowing a
        // non-public parameterless constructor; if that type is a struct, the boxed value is
        // filled and then stored back on the keyboard.
        object decimals = System.Activator.CreateInstance(Field(typeof(NumericKeyBoard), "_keyboardDecimalComponents").FieldType, true);
        // No decimal texts are given; each of the three keys is a plain object with no components.
        Set(decimals, "_decimalTexts", new TextMeshProUGUI[0]);
        foreach (var key in new[] { "_largeDelete", "_shortDelete", "_decimalButton" })
            Set(decimals, key, new GameObject(key));
        Set(keyboard, "_keyboardDecimalComponents", decimals);
        keyboardObject.SetActive(true);
        return keyboard;
    }

    /// <summary>The activity screen of an applet's scene: buttons, input, bar, tutorial, statement, character and helper.</summary>
    protected sealed class Screen
    {
        public ActivityUI UI;
        public UIBarComponent Bar;
        public UICharacterExpressionsComponent Expressions;
        public UITutorialComponent Tutorial;

        /// <summary>The screen, with the given texts in English when there are any.</summary>
        public Screen(params string[] texts)
        {
            // Translations are loaded only when ids are given, and each id is its own English
            // text: Screen("hello") makes "hello" translate to "hello".
            if (texts.Length > 0)
            {
                LanguageManager.CurrentLanguage = SystemLanguage.English;
                Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(texts.Select(id => new Core.TranslationModule.Entities.TextTranslatorEntity { id = id, engTraduction = id }).ToArray(), null);
            }
            // A camera object at the scene root, parented to nothing.
            new GameObject("camera").AddComponent<Camera>();
            var audios = new GameObject("audios");
            // The audio wrapper is filled while inactive: two clips for correct answers and one
            // for errors.
            audios.SetActive(false);
            Set(audios.AddComponent<AppletAudiosWrapper>(), "_correctClips", new[] { new AudioClip(), new AudioClip() });
            Set(audios.GetComponent<AppletAudiosWrapper>(), "_errorClips", new[] { new AudioClip() });
            audios.SetActive(true);

            var screenObject = new GameObject("activity screen");
            screenObject.SetActive(false);
            var ui = screenObject.AddComponent<ActivityUI>();
            // The UI component is disabled and its object inactive while its fields are wired.
            ui.enabled = false;
            // The five buttons are each a UIComponent on a child of the screen.
            foreach (var button in new[] { "_audioButton", "_tutorialButton", "_submitButton", "_pauseButton", "_manipulativeZoneButton" })
                Set(ui, button, Make<UIComponent>(button, screenObject.transform));
            Set(ui, "_pauseComponent", Make<UIPauseComponent>("pause", screenObject.transform));
            Set(ui, "_offlineModePanel", new GameObject("offline"));
            // The input sits at the scene root, not under the screen, and gets its text before it
            // is activated.
            var input = new GameObject("input", typeof(RectTransform));
            input.SetActive(false);
            Set(ui, "_inputField", input.AddComponent<QuavezoInputField>());
            Set(input.GetComponent<QuavezoInputField>(), "_attachedText", Make<TextMeshProUGUI>("input text", input.transform));
            input.SetActive(true);

            var bar = Make<UIBarComponent>("bar", screenObject.transform);
            Set(bar, "_barImage", Make<Image>("bar image", bar.transform));
            Set(bar, "_animator", bar.gameObject.AddComponent<Animator>());
            // Three coins, named "coin 0" to "coin 2", each under the bar and each with its own
            // Animator.
            Set(bar, "_coins", Enumerable.Range(0, 3).Select(i =>
            {
                var coin = Make<CoinUpgrader>("coin " + i, bar.transform);
                Set(coin, "_animator", coin.gameObject.AddComponent<Animator>());
                return coin;
            }).ToArray());
            Set(ui, "_progressBarComponent", bar);

            // The tutorial, with one empty composition per tutorial the applets switch to.
            var tutorialObject = new GameObject("tutorial", typeof(RectTransform));
            tutorialObject.SetActive(false);
            var tutorial = tutorialObject.AddComponent<UITutorialComponent>();
            foreach (var part in new[] { "_tutorialPagesContainer", "_tutorialPageIndicatorContainer", "_nextPageArrowImage", "_tutorialDoneImage" })
                Set(tutorial, part, new GameObject(part));
            Set(tutorial, "_backButton", Make<UIComponent>("back"));
            Set(tutorial, "_tutorialDoneButton", Make<UIComponent>("done"));
            // Four compositions, indexed 0 to 3, each with an empty page array; array elements are
            // assigned in place, so no copy needs storing back.
            var compositions = new UITutorialComponent.TutorialCompositions[4];
            for (int i = 0; i < 4; i++) compositions[i]._tutorialPages = new UITutorialComponent.TutorialPages[0];
            Set(tutorial, "_tutorialInputs", new UITutorialComponent.TutorialInputs { _tutorialCompositions = compositions });
            Set(ui, "_tutorialComponent", tutorial);

            var textObject = new GameObject("statement", typeof(RectTransform));
            textObject.SetActive(false);
            // Text, translator and sound translator are added before the statement component,
            // which takes the text and the rect; Inputs is set only after the object is active.
            textObject.AddComponent<TextMeshProUGUI>();
            textObject.AddComponent<TextTranslator>();
            textObject.AddComponent<SoundTranslator>();
            var statementText = textObject.AddComponent<UIStatementTextComponent>();
            Set(statementText, "_textToSize", textObject.GetComponent<TextMeshProUGUI>());
            Set(statementText, "_rect", textObject.GetComponent<RectTransform>());
            Set(statementText, "_animator", textObject.AddComponent<Animator>());
            textObject.SetActive(true);
            statementText.Inputs = new UIStatementTextComponent.TextInputs();
            Set(ui, "_statementText", statementText);

            // The character that plays the expressions after each answer.
            var characterObject = new GameObject("character");
            characterObject.SetActive(false);
            var expressionCharacter = characterObject.AddComponent<Core.UI.Others.UIExpressionCharacter>();
            var animated = new GameObject("animated");
            animated.transform.SetParent(characterObject.transform);
            animated.AddComponent<TextMeshProUGUI>();
            animated.AddComponent<TextTranslator>();
            animated.AddComponent<SoundTranslator>();
            Set(expressionCharacter, "_targetCharacter", animated.AddComponent<UICharacterExpressionAnimationController>());
            Set(expressionCharacter, "_animator", animated.AddComponent<Animator>());
            // One entry for each value of the Expression enum; each is boxed so Set can write its
            // target expression, then unboxed into the array.
            Set(expressionCharacter, "_expressions", System.Enum.GetValues(typeof(Core.UI.Others.UIExpressionCharacter.Expression)).Cast<object>().Select(e =>
            {
                object entry = new Core.UI.Others.UIExpressionCharacter.CharacterExpression();
                Set(entry, "_targetExpression", e);
                return (Core.UI.Others.UIExpressionCharacter.CharacterExpression)entry;
            }).ToArray());
            characterObject.SetActive(true);
            var expressions = Make<UICharacterExpressionsComponent>("expressions", screenObject.transform);
            Set(expressions, "_characterExpressions", new[] { expressionCharacter });
            Set(expressions, "_charactersParent", expressions.transform);
            object expressionInputs = new UICharacterExpressionsComponent.ExpressionsInputs();
            // The positions range is two root-level transforms named "from" and "to".
            Set(expressionInputs, "_positionsRange", new[] { new GameObject("from").transform, new GameObject("to").transform });
            expressions.Inputs = expressionInputs;
            Set(ui, "_characterExpressionsComponent", expressions);

            // The help character and its speech baffles.
            var helpObject = new GameObject("help", typeof(RectTransform));
            helpObject.transform.SetParent(screenObject.transform);
            helpObject.SetActive(false);
            var help = helpObject.AddComponent<UIHelpComponentPro>();
            var baffle = Make<Core.UI.Others.UIBaffle>("baffle", helpObject.transform);
            // The baffle is inactive while its horizontal and vertical sides are built; each side
            // is an autosize component that points to its own object.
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
            helpCharacter.AddComponent<Core.UI.Others.HelpCharacterAnimationController>();
            // The help character stays inactive and unparented; the help component is given only
            // its Animator.
            helpCharacter.SetActive(false);
            Set(help, "_baffle", baffle);
            Set(help, "_characterAnimators", new[] { helpCharacter.GetComponent<Animator>() });
            Set(help, "_charactersParent", helpObject.transform);
            helpObject.SetActive(true);
            help.Inputs = new UIHelpComponentPro.HelpInputs();
            Set(ui, "_helpComponentPro", help);

            // The screen is activated last, after every component under it has its fields set.
            screenObject.SetActive(true);
            UI = ui;
            Bar = bar;
            Expressions = expressions;
            Tutorial = tutorial;
        }

        /// <summary>The character's expression animation plays: its start and end events fire.</summary>
        public void EndExpression()
        {
            // GetComponentsInChildren without its include-inactive flag reaches only active
            // controllers under the Expressions object; each gets its start event and then its end
            // event.
            foreach (var character in Expressions.GetComponentsInChildren<UICharacterExpressionAnimationController>())
            {
                character.OnAnimationStart();
                character.OnAnimationEnd();
            }
        }

        /// <summary>Each queued animation reaches its end event once the queue has run.</summary>
        public void EndQueuedAnimations()
        {
            var queue = AnimationsQueueController.Instance;
            // Waits until the queue's coroutine field is cleared, with 20f as the limit passed to
            // RunUntil, then ends each queued animation whose object is active. ToList takes a
            // copy first, so ending an animation cannot disturb the loop. One more frame then lets
            // the effects of the ending run.
            Runtime.RunUntil(() => Get(queue, "_animationQueueCorroutine") == null, 20f);
            foreach (var animation in ((List<AnimationObjectBase>)Get(queue, "_animationsToTrigger")).Where(a => a.gameObject.activeSelf).ToList())
                animation.AnimationEnded();
            Runtime.RunFrames(1);
        }

        public void Submit(string typed)
        {
            // The text is set before the click, which is sent with null event data.
            UI.InputField.Text = typed;
            UI.SubmitButton.OnPointerClick(null);
        }

        /// <summary>
        /// Reads the current applet's statement component and gives its translator id, or null when
        /// the field holds no UIStatementTextComponent, including when it is null.
        /// </summary>
        public string Statement => Field(typeof(Applet), "_statementTextComponent").GetValue(Applet.Instance) is UIStatementTextComponent s ? s.Translator.Id : null;

        /// <summary>The applet's scene settings: its screen, the pack played and its statements, steps and helps.</summary>
        public void Join(Applet applet, int pack, int lastStatement, int steps, int helps)
        {
            // The packs array has pack + 1 entries, so index pack is valid: pack 2 gives entries
            // 0, 1 and 2, each with its maximum statement set to lastStatement.
            Set(applet, "_activityUI", UI);
            // Pack is a non-public nested type, found by name and built through Activator, which
            // needs a public parameterless constructor or a struct.
            var packType = typeof(Applet).GetNestedType("Pack", BindingFlags.NonPublic);
            var packs = System.Array.CreateInstance(packType, pack + 1);
            for (int i = 0; i <= pack; i++)
            {
                object entry = System.Activator.CreateInstance(packType);
                Set(entry, "_maxStatement", lastStatement);
                packs.SetValue(entry, i);
            }
            Set(applet, "_packs", packs);
            Set(applet, "_currentPack", pack);
            // The parameters are read, changed and written back, so the change also holds when the
            // field is a struct and Get returned a boxed copy.
            object parameters = Get(applet, "_nonHyperstepsAppletParameters");
            Set(parameters, "_maxSteps", steps);
            Set(parameters, "_maxHelps", helps);
            Set(applet, "_nonHyperstepsAppletParameters", parameters);
        }
    }

    /// <summary>
    /// No texts are passed, so the language and translations are left unchanged.
    /// </summary>
    protected static Screen ActivityScreen() => new Screen();
}
