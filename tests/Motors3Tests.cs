/*
 * Builds motor controllers from bare GameObjects, fills their serialized private fields by
 * reflection, then drives their private generation and checking steps and asserts on what ends up
 * on screen. Most tests build the same object graph: a controller, a statement object carrying
 * text and sound translators, a dependencies object that points back at the controller, and the
 * pieces each motor needs, such as buttons, dice, a spinner, a chart or draggable balls. The
 * helpers create objects inactive, so their components can be filled in before Unity runs Awake or
 * OnEnable. The tests then call the controller's steps directly, in the order they need. Because
 * generation is random except where a seed is set, the assertions check ranges, distinct values
 * and the correct answer rather than fixed numbers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contents.AppletControllers.A3.Components;
using Contents.Motors.Commons;
using Contents.Motors.MSU;
using Contents.Motors.Shared;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Motors (second half, rest): the multiple-choice motor, probability and the vertical operations.
public partial class Motors3Tests : SceneTest
{
    /// <summary>
    /// xUnit creates a new instance of the class for every test method, so Runtime.Reset runs once
    /// before each fact.
    /// </summary>
    public Motors3Tests()
    {
        Runtime.Reset();
    }

    /// <summary>
    /// Finds the first instance method, public or not, whose name matches and whose parameter count
    /// equals the number of arguments, and invokes it. Overloads are told apart only by that count.
    /// If nothing matches, First throws. The return value comes back boxed, or null for a void
    /// method.
    /// </summary>
    private static object Call(object target, string method, params object[] arguments) =>
        target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .First(m => m.Name == method && m.GetParameters().Length == arguments.Length).Invoke(target, arguments);

    /// <summary>
    /// The GameObject is created with a RectTransform and deactivated before AddComponent, so T's
    /// Awake and OnEnable wait until the caller activates it. With no parent, the object stays at
    /// the scene root.
    /// </summary>
    private static T Inactive<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>The answer button prefab of the multiple-choice motor.</summary>
    private static GameObject MsuButtonPrefab()
    {
        // The button stays inactive until every reference below is set. It is activated only at
        // the end, so its start-up code sees a complete button.
        var button = Inactive<MSUButton>("answer button");
        var go = button.gameObject;
        var animations = go.AddComponent<MSUButtonAnimations>();
        // The clips holder is read out as an object, changed, and then written back. If the field
        // holds a value type, the changes would otherwise stay on a boxed copy and never reach the
        // component.
        object clips = GetFieldValue(animations, "_animationClips");
        Set(clips, "_hideAnimationClip", new AnimationClip());
        Set(clips, "_correctAnimationClip", new AnimationClip());
        Set(animations, "_animationClips", clips);
        // A fresh ScriptableObject with default values. The test never sets any colours on it.
        var colors = ScriptableObject.CreateInstance<ButtonColorConfiguration>();
        Set(button, "_instantiationParent", Make<RectTransform>("content", go.transform));
        Set(button, "_textField", Make<TextMeshProUGUI>("text", go.transform));
        Set(button, "_image", Make<Image>("image", go.transform));
        Set(button, "_buttonAnimations", animations);
        Set(button, "_button", go.AddComponent<Button>());
        Set(button, "_animator", go.AddComponent<Animator>());
        Set(button, "_buttonImage", go.AddComponent<Image>());
        Set(button, "_colorConfiguration", colors);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Walks up the base types because Type.GetField does not return private fields declared on a
    /// base class, even with NonPublic. The most derived declaration wins. If no type in the chain
    /// has the field, info stays null and GetValue throws a NullReferenceException.
    /// </summary>
    private static object GetFieldValue(object target, string field)
    {
        var type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            type = type.BaseType;
        }
        return info.GetValue(target);
    }

    /// <summary>Numbers drawn as dice (one die per face up to six) or as hands.</summary>
    private static NumberAsSprites NumberSprites()
    {
        var sprites = Make<NumberAsSprites>("number as sprites");
        var dice = Inactive<NumberAsDices>("dice");
        var die = Inactive<DiceController>("die", dice.transform);
        // The reference die gets seven dot Images. The multiple-choice test reads a die's value
        // back as the number of these that are enabled.
        Set(die, "_dotsList", Enumerable.Range(0, 7).Select(i => Make<Image>("dot" + i, die.transform)).ToArray());
        Set(die, "_parentImage", die.gameObject.AddComponent<Image>());
        Set(die, "_diceRectTransform", die.GetComponent<RectTransform>());
        Set(dice, "_referenceDice", die);
        Set(dice, "_horizontalLayout", Make<HorizontalLayoutGroup>("row", dice.transform));
        Set(dice, "_verticalLayout", Make<VerticalLayoutGroup>("column", dice.transform));
        Set(dice, "parentTransform", dice.GetComponent<RectTransform>());
        Set(sprites, "_numberAsDice", dice.gameObject);
        var hands = Inactive<NumberAsHands>("hands");
        Set(hands, "_horizontalLayout", Make<HorizontalLayoutGroup>("row", hands.transform));
        var hand = Inactive<Image>("hand", hands.transform);
        Set(hands, "_referenceImage", hand);
        // Range(0, 6) gives representations for the values 0 through 5, each holding a single
        // sprite.
        Set(hands, "_numberRepresentations", Enumerable.Range(0, 6).Select(n =>
        {
            var representation = new NumberRepresentation();
            Set(representation, "_numberValue", n);
            Set(representation, "_numberAsSprite", new List<Sprite> { Sprite.Create(null, new Rect(), Vector2.zero) });
            return representation;
        }).ToList());
        Set(sprites, "_numberAsHands", hands.gameObject);
        return sprites;
    }

    /// <summary>The activity screen pieces the motor locks while its buttons animate.</summary>
    private static ActivityUI LockableUI()
    {
        var ui = Inactive<ActivityUI>("activity ui");
        // Each string is used twice: as the name of the field to fill and as the name of the new
        // GameObject.
        foreach (var button in new[] { "_audioButton", "_submitButton", "_manipulativeZoneButton", "_tutorialButton" })
            Set(ui, button, Make<UIComponent>(button));
        Set(ui, "_pauseComponent", Inactive<UIPauseComponent>("pause"));
        Set(ui, "_helpComponentPro", Inactive<UIHelpComponentPro>("help"));
        Set(ui, "_inputField", Inactive<QuavezoInputField>("input"));
        Set(ui, "_uiTransitionPanelComponent", Inactive<UITransitionPanelComponent>("transition"));
        return ui;
    }

    [Fact]
    public void MultipleChoiceMotorAsksANumberShowsItAsDiceOnTheButtonsAndChecksTheTappedOne()
    {
        // The controller is never activated, so none of its own start-up runs. InitializeScripts
        // and AddListeners are called by hand further down.
        var controller = Inactive<MSUController>("msu");
        // The variation number is set before the variations manager is created and loads its
        // variation.
        typeof(MSUController).GetProperty("CurrentVariation").SetValue(controller, 735);
        Set(controller, "_activityUI", LockableUI());
        var statementObject = new GameObject("statement");
        statementObject.AddComponent<TextMeshProUGUI>();
        var translator = statementObject.AddComponent<TextTranslator>();
        statementObject.AddComponent<SoundTranslator>();
        Set(controller, "_statementTextComponent", statementObject.AddComponent<UIStatementTextComponent>());
        var dependencies = Make<MSUDependencies>("dependencies");
        var template = new GameObject("text template");
        template.AddComponent<TextMeshProUGUI>();
        var display = new GameObject("display").transform;
        Set(dependencies, "_motorController", controller);
        Set(dependencies, "_textTemplate", template);
        Set(dependencies, "_displayZone", display);
        Set(dependencies, "_numberAsSprites", NumberSprites());
        var buttonsObject = new GameObject("buttons");
        var templates = buttonsObject.AddComponent<MSUButtonTemplates>();
        Set(templates, "_answerButtonTemplate01B", MsuButtonPrefab());
        var buttons = buttonsObject.AddComponent<MSUButtonHandler>();
        object squared = new MSUButtonHandler.LayoutParent();
        var layout = new GameObject("squared layout");
        Set(squared, "_gameObject", layout);
        Set(squared, "_transform", layout.transform);
        Set(buttons, "_squaredParent", squared);
        Set(buttons, "_buttonTemplates", templates);
        Set(controller, "_buttonsHandler", buttons);
        Set(controller, "_backgroundHandler", Make<MSUBackgroundHandler>("background"));
        Set(controller, "_dependencies", dependencies);
        Set(controller, "_pauseButton", Make<Button>("pause button"));
        Set(controller, "_widgetsButton", Make<Button>("widgets button"));
        // The variations manager is read only after InitializeScripts, which is where it has to
        // exist.
        Call(controller, "InitializeScripts");
        Call(controller, "AddListeners");
        var manager = (MSUVariationsManager)GetFieldValue(controller, "_variationsManager");
        var loaded = false;
        // The assertion shows that the completion callback ran before InitializeVariation
        // returned.
        manager.InitializeVariation(() => loaded = true);
        Assert.True(loaded);

        // Variation 735: a number from 1 to 3 written in the middle, three buttons of dice.
        void NextStatement()
        {
            // The five steps that move the controller on to a fresh statement, in this order. The
            // second call must give a different number and switch the answers from dice to hands.
            Call(controller, "ResetLastStatement");
            Call(controller, "UpdateCurrentStatement");
            Call(controller, "ApplyStepsConfiguration");
            Call(controller, "GenerateVariation");
            Call(controller, "ApplyStatementText");
        }
        NextStatement();
        // int.Parse throws if the shown text is not a plain integer, which fails the test.
        var shown = display.GetComponentInChildren<TextMeshProUGUI>().text;
        var asked = int.Parse(shown);
        Assert.InRange(asked, 1, 3);
        Assert.Equal("C417", translator.Id);
        // The statement's single parameter is the asked number, converted with ValueToId.
        Assert.Equal(new[] { TextTranslator.ValueToId(asked) }, translator.Parameters);
        var current = controller.CurrentButtons;
        Assert.Equal(3, current.Count);
        // Sums the enabled dots over every die under a button's content parent. If the field is
        // not an Image array, that die counts as 0. For example, one die with two enabled dots out
        // of seven gives 2.
        int Dots(MSUButton button) => button.InstantiationParent.GetComponentsInChildren<DiceController>()
            .Sum(d => GetFieldValue(d, "_dotsList") is Image[] dots ? dots.Count(i => i.enabled) : 0);
        // Three different totals on three buttons means no two answers show the same quantity. The
        // correct button's total must equal the asked number.
        Assert.Equal(3, current.Select(Dots).Distinct().Count());
        var right = current.Single(b => b.Id == controller.CorrectId);
        Assert.Equal(asked, Dots(right));

        // A wrong tap: the tapped button fails and leaves the game, the others stay.
        var wrong = current.First(b => b != right);
        // Invoking onClick runs the button's listeners directly, without the event system.
        wrong.GetComponent<Button>().onClick.Invoke();
        Assert.False((bool)GetFieldValue(controller, "_lastResult"));
        Assert.True(wrong.Animator.IsTriggerSet("FailHide"));
        Assert.DoesNotContain(wrong, controller.CurrentButtons);
        // The first tap locks the UI, and the lock is what makes the next tap be ignored.
        Assert.True(controller.UI.IsLocked);

        // Taps while the buttons animate are not taken.
        right.GetComponent<Button>().onClick.Invoke();
        // _lastResult still holds false from the wrong tap, which shows the locked tap was not
        // evaluated.
        Assert.False((bool)GetFieldValue(controller, "_lastResult"));

        // The right tap once the animation is over.
        controller.UI.UnLock();
        right.GetComponent<Button>().onClick.Invoke();
        Assert.True((bool)GetFieldValue(controller, "_lastResult"));
        Assert.True(right.Animator.IsTriggerSet("Correct"));

        // The next statement asks another number, now shown with hands.
        controller.UI.UnLock();
        NextStatement();
        var next = int.Parse(display.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.NotEqual(asked, next);
        Assert.Equal(new[] { TextTranslator.ValueToId(next) }, translator.Parameters);
        Assert.Equal(3, controller.CurrentButtons.Count);
        // Not one die remains under any button, because the answers are now drawn as hands.
        Assert.Empty(controller.CurrentButtons.SelectMany(b => b.InstantiationParent.GetComponentsInChildren<DiceController>()));

        // Answers written in different sizes end in the smallest one, fixed.
        for (var i = 0; i < 3; i++)
            controller.CurrentButtons[i].TextField.fontSize = 60 + 10 * i;
        // The coroutine is drained by calling MoveNext until it returns false, without a
        // MonoBehaviour running it, so any yields pass at once. Starting from 60, 70 and 80, every
        // button ends at 60 with auto sizing turned off.
        var sizing = (System.Collections.IEnumerator)Call(controller.HelpController, "SetMaxTextSizeForAllButtonsCoroutine");
        while (sizing.MoveNext())
        {
        }
        Assert.All(controller.CurrentButtons, b => Assert.Equal(60, b.TextField.fontSize));
        Assert.All(controller.CurrentButtons, b => Assert.False(b.TextField.enableAutoSizing));
    }

    [Fact]
    public void MotorsUnlockOnceTheButtonsHiddenAfterTheirAnimationsAreGone()
    {
        // The instance is not kept. The test depends only on what its constructor sets up.
        new UILockHandler();
        var finished = 0;
        // Counts how many times OnAllAnimatedActionsFinished is raised.
        Core.EventManager.EventManager.AddListener<OnAllAnimatedActionsFinished>(_ => finished++);

        // A wrong tap: the buttons animate, then the wrong ones hide; all is done once the hiding ends.
        Core.EventManager.EventManager.TriggerEvent(new OnAdditionalEventStart());
        Core.EventManager.EventManager.TriggerEvent(new OnAnimatedActionStart());
        Core.EventManager.EventManager.TriggerEvent(new OnAnimatedActionFinish());
        // One animated action has both started and finished, but the additional event is still
        // open, so nothing is reported yet.
        Assert.Equal(0, finished);
        Core.EventManager.EventManager.TriggerEvent(new OnAdditionalEventFinished());
        // Closing the additional event raises the finished event exactly once.
        Assert.Equal(1, finished);
    }

    [Fact]
    public void ProbabilityQuestionsDrawTheSpinnerAndTheBallsAndGradeTheLikelyColour()
    {
        // Motor 1 plays the probability blocks: its boxes, the spinner and the ball box.
        var motor = Inactive<Motor1Controller>("motor 1");
        var statementObject = new GameObject("statement");
        statementObject.AddComponent<TextMeshProUGUI>();
        var translator = statementObject.AddComponent<TextTranslator>();
        statementObject.AddComponent<SoundTranslator>();
        Set(motor, "_statementTextComponent", statementObject.AddComponent<UIStatementTextComponent>());
        // The dependencies point at the resources and at the motor, and the motor points back at
        // the dependencies.
        var dependencies = Make<Contents.Motors.Motor1.DependenciesM1>("dependencies");
        var resources = Make<Contents.Motors.Motor1.ResourcesManagerM1>("resources");
        Set(dependencies, "_resources", resources);
        Set(dependencies, "_motorController", motor);
        Set(resources, "_additionalStatementText", Make<TextMeshProUGUI>("additional text"));
        var options = new GameObject("options");
        // Four answer boxes, each with a paper Image whose colour shows the grading and a text
        // field.
        var boxes = Enumerable.Range(0, 4).Select(i =>
        {
            var box = Make<Contents.Motors.Motor1.Motor1ButtonComponents>("box " + i, options.transform);
            Set(box, "_paper", Make<Image>("paper", box.transform));
            Set(box, "_text", Make<TextMeshProUGUI>("text", box.transform));
            return box;
        }).ToArray();
        Set(resources, "_motor1ButtonComponents", boxes);
        Set(motor, "_dependencies", dependencies);
        Set(motor, "_opcionsPare", options);
        // Nine slot transforms where the motor can place its buttons.
        Set(motor, "_buttonPostions", Enumerable.Range(0, 9).Select(i => new GameObject("slot " + i).transform).ToArray());
        var roulette = Make<Contents.Motors.Probability.ProbabilityMeasurerRoulette>("roulette");
        var spinner = new GameObject("spinner");
        // The spinner starts inactive, so its active state after generation shows the variation
        // turned it on.
        spinner.SetActive(false);
        // Two fill Images, blue and yellow. The green share is whatever the two leave over, up to
        // 1.
        var fills = new[] { Make<Image>("blue"), Make<Image>("yellow") };
        Set(roulette, "_roulette", spinner);
        Set(roulette, "_rouletteColors", fills);
        Set(dependencies, "_probabilityMeasurerRoulette", roulette);
        var balls = Make<Contents.Motors.Probability.BallQuantityProbabilityMeasurer>("ball box");
        var ball = new GameObject("ball");
        Make<Image>("ball image", ball.transform);
        var grid = Make<GridLayoutGroup>("balls");
        Set(balls, "_ballPrefab", ball);
        Set(balls, "_gridLayout", grid);
        Set(balls, "_colors", new Color32[] { new Color32(255, 0, 0, 255) });
        Set(balls, "_eventText", Make<TextMeshProUGUI>("event"));
        Set(dependencies, "_ballQuantityProbabilityMeasurer", balls);
        var manager = new Contents.Motors.Motor1.VariationsManagerM1(dependencies);

        // Puts a statement and a selected box index into the motor and asks IsInputOk for the
        // verdict. The same call colours the selected box's paper, which the assertions read
        // afterwards.
        bool Grade(Motor1Controller.Statement statement, int box)
        {
            Set(motor, "_targetStatement", statement);
            Set(motor, "_selectedResult", box);
            return (bool)Call(motor, "IsInputOk");
        }

        // Variation 233: blue, yellow and green shares of a spinner; the most likely one is asked.
        var spin = manager.GenerateVariation("233");
        Assert.True(spinner.activeSelf);
        Assert.Equal("S922", translator.Id);
        // Only three colours are asked about, so the fourth box is hidden.
        Assert.False(boxes[3].gameObject.activeSelf);
        var blue = fills[0].fillAmount;
        var yellow = fills[1].fillAmount;
        // The shares are ordered blue, green, yellow, matching the order of the boxes. For
        // example, blue 0.5 and yellow 0.2 give green 0.3, so likely is 0.
        var shares = new[] { blue, 1f - blue - yellow, yellow };
        var likely = System.Array.IndexOf(shares, shares.Max());
        // Three distinct shares mean there is a single maximum, so the IndexOf result is
        // unambiguous.
        Assert.Equal(3, shares.Distinct().Count());
        Assert.True(Grade(spin, likely));
        Assert.Equal(Color.green, boxes[likely].Paper.color);
        // (likely + 1) % 3 is always one of the other two boxes. For example, likely 2 gives box
        // 0.
        Assert.False(Grade(spin, (likely + 1) % 3));
        Assert.Equal(Color.red, boxes[(likely + 1) % 3].Paper.color);

        // Variation 230: four balls, some white; a sure draw is the first box, a possible one the second.
        var draw = manager.GenerateVariation("230");
        Assert.Equal("S921", translator.Id);
        // Every Image under the grid is one ball's image, so the colour list has one entry per
        // drawn ball.
        var colours = grid.GetComponentsInChildren<Image>().Select(i => i.color).ToList();
        Assert.Equal(4, colours.Count);
        var white = colours.Count(c => c == Color.white);
        // Four white balls make the draw sure, which is box 0. Anything else is box 1. Box 2 is
        // never right for these draws.
        Assert.True(Grade(draw, white == 4 ? 0 : 1));
        Assert.False(Grade(draw, 2));
    }

    [Fact]
    public void BarChartSecondQuestionOffersTheLowestColumnAndThreeOthers()
    {
        var motor = Inactive<Motor1Controller>("motor 1");
        var statementObject = new GameObject("statement");
        statementObject.AddComponent<TextMeshProUGUI>();
        var translator = statementObject.AddComponent<TextTranslator>();
        statementObject.AddComponent<SoundTranslator>();
        Set(motor, "_statementTextComponent", statementObject.AddComponent<UIStatementTextComponent>());
        var dependencies = Make<Contents.Motors.Motor1.DependenciesM1>("dependencies");
        var resources = Make<Contents.Motors.Motor1.ResourcesManagerM1>("resources");
        var options = new GameObject("options");
        Set(resources, "_motor1ButtonComponents", Enumerable.Range(0, 4).Select(i => Make<Contents.Motors.Motor1.Motor1ButtonComponents>("box " + i, options.transform)).ToArray());
        Set(motor, "_dependencies", dependencies);
        Set(motor, "_opcionsPare", options);
        // Only four slots here, since the chart question offers four answers.
        Set(motor, "_buttonPostions", Enumerable.Range(0, 4).Select(i => new GameObject("slot " + i).transform).ToArray());
        Set(dependencies, "_resources", resources);
        Set(dependencies, "_motorController", motor);
        var chart = Make<GraphicsGenerator>("chart");
        var columns = new[] { "Mon", "Tue", "Wed", "Thu", "Fri" }.Select(d => new GraphicsGenerator.Column { Identifier = d }).ToArray();
        // IdColumnLowestValue 2 points at the third column, "Wed", which is the answer the test
        // expects.
        Set(chart, "_grid", new GraphicsGenerator.Grid { Columns = columns, IdColumnLowestValue = 2 });
        object questions = new GraphicsGenerator.Statement();
        Set(questions, "_secondQuestion", "S2");
        Set(chart, "_actualStatement", questions);
        Set(dependencies, "_graphicsGenerator", chart);
        var block = new Contents.Motors.Motor1.E12VariationBlock();
        // A counter of 1 makes the block ask the chart's second question, whose id "S2" then shows
        // up on the translator.
        Set(block, "_statementCounter", 1);

        // With this seed the first distractor's draw is the top of its range, which a float range includes.
        Random.InitState(30477794);
        var statement = block.GenerateVariation("340", dependencies);
        Assert.Equal("S2", translator.Id);
        var answers = new[] { statement._OP1Text, statement._OP2Text, statement._OP3Text, statement._OP4Text };
        var right = new[] { statement._OP1Correcta, statement._OP2Correcta, statement._OP3Correcta, statement._OP4Correcta };
        // The correct answer is found through the single true flag. If no flag is true, IndexOf
        // gives -1 and the indexing throws.
        Assert.Equal("Wed", answers[System.Array.IndexOf(right, true)]);
        Assert.Equal(4, answers.Distinct().Count());
        // The four answers are four different days, all taken from the chart's five columns.
        Assert.Subset(new HashSet<string> { "Mon", "Tue", "Wed", "Thu", "Fri" }, answers.ToHashSet());
    }

    /// <summary>
    /// Builds a RangeValue with its minimum and maximum set directly.
    /// </summary>
    private static Contents.Motors.PAES.RangeValue Range(float min, float max)
    {
        var range = new Contents.Motors.PAES.RangeValue();
        Set(range, "_minRange", min);
        Set(range, "_maxRange", max);
        return range;
    }

    [Fact]
    public void VerticalOperationsScreenAsksSubtractionsAndMultiplicationsAndChecksTheTypedResult()
    {
        // The screen's statements of pack 0: a subtraction of whole numbers, a multiplication with a reminder.
        Contents.Motors.PAES.SerializedStatement Statement(Contents.Motors.PAES.ScriptableOperation operation, float min, float max)
        {
            Set(operation, "_firstRange", Range(min, max));
            Set(operation, "_defineTwoParameters", true);
            Set(operation, "_secondRange", Range(min, max));
            var statement = ScriptableObject.CreateInstance<Contents.Motors.PAES.SerializedStatement>();
            Set(statement, "_operation", operation);
            Set(statement, "_questionId", "C900");
            Set(statement, "_valueAsking", Contents.Motors.PAES.Types.Answer.C);
            return statement;
        }
        var multiplication = ScriptableObject.CreateInstance<Contents.Motors.PAES.ScriptableMultiplication>();
        Set(multiplication, "_addReminder", true);
        var statements = new[]
        {
            Statement(ScriptableObject.CreateInstance<Contents.Motors.PAES.ScriptableSubtraction>(), 10, 99),
            Statement(multiplication, 2, 9),
        };

        var screen = Inactive<Contents.Motors.PAES.StatementBuilder>("paes");
        var question = new GameObject("question");
        question.AddComponent<TextMeshProUGUI>();
        var translator = question.AddComponent<TextTranslator>();
        var sound = question.AddComponent<SoundTranslator>();
        Set(screen, "_questionField", sound);
        ((Dictionary<int, Contents.Motors.PAES.SerializedStatement[]>)GetFieldValue(screen, "_statements")).Add(0, statements);
        Call(screen, "InitOperations");
        var selector = Make<Contents.Motors.PAES.OptionSelector>("options");
        var input = Inactive<QuavezoInputField>("input");
        Set(input, "_attachedText", input.gameObject.AddComponent<TextMeshProUGUI>());
        // The input is activated only after its attached text is set.
        input.gameObject.SetActive(true);
        Set(selector, "_inputField", input);

        // As the screen loads each statement: the operation of its type generated, the question shown.
        Contents.Motors.PAES.Operation Load()
        {
            // Moves the counter on, then reads the current operation and statement data through
            // non-public properties. It generates the operation from that data and writes the
            // question text last, so the text shows the new values.
            Call(screen, "IncrementCounter");
            var operation = (Contents.Motors.PAES.Operation)typeof(Contents.Motors.PAES.StatementBuilder)
                .GetProperty("ActualOperation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
            operation.GenerateNewOperation((Contents.Motors.PAES.SerializedStatement)typeof(Contents.Motors.PAES.StatementBuilder)
                .GetProperty("CurrentStatementData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen));
            Call(screen, "SetStatementText");
            return operation;
        }
        Contents.Motors.PAES.Operation current = null;
        // Writes the value into the input as the UI would show it, then asks the selector whether
        // that text matches the operation's result.
        bool Typed(float value)
        {
            input.Text = Utils.UtilFunctions.NumberToString(value);
            return selector.CheckCorrectAnswer(current.Result);
        }
        // Starting at -1 means the first IncrementCounter gives the first statement, the
        // subtraction asserted below.
        Set(screen, "_statementCounter", -1);

        // The subtraction: the bigger number on top, the difference asked.
        current = Load();
        Assert.IsType<Contents.Motors.PAES.Subtraction>(current);
        var a = current.Values[Contents.Motors.PAES.Types.Answer.A];
        var b = current.Values[Contents.Motors.PAES.Types.Answer.B];
        Assert.True(a >= b);
        // With both operands in 10 to 99 and a ≥ b, the difference lies between 0 and 89.
        Assert.Equal(a - b, current.Result);
        Assert.Equal("C900", translator.Id);
        Assert.Equal(new[] { TextTranslator.ValueToId((int)a), TextTranslator.ValueToId((int)b) }, translator.Parameters);
        Assert.True(Typed(a - b));
        // Since a ≥ b, b - a - 1 is at most -1 and can never equal a - b. For example, a 50 and b
        // 20 give 30 against -31.
        Assert.False(Typed(b - a - 1));

        // The multiplication: the product plus a reminder smaller than the first factor.
        current = Load();
        Assert.IsType<Contents.Motors.PAES.Multiplication>(current);
        a = current.Values[Contents.Motors.PAES.Types.Answer.A];
        b = current.Values[Contents.Motors.PAES.Types.Answer.B];
        var reminder = current.Values[Contents.Motors.PAES.Types.Answer.R];
        // For example, a 7, b 4 and reminder 3 give a result of 31.
        Assert.InRange(reminder, 0, a - 1);
        Assert.Equal(a * b + reminder, current.Result);
        Assert.True(Typed(a * b + reminder));
        Assert.False(Typed(a * b + reminder + 1));
        input.Text = "";
        // An empty input never counts as a correct answer.
        Assert.False(selector.CheckCorrectAnswer(current.Result));
    }

    [Fact]
    public void RomanNumeralsMotorPairsHalvesAndWritesSumsThatAddUpToTheirRow()
    {
        var controller = Inactive<Contents.Motors.Motor4.Motor4Controller>("motor 4");
        var statementObject = new GameObject("statement");
        statementObject.AddComponent<TextMeshProUGUI>();
        var translator = statementObject.AddComponent<TextTranslator>();
        statementObject.AddComponent<SoundTranslator>();
        Set(controller, "_statementTextComponent", statementObject.AddComponent<UIStatementTextComponent>());
        var dependencies = Make<Contents.Motors.Motor4.M4Dependencies>("dependencies");
        Set(dependencies, "_motorController", controller);
        var manager = new Contents.Motors.Motor4.M4VariationsManager(dependencies);
        // Converts a Roman numeral text to its integer value.
        int Roman(string text) => Utils.UtilFunctions.RomanToDecimal(text);

        // Variation 475: four even numbers and their halves; each relation joins a number to its half.
        var halves = manager.GenerateVariation("475");
        Assert.Equal("S3282", translator.Id);
        Assert.Equal(4, halves._relations.Length);
        foreach (var relation in halves._relations)
        {
            // Each relation holds two burrow indices. Sorting their values puts the half first, so
            // XII and VI become 6 and 12.
            var pair = relation.Relation.Select(i => Roman(halves._burrows[i]._text)).OrderBy(n => n).ToArray();
            Assert.Equal(2 * pair[0], pair[1]);
            Assert.InRange(pair[1], 2, 100);
        }

        // Variation 477: rows of a sum, its result and another sum with the same result.
        var sums = manager.GenerateVariation("477");
        Assert.Equal("S3404", translator.Id);
        // BurrowPositions maps the row slots to burrow indices. Stepping by 3 over twelve slots
        // reads four rows, each made of a sum, its result and a second sum.
        var positions = controller.BurrowPositions;
        var results = new List<int>();
        for (var row = 0; row < 12; row += 3)
        {
            // Splits on '+', drops line breaks and converts each term. For example, "X+\nV" gives
            // [10, 5].
            int[] Terms(string text) => text.Split('+').Select(t => Roman(t.Replace("\n", ""))).ToArray();
            var first = Terms(sums._burrows[positions[row]]._text);
            var result = Roman(sums._burrows[positions[row + 1]]._text);
            var second = Terms(sums._burrows[positions[row + 2]]._text);
            Assert.InRange(result, 4, 49);
            Assert.Equal(result, first.Sum());
            Assert.Equal(result, second.Sum());
            Assert.All(first.Concat(second), t => Assert.True(t >= 1));
            // The two sums of a row must start with different terms.
            Assert.NotEqual(first[0], second[0]);
            results.Add(result);
        }
        // No two rows share a result.
        Assert.Equal(4, results.Distinct().Count());
    }
    [Fact]
    public void RomanBallsMotorGivesEachBallTheGoalOfItsNumeralAndSendsBackTheMisplacedOnes()
    {
        var controller = Inactive<Contents.Motors.Motor8.Motor8Controller>("motor 8");
        var ui = Inactive<ActivityUI>("activity ui");
        Set(ui, "_submitButton", Make<UIComponent>("submit"));
        Set(controller, "_activityUI", ui);
        var statementObject = new GameObject("statement");
        statementObject.AddComponent<TextMeshProUGUI>();
        statementObject.AddComponent<TextTranslator>();
        statementObject.AddComponent<SoundTranslator>();
        Set(controller, "_statementTextComponent", statementObject.AddComponent<UIStatementTextComponent>());
        // Marks the tutorial as played for the motor.
        Set(controller, "_hasTutorialBeenPlayed", true);
        var dependencies = Make<Contents.Motors.Motor8.M8Dependencies>("dependencies");
        var resources = Make<Contents.Motors.Motor8.M8ResourcesManager>("resources");
        Set(dependencies, "_resources", resources);
        Set(dependencies, "_motorController", controller);
        Set(resources, "_tutorial", Inactive<Contents.Tools.SmartDraggAnimationController>("tutorial"));
        var panel = Make<Contents.Motors.Motor8.A108Distribution>("A108");
        var balls = Enumerable.Range(0, 4).Select(i =>
        {
            var ball = Make<Contents.Tools.DraggCaseText>("ball " + i);
            Set(ball, "_text", ball.gameObject.AddComponent<TextMeshProUGUI>());
            return ball;
        }).ToList();
        // Each goal gets a label child, so labels[i] belongs to goals[i].
        var goals = Enumerable.Range(0, 4).Select(i => Make<Contents.Tools.GoalCase>("goal " + i)).ToList();
        var labels = goals.Select(g => Make<TextMeshProUGUI>("label", g.transform)).ToArray();
        Set(panel, "_draggables", balls);
        Set(panel, "_goals", goals);
        Set(panel, "_labels", labels);
        Set(resources, "_a108ActivityPanel", panel);

        // Variation 534: numbers from 100 to 2999 on the balls, the same numbers in Roman numerals on the goals.
        var block = new Contents.Motors.Motor8.A108VariationBlock();
        // InitVariation has to come before GenerateVariation, which fills the balls and the goal
        // labels.
        block.InitVariation((int)Contents.Motors.Motor8.BlockId.A108_7, dependencies);
        block.GenerateVariation();
        var numbers = balls.Select(b => Utils.UtilFunctions.StringToInt(b.Text.text)).ToList();
        Assert.Equal(4, numbers.Distinct().Count());
        Assert.All(numbers, n => Assert.InRange(n, 100, 2999));
        foreach (var ball in balls)
            Assert.Equal(Utils.UtilFunctions.StringToInt(ball.Text.text), Utils.UtilFunctions.RomanToDecimal(labels[goals.IndexOf(ball.PredefinedGoalCase)].text));

        // Two balls on each other's goals: wrong; the help sends them back and keeps the right ones.
        balls[0].SendToGoal(balls[1].PredefinedGoalCase);
        balls[1].SendToGoal(balls[0].PredefinedGoalCase);
        balls[2].SendToGoal(balls[2].PredefinedGoalCase);
        balls[3].SendToGoal(balls[3].PredefinedGoalCase);
        Assert.False(block.IsResulOK());
        // Help takes the two misplaced balls off their goals. It locks ball 2 together with its
        // goal in place.
        block.Help(true);
        Assert.Null(balls[0].CurrentGoalCase);
        Assert.Null(balls[1].CurrentGoalCase);
        Assert.True(balls[2].IsLocked && balls[2].PredefinedGoalCase.IsGoalLocked);

        // Every ball on the goal of its numeral: right.
        balls[0].SendToGoal(balls[0].PredefinedGoalCase);
        balls[1].SendToGoal(balls[1].PredefinedGoalCase);
        Assert.True(block.IsResulOK());
    }

    [Fact]
    public void UnitsMotorJoinsEachMassAndCapacityWithItsEquivalentInAnotherUnit()
    {
        var controller = Inactive<Contents.Motors.Motor4.Motor4Controller>("motor 4");
        var statementObject = new GameObject("statement");
        statementObject.AddComponent<TextMeshProUGUI>();
        statementObject.AddComponent<TextTranslator>();
        statementObject.AddComponent<SoundTranslator>();
        Set(controller, "_statementTextComponent", statementObject.AddComponent<UIStatementTextComponent>());
        var dependencies = Make<Contents.Motors.Motor4.M4Dependencies>("dependencies");
        Set(dependencies, "_motorController", controller);
        var manager = new Contents.Motors.Motor4.M4VariationsManager(dependencies);
        // Factors that turn each unit into grams or litres. For example, a tonne is 1e6 grams.
        var units = new Dictionary<string, double>
        {
            ["t"] = 1e6, ["kg"] = 1e3, ["g"] = 1, ["dg"] = 0.1, ["cg"] = 0.01, ["mg"] = 0.001,
            ["hl"] = 100, ["l"] = 1, ["dl"] = 0.1, ["cl"] = 0.01, ["ml"] = 0.001,
        };
        var fractions = new Dictionary<string, double> { ["¼"] = 0.25, ["½"] = 0.5, ["¾"] = 0.75 };
        // Splits at the last space into a number and a unit. The number is one of the fraction
        // glyphs or is parsed by StringToFloat, then multiplied by the unit's factor, so "½ kg"
        // gives 500. Text with no space, or with an unknown unit, throws.
        double Quantity(string text)
        {
            var cut = text.LastIndexOf(' ');
            var number = text.Substring(0, cut).Trim();
            var value = fractions.TryGetValue(number, out var fraction) ? fraction : Utils.UtilFunctions.StringToFloat(number);
            return value * units[text.Substring(cut + 1)];
        }

        // Variation 276: masses from milligrams to kilograms; 296: capacities from centilitres to hectolitres.
        foreach (var variation in new[] { "276", "276", "276", "296", "296", "296" })
        {
            var statement = manager.GenerateVariation(variation);
            Assert.Equal(4, statement._relations.Length);
            var quantities = new List<double>();
            foreach (var relation in statement._relations)
            {
                var pair = relation.Relation.Select(i => statement._burrows[i]._text).ToArray();
                // The two sides of a relation must use different units.
                Assert.NotEqual(pair[0].Split(' ').Last(), pair[1].Split(' ').Last());
                // The quantities are compared to six decimal places, because products with factors
                // such as 0.001 carry floating-point rounding.
                Assert.Equal(Quantity(pair[0]), Quantity(pair[1]), 6);
                quantities.Add(Quantity(pair[0]));
            }
            // The four relations of a statement all stand for different quantities.
            Assert.Equal(4, quantities.Distinct().Count());
        }
    }
}
