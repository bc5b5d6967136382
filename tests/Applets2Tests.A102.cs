/*
 * Plays the A102 applet through its real controller by building every scene object its code reads
 * and writing them into private fields by reflection. The controller is created inactive and wired
 * first, then switched on so its startup sees a complete scene. Each test then drives input by
 * setting the shared input field, clicking submit and advancing simulated frames and seconds.
 * Assertions read panel texts, category colours, the statement id, the progress bar, the hyperstep
 * and the metrics string. The last test checks a single sum panel on its own, without a
 * controller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Selector;
using Contents.AppletControllers.A102;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Canvas;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Resetter;
using Core.ManipulativeZone.Selector;
using Core.ManipulativeZone.Tools;
using Core.ManipulativeZone.Trash;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The millionaire applet (A102) played through its own controller as its scene starts it: six
// sums to pick from, one method (calculator, written, mental) asked at a time.
public partial class Applets2Tests
{
    /// <summary>
    /// The highlight and done colours are written into every category at setup, so a category's
    /// background tells which method is being asked and which are finished.
    /// </summary>
    private static readonly Color A102Highlight = Color.yellow, A102Done = Color.gray;

    /// <summary>
    /// Setup order matters: Join, then A102Scene, then SetActive. The controller's startup runs
    /// only when it is activated, after every field it reads has been set.
    /// </summary>
    [Fact]
    public void A102EachMethodIsAnsweredWithASumOfItsOwnThenANewRoundFollows()
    {
        var screen = new Screen(A102Texts());
        var controller = Inactive<A102Controller>("A102");
        // Pack 0 is joined, which, as the test's own comments show, gives the six plain sums
        // asserted below.
        screen.Join(controller, 0, 9, 1, 1);
        var (panels, categories, final) = A102Scene(controller, screen);
        controller.gameObject.SetActive(true);
        // One frame lets the controller's startup load the first round onto the panels.
        Runtime.RunFrames(1);

        // Pack 0's six sums on the panels; the calculator is asked first.
        Assert.All(panels, p => Assert.Equal(p.Operation.operandA + " + " + p.Operation.operandB + " = ", p.Text.text));
        Assert.Equal(2, panels.Count(p => p.Operation.type == A102StatementGenerator.OperationType.Mental));
        Assert.Equal("P0", screen.Statement);
        Assert.Equal(A102Highlight, A102Background(categories[0]));
        // Submit stays hidden until something is typed into the input field.
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        // A calculator sum picked: it is asked alone; a wrong result flashes red and is wiped.
        var panel = A102Pick(panels, categories[0]);
        Assert.Equal(panel.Operation.text, final.Text.text);
        Assert.Equal("F0", screen.Statement);
        int result = panel.Operation.result;
        // The wrong result changes only the last digit, so no carry alters its length. For
        // example, 42 is answered 43 and 59 is answered 58, never 60.
        A102Answer(screen, (result % 10 == 9 ? result - 1 : result + 1).ToString());
        // A wrong answer leaves the bar empty; CurrentStep 1 below marks the retry step.
        Assert.Equal(0f, screen.Bar.TotalProgress);
        Assert.Equal(1, controller.CurrentStep);
        Assert.Equal("", screen.UI.InputField.Text);
        Assert.False(panel.OperationSolved);
        Assert.True(final.gameObject.activeSelf);

        // The right result: the sum shows it, the calculator is done and the written method is asked.
        A102Answer(screen, result.ToString());
        Assert.EndsWith(" = " + result, panel.Text.text);
        Assert.True(panel.OperationSolved);
        Assert.True(screen.Bar.TotalProgress > 0f);
        // The hyperstep index moves on only after a right answer, to the category chained next.
        Assert.Equal(1, Get<int>(controller, "_currentHyperstep"));
        Assert.Equal(A102Done, A102Background(categories[0]));
        Assert.Equal(A102Highlight, A102Background(categories[1]));
        Assert.Equal("P1", screen.Statement);
        Assert.False(final.gameObject.activeSelf);

        // Each other method answered with a sum of its own; then a new round of sums.
        for (int i = 1; i < 6; i++)
        {
            panel = A102Pick(panels, categories[i]);
            A102Answer(screen, panel.Operation.result.ToString());
        }
        // The last category has no next one, so the hyperstep index returns to 0 and a fresh round
        // is loaded.
        Assert.Equal(0, Get<int>(controller, "_currentHyperstep"));
        Assert.All(panels, p => Assert.False(p.OperationSolved));
        Assert.All(panels, p => Assert.Equal(p.Operation.text, p.Text.text));
        Assert.Equal("P0", screen.Statement);
        Assert.Equal(A102Highlight, A102Background(categories[0]));

        // Counted: each method picked rightly, one calculator sum solved after a retry.
        Assert.Equal("2-0-2-0-2-0-1-1-2-0-2-0-0-12", A102Metrics(controller));
    }

    [Fact]
    public void A102RightResultOfASumOfTheFarMethodIsTaughtTheMethodBeforeTheNextIsAsked()
    {
        var screen = new Screen(A102Texts());
        var controller = Inactive<A102Controller>("A102");
        screen.Join(controller, 0, 9, 1, 1);
        var (panels, categories, final) = A102Scene(controller, screen);
        controller.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The calculator is asked, but a mental sum is picked and rightly solved: the sum is
        // counted, and the help tells the pupil which method fits it; sums and submit are locked.
        var mental = panels.First(p => p.Operation.type == A102StatementGenerator.OperationType.Mental);
        // SelectOperation is called directly because A102Pick would only pick a sum of the method
        // being asked.
        mental.SelectOperation();
        A102Answer(screen, mental.Operation.result.ToString());
        Assert.True(mental.OperationSolved);
        Assert.True(screen.Bar.TotalProgress > 0f);
        var baffle = screen.UI.GetUIComponent<Core.UI.Components.UIHelpComponentPro>().Baffle.TargetTextTranslator;
        Assert.Equal("C234", baffle.Id);
        Assert.Equal(new[] { "#S3734#", "#S3740#" }, baffle.Parameters);
        Assert.All(panels.Where(p => !p.OperationSolved), p => Assert.False(p.Button.interactable));
        Assert.True(screen.UI.SubmitButton.IsLocked);

        // After the help the sums come back to pick from and the written method is asked.
        Runtime.RunSeconds(6f);
        Assert.All(panels.Where(p => !p.OperationSolved), p => Assert.True(p.Button.interactable));
        Assert.False(screen.UI.SubmitButton.IsLocked);
        Assert.False(final.gameObject.activeSelf);
        Assert.Equal("P1", screen.Statement);
        Assert.Equal(A102Highlight, A102Background(categories[1]));
        // Assert.Same compares references, so the mental sum's type image must hold the very
        // sprite object set on the first category's image.
        Assert.Same(Get<Image>(categories[0], "_spriteImage").sprite, Get<Image>(mental, "_typeImage").sprite);
        // Counted as a wrong pick, solved at the first try.
        Assert.Equal("0-0-0-0-0-1-1-0-0-0-0-0-0-12", A102Metrics(controller));
    }

    [Fact]
    public void A102WrongRootSumShowsItsResultUnderTheRootNotInTheText()
    {
        // A sum of a root pack (square roots): the root widget shows 49, the text stays empty.
        var panel = Make<MillionaireQuestionPanel>("sum");
        Set(panel, "_button", panel.gameObject.AddComponent<Button>());
        Set(panel, "_backgroundImage", panel.gameObject.AddComponent<Image>());
        Set(panel, "_text", Make<TextMeshProUGUI>("text", panel.transform));
        var root = Make<Contents.Motors.Commons.SquareRootEquality>("root", panel.transform);
        var under = Make<Contents.Motors.Commons.SquareRoot>("under", root.transform);
        Set(under, "_numberText", Make<TextMeshProUGUI>("number", under.transform));
        var result = Make<TextMeshProUGUI>("result", root.transform);
        Set(root, "_squareRoot", under);
        Set(root, "_resultText", result);
        Set(panel, "_squareRoot", root);
        // operationMath Sqrt with operandA 49 and result 7 sends the sum to the root widget
        // instead of the text field.
        panel.SetOperation(new A102StatementGenerator.Operation { operandA = 49, result = 7, text = " = ",
            operationSign = A102StatementGenerator.OperationSign.Sqrt, operationMath = A102StatementGenerator.OperationMath.Sqrt }, 0);
        Assert.False(result.gameObject.activeSelf);

        // Answered wrongly: the right result is shown under the root, as after a right answer.
        panel.IncorrectAnswer();
        Assert.Equal("", panel.Text.text);
        Assert.Equal("7", result.text);
        Assert.True(result.gameObject.activeSelf);
        Assert.True(panel.OperationSolved);
    }

    private static string A102Metrics(A102Controller controller) =>
        ((Core.Game.Entities.SessionsModule.UserAppletMetrics)Call(controller, "SetMetrics", new Core.Game.Entities.SessionsModule.UserAppletMetrics())).metric;

    private static string[] A102Texts() =>
        Enumerable.Range(0, 6).SelectMany(i => new[] { "P" + i, "F" + i, "H" + i, "K" + i }).Concat(new[] { "C234", "Z1" }).ToArray();

    private static Color A102Background(MillionaireOperationCategory category) => Get<Image>(category, "_backgroundImage").color;

    /// <summary>The first sum not yet solved of the method asked, picked (its button's click).</summary>
    private static MillionaireQuestionPanel A102Pick(MillionaireQuestionPanel[] panels, MillionaireOperationCategory category)
    {
        // First throws InvalidOperationException when every sum of this method is already solved.
        var panel = panels.First(p => p.Operation.type == category.OperationType && !p.OperationSolved);
        panel.SelectOperation();
        return panel;
    }

    /// <summary>The result typed and handed in; the answer plays out and the expression ends.</summary>
    private static void A102Answer(Screen screen, string typed)
    {
        // The frame after typing lets the submit button appear, which the assert then checks.
        screen.UI.InputField.Text = typed;
        Runtime.RunFrames(1);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        // A null event is passed because the click handler is called directly.
        screen.UI.SubmitButton.OnPointerClick(null);
        // 1.5 simulated seconds let the answer feedback play before the expression is ended and
        // two more frames settle the next state.
        Runtime.RunSeconds(1.5f);
        screen.EndExpression();
        Runtime.RunFrames(2);
    }

    /// <summary>The scene objects of the activity that its code reads: six sum panels, the asked
    /// sum, the chain of six methods and the manipulative zone.</summary>
    private static (MillionaireQuestionPanel[], MillionaireOperationCategory[], FinalQuestionPanel) A102Scene(A102Controller controller, Screen screen)
    {
        // Each panel sits under its own cell object with a RectTransform, and its button,
        // background, type image and text are set by reflection.
        var panels = Enumerable.Range(0, 6).Select(i =>
        {
            var cell = new GameObject("cell " + i, typeof(RectTransform));
            var panel = Make<MillionaireQuestionPanel>("sum " + i, cell.transform);
            Set(panel, "_button", panel.gameObject.AddComponent<Button>());
            Set(panel, "_backgroundImage", panel.gameObject.AddComponent<Image>());
            Set(panel, "_typeImage", Make<Image>("type", panel.transform));
            Set(panel, "_text", Make<TextMeshProUGUI>("text", panel.transform));
            return panel;
        }).ToArray();

        // The methods as the scene chains them: calculator, written, mental, twice.
        var types = new[] { A102StatementGenerator.OperationType.Calculator, A102StatementGenerator.OperationType.Write, A102StatementGenerator.OperationType.Mental };
        // Six categories built in chain order. types[i % 3] gives calculator, written, mental,
        // calculator, written, mental for i = 0 to 5.
        var categories = Enumerable.Range(0, 6).Select(i => Make<MillionaireOperationCategory>("method " + i)).ToArray();
        for (int i = 0; i < 6; i++)
        {
            Set(categories[i], "_backgroundImage", categories[i].gameObject.AddComponent<Image>());
            var sprite = Make<Image>("sprite", categories[i].transform);
            sprite.sprite = Sprite();
            Set(categories[i], "_spriteImage", sprite);
            Set(categories[i], "_higlightColor", A102Highlight);
            Set(categories[i], "_doneColor", A102Done);
            Set(categories[i], "_normalColor", Color.white);
            // Statement ids P{i} and F{i} are the ones the tests read back as screen.Statement,
            // with P while picking and F once a sum is asked.
            Set(categories[i], "_statementId", new[] { "P" + i, "F" + i });
            Set(categories[i], "_helpTextId", new[] { "H" + i, "K" + i });
            Set(categories[i], "_operationType", types[i % 3]);
            // Each category links to the next; the last gets null, which ends the chain and makes
            // the round restart.
            Set(categories[i], "_nextOperationType", i < 5 ? categories[i + 1] : null);
        }

        var final = Make<FinalQuestionPanel>("asked sum");
        // The asked-sum panel starts hidden; the tests expect it active only while a sum is being
        // answered.
        final.gameObject.SetActive(false);
        Set(final, "_text", Make<TextMeshProUGUI>("text", final.transform));
        Set(final, "_image", final.gameObject.AddComponent<Image>());
        Set(final, "_backButton", Make<Button>("back"));
        // The asked-sum panel uses the screen's input field, so text typed by A102Answer reaches
        // it.
        Set(final, "_input", screen.UI.InputField);

        var tutorial = Inactive<A102TutorialController>("tutorial");
        Set(tutorial, "_operationButtons", panels.Select(p => p.Button).ToArray());

        // Every field is set before the controller is activated, because its startup reads them.
        Set(controller, "_operationsParent", new GameObject("sums"));
        Set(controller, "_operationsArray", panels);
        Set(controller, "_finalQuestion", final);
        Set(controller, "_statementGenerator", new GameObject("generator").AddComponent<A102StatementGenerator>());
        Set(controller, "_firstOperationType", categories[0]);
        Set(controller, "_lightAnimator", new GameObject("light").AddComponent<Animator>());
        Set(controller, "_tutorialHand", new GameObject("hand"));
        Set(controller, "_closeWidgetMenuHand", new GameObject("close hand"));
        Set(controller, "_tutorialController", tutorial);
        Set(controller, "_widgetsButton", Make<Button>("widgets"));
        Keyboard();
        A102Zone(screen);
        return (panels, categories, final);
    }

    /// <summary>The manipulative zone as the activity screen creates it, with one course and an
    /// empty widget of each type.</summary>
    private static void A102Zone(Screen screen)
    {
        Set(screen.UI, "_widgets3DParent", new GameObject("3d widgets"));
        var zoneObject = new GameObject("zone");
        // The zone object stays inactive while it is wired, so the Awake and OnEnable of its
        // components run only at SetActive(true) below, once all fields are set.
        zoneObject.SetActive(false);
        var zone = zoneObject.AddComponent<ManipulativeZoneController>();
        Set(zone, "_animator", zoneObject.AddComponent<Animator>());

        var selector = Make<WidgetSelectorController>("selector", zoneObject.transform);
        Set(selector, "_animator", selector.gameObject.AddComponent<Animator>());
        var coursePanel = Make<CoursePanelController>("course panel", zoneObject.transform);
        Make<TextMeshProUGUI>("title", coursePanel.transform);
        // The title's TextTranslator goes on the TextMeshPro child created just above, which is
        // the course panel's only child, hence GetChild(0).
        Set(coursePanel, "_title", coursePanel.transform.GetChild(0).gameObject.AddComponent<TextTranslator>());
        Set(coursePanel, "_courseWidgetsPanelParent", new GameObject("courses").transform);
        Set(coursePanel, "_movementButtons", new Button[0]);
        var widgetsPanel = Make<CourseWidgetsPanel>("course widgets");
        Set(widgetsPanel, "_widgetButtonsParent", widgetsPanel.transform);
        Set(widgetsPanel, "_scrollRect", widgetsPanel.gameObject.AddComponent<ScrollRect>());
        Set(coursePanel, "_courseWidgetsPanelPrefab", widgetsPanel);
        Set(selector, "_coursePanelController", coursePanel);
        var courses = ScriptableObject.CreateInstance<CourseWidgetsConfigurations>();
        var course = new CourseWidgetsConfiguration();
        // A single course, translated by Z1 (one of the ids from A102Texts), with no widgets
        // disabled.
        Set(course, "_courseType", new Core.Game.Entities.UserManagement.Course { id = "1", intValue = 1, translation = "Z1" });
        Set(course, "_disabledWidgets", new List<ManipulativeZoneController.WidgetTypes>());
        var courseList = new CourseWidgetsConfigurations.ReorderableCourseWidgetsConfigurations();
        courseList.Add(course);
        Set(courses, "_reorderableCourseWidgetsConfiguration", courseList);

        var tools = Make<ToolController>("tools", zoneObject.transform);
        Set(tools, "_widgetNameTextTranslator", Make<TextMeshProUGUI>("widget name", tools.transform).gameObject.AddComponent<TextTranslator>());
        var options = Make<OptionsController>("options", zoneObject.transform);
        Set(options, "_commonOptionsParent", new GameObject("common options").transform);
        Set(options, "_customOptionsParent", new GameObject("custom options").transform);
        var canvas = Make<CanvasController>("canvas", zoneObject.transform);
        Set(canvas, "_singleWidgetCanvas", new GameObject("single canvas"));
        Set(canvas, "_multiWidgetCanvas", new GameObject("multi canvas"));
        var trashes = Make<TrashController>("trashes", zoneObject.transform);
        var bin = new GameObject("bin");
        Set(bin.AddComponent<Trash>(), "_rootGameObject", bin);
        Set(bin.GetComponent<Trash>(), "_animator", bin.AddComponent<Animator>());
        Set(trashes, "_trashPrefab", bin);
        Set(trashes, "_oldDraggableGameObjectTrashPrefab", new GameObject("old bin"));
        Set(trashes, "_trashParent", trashes.transform);
        var resetter = Make<WidgetResetter>("resetter", zoneObject.transform);
        Set(resetter, "_buttonGameObject", resetter.gameObject.AddComponent<Button>());

        var factory = Make<WidgetFactory>("factory", zoneObject.transform);
        // The factory's entry type is non-public, so its list is built by reflection as
        // List<WidgetTypeAndPrefab>, to match the field's type.
        var entryType = typeof(WidgetFactory).GetNestedType("WidgetTypeAndPrefab", BindingFlags.NonPublic);
        var entries = (System.Collections.IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(entryType));
        // One entry per enum value, so the factory has a prefab for any widget type asked of it.
        // Each prefab is a bare ZoneTestWidget that is hidden from the selector and has no tools
        // or options.
        foreach (ManipulativeZoneController.WidgetTypes type in System.Enum.GetValues(typeof(ManipulativeZoneController.WidgetTypes)))
        {
            var configuration = ScriptableObject.CreateInstance<WidgetConfiguration>();
            Set(configuration, "_widgetType", type);
            Set(configuration, "_isAvailableInSelector", false);
            Set(configuration, "_tools", new WidgetConfiguration.ReorderableTools());
            Set(configuration, "_optionGroups", new WidgetConfiguration.ReorderableOptionGroup());
            var prefab = new GameObject(type.ToString());
            Set(prefab.AddComponent<ZoneTestWidget>(), "_configuration", configuration);
            // The second argument, true, lets Activator use a non-public parameterless
            // constructor.
            var entry = System.Activator.CreateInstance(entryType, true);
            Set(entry, "_widgetType", type);
            Set(entry, "_prefab", prefab);
            entries.Add(entry);
        }
        Set(factory, "_widgetPrefabs", entries);

        Set(zone, "_courseWidgetsConfigurations", courses);
        Set(zone, "_widgetSelectorController", selector);
        Set(zone, "_toolController", tools);
        Set(zone, "_optionsController", options);
        Set(zone, "_canvasController", canvas);
        Set(zone, "_widgetFactory", factory);
        Set(zone, "_trashController", trashes);
        Set(zone, "_widgetResetter", resetter);
        zoneObject.SetActive(true);
        // The auto-property's compiler-named backing field is set so that screen.UI returns this
        // zone as its ManipulativeZoneController.
        Set(screen.UI, "<ManipulativeZoneController>k__BackingField", zone);
    }
}
