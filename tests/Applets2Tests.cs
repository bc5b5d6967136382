/*
 * Tests that each applet controller starts as its scene starts it, shows a statement from its
 * pack, rejects a wrong answer and accepts a right one. Every test follows one order: build a
 * Screen with its text ids, create the controller on an inactive object, Join it to the screen,
 * assign its serialized fields by name, activate it, advance time through Runtime, then submit
 * answers and check CurrentStep, the progress bar, colours and texts. The constructor resets
 * Runtime and the session and saves the activity time limit, which Dispose writes back. The
 * helpers at the end build widgets as the scenes hold them, each kept inactive until its fields
 * are filled.
 */
using System.Linq;
using System.Reflection;
using Core.Contents;
using Core.TranslationModule;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Applet controllers: each applet started as its scene starts it, a statement from its
// pack, then a wrong and a right answer.
public partial class Applets2Tests : SceneTest, System.IDisposable
{
    /// <summary>
    /// The activity's max_duration as it stood right after the session reboot. A149 overwrites it,
    /// and Dispose restores this value.
    /// </summary>
    private readonly int _maxDuration;

    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test. max_duration
    /// is read only after RebootState, so the saved value is the rebooted one and not one left over
    /// from an earlier test.
    /// </summary>
    public Applets2Tests()
    {
        Runtime.Reset();
        Core.Others.SessionController.RebootState();
        _maxDuration = Core.Others.SessionController.CurrentActivity.max_duration;
    }

    // The time limit a test gave the activity is not left to the tests after it.
    public void Dispose() => Core.Others.SessionController.CurrentActivity.max_duration = _maxDuration;

    /// <summary>
    /// The X2 controller gets two statements: a first picture with two hidden objects and a second
    /// picture with one.
    /// </summary>
    [Fact]
    public void X2FindsEveryHiddenObjectOfTheStatementAndLoadsTheNextPicture()
    {
        var screen = new Screen("S798");
        var controller = Inactive<Contents.appletControllers.X2.X2Controller>("X2");
        screen.Join(controller, 0, 1, 1, 1);
        // Statement is a private nested type, so it is found through reflection.
        // Array.CreateInstance makes an array of that exact element type, which the _statements
        // field can hold where an object[] would not fit.
        var statementType = typeof(Contents.appletControllers.X2.X2Controller).GetNestedType("Statement", BindingFlags.NonPublic);
        var statements = System.Array.CreateInstance(statementType, 2);
        var pictures = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            pictures[i] = new GameObject("picture " + i);
            // The pictures start inactive, so an active picture later shows that the controller
            // opened it.
            pictures[i].SetActive(false);
            object statement = System.Activator.CreateInstance(statementType);
            Set(statement, "_mainImage", pictures[i]);
            // The second picture has one object fewer.
            Set(statement, "_objectSprites", i == 0 ? new[] { Sprite(), Sprite() } : new[] { Sprite() });
            Set(statement, "_solutions", new[] { new GameObject("solution").transform });
            statements.SetValue(statement, i);
        }
        // Each panel has an icon as its first child. The test reads that icon's sprite and checks
        // whether the panel is still shown.
        var panels = Enumerable.Range(0, 2).Select(i =>
        {
            var panel = Make<Image>("panel " + i);
            Make<Image>("icon", panel.transform);
            return panel;
        }).ToArray();
        // The sprite the controller puts on a panel once its object is found. Assert.Same checks
        // that it is this very instance.
        var found = Sprite();
        Set(controller, "_statements", statements);
        Set(controller, "_objectPanels", panels);
        Set(controller, "_correctSprite", found);
        Set(controller, "_handImage", new GameObject("hand"));
        controller.gameObject.SetActive(true);

        // The first picture with its two objects to find; the hand shows the way first.
        Runtime.RunFrames(1);
        Assert.True(pictures[0].activeSelf);
        // Panel 1's icon must show the second object sprite of statement 0, so the panels follow
        // the order of the objects.
        Assert.Equal(((Sprite[])Get(statements.GetValue(0), "_objectSprites"))[1], panels[1].transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 10f));

        // Submitting with one object still hidden is wrong.
        controller.SelectObject(0);
        Assert.Same(found, panels[0].sprite);
        // Only one of the two objects has been found here, so EndExpression leads to step 1, the
        // help step.
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);

        // Finding the last one submits by itself, rightly: the next picture follows.
        controller.SelectObject(1);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Assert.False(pictures[0].activeSelf);
        Assert.True(pictures[1].activeSelf);
        Assert.Equal(0, controller.CurrentStep);
        // The second statement has one object, so only panel 0 keeps its icon and panel 1 is
        // hidden.
        Assert.True(panels[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.False(panels[1].gameObject.activeSelf);
    }

    /// <summary>
    /// A145_2 shows a power, expects its value typed in, and colours the input background red or
    /// green.
    /// </summary>
    [Fact]
    public void A145_2PowerIsCheckedAgainstTheTypedValueRedThenGreen()
    {
        var screen = new Screen("S4936", "C359");
        var controller = Inactive<Contents.AppletControllers.A145_2.A145_2Controller>("A145_2");
        screen.Join(controller, 0, 9, 2, 2);
        var power = Make<TextMeshProUGUI>("power");
        var input = Input("power input");
        var background = Make<Image>("input background");
        Set(controller, "_powerText", power);
        Set(controller, "_inputField", input);
        Set(controller, "_inputBackground", background);
        Set(controller, "_calculator", Calculator());
        controller.gameObject.SetActive(true);

        // A base from 3 to 20 raised to 3..7, written with the exponent raised.
        Runtime.RunFrames(1);
        object current = Get(controller, "_currentPower");
        // The controller stores both numbers as floats. They are unboxed as float first, because
        // casting a boxed float straight to int throws InvalidCastException.
        int b = (int)(float)Get(current, "_baseNumber"), e = (int)(float)Get(current, "_elevatedNumber");
        Assert.InRange(b, 3, 20);
        Assert.InRange(e, 3, 7);
        Assert.StartsWith(b.ToString(), power.text);
        Assert.Equal("S4936", screen.Statement);
        // The largest case, 20 to the 7th, is 1,280,000,000, so the double from Math.Pow is exact
        // and fits in a long.
        long value = (long)System.Math.Pow(b, e);

        // The base times the exponent is wrong: it flashes red, is wiped, and the help step follows.
        input.Text = (b * e).ToString();
        controller.OnSubmitButtonClick();
        // The test relies on this timing: red is checked 1 second after the submit, and the wiped
        // field 2.5 seconds after it.
        Runtime.RunSeconds(1f);
        Assert.Equal(Color.red, background.color);
        Runtime.RunSeconds(1.5f);
        Assert.Equal("", input.Text);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);

        // The right value flashes green and fills the bar; a new power follows.
        input.Text = value.ToString();
        controller.OnSubmitButtonClick();
        Runtime.RunSeconds(1f);
        Assert.Equal(Color.green, background.color);
        Runtime.RunSeconds(2.5f);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Assert.Equal(0, controller.CurrentStep);
        // The power object is replaced, not edited, so a different reference shows that a new
        // statement was drawn.
        Assert.NotSame(current, Get(controller, "_currentPower"));
        Assert.Equal("", input.Text);
    }

    /// <summary>
    /// A119 needs the quotient and the remainder of a division. Only both right together count.
    /// </summary>
    [Fact]
    public void A119DivisionAsksQuotientAndRemainderAndTakesOnlyBoth()
    {
        var screen = new Screen("S4559", "C295", "C294", "S4560");
        var controller = Inactive<Contents.AppletControllers.A119.A119Controller>("A119");
        screen.Join(controller, 0, 9, 2, 2);
        var division = Make<TextMeshProUGUI>("division");
        var quotient = Input("quotient");
        var rest = Input("rest");
        Set(controller, "_divisionText", division);
        Set(controller, "_quotientInput", quotient);
        Set(controller, "_restInput", rest);
        Set(controller, "_quotientBackground", Make<Image>("quotient background"));
        Set(controller, "_restBackground", Make<Image>("rest background"));
        Set(controller, "_calculator", Calculator());
        Set(controller, "_calculatorBackground", Make<Image>("calculator background"));
        controller.gameObject.SetActive(true);

        // Pack 0: "N : d" with d from 11 to 19, a quotient from 7 to 19 and a remainder below d.
        Runtime.RunFrames(1);
        // The division text must read "N : d". Splitting on " : " gives the dividend and then the
        // divisor, and int.Parse throws on any other shape.
        var parts = division.text.Split(" : ").Select(int.Parse).ToArray();
        Assert.InRange(parts[1], 11, 19);
        // C# integer division and modulo give the answers: 150 : 13 gives q 11 and r 7.
        int q = parts[0] / parts[1], r = parts[0] % parts[1];
        Assert.InRange(q, 7, 19);
        // A remainder of at least 1 means the pack never gives an exact division.
        Assert.True(r >= 1);

        // The right quotient with a wrong remainder is wrong.
        quotient.Text = q.ToString();
        // One more than the remainder is always a different value, so only the remainder is wrong
        // here.
        rest.Text = (r + 1).ToString();
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);
        // After a wrong answer the UI stays locked during the help step. The wait allows up to 20
        // seconds for it to open again.
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 20f));

        // Both right: the bar fills and a new division follows.
        quotient.Text = q.ToString();
        rest.Text = r.ToString();
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Assert.Equal(0, controller.CurrentStep);
        Assert.Equal("", quotient.Text);
        // The next division has another divisor and another dividend.
        var next = division.text.Split(" : ").Select(int.Parse).ToArray();
        Assert.NotEqual(parts[0], next[0]);
        Assert.NotEqual(parts[1], next[1]);
    }

    /// <summary>
    /// A72 squares the multiples of one table on the 1..100 grid and expects that table's button.
    /// </summary>
    [Fact]
    public void A72NamesTheTableSquaredOnTheGridAndTakesOnlyItsButton()
    {
        var screen = new Screen("S4431", "S4430");
        var controller = Inactive<Contents.AppletControllers.A72.A72_2Controller>("A72");
        screen.Join(controller, 0, 9, 1, 1);
        var grid = NumericGrid();
        // Range(2, 8) gives the values 2 to 9, one button for each table. Each ButtonParameters is
        // held as object while its private fields are set, then cast back.
        var buttons = Enumerable.Range(2, 8).Select(value =>
        {
            object button = new Contents.AppletControllers.A72.ButtonParameters();
            Set(button, "_buttonScript", Make<Button>("button " + value));
            Set(button, "_buttonImages", new[] { Make<Image>("button image " + value) });
            Set(button, "_buttonValue", value);
            return (Contents.AppletControllers.A72.ButtonParameters)button;
        }).ToList();
        Set(controller, "_multiplicationButtons", buttons);
        controller.gameObject.SetActive(true);

        // The multiples of one table from 2 to 9 are squared on the 1..100 grid; the buttons
        // flash first.
        Runtime.RunFrames(2);
        Assert.Equal("S4431", screen.Statement);
        // The squared cells are those in SquareStateHandler state. Their target values, in grid
        // order, are the multiples of the table.
        var squared = grid.GridCells.Where(c => c.AestheticState is Contents.Widgets.NumericGrid.SquareStateHandler).Select(c => c._targetValue).ToArray();
        int table = squared[0];
        Assert.InRange(table, 2, 9);
        // With table 7, Range(1, 100 / 7 = 14) gives 7, 14, and so on up to 98. This must match
        // the squared cells exactly and in order.
        Assert.Equal(Enumerable.Range(1, 100 / table).Select(m => m * table), squared);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 10f));

        // Another table's button is wrong: it turns red and the help step follows.
        var wrong = buttons.First(b => b.ButtonValue != table);
        wrong.ButtonScript.onClick.Invoke();
        // Picking a button must show the submit button before it can be clicked.
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.red, wrong.ButtonImage[0].color);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 10f));

        // The table's own button is right: green, the bar fills, another table follows.
        var right = buttons.First(b => b.ButtonValue == table);
        right.ButtonScript.onClick.Invoke();
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.green, right.ButtonImage[0].color);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Assert.Equal(0, controller.CurrentStep);
        // The first squared cell of the new grid is its table, so a different value means a
        // different table.
        var next = grid.GridCells.First(c => c.AestheticState is Contents.Widgets.NumericGrid.SquareStateHandler)._targetValue;
        Assert.NotEqual(table, next);
    }

    /// <summary>
    /// A149 logs every calculator operation that reaches one of the page's targets. A page handed
    /// in counts as right only when every target has been reached.
    /// </summary>
    [Fact]
    public void A149LogsEachOperationReachingTheTargetAndIsRightOnlyWhenAllAreFound()
    {
        var screen = new Screen("C360", "S4944", "S4945");
        // The activity's time limit, as the back end gives it.
        Core.Others.SessionController.CurrentActivity.max_duration = 20;
        var controller = Inactive<Contents.AppletControllers.CalculatorOperations.A149.A149Controller>("A149");
        screen.Join(controller, 0, 9, 1, 1);
        var calculator = Calculator();
        var page = Inactive<Contents.AppletControllers.CalculatorOperations.PageResults>("page");
        var preset = Make<TextMeshProUGUI>("entry");
        preset.gameObject.AddComponent<Animator>();
        // The entry preset stays inactive, with the Animator it needs, so that only the entries
        // made from it appear.
        preset.gameObject.SetActive(false);
        Set(page, "_textPreset", preset);
        Set(page, "_entriesParent", new GameObject("entries", typeof(RectTransform)).GetComponent<RectTransform>());
        page.gameObject.SetActive(true);
        Set(controller, "_calculator", calculator);
        Set(controller, "_pageResults", page);
        Set(controller, "_pageLogsCounter", Make<TextMeshProUGUI>("presses"));
        Set(controller, "_calculatorKeysManager", Make<Contents.AppletControllers.CalculatorOperations.CalculatorKeysManager>("keys"));
        Set(controller, "_pageLogsCounterAnimator", new GameObject("counter").AddComponent<Animator>());
        Set(controller, "_handController", Hands());
        controller.gameObject.SetActive(true);

        // Pack 0: a page of targets, one blank line each, to reach in different ways.
        Runtime.RunFrames(1);
        Assert.Equal("C360", screen.Statement);
        var statement = Get(controller, "_currentStatement");
        var results = (System.Collections.IList)Get(statement, "_operationsResults");
        // The page makes one entry for each target result of the statement.
        Assert.Equal(results.Count, page.InstantiatedEntries.Count);
        // Presses each key on the calculator, with 'x' sent as "*", and then "=", so one string is
        // one whole operation.
        void Type(string keys)
        {
            foreach (var key in keys)
                calculator.GetButtonInput(key == 'x' ? "*" : key.ToString());
            calculator.GetButtonInput("=");
        }

        // An operation giving another number is not logged; the time runs out and the page is
        // handed in incomplete: wrong.
        Type("9x9");
        // 9 times 9 gives 81, which is not one of this page's targets, so no result index is
        // recorded.
        Assert.Empty((System.Collections.IList)Get(controller, "_usedResultIndex"));
        // One second past the 20-second limit set above, the submit button must be shown even
        // though the page is incomplete.
        Runtime.RunSeconds(21f);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();

        // The next page: every target reached by an operation of its own, then handed in: right.
        statement = Get(controller, "_currentStatement");
        results = (System.Collections.IList)Get(statement, "_operationsResults");
        var used = (System.Collections.IList)Get(controller, "_usedResultIndex");
        // The statement's own operations are typed in order until every target is used. Once all
        // are found, the rest are skipped and nothing more is typed.
        foreach (var operation in (System.Collections.IEnumerable)Get(statement, "_possibleOperations"))
            if (used.Count < results.Count)
                Type(((Contents.AppletControllers.CalculatorOperations.Operation)operation).OperationString);
        Assert.Equal(results.Count, used.Count);
        // Each filled entry holds an operation with its "=". An entry still blank would fail here.
        Assert.All(page.InstantiatedEntries, e => Assert.Contains("=", e.text));
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(screen.Bar.TotalProgress > 0f);
    }

    /// <summary>
    /// A40 asks for a number to be built from unit and ten rods. It counts as right only when their
    /// values add up to it.
    /// </summary>
    [Fact]
    public void A40NumberIsBuiltWithBase10RodsAndRightOnlyWhenTheyAddUpToIt()
    {
        var screen = new Screen();
        var controller = Inactive<A40_Controller>("A40");
        screen.Join(controller, 0, 9, 2, 2);
        // The pack is set directly to 11..19, so every number is one ten plus 1 to 9 units.
        controller._packInfo = new[] { new A40_Controller.PackInfo { _minRndNumber = 11, _maxRndNumber = 19 } };
        var gadget = Inactive<Contents.Widgets.Base10.Base10Gadget>("base 10");
        Set(gadget, "_instatiateRegletPos", Make<RectTransform>("spawn", gadget.transform));
        Set(gadget, "_regletsParent", Make<RectTransform>("reglets", gadget.transform));
        var leftBottom = Make<RectTransform>("left bottom", gadget.transform);
        // These two corners, 2000 apart, bound where rods are created.
        leftBottom.position = new Vector3(-1000, -1000, 0);
        var rightTop = Make<RectTransform>("right top", gadget.transform);
        rightTop.position = new Vector3(1000, 1000, 0);
        Set(gadget, "_leftBottomLateralCreationPosition", leftBottom);
        Set(gadget, "_rightTopLateralCreationPosition", rightTop);
        // Short rods are worth 1 and long rods 10. The creation index 1 gives a ten and 0 gives a
        // unit, as the counts below bear out.
        Set(gadget, "_shortRegletPrefab", Rod(1));
        Set(gadget, "_longRegletPrefab", Rod(10));
        Set(gadget, "_numberOfDifferentReglets", 2);
        Set(gadget, "_regletSpawnOffset", 1f);
        // Empty button arrays fill the fields without making any creation buttons.
        Set(gadget, "_regletSpawnButtonImages", new Button[0]);
        Set(gadget, "_creationButtons", new Button[0]);
        Set(gadget, "_regletSnapValidator", Make<Contents.AppletControllers.A40.RegletSnapValidator>("snap", gadget.transform));
        gadget.gameObject.SetActive(true);
        Set(controller, "_base10", gadget);
        controller.gameObject.SetActive(true);

        // A number from the pack's 11..19 to build.
        Runtime.RunFrames(1);
        int number = controller.Result;
        Assert.InRange(number, 11, 19);

        // A ten alone is wrong.
        gadget.CreateRegletByClick(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);

        // The ten and the units missing: right, and the next number follows.
        for (int i = 10; i < number; i++)
            gadget.CreateRegletByClick(0);
        Assert.Equal(number, gadget.CountInstantiatedRegletsValues());
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Assert.Equal(0, controller.CurrentStep);
    }

    /// <summary>
    /// A70's metrics are built from actions its handler recorded. The controller is never activated
    /// for this test.
    /// </summary>
    [Fact]
    public void A70SendsTheMetricsItsStatesRecorded()
    {
        var controller = Inactive<Contents.AppletControllers.DistributionDivision.A70Controller>("A70");
        // An operation solved without slips, the statement finished: the activity reports it.
        controller.MetricsHandler.TriggerAction(Contents.AppletControllers.DistributionDivision.A70Metric.MetricAction.FinishedStatement);
        // SetMetrics is called by name through Call. After one FinishedStatement action, the
        // metric string must start with "1-".
        var metrics = (Core.Game.Entities.SessionsModule.UserAppletMetrics)Call(controller, "SetMetrics", new Core.Game.Entities.SessionsModule.UserAppletMetrics());
        Assert.StartsWith("1-", metrics.metric);
    }

    [Fact]
    public void A65AsksForANumberOnTheLineAndTakesOnlyItsPlanet()
    {
        var screen = new Screen("C146", "C151");
        var controller = Inactive<Contents.AppletControllers.A65.A65Controller>("A65");
        screen.Join(controller, 0, 9, 0, 0);
        // Whole numbers from 11 to 99 on a line from 0 to 100 in tens.
        Set(controller, "_packInfos", new[] { new Contents.AppletControllers.A65.A65Controller.PackInfo
            { minRange = 11, maxRange = 99, initialInterval = 10, isResultInteger = true, normalizerNumber = 100, dividingNumber = 1 } });
        // The movement and pooling controllers refer to each other, so both are created before
        // either field is set.
        var movement = new GameObject("MovementController").AddComponent<Contents.Widgets.LNBLocation.Controllers.LNBMovementController>();
        var pooling = new GameObject("Pooling").AddComponent<Contents.Widgets.LNBLocation.Controllers.LNBPoolingController>();
        Set(movement, "_poolingController", pooling);
        Set(pooling, "_movementController", movement);
        Set(pooling, "_a65Controller", controller);
        // Two lines of 14 posts each. The NumberLine helper places the posts 50 apart.
        movement._lines.Add(NumberLine("top", controller, 14));
        movement._lines.Add(NumberLine("bottom", controller, 14));
        var zoom = Inactive<Contents.Widgets.LNBLocation.Controllers.LNBZoomController>("zoom");
        Set(zoom, "_zoomZoneMark", new GameObject("zoom mark"));
        Set(zoom, "_poolingController", pooling);
        Set(zoom, "_movementController", movement);
        Set(zoom, "_a65Controller", controller);
        Set(zoom, "_zoomHandTutorial", new GameObject("zoom hand"));
        Set(zoom, "_zoomButton", Make<Button>("zoom button"));
        Set(zoom, "_backButton", Make<Button>("back button"));
        Set(zoom, "_zoomButtonGroup", Make<CanvasGroup>("zoom group"));
        Set(zoom, "_backButtonGroup", Make<CanvasGroup>("back group"));
        Set(zoom, "_zoomButtonCanvas", Make<Canvas>("zoom canvas"));
        zoom.gameObject.SetActive(true);
        var planets = Inactive<Contents.Widgets.LNBLocation.Planets.PlanetController>("planets");
        Set(planets, "_movementController", movement);
        Set(planets, "_poolingController", pooling);
        Set(planets, "_a65Controller", controller);
        planets.gameObject.SetActive(true);
        // Each animator field gets a bare Animator on an object of its own.
        foreach (var animator in new[] { "_firstLineAnimator", "_sliderAnimator" })
            Set(controller, animator, new GameObject(animator).AddComponent<Animator>());
        Set(controller, "_movementController", movement);
        Set(controller, "_poolingController", pooling);
        Set(controller, "_zoomController", zoom);
        Set(controller, "_planetController", planets);
        // Plain objects fill the help, hand and mark fields. The tutorial needs only that they
        // exist.
        foreach (var part in new[] { "_helpObject", "_helpHand", "_tutorialHand", "_submitButtonHand", "_tutorialMarkPrefab" })
            Set(controller, part, new GameObject(part));
        Set(controller, "_parentTutorialMark", new GameObject("marks").transform);
        var zoomAnimation = new GameObject("zoom animation").AddComponent<LNBZoomAnimationController>();
        foreach (var lerp in new[] { "_lerpZoomObject", "_lerpZoomObject2" })
            Set(zoomAnimation, lerp, Inactive<LerpZoomObjectController>(lerp));
        Set(controller, "_zoomAnimationController", zoomAnimation);
        controller.gameObject.SetActive(true);

        // The number asked is not a ten; the tutorial guides the first statement.
        Runtime.RunFrames(1);
        // Result is cast to int, and the pack's integer results make this exact. A number not
        // divisible by 10 never falls on a post of the line in tens.
        int number = (int)controller.Result;
        Assert.InRange(number, 11, 99);
        Assert.NotEqual(0, number % 10);
        Assert.Equal("C146", screen.Statement);
        // The first statement runs with the tutorial. The second statement below must run without
        // it.
        Assert.True(controller.InTutorial);

        // The planet of that number picked and handed in: right.
        var right = Planet(controller, zoom, planets, number);
        right.IsResultPlanet = true;
        right.SelectedPlanet(right.transform.GetChild(0).gameObject);
        Assert.Same(right, controller.SelectedPlanet);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(screen.Bar.TotalProgress > 0f);
        // The bar value after the right answer is saved, so the wrong answer below can be shown to
        // leave it unchanged.
        float progress = screen.Bar.TotalProgress;
        screen.EndExpression();

        // The next number, without the tutorial: a planet next to it is wrong.
        Assert.False(controller.InTutorial);
        number = (int)controller.Result;
        // The planet one past the number stands for another value. With 99 this is 100, still a
        // different planet.
        var wrong = Planet(controller, zoom, planets, number + 1);
        wrong.SelectedPlanet(wrong.transform.GetChild(0).gameObject);
        Assert.Same(wrong, controller.SelectedPlanet);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(progress, screen.Bar.TotalProgress);
    }

    // ---- helpers ----

    /// <summary>A typed field as the scenes hold it, with its text.</summary>
    private static QuavezoInputField Input(string name)
    {
        // The field stays inactive until its attached text exists, then opens.
        var field = Inactive<QuavezoInputField>(name);
        Set(field, "_attachedText", Make<TextMeshProUGUI>(name + " text", field.transform));
        field.gameObject.SetActive(true);
        return field;
    }

    /// <summary>The 1..100 numeric grid widget, its cells made from a template as its prefab holds it.</summary>
    private static Contents.Widgets.NumericGrid.NumericGridLayoutController NumericGrid()
    {
        // The cell template keeps its images and its input as children. The grid builds its cells
        // from this template, so each cell gets the same parts.
        var template = Inactive<Contents.Widgets.NumericGrid.NumericGridCell>("cell");
        template._correctnessSquare = Make<Image>("correctness", template.transform);
        template._ruleSetSquare = Make<Image>("square", template.transform);
        template._paintedCircle = Make<Image>("circle", template.transform);
        template._inputText = Input("cell input");
        // Input makes an object at the root of the scene. Moving it under the template makes it
        // part of each copy Unity instantiates.
        template._inputText.transform.SetParent(template.transform);
        var grid = Inactive<Contents.Widgets.NumericGrid.NumericGridLayoutController>("grid");
        Set(grid, "_cellPrefab", template);
        grid.gameObject.SetActive(true);
        return grid;
    }

    /// <summary>A base 10 rod prefab of this value.</summary>
    private static Contents.Widgets.Base10.Reglet Rod(int value)
    {
        var rod = Inactive<Contents.Widgets.Base10.Reglet>("rod " + value);
        ((RectTransform)rod.transform).sizeDelta = value == 1 ? new Vector2(10, 10) : new Vector2(10, 100);
        rod.gameObject.AddComponent<DraggableGameObject>();
        Set(rod, "_selectedImage", new GameObject("selected"));
        Set(rod, "_regletsImage", rod.gameObject.AddComponent<Image>());
        rod.Value = value;
        return rod;
    }

    /// <summary>The tutorial hands with their click hand prefab and colours.</summary>
    private static Core.UI.TutorialHand.TutorialHandController Hands()
    {
        // One click hand, with its images and Animator, is used for all four hand prefab fields.
        var hand = Inactive<Core.UI.TutorialHand.TutorialHandAnimation>("click hand");
        Set(hand, "_handImages", new[] { Make<Image>("hand image", hand.transform) });
        Set(hand, "_armImage", Make<Image>("arm image", hand.transform));
        Set(hand, "_handAnimator", hand.gameObject.AddComponent<Animator>());
        var hands = Make<Core.UI.TutorialHand.TutorialHandController>("hands");
        foreach (var prefab in new[] { "_clickHandPrefab", "_zoomHandPrefab", "_dragHandPrefab", "_pressHandPrefab" })
            Set(hands, prefab, hand.gameObject);
        // A single skin colour and a single arm colour, so the colour drawn is always one of
        // these.
        Set(hands, "_skinColors", new[] { Color.white });
        Set(hands, "_armColors", new[] { Color.blue });
        return hands;
    }

    /// <summary>A planet on the number line with its outline, standing for this number.</summary>
    private static Contents.Widgets.LNBLocation.Planets.PlanetObjectController Planet(Contents.AppletControllers.A65.A65Controller a65,
        Contents.Widgets.LNBLocation.Controllers.LNBZoomController zoom, Contents.Widgets.LNBLocation.Planets.PlanetController planets, float number)
    {
        // The outline is the planet's only child, so GetChild(0) in the tests always returns it.
        // It starts hidden.
        var planet = Inactive<Contents.Widgets.LNBLocation.Planets.PlanetObjectController>("planet " + number);
        var outline = new GameObject("outline");
        outline.transform.SetParent(planet.transform);
        outline.SetActive(false);
        var colours = Inactive<Contents.Widgets.LNBLocation.Planets.PlanetColorController>("colours");
        // The four planet images are filled by name, with a single pattern sprite.
        foreach (var image in new[] { "_circleImage", "_patternImage", "_cloudsImage", "_shadowImage" })
            Set(colours, image, Make<Image>(image, colours.transform));
        Set(colours, "_patterns", new[] { Sprite() });
        Set(planet, "_outline", outline);
        Set(planet, "_a65Controller", a65);
        Set(planet, "_zoomController", zoom);
        Set(planet, "_planetController", planets);
        Set(planet, "_planetColorController", colours);
        Set(planet, "_handTutorialClcik", new GameObject("hand"));
        // The number is set before activation, so the planet already holds it when it opens.
        planet.PlanetNumber = number;
        planet.gameObject.SetActive(true);
        return planet;
    }

    /// <summary>A number line with its image and posts, as the scene holds it.</summary>
    private static Contents.Widgets.LNBLocation.Controllers.LNBSliderController NumberLine(string name, Contents.AppletControllers.A65.A65Controller a65, int posts)
    {
        var line = Inactive<Contents.Widgets.LNBLocation.Controllers.LNBSliderController>(name);
        ((RectTransform)line.transform).sizeDelta = new Vector2(500, 50);
        Set(line, "_lineImage", Make<RawImage>("image", line.transform));
        var container = Make<RectTransform>("posts", line.transform);
        line._lineTransform = Make<RectTransform>("line", line.transform);
        // Post i is placed at x = -325 + 50i, so 14 posts run from -325 to 325.
        for (int i = 0; i < posts; i++)
        {
            var post = Make<Contents.Widgets.LNBLocation.Controllers.LinePostController>("post " + i, container);
            var rect = (RectTransform)post.transform;
            rect.sizeDelta = new Vector2(10, 10);
            post.transform.localPosition = new Vector3(-325 + 50 * i, 0, 0);
            Set(post, "_text", Make<TextMeshProUGUI>("text", post.transform));
            Set(post, "_rangeMark", new GameObject("mark"));
            Set(post, "_rectTransform", rect);
            post.A65Controller = a65;
            line.LinePosts.Add(post);
        }
        line.gameObject.SetActive(true);
        return line;
    }

    /// <summary>The calculator widget with its two screens.</summary>
    private static Contents.Widgets.Calculator.Calculator Calculator()
    {
        // The calculator gets a result text and an operation text before it opens.
        var calculator = Inactive<Contents.Widgets.Calculator.Calculator>("calculator");
        calculator.resultText = Make<TextMeshProUGUI>("result", calculator.transform);
        calculator.operationText = Make<TextMeshProUGUI>("operation", calculator.transform);
        calculator.gameObject.SetActive(true);
        return calculator;
    }

    /// <summary>
    /// A 2 by 2 sprite on a new texture, with its pivot at the corner. The tests use it only as a
    /// distinct object.
    /// </summary>
    private static Sprite Sprite() => UnityEngine.Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);

    /// <summary>
    /// The object is deactivated before the component is added. Unity then runs Awake and OnEnable
    /// only when the caller activates it, after the fields have been set.
    /// </summary>
    private static T Inactive<T>(string name) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.SetActive(false);
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Finds a public or non-public instance method by name and invokes it. A missing name gives
    /// null from GetMethod, and overloads with that name make GetMethod throw
    /// AmbiguousMatchException.
    /// </summary>
    private static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
}
