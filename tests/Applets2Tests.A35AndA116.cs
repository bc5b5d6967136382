/*
 * Drives the A35 and A116 controllers on the shared Screen harness, wiring their scene objects
 * through reflection before activating them. The A35 test builds a single-pack addition controller
 * with A35, waits for fase 0 to end, then types a wrong and a right sum on the keyboard and checks
 * the input state and the progress bar. The A116 test assembles the rectangular multiplication
 * widget piece by piece, enters decomposition parts with Enter, reads the applet's LastResult and
 * submits. Operation, Feedback and Type build or drive the smaller components the controllers
 * read.
 */
using System.Linq;
using System.Reflection;
using Contents.AppletControllers.TELDAFEN;
using Contents.Tools;
using Contents.Widgets.RectangularMultiplicationModel;
using Core.Contents;
using Core.TranslationModule;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// TELDAFEN (A35) and A116 started as their scenes start them, a statement from their pack, then a
// wrong and a right answer; on the screen of the other Applets2Tests.
public partial class Applets2Tests
{
    [Fact]
    public void A35AdditionPackDerivesTheNextSumAndTakesOnlyItsResult()
    {
        var screen = new Screen("S126", "S323");
        var keyboard = Keyboard();
        // Pack 0: one-digit sums with no fase 0; each derived sum adds 1 to both addends.
        var (controller, input) = A35(screen, 0);
        controller.gameObject.SetActive(true);

        // The pack's random sum is taken as the start, then the first derived sum is asked.
        Assert.True(Runtime.RunUntil(() => !controller.IsFase0, 10f));
        // One more frame lets the controller write the first derived sum into the input operation
        // before it is read.
        Runtime.RunFrames(1);
        var initial = (Operation)Get(controller, "_bloc0Operation");
        Assert.InRange(initial.Operands[0], 2, 8);
        Assert.Equal(new[] { initial.Operands[0] + 1, initial.Operands[1] + 1 }, input.Operands);
        Assert.Equal("", input.Inputs[InputCase.InputId.result].Text);
        Assert.Equal("S323", screen.Statement);
        // The sum is computed from the input's operands rather than the start sum, so it is the
        // value the result box expects.
        int sum = (int)(input.Operands[0] + input.Operands[1]);

        // A wrong sum typed on the keyboard is checked once the box is full: wrong.
        Type(keyboard, ((sum + 1).ToString().Length == sum.ToString().Length ? sum + 1 : sum - 1).ToString());
        Runtime.RunSeconds(2.5f);
        Assert.Equal(InputOperation.States.IncorrectResult, input.State);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        // Ending the feedback expression moves a wrong first answer to step 1, the help step,
        // rather than to a new statement.
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);
        // The controller must be ready again before typing, or the keys would reach a box that is
        // still closed.
        Assert.True(Runtime.RunUntil(() => controller.IsReady, 10f));

        // The wrong sum is wiped and the box is open again: the right sum fills the bar.
        Assert.Equal("", input.Inputs[InputCase.InputId.result].Text);
        Type(keyboard, sum.ToString());
        // A right answer needs less time than the 2.5 seconds of the wrong-answer feedback before
        // its state is set.
        Runtime.RunSeconds(0.5f);
        Assert.Equal(InputOperation.States.CorrectResult, input.State);
        Assert.True(screen.Bar.TotalProgress > 0f);
    }


    [Fact]
    public void A116DecompositionIsRightOnlyWhenItsPartsMakeUpTheStatementProduct()
    {
        var screen = new Screen("S5082");
        var controller = Inactive<Contents.AppletControllers.A116.A116Controller>("A116");
        screen.Join(controller, 0, 9, 1, 1);
        // Each of the three entries allows one step and one help, so a single submit ends the
        // statement.
        object hypersteps = Get(controller, "_hyperstepsAppletParameters");
        Set(hypersteps, "_maxSteps", new[] { 1, 1, 1 });
        Set(hypersteps, "_maxHelps", new[] { 1, 1, 1 });
        // The object is written back to the controller, which keeps the change whether the field
        // holds a class or a struct.
        Set(controller, "_hyperstepsAppletParameters", hypersteps);
        var zone = new GameObject("manipulative zone");
        zone.SetActive(false);
        // The auto-property has no public setter, so its compiler-named backing field is set
        // directly. The zone stays inactive.
        Set(screen.UI, "<ManipulativeZoneController>k__BackingField", zone.AddComponent<Core.ManipulativeZone.ManipulativeZoneController>());

        // The widget as its prefab holds it: the table of columns, its buttons and the written multiplication.
        var scheme = Inactive<RectangularMultiplicationModelScheme>("scheme");
        // The scheme is started by the controller, not on its own Start.
        Set(scheme, "_initializeOnStart", false);
        Set(scheme, "_rectTransformDraggable", scheme.GetComponent<RectTransform>());
        Set(scheme, "_columnsParent", Make<RectTransform>("columns", scheme.transform));
        var visual = Inactive<VisualMultiplication>("visual multiplication");
        foreach (var text in new[] { "_textDecomposedRowSum", "_textDecomposedColumnSum", "_textPartialSum", "_textResult" })
            Set(visual, text, Make<TextMeshProUGUI>(text, visual.transform));
        foreach (var part in new[] { "_partialSumObject", "_partialEqualIcon", "_resultObject", "_resultEqualObject" })
            Set(visual, part, new GameObject(part));
        Set(visual, "_visualMultiplicationTransform", visual.GetComponent<RectTransform>());
        visual.gameObject.SetActive(true);
        var buttons = Inactive<ButtonsController>("buttons");
        Set(buttons, "_rectTransformTable", buttons.GetComponent<RectTransform>());
        Set(buttons, "_visualMultiplication", visual);
        Set(buttons, "_horizontalLayoutGroupTables", Make<HorizontalLayoutGroup>("tables", buttons.transform));
        foreach (var name in new[] { "_addColumnButton", "_removeColumnButton", "_addRowButton", "_removeRowButton" })
        {
            var button = Inactive<RectangularMultiplicationButton>(name);
            Set(button, "_button", WithEvents(button.gameObject.AddComponent<Button>()));
            Set(button, "_colorFeedbackEffect", Feedback(button.gameObject));
            button.gameObject.SetActive(true);
            Set(buttons, name, button);
        }
        buttons.gameObject.SetActive(true);
        Set(scheme, "_buttonsController", buttons);
        Set(scheme, "_visualMultiplication", visual);
        Set(scheme, "_draggable", Make<DraggableGameObject>("draggable", scheme.transform));
        // The corner, cell and column templates are inactive copies that the scheme clones to
        // build its table.
        var corner = new GameObject("Corner", typeof(RectTransform));
        corner.SetActive(false);
        corner.AddComponent<InvisibleCell>();
        Set(scheme, "_emptyCell", corner);
        Set(scheme, "_decompositionCell", CellTemplate<DecompositionCell>(Cell.Type.DECOMPOSITION));
        Set(scheme, "_interiorCell", CellTemplate<InteriorCell>(Cell.Type.INTERIOR));
        Set(scheme, "_partialCell", CellTemplate<PartialCell>(Cell.Type.PARTIAL));
        Set(scheme, "_finalCell", CellTemplate<FinalCell>(Cell.Type.FINAL));
        var column = new GameObject("Column", typeof(RectTransform));
        column.SetActive(false);
        column.AddComponent<Column>();
        Set(scheme, "_column", column);
        scheme.gameObject.SetActive(true);
        var tutorial = Inactive<Contents.AppletControllers.A116.A116Tutorial>("tutorial");
        Set(tutorial, "_controller", controller);
        var tutorialVisual = Inactive<Contents.AppletControllers.A116.TutorialVisualMultiplication>("tutorial multiplication");
        Set(tutorial, "_tutorialVisualMultiplication", tutorialVisual);
        Set(controller, "_rectangularMultiplicationModelScheme", scheme);
        Set(controller, "_tutorial", tutorial);
        Set(controller, "_widgetsButtonColorFeedback", Feedback(new GameObject("widgets button")));
        // Without the tutorial, the first statement is shown as soon as the controller starts.
        controller._spawnTutorial = false;
        controller.gameObject.SetActive(true);

        // Pack 0: a one-digit factor times a two-digit one, written over the empty table.
        Runtime.RunFrames(2);
        float rows = (float)Get(controller, "_rowNumber"), columns = (float)Get(controller, "_columnNumber");
        Assert.InRange(rows, 2, 9);
        Assert.InRange(columns, 11, 99);
        Assert.Equal(rows.ToString(), ((TextMeshProUGUI)Get(visual, "_textDecomposedRowSum")).text);
        Assert.Equal("S5082", screen.Statement);
        var cells = scheme.GetComponentsInChildren<DecompositionCell>(true);
        // One decomposition cell takes the row factor and two take the parts of the column factor.
        Assert.Equal(3, cells.Length);

        // Parts adding up to one more than the column factor: the check says wrong.
        Enter(cells[0], rows);
        Enter(cells[1], columns - 10);
        Enter(cells[2], 11);
        Assert.False(LastResult(controller));
        // A wrong result leaves the submit button free, so the player can change the cells.
        Assert.False(screen.UI.SubmitButton.IsLocked);

        // Parts making up both factors: right, and submitting it fills the bar.
        Enter(cells[2], 10);
        Assert.True(LastResult(controller));
        // The controller's handler is called directly, as the submit button would call it.
        controller.OnSubmitButtonClick();
        Assert.True(screen.Bar.TotalProgress > 0f);
    }

    /// <summary>
    /// The property is looked up as both public and non-public so it is found whatever its access.
    /// It is read from the Applet base type.
    /// </summary>
    private static bool LastResult(Applet applet) =>
        (bool)typeof(Applet).GetProperty("LastResult", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(applet);

    private static void Enter(Cell cell, float number)
    {
        // The cell's own input field is fetched so that its events can be raised after the number
        // is set.
        var field = (QuavezoInputField)Get(cell, "_inputField");
        cell.SetNumber(number);
        // The value-changed and deselect events are raised in the order that typing and then
        // leaving the field would raise them. The cell's checks run from these events, not from
        // SetNumber.
        field.OnValueIsModifiedEvent.Invoke(field.Text);
        field.OnDeselectEvent.Invoke(field.gameObject);
    }

    private static ColorFeedbackEffect Feedback(GameObject owner)
    {
        // The owner is deactivated while the component is added, so the effect's start-up code
        // runs only after its images are set. Its earlier active state is then restored.
        bool active = owner.activeSelf;
        owner.SetActive(false);
        var feedback = owner.AddComponent<ColorFeedbackEffect>();
        Set(feedback, "_feedbackImages", new[] { Make<Image>("feedback", owner.transform) });
        owner.SetActive(active);
        return feedback;
    }

    /// <summary>A35 on the screen with pack 0 (one-digit sums, each derived sum adding 1 to both addends) and its fase-0 attempts.</summary>
    private static (A35Controller, InputOperation) A35(Screen screen, int fase0Attempts)
    {
        var controller = Inactive<A35Controller>("A35");
        // The trailing arguments of Join are the pack's step and help counts, as in the other
        // tests.
        screen.Join(controller, 0, 9, 2, 2);
        object info = new A35Controller.PackInfo();
        Set(info, "_operationType", A35Controller.OperationType.Add);
        // Operand sizes in digits: one for each addend and two for the result.
        Set(info, "_operandsMaxSize", new[] { 1, 1, 2 });
        Set(info, "_operatorsOperation", A35Controller.OperationType.Add);
        Set(info, "_operations", new[] { new Vector2(1, 1), new Vector2(2, 2) });
        // With zero attempts, fase 0 offers no tries and only picks the start sum.
        Set(info, "_fase0Attempts", fase0Attempts);
        Set(controller, "_packsInfo", new[] { (A35Controller.PackInfo)info });
        // The two blocs and the two blue operations are the scene objects the controller shows and
        // hides between phases.
        Set(controller, "_blocs", new[] { new GameObject("bloc 0"), new GameObject("bloc 1") });
        Set(controller, "_blueOperations", new[] { Operation<Operation>("blue 0"), Operation<Operation>("blue 1") });
        Set(controller, "_bloc0Operation", Operation<Operation>("bloc 0 operation"));
        var input = Operation<InputOperation>("input operation");
        Set(controller, "_inputOperation", input);
        // The help objects are bare game objects, because the test only needs them to exist when
        // the controller toggles them.
        foreach (var help in new[] { "_helpComponentBaffle", "_help2_0", "_help2_1", "_help2_2", "_reminder" })
            Set(controller, help, new GameObject(help));
        return (controller, input);
    }

    // ---- helpers ----

    private static void Type(NumericKeyBoard keyboard, string digits)
    {
        // Each character is a separate key press, as a player would type it.
        foreach (char digit in digits)
            keyboard.AddNumberToTextField(digit.ToString());
    }

    /// <summary>An operation as the scene draws it; an input operation has a box for each of its values.</summary>
    private static T Operation<T>(string name) where T : Operation
    {
        var operation = Inactive<T>(name);
        // Four texts are built: two operands, the result and the remainder. They are made in that
        // order because their indices are reused below.
        var texts = Enumerable.Range(0, 4).Select(i => Make<TextMeshProUGUI>(name + " text " + i, operation.transform)).ToArray();
        Set(operation, "_operandsFields", new[] { texts[0], texts[1] });
        Set(operation, "_resultField", texts[2]);
        Set(operation, "_reminderText", texts[3]);
        Set(operation, "_operatorText", Make<TextMeshProUGUI>(name + " operator", operation.transform));
        Set(operation, "_reminder", new GameObject(name + " reminder"));
        if (operation is InputOperation)
        {
            // Each text gets an input case whose field writes into that text, so a typed value
            // appears where the operation draws it.
            var cases = texts.Select((text, i) =>
            {
                var field = Inactive<QuavezoInputField>(name + " field " + i);
                Set(field, "_attachedText", text);
                var placeholder = Make<Placeholder>("placeholder", field.transform);
                Set(placeholder, "_attachedText", Make<TextMeshProUGUI>("placeholder text", placeholder.transform));
                Set(field, "_placeholder", placeholder);
                field.gameObject.SetActive(true);
                var box = Inactive<InputCase>(name + " case " + i);
                Set(box, "_inputField", field);
                Set(box, "_subLines", Make<TextMeshProUGUI>("sub lines", box.transform));
                Set(box, "_background", Make<Image>("background", box.transform));
                box.gameObject.SetActive(true);
                return box;
            }).ToArray();
            // The first three cases become the operation's inputs in the order of the texts, and
            // the fourth becomes the remainder input.
            Set(operation, "_inputs", cases.Take(3).ToArray());
            Set(operation, "_reminderInput", cases[3]);
            Set(operation, "_correctionAnimation", operation.gameObject.AddComponent<Animator>());
        }
        // The operation is activated only after every field is set, so its start-up code finds
        // them all.
        operation.gameObject.SetActive(true);
        return operation;
    }


}
