/*
 * Builds a word-problems motor on the activity screen and walks it through two statements,
 * checking how it marks answers and moves on. ProblemWidgets gives the screen a manipulative zone
 * whose widget factory holds a numeric-line prefab and a base-10 prefab, and gives the motor a
 * help container for each. UnitSelector builds the options selector from a mask, an inner panel
 * and an option template. The test fills the motor's private fields, enables it, and submits
 * answers through the local Answer helper. After each answer it checks the field colours, the
 * progress bar, the current step and the next question.
 */
using System.Collections.Generic;
using System.Reflection;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Canvas;
using Core.ManipulativeZone.Factory;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The word-problems motor on the same activity screen.
public partial class Root2Tests
{
    /// <summary>The manipulative zone's factory holding the numeric line and the base-10 widgets, each with its help card.</summary>
    private static void ProblemWidgets(Screen screen, ProblemsMotor motor)
    {
        var zoneObject = new GameObject("zone");
        // Components added to an inactive GameObject are not awakened, so the zone stays inactive
        // while its fields are written by reflection.
        zoneObject.SetActive(false);
        var canvas = zoneObject.AddComponent<CanvasController>();
        var woodPanel = new GameObject("wood panel");
        Set(canvas, "_singleCanvasModel", new CanvasModel(woodPanel, true, true));
        var factory = zoneObject.AddComponent<WidgetFactory>();
        // The factory's entry type is nested and non-public, so it cannot be named in code; a List
        // of it is built with MakeGenericType and filled through the non-generic IList.
        var entryType = typeof(WidgetFactory).GetNestedType("WidgetTypeAndPrefab", BindingFlags.NonPublic);
        var entries = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(entryType));
        // There are two entries: NumericLine maps to NumericLineController and Base10 maps to
        // Base10Gadget, each on its own prefab named after the widget type.
        foreach (var (type, widget) in new[] { (ManipulativeZoneController.WidgetTypes.NumericLine, typeof(Contents.Widgets.NumericLine.NumericLineController)),
                     (ManipulativeZoneController.WidgetTypes.Base10, typeof(Contents.Widgets.Base10.Base10Gadget)) })
        {
            var entry = System.Activator.CreateInstance(entryType, true);
            Set(entry, "_widgetType", type);
            var prefab = new GameObject(type.ToString());
            // The prefab is inactive while its component is added. The base-10 gadget therefore
            // gets its reglet start transform before it is awakened when the prefab is
            // reactivated.
            prefab.SetActive(false);
            // AddComponent(Type) returns a plain Component, so the pattern match singles out the
            // base-10 gadget, the only one given a reglet start.
            if (prefab.AddComponent(widget) is Contents.Widgets.Base10.Base10Gadget base10)
                Set(base10, "_instatiateRegletPos", new GameObject("reglets start").transform);
            prefab.SetActive(true);
            Set(entry, "_prefab", prefab);
            entries.Add(entry);
        }
        Set(factory, "_widgetPrefabs", entries);
        Set(canvas, "_widgetFactory", factory);
        // Initialize is called last, once the prefab list and the canvas's link to the factory are
        // both set.
        factory.Initialize(canvas);
        var zone = zoneObject.AddComponent<ManipulativeZoneController>();
        Set(zone, "_widgetFactory", factory);
        // This writes the hidden backing field of the UI's ManipulativeZoneController
        // auto-property directly by its field name.
        Set(screen.UI, "<ManipulativeZoneController>k__BackingField", zone);
        // Each help container is created with its help component already attached through the
        // GameObject constructor's component list.
        Set(motor, "_numericLineHelpContainer", new GameObject("numeric line help", typeof(NumericLineHelp)));
        Set(motor, "_base10HelpContainer", new GameObject("base 10 help", typeof(Contents.Widgets.Base10.Base10Help)));
    }

    /// <summary>The unit selector: its sliding panel of options, its texts and the option template.</summary>
    private static OptionsSelector UnitSelector(TextMeshProUGUI mainText, TextMeshProUGUI sufixText, TextMeshProUGUI inputText)
    {
        var selectorObject = new GameObject("selector", typeof(RectTransform));
        // The selector is kept inactive until every field is set and is activated just before it
        // is returned.
        selectorObject.SetActive(false);
        var selector = selectorObject.AddComponent<OptionsSelector>();
        var mask = Make<RectTransform>("mask", selectorObject.transform);
        // The panel is the mask's first child; the test later counts option rows through
        // mask.GetChild(0).
        Make<RectTransform>("panel", mask);
        // The option template is left active and without a parent, and it carries the text child
        // that each option row uses.
        var template = new GameObject("option", typeof(RectTransform));
        Make<TextMeshProUGUI>("option text", template.transform);
        Set(selector, "_optionsMask", mask);
        Set(selector, "_optionFieldPrefab", template);
        Set(selector, "_mainText", mainText);
        Set(selector, "_sufixText", sufixText);
        Set(selector, "_inputText", inputText);
        Set(selector, "_closeScreenPanel", new GameObject("close panel"));
        Set(selector, "_arrowImage", new GameObject("arrow"));
        selectorObject.SetActive(true);
        return selector;
    }

    [Fact]
    public void ProblemsMotor_asks_a_word_problem_checks_the_number_and_the_unit_then_asks_the_next()
    {
        var screen = ActivityScreen();
        var motor = OnScreen<ProblemsMotor>(screen);
        Pack(motor, 0, 1, 1);
        ProblemWidgets(screen, motor);
        var input = WithEvents(screen.UI.InputField);
        var question = Translator("question");
        question.gameObject.AddComponent<SoundTranslator>();
        var hint = Translator("hint");
        hint.gameObject.AddComponent<SoundTranslator>();
        var mainText = Translator("selector main").GetComponent<TextMeshProUGUI>();
        var sufix = Translator("sufix").GetComponent<TextMeshProUGUI>();
        // The selector is given the input field's attached text as its input text, so it shares
        // the text the pupil types into.
        var selector = UnitSelector(mainText, sufix, input.AttachedText);
        // These are three images whose colours the motor sets to mark a part of the answer right
        // or wrong.
        var images = new[] { "_inputFieldImage", "_imageSelector", "_sufixFieldImage" };
        foreach (var image in images)
            Set(motor, image, Make<Image>(image));
        var sufixBox = new GameObject("sufix box");
        Set(motor, "_questionField", question.GetComponent<SoundTranslator>());
        Set(motor, "_questionText", question.GetComponent<TextMeshProUGUI>());
        Set(motor, "_soundTranslator", hint.GetComponent<SoundTranslator>());
        Set(motor, "_selector", selector);
        Set(motor, "_selectorMainText", mainText);
        Set(motor, "_sufixField", sufix);
        Set(motor, "_selectorText", Translator("selector text").GetComponent<TextMeshProUGUI>());
        Set(motor, "_inputField", input.AttachedText);
        Set(motor, "_inputFieldQuavezo", input);
        Set(motor, "_imageField", new GameObject("image field"));
        Set(motor, "_selectorPanel", Make<Button>("selector panel"));
        Set(motor, "_selectorButton", new GameObject("selector button"));
        Set(motor, "_closeSelectorPanel", Make<Image>("close selector"));
        Set(motor, "_sufixBox", sufixBox);
        Set(motor, "_helpObject", new GameObject("post-it"));
        Set(motor, "_helpAudioButton", new GameObject("help audio"));
        Set(motor, "_postItHelpText", Make<TextMeshProUGUI>("post-it text"));
        Set(motor, "_lastSecondPack", -1);
        // The test expects green on a right part and red on a wrong one; the third colour is not
        // checked here.
        Set(motor, "_buttonColors", new[] { Color.green, Color.red, Color.white });
        // The first statement is a NormalAnswer with two unit options whose correct index is 1 and
        // value is "1.000". The second is an InputAnswer with a fixed suffix S13 and value "7".
        Set(motor, "_statements", Structs(typeof(ProblemsMotor), "Statement",
            new object[] { "_question", "T1", "_answerMethod", ProblemsMotor.AnswerMethod.NormalAnswer, "_answers", new[] { "S12#S13", "S59#S103" },
                "_correctAnswerIndex", 1, "_correctAnswerValue", "1.000", "_helpData", new[] { "T3" }, "_helpQuestion", new[] { "T2" } },
            new object[] { "_question", "T2", "_answerMethod", ProblemsMotor.AnswerMethod.InputAnswer, "_answers", new[] { "S12" },
                "_correctAnswerIndex", 0, "_correctAnswerValue", "7", "_sufixValue", "S13", "_helpData", new string[0], "_helpQuestion", new[] { "T3" } }));
        motor.gameObject.SetActive(true);
        // One frame lets the newly enabled motor start and ask the first statement.
        Runtime.RunFrames(1);

        // The problem is asked, its units are offered with their texts and nothing can be sent yet.
        Assert.Equal("T1", question.Id);
        Assert.Equal("Text T1", question.GetComponent<TextMeshProUGUI>().text);
        // The '#' inside each statement answer shows up as '$' in the selector's options, so
        // "S12#S13" becomes "S12$S13".
        Assert.Equal(new[] { "S12$S13", "S59$S103" }, selector.Options);
        Assert.True(sufixBox.activeSelf);
        // The submit button stays hidden until both a number and a unit are given.
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        // The helper types the number, picks the unit option, checks that submit has appeared and
        // clicks it.
        void Answer(string number, int option)
        {
            input.AttachedText.text = number;
            selector.SelectOption(option);
            Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
            screen.UI.SubmitButton.OnPointerClick(null);
        }

        // The right number with the wrong unit: the number turns green, the unit red, and the number stays.
        Answer("1000", 0);
        // The typed "1000" is accepted against "1.000", so the number turns green. Option 0 is not
        // the correct index 1, so the unit turns red.
        Assert.Equal(Color.green, Get<Image>(motor, "_inputFieldImage").color);
        Assert.Equal(Color.red, Get<Image>(motor, "_imageSelector").color);
        // After option 0 is chosen, the suffix translator holds S13, the part after '#' in
        // "S12#S13".
        Assert.Equal("S13", sufix.GetComponent<TextTranslator>().Id);
        Assert.True(Runtime.RunUntil(() => motor.IsReady, 5f));
        // A wrong unit leaves the progress bar at 0 and keeps the typed number in the field.
        Assert.Equal(0f, screen.Bar.TotalProgress);
        Assert.Equal("1000", input.AttachedText.text);
        screen.EndExpression();
        Assert.Equal(1, motor.CurrentStep);

        // Both right: the bar fills and the next problem, asked by number alone, follows.
        Answer("1000", 1);
        // With option 1 the whole answer is right, and the bar must rise above 0 within two
        // seconds.
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));
        screen.EndExpression();
        Assert.Equal("T2", question.Id);
        // The second statement starts with an empty input, and its unit button is hidden because
        // an InputAnswer takes its unit from the fixed suffix.
        Assert.Equal("", input.AttachedText.text);
        Assert.False(Get<GameObject>(motor, "_selectorButton").activeSelf);
        // The first problem's unit options have left the panel; only the new problem's are there.
        Runtime.RunFrames(1);
        // The extra frame lets the removal of the old option rows take effect, so the panel's
        // child count matches the two-option list only if the first problem's rows are gone.
        Assert.Equal(selector.Options.Length, Get<RectTransform>(selector, "_optionsMask").GetChild(0).childCount);
        // The current progress is stored so the next right answer can be checked as an increase
        // rather than as simply above zero.
        float progress = screen.Bar.TotalProgress;
        Assert.True(Runtime.RunUntil(() => motor.IsReady, 5f));
        input.AttachedText.text = "7";
        // Only a number is needed here, and one frame is enough for the submit button to appear.
        Runtime.RunFrames(1);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.green, Get<Image>(motor, "_inputFieldImage").color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > progress, 2f));
    }
}
