using System.Linq;
using Contents.AppletControllers.DistributionDivision;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils.Lerping;
using Xunit;

// The distribution division applet (A70) played through its own controller as its scene starts it:
// the conveyor fills the grid with the pack's dividend, the robots share it out round by round,
// the player writes the division and answers the questions about it.
public partial class Applets2Tests
{
    [Fact]
    public void A70DividendIsSharedOutAmongTheRobotsAndTheQuestionsCloseTheStatement()
    {
        var screen = new Screen("C315", "S4639", "S4645", "S4644", "S4641", "S4642", "S4650", "S4788", "S4690", "S4829", "S4827", "S4826", "C326");
        // The statement naming the division embeds its two numbers.
        var named = Core.TranslationModule.Dictionaries.TextTranslationDictionary.TextTranslations["C315"];
        named.engTraduction = "{0} : {1}";
        Core.TranslationModule.Dictionaries.TextTranslationDictionary.TextTranslations["C315"] = named;
        named.engTraduction = "{0} x {1}";
        Core.TranslationModule.Dictionaries.TextTranslationDictionary.TextTranslations["C326"] = named;
        Keyboard();
        var controller = Inactive<A70Controller>("A70");
        screen.Join(controller, 0, 9, 2, 2);
        var scene = A70Scene(controller, screen);
        controller.gameObject.SetActive(true);

        // The pack's division; the conveyor brings its dividend to the grid ten by ten, the robots
        // come in one by one, then the statement names the division.
        Runtime.RunFrames(1);
        var division = controller.Division;
        int d = division.Divisor, q = division.Coefficient;
        Assert.InRange(d, 3, 9);
        Assert.InRange(division.Dividend, 10 * d + 1, 120);
        Assert.True(Runtime.RunUntil(() => A70Conveyor(scene) == division.Dividend, 60f));
        Assert.True(Runtime.RunUntil(() => controller.ActivityState == A70Controller.ActivityStates.SolvingOperation && !screen.UI.IsLocked, 30f));
        Assert.Equal(division.Dividend.ToString(), controller.Operation.Dividend.Text);
        Assert.Equal(d.ToString(), controller.Operation.Divisor.Text);
        Assert.Equal("S4639", screen.Statement);

        // Ten per robot first: a wrong count is turned red and wiped, the right one goes on.
        A70Round(controller, screen, scene, 10, d, 0, true);
        int remainder = division.Dividend - 10 * d;
        Assert.Equal(remainder.ToString(), controller.Operation.LastRemainder.InputField.Text);
        Assert.Equal(A70Controller.ActivityStates.IsDistributionFinished, controller.ActivityState);
        if (q > 10)
        {
            // Enough left for every robot: not finished, the rest is shared out in a second round
            // and the two counts are added up.
            scene.No.onClick.Invoke();
            Assert.Equal(A70Controller.ActivityStates.SolvingOperation, controller.ActivityState);
            A70Round(controller, screen, scene, q - 10, d, 10 * d, false);
            scene.Yes.onClick.Invoke();
            Assert.Equal(A70Controller.ActivityStates.AddingCoefficients, controller.ActivityState);
            A70Answer(controller, screen, q.ToString());
        }
        else
        {
            scene.Yes.onClick.Invoke();
        }

        // The questions: the total handed out is always asked. A wrong total turns red, and
        // picking it again clears it and gives a hint; the right answers close the statement.
        Assert.Equal(A70Controller.ActivityStates.DivisionQuestions, controller.ActivityState);
        var total = controller.QuestionsPanel.Panels.Single(p => p.QuestionType == A70QuestionsPanel.QuestionType.TotalDistributedElements);
        var other = controller.QuestionsPanel.Panels.Single(p => p != total);
        total.InputField.ManualSelect();
        total.InputField.Text = (q * d + 1).ToString();
        other.InputField.ManualSelect();
        other.InputField.Text = (other.QuestionType == A70QuestionsPanel.QuestionType.Remainder ? division.Remainder : q).ToString();
        A70Submit(screen);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 10f));
        Assert.Contains("<color", total.InputField.Text);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        // (The hint drawn is the one naming the robots and the count each got.)
        Random.InitState(0);
        total.InputField.ManualSelect();
        Assert.Equal("", total.InputField.Text);
        Assert.Equal($"{d} x {q}", scene.Hint.text);
        total.InputField.Text = (q * d).ToString();
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 10f));
        A70Submit(screen);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 10f));
        Assert.Equal(0, controller.CurrentStep);

        // The next statement: a new division is composed on an empty grid and operation.
        screen.EndExpression();
        Assert.Equal(A70Controller.ActivityStates.Composing, controller.ActivityState);
        Assert.Empty(controller.Operation.Coefficients);
        Assert.NotEqual(q, controller.Division.Coefficient);
    }

    [Fact]
    public void A70HelpTextGivenAgainDuringItsAudioStaysUpAndThenFreesTheUI()
    {
        var screen = new Screen("C315", "S4639", "S4827", "S4826");
        var named = Core.TranslationModule.Dictionaries.TextTranslationDictionary.TextTranslations["C315"];
        named.engTraduction = "{0} : {1}";
        Core.TranslationModule.Dictionaries.TextTranslationDictionary.TextTranslations["C315"] = named;
        Keyboard();
        var controller = Inactive<A70Controller>("A70");
        screen.Join(controller, 0, 9, 2, 2);
        var scene = A70Scene(controller, screen);
        controller.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        Assert.True(Runtime.RunUntil(() => A70Conveyor(scene) == controller.Division.Dividend, 60f));
        Assert.True(Runtime.RunUntil(() => controller.ActivityState == A70Controller.ActivityStates.SolvingOperation && !screen.UI.IsLocked, 30f));

        // A second help text a second into the first one's audio: the first one's end leaves it up,
        // and once both have ended the UI is free again.
        controller.TriggerHelpText("S4827");
        Runtime.RunSeconds(1f);
        controller.TriggerHelpText("S4826");
        Runtime.RunSeconds(4.5f);
        Assert.True(scene.Hint.gameObject.activeSelf);
        Runtime.RunSeconds(2f);
        Assert.False(scene.Hint.gameObject.activeSelf);
        Assert.False(screen.UI.IsLocked);
    }

    /// <summary>One round: the player drags over this many elements per robot from the first one
    /// left, hands them in, writes the count (wrong first if asked), the product and what is left.</summary>
    private static void A70Round(A70Controller controller, Screen screen, A70Parts scene, int perRobot, int robots, int first, bool wrongFirst)
    {
        var elements = scene.Elements();
        elements[first].OnPointerDown(null);
        elements[first + perRobot - 1].OnPointerEnter(null);
        elements[first + perRobot - 1].OnPointerUp(null);
        Assert.Equal(perRobot, controller.Grid.SelectedElements);
        A70Submit(screen);
        // The painter colours one group per robot, and the count is asked.
        Assert.True(Runtime.RunUntil(() => controller.OperationState == A70Controller.SolvingOperationStates.ResolvingCoefficient && !screen.UI.IsLocked, 5f));
        Assert.Equal("S4645", screen.Statement);
        if (wrongFirst)
        {
            var field = controller.Operation.LastInteractiveOperand.InputField;
            field.Text = (perRobot + 1).ToString();
            A70Submit(screen);
            Assert.Equal(new Color(0.86f, 0.12f, 0.12f), field.AttachedText.color);
            Assert.True(Runtime.RunUntil(() => field.Text == "" && !screen.UI.IsLocked, 10f));
            Assert.Equal(A70Controller.SolvingOperationStates.ResolvingCoefficient, controller.OperationState);
        }
        controller.Operation.LastInteractiveOperand.InputField.Text = perRobot.ToString();
        A70Submit(screen);
        // The robots carry their groups away; then the product is asked, then what is left.
        Assert.True(Runtime.RunUntil(() => controller.OperationState == A70Controller.SolvingOperationStates.MultiplyingCoefficient && !screen.UI.IsLocked, 20f));
        Assert.Equal(first + perRobot * robots, elements.Count(e => e.CurrentState == DDGridElement.StateType.Ghost || e.CurrentState == DDGridElement.StateType.Removed));
        A70Answer(controller, screen, (perRobot * robots).ToString());
        Assert.Equal(A70Controller.SolvingOperationStates.ResolvingSubtraction, controller.OperationState);
        A70Answer(controller, screen, (controller.Division.Dividend - first - perRobot * robots).ToString());
    }

    /// <summary>Writes the value in the operand being answered and hands it in.</summary>
    private static void A70Answer(A70Controller controller, Screen screen, string value)
    {
        controller.Operation.LastInteractiveOperand.InputField.Text = value;
        A70Submit(screen);
    }

    /// <summary>The submit button, as the controller shows it, pressed.</summary>
    private static void A70Submit(Screen screen)
    {
        Runtime.RunFrames(1);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
    }

    /// <summary>The conveyor's move animation reaching its end for the next element riding it
    /// (its animation event); returns the elements on the grid.</summary>
    private static int A70Conveyor(A70Parts scene)
    {
        var riding = scene.Elements().FirstOrDefault(e => e.gameObject.activeSelf && e.CurrentState == DDGridElement.StateType.Animation
            && ((Animator)Get(e, "_movementAnimator")).enabled && ((Animator)Get(e, "_movementAnimator")).GetBool("Move"));
        riding?.OnConveyorBeltCompleted();
        return scene.Grid.TotalElementsOnGrid;
    }

    private sealed class A70Parts
    {
        public DDGridController Grid;
        public Transform GridTransform;
        public Button Yes, No;
        public TextMeshProUGUI Hint;
        public DDGridElement[] Elements() => GridTransform.GetComponentsInChildren<DDGridElement>(true);
    }

    /// <summary>The scene objects of the activity that its code reads.</summary>
    private static A70Parts A70Scene(A70Controller controller, Screen screen)
    {
        var parts = new A70Parts();
        new GameObject("event system").AddComponent<UnityEngine.EventSystems.EventSystem>();
        var parameters = Make<DDGridElementParameters>("element parameters");
        Set(parameters, "_gridElementInitialAnchor", Make<RectTransform>("grid anchor"));
        Set(parameters, "_shuttleElementInitialAnchor", Make<RectTransform>("shuttle anchor"));
        Set(parameters, "_gridElementBounds", 10f);

        parts.Grid = Make<DDGridController>("grid");
        Set(parts.Grid, "_gridElementParameters", parameters);
        parts.GridTransform = parts.Grid.transform;

        // The grid element prefab: its body, selection and ghost images on their canvases.
        var element = Inactive<DDGridElement>("element");
        var body = Make<Image>("body", element.transform);
        Set(element, "_bodyImage", body);
        Set(element, "_bodyTransform", body.transform);
        Set(element, "_bodyImageCanvas", body.gameObject.AddComponent<Canvas>());
        foreach (var (image, canvas) in new[] { ("_selectionImage", "_selectionImageCanvas"), ("_selectionOutline", "_selectionOutlineCanvas") })
        {
            var selection = Make<Image>(image, element.transform);
            Set(element, image, selection);
            Set(element, canvas, selection.gameObject.AddComponent<Canvas>());
        }
        Set(element, "_ghostImage", Make<Image>("ghost", element.transform));
        Set(element, "_elementObject", element.gameObject);
        Set(element, "_elementTransform", element.transform);
        Set(element, "_movementAnimator", element.gameObject.AddComponent<Animator>());
        Set(element, "_effectsAnimator", body.gameObject.AddComponent<Animator>());
        Set(element, "_timeBasedLerping", element.GetComponent<TimeBasedLerping>());
        var pool = Make<DDGridElementPool>("pool");
        Set(pool, "_gridElementPrefab", element.gameObject);
        Set(pool, "_gridTransform", parts.GridTransform);

        var shuttle = Inactive<DDShuttleController>("shuttle");
        Set(shuttle, "_shuttleTransform", shuttle.transform);
        Set(shuttle, "_timeBasedLerping", shuttle.GetComponent<TimeBasedLerping>());
        Set(shuttle, "_gridElementParameters", parameters);
        shuttle.gameObject.SetActive(true);

        var composer = Make<A70Composer>("composer");
        Set(composer, "_gridController", parts.Grid);
        Set(composer, "_gridElementPool", pool);
        Set(composer, "_shuttleController", shuttle);
        Set(composer, "_wheelDirectors", new Contents.Animations.WheelDirector[0]);
        Set(composer, "_gridBlindAnimator", new GameObject("grid blind").AddComponent<Animator>());
        Set(composer, "_operationBlindAnimator", new GameObject("operation blind").AddComponent<Animator>());

        // The robot prefab with its number.
        var robot = Inactive<DDRobot>("robot");
        Set(robot, "_bodyImage", Make<Image>("robot body", robot.transform));
        Set(robot, "_gameObject", robot.gameObject);
        Set(robot, "_elementTransform", robot.transform);
        Set(robot, "_numberText", Make<TextMeshProUGUI>("robot number", robot.transform));
        Set(robot, "_animator", robot.gameObject.AddComponent<Animator>());
        Set(robot, "_timeBasedLerping", robot.GetComponent<TimeBasedLerping>());
        robot.gameObject.SetActive(true);
        var robots = Make<DDRobotsController>("robots");
        Set(robots, "_robotPrefab", robot.gameObject);
        Set(robots, "_robotBounds", 50f);
        foreach (var anchor in new[] { "_startingPositionAnchor", "_middlePositionAnchor", "_finalPositionAnchor" })
            Set(robots, anchor, Make<RectTransform>(anchor, robots.transform));
        ((Transform)Get(robots, "_finalPositionAnchor")).localPosition = new Vector3(500, 0, 0);

        // The division written out: dividend and divisor, and the template of the operands added
        // below them.
        var operation = Inactive<DDOperationController>("operation");
        var template = A70Operand<DDInteractiveOperand>("operand");
        template.gameObject.SetActive(false);
        Set(operation, "_operandTemplate", template.gameObject);
        Set(operation, "_separatorTemplate", new GameObject("separator"));
        Set(operation, "_remaindersColumn", Make<RectTransform>("remainders", operation.transform));
        Set(operation, "_coefficientsColumn", Make<RectTransform>("coefficients", operation.transform));
        Set(operation, "_dividend", A70Operand<DDOperand>("dividend"));
        Set(operation, "_divisor", A70Operand<DDOperand>("divisor"));
        var line = Make<Image>("remainder line", operation.transform);
        Set(operation, "_remainderLine", line.transform);
        Set(operation, "_remainderLineImage", line);
        Set(operation, "_canvas", operation.gameObject.AddComponent<Canvas>());
        operation.gameObject.SetActive(true);

        var finished = Make<A70DistributionPanel>("distribution finished");
        parts.Yes = Make<Button>("yes", finished.transform);
        parts.No = Make<Button>("no", finished.transform);
        Set(finished, "_gameObject", finished.gameObject);
        Set(finished, "_animator", finished.gameObject.AddComponent<Animator>());
        Set(finished, "_yesButton", parts.Yes);
        Set(finished, "_noButton", parts.No);
        Set(finished, "_buttonCanvases", new[] { parts.Yes.gameObject.AddComponent<Canvas>(), parts.No.gameObject.AddComponent<Canvas>() });
        Set(finished, "_canvas", finished.gameObject.AddComponent<Canvas>());
        Set(finished, "_backgroundCanvas", Make<Canvas>("background", finished.transform));

        var questions = Inactive<A70QuestionsPanel>("questions");
        Set(questions, "_gameObject", questions.gameObject);
        Set(questions, "_animator", questions.gameObject.AddComponent<Animator>());
        Set(questions, "_questionPanels", Enumerable.Range(0, 2).Select(i =>
        {
            var question = new A70Question();
            Set(question, "_textField", Make<TextMeshProUGUI>("question " + i, questions.transform));
            Set(question, "_inputField", Input("answer " + i));
            return question;
        }).ToArray());
        Set(questions, "_canvas", questions.gameObject.AddComponent<Canvas>());
        Set(questions, "_backgroundCanvas", Make<Canvas>("background", questions.transform));
        questions.gameObject.SetActive(true);

        var baffle = Inactive<A70HelpBaffle>("help baffle");
        parts.Hint = baffle.gameObject.AddComponent<TextMeshProUGUI>();
        Set(baffle, "_gameObject", baffle.gameObject);
        Set(baffle, "_textTranslator", baffle.gameObject.AddComponent<Core.TranslationModule.Components.TextTranslator>());
        Set(baffle, "_soundTranslator", baffle.gameObject.AddComponent<Core.TranslationModule.Components.SoundTranslator>());
        baffle.gameObject.SetActive(true);

        var hand = Make<A70HandController>("hand");
        Set(hand, "_tutorialHandAnimation", Hands());
        Set(hand, "_submitButtonElement", Make<Button>("submit button"));

        var dependencies = Make<A70Dependencies>("dependencies");
        Set(dependencies, "_gridController", parts.Grid);
        Set(dependencies, "_robotsController", robots);
        Set(dependencies, "_operationController", operation);
        Set(dependencies, "_painterController", Make<DDPainterController>("painter"));
        Set(dependencies, "_activityComposer", composer);
        Set(dependencies, "_distributionFinishedPanel", finished);
        Set(dependencies, "_questionsPanel", questions);
        Set(dependencies, "_helpBaffle", baffle);
        Set(dependencies, "_handController", hand);
        Set(controller, "_dependencies", dependencies);
        Set(controller, "_submitButtonGameObject", screen.UI.SubmitButton.gameObject);
        Set(controller, "_widgetsButton", Make<Button>("widgets"));
        Set(controller, "_lightAnimator", new GameObject("light").AddComponent<Animator>());
        return parts;
    }

    /// <summary>An operand of the division: its field, its frame image and layout.</summary>
    internal static T A70Operand<T>(string name) where T : DDOperand
    {
        var operand = Inactive<T>(name);
        var field = Input(name + " field");
        field.transform.SetParent(operand.transform);
        object image = new DDInputImage();
        Set(image, "_image", field.GetComponent<Image>());
        Set(operand, "_inputField", field);
        Set(operand, "_inputFieldImage", image);
        Set(operand, "_animator", operand.gameObject.AddComponent<Animator>());
        Set(operand, "_gameObject", operand.gameObject);
        Set(operand, "_transform", operand.transform);
        Set(operand, "_rectTransform", operand.transform);
        Set(operand, "_attachedTextRectTransform", field.AttachedText.transform);
        Set(operand, "_horizontalLayoutGroup", operand.gameObject.AddComponent<HorizontalLayoutGroup>());
        if (operand is DDInteractiveOperand)
        {
            Set(operand, "_operatorText", Make<TextMeshProUGUI>("operator", operand.transform));
            Set(operand, "_operationLine", Make<Image>("line", operand.transform));
            Set(operand, "_remainderAnchor", Make<RectTransform>("anchor", operand.transform));
        }
        operand.gameObject.SetActive(true);
        return operand;
    }
}
