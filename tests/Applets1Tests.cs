/*
 * Drives applet controllers through their first statements in a headless scene, building each
 * controller's serialized references by reflection before it starts. Each test builds the screen
 * with Screen and adds its controller to an object that Inactive keeps inactive, so that the
 * controller's Awake waits. It then fills private fields with Set and calls Start, which writes
 * steps, helps and packs and activates the object. Player actions are replayed by calling the
 * controllers' handlers directly or through Drop. EndExpression fires the character's expression
 * events so a step can finish before the step counter and progress bar are checked.
 */
using System.Linq;
using System.Reflection;
using Contents.AppletControllers.A1;
using Contents.AppletControllers.A3;
using Contents.AppletControllers.A5;
using Contents.AppletControllers.A6;
using Contents.AppletControllers.A7;
using Contents.AppletControllers.A30;
using Contents.AppletControllers.A32;
using Contents.AppletControllers.A34;
using Contents.AppletControllers.A36;
using Contents.Tools;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using Core.UI.Others;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Applet controllers: each applet started as its scene starts it, a statement generated
// from its pack, a right and a wrong answer checked.
public class Applets1Tests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so this constructor runs before
    /// each one.
    /// </summary>
    public Applets1Tests()
    {
        // Runtime and the session controller are reset first, so state left by an earlier test
        // does not leak into this one.
        Runtime.Reset();
        Core.Others.SessionController.RebootState();
    }

    /// <summary>
    /// A1 with six number buttons: the applet gets one step, so a wrong pick moves CurrentStep to 1
    /// and a right pick draws a new statement at step 0.
    /// </summary>
    [Fact]
    public void A1NumberButtonsHoldTheAnswerOnceAndAWrongPickIsMarked()
    {
        // "C286" and "C156" start with C, so Screen registers them as composed texts and "S4" as a
        // plain one; each translates to its own id.
        var ui = Screen("S4", "C286", "C156");
        // The controller is added while its object is inactive, so its Awake waits until Start
        // activates it after every reference below is set.
        var o = Inactive("A1");
        var applet = o.AddComponent<A1Controller>();
        // Each button points back at the controller through _activityController and gets its own
        // Image and a text child.
        var buttons = Enumerable.Range(0, 6).Select(i =>
        {
            var button = Make<A1Button>("button " + i);
            Set(button, "_activityController", applet);
            Set(button, "_image", button.gameObject.AddComponent<Image>());
            Set(button, "_buttonText", Make<TextMeshProUGUI>("text", button.transform));
            return button;
        }).ToArray();
        Set(applet, "_buttons", buttons);
        // Enums parses "OneNumber" into the pack type's enum; the answer and the random numbers
        // both come from the range 1..9, so six different numbers fit among the nine possible
        // values.
        Set(applet, "_packInfo", Pack(applet, "PackInfo", ("_packType", "OneNumber"), ("_answer", Range(applet, 1, 9)), ("_randomNumbers", Range(applet, 1, 9))));
        Set(applet, "_additionalTranslator", Voice("additional"));
        Set(applet, "_screenBackground", Make<Image>("background"));
        Set(applet, "_screenImage", Make<Image>("screen"));
        Set(applet, "_screenAnimator", o.AddComponent<Animator>());
        // Three feedback sprites, two button colors and three screen colors. Green comes first and
        // red second, which the color asserts below compare against.
        Set(applet, "_screenFeedback", new[] { new Sprite(), new Sprite(), new Sprite() });
        Set(applet, "_buttonColors", new[] { Color.green, Color.red });
        Set(applet, "_screenColors", new[] { Color.green, Color.red, Color.white });
        // One step, the default single help and pack 0.
        Start(applet, ui, 1);

        // Pack 0: "which is this number?", six different numbers, the spoken one among them.
        int answer = (int)Get(applet, "_answer");
        // Screen makes every text translate to its own id, so the translator id tells which
        // statement is shown.
        Assert.Equal("S4", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        // Six distinct values over six buttons means no two buttons share a number; Assert.Single
        // then checks that the answer is on exactly one of them.
        Assert.Equal(6, buttons.Select(b => b._answer).Distinct().Count());
        Assert.Single(buttons, b => b._answer == answer);

        // Buttons stay locked four seconds; then a wrong pick turns red and the step moves on.
        Runtime.RunUntil(() => buttons[0].ButtonInteraction, 10f);
        var wrong = buttons.First(b => b._answer != answer);
        // Clicks are sent by calling the handler with no event data.
        wrong.OnPointerClick(null);
        Assert.Equal(Color.red, wrong.GetComponent<Image>().color);
        // The expression animation has to end before the applet moves on; afterwards the step
        // counter reads 1.
        EndExpression(ui);
        Assert.Equal(1, applet.CurrentStep);

        // The right one turns green, fills the bar and a new statement is drawn.
        Runtime.RunUntil(() => !ui.IsLocked && buttons.First(b => b._answer == answer).ButtonInteraction, 10f);
        buttons.First(b => b._answer == answer).OnPointerClick(null);
        Assert.Equal(Color.green, buttons.First(b => b._answer == answer).GetComponent<Image>().color);
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f);
        EndExpression(ui);
        // A right answer returns the counter to 0 as the next statement is drawn.
        Assert.Equal(0, applet.CurrentStep);
    }

    /// <summary>
    /// A3 with a train of balls and six answer boxes, three of them shown.
    /// </summary>
    [Fact]
    public void A3BallsOnTheTrainAreCountedOnTheButtonsAndAWrongBoxTurnsRed()
    {
        // A single plain statement id.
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
        // The category name is parsed by Enums when the field is an enum array. The count runs
        // from 1 to 10, and _buttonsNumber 3 matches the three active boxes asserted below.
        Set(applet, "_packInfos", Pack(applet, "PackInfos", ("_categories", new[] { "Balls" }), ("_min", 1), ("_max", 10), ("_tempsRepeticio", 2), ("_buttonsNumber", 3)));
        var train = Make<TrainBallsController>("train");
        // Twenty-one balls hang under the train, so any result from 1 to 10 indexes a real ball.
        var balls = Enumerable.Range(0, 21).Select(i => Make<Image>("ball " + i, train.transform)).ToArray();
        Set(train, "_balls", balls);
        Set(train, "_ballsTransform", balls.Select(b => b.transform).ToArray());
        Set(train, "_ballsObjects", balls.Select(b => b.gameObject).ToArray());
        Set(train, "_gripper", new GameObject("gripper").transform);
        Set(applet, "_trainBallsController", train);
        Set(applet, "_gridLayoutCollarets", new GameObject("balls grid"));
        Set(applet, "_gridLayoutDaus", new GameObject("dice grid"));
        Set(applet, "_parentGridLayout", Make<GridLayoutGroup>("grid"));
        // The grid is made inactive so that its reference to its own RectTransform is in place
        // before it wakes.
        var grids = Inactive("grids").AddComponent<Contents.AppletControllers.A3.Components.AdaptableGridLayout>();
        Set(grids, "_parentRectTransform", grids.GetComponent<RectTransform>());
        grids.gameObject.SetActive(true);
        Set(applet, "_adaptableGridLayout", grids);
        Set(applet, "_appletAnimator", o.AddComponent<Animator>());
        // The interface references are built directly; each of their three parts is an empty
        // object.
        var references = new Contents.Motors.Shared.InterfaceReferences();
        foreach (var part in new[] { "_widgetButtons", "_pauseButton", "_helpCharactersHolder" })
            Set(references, part, new GameObject(part));
        Set(applet, "_interfaceReferences", references);
        Set(applet, "_normalColor", Color.white);
        Set(applet, "_correctColor", Color.green);
        Set(applet, "_incorrectColor", Color.red);
        // One step, one help.
        Start(applet, ui, 1);

        // The gripper stops at the counted ball; three boxes show, one with that count.
        int result = (int)Get(applet, "_result");
        Assert.InRange(result, 1, 10);
        // The ball at the counted index is the one hidden.
        Assert.False(balls[result].gameObject.activeSelf);
        Assert.Equal("S17", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.Equal(3, buttons.Count(b => b.gameObject.activeSelf));
        // The right box is found by its text. If no box shows the count, FindIndex gives -1 and
        // the next line throws.
        int right = System.Array.FindIndex(buttons, b => b.Text.text == result.ToString());
        Assert.True(buttons[right].Correcte);

        // Any box other than the right one: box 0, unless the right box is box 0, then box 1.
        int wrong = right == 0 ? 1 : 0;
        // OnBoxSelected takes a 1-based position, so box 0 is selected as 1.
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

    /// <summary>
    /// Builds an A5 applet whose statements all hold the given numbers: six balls on a row at y 0
    /// and six goals above them at y 4, the traffic-light sprites, the tray, the sounds and the
    /// hand tutorial, then starts it. The balls, the three light sprites and the tutorial are
    /// handed back for the asserts.
    /// </summary>
    private static A5Controller A5(ActivityUI ui, string[] numbers, out DraggCaseText[] balls, out Sprite[] lights, out SmartDraggAnimationController tutorial)
    {
        var o = Inactive("A5");
        var applet = o.AddComponent<A5Controller>();
        // Statement is a non-public nested type, so it is created through reflection.
        object statement = System.Activator.CreateInstance(typeof(A5Controller).GetNestedType("Statement", BindingFlags.NonPublic));
        Set(statement, "_statementNumbers", numbers.ToList());
        // Six flags, all false, one for each goal.
        Set(statement, "_colocats", new bool[6]);
        var statements = System.Array.CreateInstance(statement.GetType(), 10);
        for (int i = 0; i < 10; i++)
            statements.SetValue(statement, i);
        Set(applet, "_statements", statements);
        balls = Enumerable.Range(0, 6).Select(i =>
        {
            var ball = Make<DraggCaseText>("ball " + i);
            ball.gameObject.AddComponent<Image>();
            Set(ball, "_text", Make<TextMeshProUGUI>("number", ball.transform));
            // Balls are 2 units apart on the x axis; ball i sits right below goal i.
            ball.transform.position = new Vector3(i * 2, 0, 0);
            return ball;
        }).ToArray();
        var goals = Enumerable.Range(0, 6).Select(i => Make<GoalCase>("goal " + i)).ToArray();
        for (int i = 0; i < 6; i++)
            goals[i].transform.position = new Vector3(i * 2, 4, 0);
        Set(applet, "_numberBalls", balls);
        Set(applet, "_goals", goals);
        Set(applet, "_ballSprites", new[] { new Sprite(), new Sprite(), new Sprite() });
        // Each sprite is named after the field it fills. The instances are kept so the light can
        // be checked with Assert.Same.
        lights = new[] { "_semaforRed", "_semaforGreen", "_semaforStandard" }.Select(n => new Sprite { name = n }).ToArray();
        Set(applet, "_semaforRed", lights[0]);
        Set(applet, "_semaforGreen", lights[1]);
        Set(applet, "_semaforStandard", lights[2]);
        Set(applet, "_semafor", Make<Image>("lights"));
        var tray = new GameObject("tray");
        tray.AddComponent<Animator>();
        Set(applet, "_safata", tray);
        // The machine sound is an AudioSource on the applet's own object, with an empty clip.
        var machine = o.AddComponent<AudioSource>();
        machine.clip = new AudioClip();
        Set(applet, "_machineSound", machine);
        Set(applet, "_rodes", Make<Animator>("rods"));
        Set(applet, "_clacSound", new AudioClip());
        // The tutorial stays inactive until its hand image and canvas group are set.
        tutorial = Inactive("hand tutorial").AddComponent<SmartDraggAnimationController>();
        Set(tutorial, "_hand", Make<Image>("hand", tutorial.transform));
        Set(tutorial, "_handCanvas", tutorial.gameObject.AddComponent<CanvasGroup>());
        // The hand starts invisible, and child 0, the hand image made above, starts 3 units below
        // the origin.
        tutorial.GetComponent<CanvasGroup>().alpha = 0f;
        tutorial.transform.GetChild(0).position = new Vector3(0, -3, 0);
        tutorial.gameObject.SetActive(true);
        Set(applet, "_tutorial", tutorial);
        Start(applet, ui, 1);
        return applet;
    }

    /// <summary>
    /// Six sorted numbers: a swapped pair lights red and costs a step, and every ball in its own
    /// goal lights green.
    /// </summary>
    [Fact]
    public void A5BallsInTheirGoalsLightGreenAndAMixedOrderLightsRed()
    {
        var ui = Screen("S19", "S20");
        // The numbers are given in ascending order, as the assert on the ball texts compares them.
        var numbers = new[] { "2", "4", "5", "8", "11", "13" };
        var applet = A5(ui, numbers, out var balls, out var lights, out var tutorial);

        // "From small to big": the six numbers on the balls, the hand shows the first one to its goal.
        Assert.Equal("S19", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        // Sorting by int.Parse gives 2, 4, 5, 8, 11, 13; a string sort would put "11" and "13"
        // before "2". Sorting also keeps the check free of the order the applet deals the balls
        // in.
        Assert.Equal(numbers, balls.Select(b => b.Text.text).OrderBy(int.Parse));
        // The tutorial may take up to 30 seconds; when it ends, ball 0 rests in its own goal.
        Assert.True(Runtime.RunUntil(() => !tutorial.IsAnimationPlaying, 30f));
        Assert.Same(balls[0].PredefinedGoalCase, balls[0].CurrentGoalCase);

        // Two balls swapped: red light, the step moves on and they go back.
        var left = balls.Where(b => b.CurrentGoalCase == null).ToArray();
        // The first two free balls trade goals; the rest go to their own goals, so every goal is
        // filled and the submit shows.
        Drop(left[0], left[1].PredefinedGoalCase);
        Drop(left[1], left[0].PredefinedGoalCase);
        foreach (var ball in left.Skip(2))
            Drop(ball, ball.PredefinedGoalCase);
        Assert.True(ui.SubmitButton.gameObject.activeSelf);
        ui.SubmitButton.OnPointerClick(null);
        // lights[0] is the red sprite.
        Assert.Same(lights[0], ((Image)Get(applet, "_semafor")).sprite);
        EndExpression(ui);
        Assert.Equal(1, applet.CurrentStep);
        // Waits until the tutorial is over, the screen is unlocked and no ball sits in a goal that
        // is not its own.
        Assert.True(Runtime.RunUntil(() => !tutorial.IsAnimationPlaying && !ui.IsLocked && !balls.Any(b => b.CurrentGoalCase != null && b.CurrentGoalCase != b.PredefinedGoalCase), 30f));

        // Every ball in its own goal: green light and the bar moves.
        foreach (var ball in balls.Where(b => b.CurrentGoalCase == null))
            Drop(ball, ball.PredefinedGoalCase);
        ui.SubmitButton.OnPointerClick(null);
        Assert.Same(lights[1], ((Image)Get(applet, "_semafor")).sprite);
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f);
    }

    /// <summary>
    /// Five numbers for six balls and goals.
    /// </summary>
    [Fact]
    public void A5FiveNumbersHideTheSpareBallAndGoalAndAreRightInOrder()
    {
        var ui = Screen("S19", "S20");
        var applet = A5(ui, new[] { "3", "6", "7", "9", "12" }, out var balls, out var lights, out var tutorial);

        // Five numbers for six balls: the spare ball and the last goal are hidden, and five placed balls bring the submit.
        Assert.Single(balls, b => !b.gameObject.activeSelf);
        Assert.True(Runtime.RunUntil(() => !tutorial.IsAnimationPlaying, 30f));
        // The hidden ball is skipped, as are balls already placed by the tutorial.
        foreach (var ball in balls.Where(b => b.gameObject.activeSelf && b.CurrentGoalCase == null))
            Drop(ball, ball.PredefinedGoalCase);
        Assert.True(ui.SubmitButton.gameObject.activeSelf);
        ui.SubmitButton.OnPointerClick(null);
        // lights[1] is the green sprite.
        Assert.Same(lights[1], ((Image)Get(applet, "_semafor")).sprite);
    }

    /// <summary>A6 on its board: six cards in their containers under six holders, the hand, and numbers drawn as text or
    /// hands; the preset statement holds these numbers.</summary>
    private static A6Controller A6(ActivityUI ui, int[] numbers, int pack, out System.Collections.Generic.List<Card> cards, out SolutionHolder[] holders, out Camera camera, out Core.UI.TutorialHand.TutorialHandController hands)
    {
        // Kept inactive until every reference is set and Start activates it.
        var o = Inactive("A6");
        var applet = o.AddComponent<A6Controller>();
        object statement = System.Activator.CreateInstance(typeof(A6Controller).GetNestedType("A6Statement", BindingFlags.NonPublic));
        // Each number becomes an ImageBox drawn as text; the statement's range is 1 to 9.
        Set(statement, "_imageBoxes", numbers.Select(n => new ImageBox(n, Contents.Motors.Commons.NumberRepresentation.RepresentationType.Text)).ToList());
        Set(statement, "_range", new Contents.Motors.Commons.Range(1, 9));
        // A single statement is given.
        var statements = System.Array.CreateInstance(statement.GetType(), 1);
        statements.SetValue(statement, 0);
        Set(applet, "_a6Statements", statements);
        var board = new GameObject("board", typeof(RectTransform));
        // Card i sits in container i at x = 3i, y -4, with an image and a text under the card
        // object.
        cards = Enumerable.Range(0, 6).Select(i =>
        {
            var card = new Card();
            var container = Make<RectTransform>("container " + i, board.transform);
            container.position = new Vector3(i * 3, -4, 0);
            var cardObject = new GameObject("card " + i, typeof(RectTransform));
            cardObject.transform.SetParent(container);
            Set(card, "_cardGameObject", cardObject);
            Set(card, "_cardTransform", cardObject.transform);
            Set(card, "_cardContainer", container);
            Set(card, "_cardImage", Make<Image>("image", cardObject.transform));
            Set(card, "_cardText", Make<TextMeshProUGUI>("text", cardObject.transform));
            return card;
        }).ToList();
        Set(applet, "_cardsList", cards);
        // Holder i sits above container i at x = 3i, y 4, with its validation image as a child.
        holders = Enumerable.Range(0, 6).Select(i =>
        {
            var holder = new SolutionHolder();
            Set(holder, "_cardHolder", Make<RectTransform>("holder " + i, board.transform));
            holder.CardHolder.position = new Vector3(i * 3, 4, 0);
            Set(holder, "_validationImage", Make<Image>("validation", holder.CardHolder));
            return holder;
        }).ToArray();
        Set(applet, "_solutionHolders", holders);
        // The camera is shared with the tests, which turn holder positions into screen points
        // through it.
        camera = new GameObject("camera").AddComponent<Camera>();
        Set(applet, "_sceneCamera", camera);
        var sprites = o.AddComponent<Contents.Motors.Commons.NumberAsSprites>();
        // The text and hands helpers start inactive, so each wakes with its references set.
        var text = Inactive("number as text");
        Set(text.AddComponent<Contents.Motors.Commons.NumberAsText>(), "_text", text.AddComponent<TextMeshProUGUI>());
        Set(sprites, "_numberAsText", text);
        var fingers = Inactive("hands").AddComponent<Contents.Motors.Commons.NumberAsHands>();
        Set(fingers, "_horizontalLayout", Make<HorizontalLayoutGroup>("row", fingers.transform));
        Set(fingers, "_referenceImage", Make<Image>("hand", fingers.transform));
        // Six hand representations, for the values 0 to 5, each with one sprite.
        Set(fingers, "_numberRepresentations", Enumerable.Range(0, 6).Select(n =>
        {
            var representation = new Contents.Motors.Commons.NumberRepresentation();
            Set(representation, "_numberValue", n);
            Set(representation, "_numberAsSprite", new System.Collections.Generic.List<Sprite> { new Sprite() });
            return representation;
        }).ToList());
        Set(sprites, "_numberAsHands", fingers.gameObject);
        Set(applet, "_numberAsSprites", sprites);
        hands = Make<Core.UI.TutorialHand.TutorialHandController>("hands");
        // The drag-hand prefab gets an empty array of hand images, an arm image and an animator,
        // and is activated before it is handed to the hand controller.
        var dragHand = Inactive("drag hand");
        Set(dragHand.AddComponent<Core.UI.TutorialHand.TutorialHandAnimation>(), "_handImages", new Image[0]);
        Set(dragHand.GetComponent<Core.UI.TutorialHand.TutorialHandAnimation>(), "_armImage", Make<Image>("arm", dragHand.transform));
        Set(dragHand.GetComponent<Core.UI.TutorialHand.TutorialHandAnimation>(), "_handAnimator", dragHand.AddComponent<Animator>());
        dragHand.SetActive(true);
        Set(hands, "_dragHandPrefab", dragHand);
        Set(hands, "_skinColors", new[] { Color.white });
        Set(hands, "_armColors", new[] { Color.white });
        Set(applet, "_tutorialHandController", hands);
        var references = new Contents.Motors.Shared.InterfaceReferences();
        foreach (var part in new[] { "_widgetButtons", "_pauseButton", "_helpCharactersHolder" })
            Set(references, part, new GameObject(part));
        Set(applet, "_interfaceReferences", references);
        // The pack index is passed on; Start builds pack + 1 entries so that the index exists.
        Start(applet, ui, 1, pack: pack);
        return applet;
    }

    /// <summary>
    /// A6 with three pairs of numbers: a crossed pair turns its holders red, and the fixed pairing
    /// is green.
    /// </summary>
    [Fact]
    public void A6CardsPairedByTheirNumberAreRightAndACrossedPairIsRed()
    {
        var ui = Screen("S23");
        // Three pairs: cards 0 and 1 show 2, cards 2 and 3 show 3, cards 4 and 5 show 5.
        var numbers = new[] { 2, 2, 3, 3, 5, 5 };
        var applet = A6(ui, numbers, 0, out var cards, out var holders, out var camera, out var hands);

        // "Pair the cards that show the same number": each card shows its number; the hand drags the first card to the first holder.
        Assert.Equal("S23", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        // The card texts, read in card order, equal the statement's numbers in order.
        Assert.Equal(numbers.Select(n => n.ToString()), cards.Select(c => c.CardImage.GetComponentInChildren<TextMeshProUGUI>().text));
        // The screen stays locked while the hand tutorial runs.
        Assert.True(ui.IsLocked);
        var hand = hands.GetComponentInChildren<Core.UI.TutorialHand.TutorialHandAnimation>();
        // The hand's drag is started and later looped by calling its animation methods directly;
        // once the screen unlocks, the tutorial has put card 0 in holder 0.
        hand.StartDrag();
        Assert.True(Runtime.RunUntil(() => !ui.IsLocked, 5f));
        hand.CheckDragLoop();
        Assert.Same(cards[0], holders[0].CurrentCard);

        // A crossed pair (a 2 with a 3): the holders turn red and the step moves on.
        void Place(int card, int holder)
        {
            // Cards are selected by 1-based index; the mouse is put over the holder's screen point
            // before the card is let go.
            applet.OnObjectSelected(card + 1);
            Input.mousePosition = camera.WorldToScreenPoint(holders[holder].CardHolder.position);
            applet.OnObjectDeselected();
        }
        // Traced: holder 0 has card 0 (a 2) and now holder 1 gets card 2 (a 3); holder 2 gets card
        // 1 (a 2) beside card 3 (a 3) in holder 3; holders 4 and 5 get the two 5s.
        Place(1, 2);
        Place(2, 1);
        for (int i = 3; i < 6; i++)
            Place(i, i);
        Assert.True(ui.SubmitButton.gameObject.activeSelf);
        ui.SubmitButton.OnPointerClick(null);
        // Holder 1 is red for its crossed pair, while holder 4, with a 5 beside a 5, is green.
        Assert.Equal(Color.red, holders[1].ValidationImage.color);
        Assert.Equal(Color.green, holders[4].ValidationImage.color);
        // The validation marks hide again within 5 seconds.
        Assert.True(Runtime.RunUntil(() => !holders[1].ValidationImage.gameObject.activeSelf, 5f));
        EndExpression(ui);
        Assert.Equal(1, applet.CurrentStep);

        // Every card beside its twin: green and the bar moves.
        Assert.True(Runtime.RunUntil(() => !ui.IsLocked, 20f));
        // Cards 1 and 2 now go to the holders beside their twins.
        Place(1, 1);
        Place(2, 2);
        ui.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.green, holders[1].ValidationImage.color);
        // Progress is polled, since the bar may fill over several frames.
        Assert.True(Runtime.RunUntil(() => ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f, 5f));
    }

    /// <summary>
    /// A6 on pack 4, where the round places cards itself.
    /// </summary>
    [Fact]
    public void A6HintOfAPreSchoolRoundCompletesThePairTheFirstPlacedCardWasMovedTo()
    {
        // A pre-school round with cards placed (pack 4): one card of each number sits in holders 0, 2 and 4,
        // the numbers shown as text and as hands.
        var ui = Screen("S23");
        // Seeding Unity's random generator makes the round's placement of cards repeatable.
        Random.InitState(2);
        // No preset numbers are given, and the hand controller is discarded.
        var applet = A6(ui, new int[0], 4, out var cards, out var holders, out var camera, out _);
        var moved = holders[0].CurrentCard;
        Assert.Contains(moved, cards);

        // The player moves that card on to holder 1 before the hint's 4 seconds are up; the hint then
        // brings its partner to holder 0.
        applet.OnObjectSelected(cards.IndexOf(moved) + 1);
        Input.mousePosition = camera.WorldToScreenPoint(holders[1].CardHolder.position);
        applet.OnObjectDeselected();
        // Holder 0 is empty once the card has left.
        Assert.False(holders[0].Occupied);
        // 4.5 seconds run past the hint's 4 seconds.
        Runtime.RunSeconds(4.5f);
        Assert.True(holders[0].Occupied);
        Assert.NotSame(moved, holders[0].CurrentCard);
        // The card the hint brought to holder 0 shows the same number as the moved card in holder
        // 1.
        Assert.Equal(holders[1].CurrentImageBox.Number, holders[0].CurrentImageBox.Number);
    }

    /// <summary>
    /// A7 with three chairs and five ants: four picks leave one standing, three picks all sit.
    /// </summary>
    [Fact]
    public void A7AsManyAntsAsChairsSitAndOneTooManyStaysStanding()
    {
        var ui = Screen("S26", "S28");
        var o = Inactive("A7");
        var applet = o.AddComponent<A7Controller>();
        object statement = System.Activator.CreateInstance(typeof(A7Controller).GetNestedType("Statement", BindingFlags.NonPublic));
        // _numCadires 3 and _numComensals 5 match the three active chairs and five active ants
        // checked below.
        Set(statement, "_numCadires", 3);
        Set(statement, "_numComensals", 5);
        // The same statement fills all ten slots.
        var statements = System.Array.CreateInstance(statement.GetType(), 10);
        for (int i = 0; i < 10; i++)
            statements.SetValue(statement, i);
        Set(applet, "_statement", statements);
        // Makes count inactive RectTransform objects named with their index.
        GameObject[] Objects(string name, int count) => Enumerable.Range(0, count).Select(i => Inactive(name + " " + i)).ToArray();
        // Six of each are built, more than the statement uses; only the ants outside get an Image.
        var antsOut = Objects("ant out", 6);
        foreach (var ant in antsOut)
            ant.AddComponent<Image>();
        var seated = Objects("ant seated", 6);
        var standing = Objects("ant standing", 6);
        var chairs = Objects("chair", 6);
        Set(applet, "_antsOut", antsOut);
        Set(applet, "_antsInSit", seated);
        Set(applet, "_antsInStand", standing);
        Set(applet, "_chairs", chairs);
        // No gots and no draggable gots are given.
        Set(applet, "_gots", new GameObject[0]);
        Set(applet, "_gotsProDraggable", new ProDraggable[0]);
        // Each of these nine parts is an empty object.
        foreach (var part in new[] { "_inside", "_outside", "_arrowAnimation", "_helpPanel", "_continueButton", "_continueButtonP3", "_button1_2outside", "_button3outside", "_help1_2_btn" })
            Set(applet, part, new GameObject(part));
        // The table has three RectTransform children.
        var table = new GameObject("table", typeof(RectTransform));
        for (int i = 0; i < 3; i++)
            new GameObject("part " + i, typeof(RectTransform)).transform.SetParent(table.transform);
        Set(applet, "_tableScene", table);
        Start(applet, ui, 1);

        // The first statement comes when the tutorial is closed: three chairs inside, five ants outside.
        var tutorial = ui.GetUIComponent<UITutorialComponent>();
        // Turning the tutorial's object on and then off is the close that the first statement
        // waits for.
        tutorial.gameObject.SetActive(true);
        tutorial.gameObject.SetActive(false);
        Assert.Equal("S26", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.Equal(3, chairs.Count(c => c.activeSelf));
        Assert.Equal(5, antsOut.Count(a => a.activeSelf));

        // Four ants picked outside: three sit, one stands, and the step moves on.
        applet.ShowOutside();
        Assert.Equal("S28", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        // Four ants are picked with three chairs: 4 - 3 = 1 stands.
        for (int i = 0; i < 4; i++)
            applet.SelectAnt(i);
        applet.OnSubmitButtonClick();
        // The standing ant appears within 10 seconds, beside three seated ones.
        Assert.True(Runtime.RunUntil(() => standing[0].activeSelf, 10f));
        Assert.Equal(3, seated.Count(a => a.activeSelf));
        EndExpression(ui);
        Assert.Equal(1, applet.CurrentStep);

        // Back outside with the ants unpicked; three picked sit on the three chairs and fill the bar.
        Assert.True(Runtime.RunUntil(() => !ui.IsLocked, 10f));
        // Every ant outside is back at scale one, which shows them unpicked.
        Assert.All(antsOut, a => Assert.Equal(Vector3.one, a.transform.localScale));
        // Exactly as many ants as chairs.
        for (int i = 0; i < 3; i++)
            applet.SelectAnt(i);
        applet.OnSubmitButtonClick();
        Assert.True(Runtime.RunUntil(() => ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f, 10f));
        // No ant is left standing.
        Assert.False(standing[0].activeSelf);
    }

    /// <summary>
    /// A30 with 7 + 5: arrows laid on a train of cells must pass through ten, and then the sum is
    /// typed.
    /// </summary>
    [Fact]
    public void A30ArrowsThroughTenAreRightOnlyFromTheirCellsAndThenTheSumIsTyped()
    {
        var ui = Screen("S121", "S120");
        var o = Inactive("A30");
        var applet = o.AddComponent<A30Controller>();
        object statement = System.Activator.CreateInstance(typeof(A30Controller).GetNestedType("Statement", BindingFlags.NonPublic));
        // Start 7, jump 5, an addition: 7 + 5 = 12, crossing ten after 3.
        Set(statement, "_numero", 7);
        Set(statement, "_salt", 5);
        Set(statement, "_suma", true);
        // The same statement fills all ten slots.
        var statements = System.Array.CreateInstance(statement.GetType(), 10);
        for (int i = 0; i < 10; i++)
            statements.SetValue(statement, i);
        Set(applet, "_statements", statements);
        // The scroll of arrows (child k is k + 1 cells long) and the arrows of the train.
        var scroll = Make<ScrollRect>("scroll");
        var container = Make<RectTransform>("arrows", scroll.transform);
        // Ten inactive children named "name 1" to "name 10", so child k is named k + 1, and
        // GetChild(2) is "forward 3".
        GameObject Arrows(string name, Transform parent)
        {
            var arrows = new GameObject(name, typeof(RectTransform));
            arrows.transform.SetParent(parent);
            for (int i = 0; i < 10; i++)
                Make<RectTransform>(name + " " + (i + 1), arrows.transform).gameObject.SetActive(false);
            return arrows;
        }
        var forward = Arrows("forward", container);
        Set(applet, "_fletxesScrollEndavant", forward);
        Set(applet, "_fletxesScrollEndarrere", Arrows("backward", container));
        // The train's own arrow sets have no parent.
        Set(applet, "_fletxesTrenEndavant", Arrows("train forward", null));
        Set(applet, "_fletxesTrenEndarrere", Arrows("train backward", null));
        Set(applet, "_scrollFletxes", scroll);
        var train = new GameObject("train", typeof(RectTransform));
        Set(applet, "_FletxesColocadesTren", train);
        var left = Make<RectTransform>("help left");
        var right = Make<RectTransform>("help right");
        Set(applet, "_fletxaAjudaEsquerra", left);
        Set(applet, "_fletxaAjudaDreta", right);
        Set(applet, "_fletxesAjuda", new GameObject("help arrows"));
        var operation = Make<TextMeshProUGUI>("operation");
        Set(applet, "_operacioTextbox", operation);
        foreach (var sign in new[] { "_cartellInici", "_cartellFinal" })
        {
            var board = new GameObject(sign, typeof(RectTransform));
            Make<TextMeshProUGUI>("number", board.transform);
            Set(applet, sign, board);
        }
        Set(applet, "_teclatNumeric", Keyboard());
        Set(applet, "_inputField", ui.InputField);
        var tutorial = Inactive("hand tutorial").AddComponent<SmartDraggAnimationController>();
        Set(tutorial, "_hand", Make<Image>("hand", tutorial.transform));
        Set(tutorial, "_handCanvas", tutorial.gameObject.AddComponent<CanvasGroup>());
        tutorial.gameObject.SetActive(true);
        Set(applet, "_smartDraggAnimation", tutorial);
        // The parameters are read, changed and set back; if they are a value type, the read is a
        // copy, and writing it back is what keeps the change.
        object hypersteps = Get(applet, "_hyperstepsAppletParameters");
        Set(hypersteps, "_maxSteps", new[] { 1, 0 });
        Set(hypersteps, "_maxHelps", new[] { 1, 0 });
        Set(applet, "_hyperstepsAppletParameters", hypersteps);
        // One step, one help.
        Start(applet, ui, 1);

        // 7 + 5: the jump of five on the train, the operation written.
        Assert.Equal("S121", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.Equal("7 + 5 = ?", operation.text);

        // The player drags an arrow onto the train and lets it go at a cell.
        void Place(GameObject arrow, int length, int cell)
        {
            // Selecting an arrow adds a child to the train. That last child is moved to the cell,
            // and the arrow is let go.
            applet.OnArrowSelectedGO(arrow, length);
            // Cells are 52 units apart from x -520: cell 7 is at -156, cell 10 at 0 and cell 11 at
            // 52.
            train.transform.GetChild(train.transform.childCount - 1).localPosition = new Vector3(-520 + cell * 52, -85, 0);
            applet.OnArrowDeselected();
        }
        void Submit()
        {
            // Submit waits until the applet reports it is ready, clicks, lets a frame pass and
            // ends the expression.
            Assert.True(Runtime.RunUntil(() => (bool)Get(applet, "_isReady"), 10f));
            applet.OnSubmitButtonClick();
            Runtime.RunFrames(1);
            EndExpression(ui);
        }

        // 3 from 7 reaches ten, but the 2 laid from 11 misses it: wrong, and the help offers only the two right arrows.
        Place(forward.transform.GetChild(2).gameObject, 3, 7);
        Place(forward.transform.GetChild(1).gameObject, 2, 11);
        Assert.True(ui.SubmitButton.gameObject.activeSelf);
        Submit();
        Assert.Equal(1, applet.CurrentStep);
        // The wrong arrows are cleared from the train.
        Assert.Equal(0, train.transform.childCount);
        // The help arrow is a copy, so the "(Clone)" that Unity's Instantiate adds to its name is
        // stripped before comparing.
        Assert.Equal("forward 3", left.GetChild(0).name.Replace("(Clone)", ""));

        // 3 from 7 and 2 from 10: right, and the typing step follows with both arrows on the train.
        Place(left.GetChild(0).gameObject, 3, 7);
        Place(right.GetChild(0).gameObject, 2, 10);
        Submit();
        // The second text asks for the sum.
        Assert.Equal("S120", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f);

        // 13 typed is wrong: red, then the right sum shown in green.
        ui.InputField.Text = "13";
        Assert.True(Runtime.RunUntil(() => (bool)Get(applet, "_isReady"), 10f));
        applet.OnSubmitButtonClick();
        Assert.Equal(Color.red, ui.InputField.AttachedText.color);
        Assert.True(Runtime.RunUntil(() => ui.InputField.AttachedText.color == Color.green, 5f));
        // The field ends up showing the right sum.
        Assert.Equal("12", ui.InputField.AttachedText.text);
    }

    /// <summary>
    /// A32 with 27 + 8 on a line of one decade: arrows must pass through 30, and then the sum is
    /// typed on the end sign.
    /// </summary>
    [Fact]
    public void A32ArrowsThroughTheTenOfAnyDecadeAreCheckedAndThenTheSumIsTyped()
    {
        var ui = Screen("S130", "S131");
        var o = Inactive("A32");
        var applet = o.AddComponent<A32Controller>();
        object statement = System.Activator.CreateInstance(typeof(A32Controller).GetNestedType("statement", BindingFlags.NonPublic));
        // 27 + 8 = 35, crossing 30 after 3.
        Set(statement, "_numero", 27);
        Set(statement, "_salt", 8);
        Set(statement, "_suma", true);
        var statements = System.Array.CreateInstance(statement.GetType(), 10);
        for (int i = 0; i < 10; i++)
            statements.SetValue(statement, i);
        Set(applet, "_statements", statements);
        // Two hyperstep texts. Each entry is read, changed and written back, which matters if the
        // nested type is a value type. "S13" + i gives "S130" and "S131", the ids the screen
        // registered.
        var texts = System.Array.CreateInstance(typeof(A32Controller).GetNestedType("HyperstepContent", BindingFlags.NonPublic), 2);
        for (int i = 0; i < 2; i++)
        {
            object text = texts.GetValue(i);
            Set(text, "_text", "S13" + i);
            texts.SetValue(text, i);
        }
        Set(applet, "_hyperStepSum", texts);
        // The same text array serves both sums and subtractions.
        Set(applet, "_hyperStepRest", texts);
        var scroll = new GameObject("scroll", typeof(RectTransform));
        var container = Make<RectTransform>("arrows", scroll.transform);
        GameObject Arrows(string name, Transform parent)
        {
            var arrows = new GameObject(name, typeof(RectTransform));
            arrows.transform.SetParent(parent);
            for (int i = 0; i < 10; i++)
                Make<RectTransform>(name + " " + (i + 1), arrows.transform).gameObject.SetActive(false);
            return arrows;
        }
        var forward = Arrows("forward", container);
        Set(applet, "_fletxesScrollEndavant", forward);
        Set(applet, "_fletxesScrollEndarrere", Arrows("backward", container));
        Set(applet, "_fletxesTrenEndavant", Arrows("train forward", null));
        Set(applet, "_fletxesTrenEndarrere", Arrows("train backward", null));
        var train = new GameObject("train", typeof(RectTransform));
        Set(applet, "_fletxesColocadesTren", train);
        // The help holds a left and a right child; the offered arrows end up under them, as the
        // asserts below read them.
        var help = new GameObject("help arrows", typeof(RectTransform));
        Make<RectTransform>("help left", help.transform);
        Make<RectTransform>("help right", help.transform);
        Set(applet, "_fletxesAjuda", help);
        Set(applet, "_liniesReferencia", new GameObject("lines", typeof(RectTransform)));
        Set(applet, "_referenceLine", Inactive("line"));
        Set(applet, "_controlClick", new GameObject("control click"));
        var operation = Make<TextMeshProUGUI>("operation");
        Set(applet, "_operacioTextbox", operation);
        var start = new GameObject("_cartellInici", typeof(RectTransform));
        Make<TextMeshProUGUI>("number", start.transform);
        Set(applet, "_cartellInici", start);
        // The end sign holds the box the sum is typed in.
        var end = new GameObject("_cartellFinal", typeof(RectTransform));
        // The input is made inactive under the end sign and activated once its text is attached.
        var input = Inactive("input");
        input.transform.SetParent(end.transform);
        var field = input.AddComponent<QuavezoInputField>();
        Set(field, "_attachedText", Make<TextMeshProUGUI>("typed", input.transform));
        input.SetActive(true);
        Set(applet, "_cartellFinal", end);
        Set(applet, "_inputField", field);
        Keyboard();
        object hypersteps = Get(applet, "_hyperstepsAppletParameters");
        Set(hypersteps, "_maxSteps", new[] { 1, 0 });
        Set(hypersteps, "_maxHelps", new[] { 1, 0 });
        Set(applet, "_hyperstepsAppletParameters", hypersteps);
        Start(applet, ui, 1);

        // 27 + 8 is shown once the tutorial is closed; the line shows one decade.
        var tutorial = ui.GetUIComponent<UITutorialComponent>();
        tutorial.gameObject.SetActive(true);
        tutorial.gameObject.SetActive(false);
        Assert.Equal("S130", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.Equal("27 + 8 = ?", operation.text);

        void Place(GameObject arrow, int length, int cell)
        {
            applet.OnArrowSelectedGO(arrow, length);
            // Cells are 52 units apart from x -521.5: cell 7 is at -157.5, cell 9 at -53.5 and
            // cell 10 at -1.5.
            train.transform.GetChild(train.transform.childCount - 1).localPosition = new Vector3(-521.5f + cell * 52, -125, 0);
            applet.OnArrowDeselected();
        }
        void Submit()
        {
            Assert.True(Runtime.RunUntil(() => (bool)Get(applet, "_isReady"), 10f));
            applet.OnSubmitButtonClick();
            Runtime.RunFrames(1);
            EndExpression(ui);
        }

        // 3 from 7 and the 5 laid from 9: wrong; the help offers only the two right arrows.
        Place(forward.transform.GetChild(2).gameObject, 3, 7);
        Place(forward.transform.GetChild(4).gameObject, 5, 9);
        Assert.True(ui.SubmitButton.gameObject.activeSelf);
        Submit();
        Assert.Equal(1, applet.CurrentStep);
        // The right help child holds a copy of "forward 5".
        Assert.Equal("forward 5", help.transform.GetChild(1).GetChild(0).name.Replace("(Clone)", ""));

        // 3 from 7 and 5 from 10: right, and the sum is to be typed on the end sign.
        Place(help.transform.GetChild(0).GetChild(0).gameObject, 3, 7);
        Place(help.transform.GetChild(1).GetChild(0).gameObject, 5, 10);
        Submit();
        Assert.Equal("S131", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f);

        // 34 typed is wrong: red, then 35 shown in green.
        field.Text = "34";
        Assert.True(Runtime.RunUntil(() => (bool)Get(applet, "_isReady"), 10f));
        applet.OnSubmitButtonClick();
        Assert.Equal(Color.red, field.AttachedText.color);
        Assert.True(Runtime.RunUntil(() => field.AttachedText.color == Color.green, 5f));
        Assert.Equal("35", field.AttachedText.text);
    }

    /// <summary>
    /// A34 with signs for 12 and 35 hung on a track of numbers.
    /// </summary>
    [Fact]
    public void A34SignsHungOnTheirNumbersAreRightAndAMisplacedOneGoesBack()
    {
        var ui = Screen("S123");
        var o = Inactive("A34");
        var applet = o.AddComponent<A34Controller>();
        object statement = System.Activator.CreateInstance(typeof(A34Controller).GetNestedType("statement", BindingFlags.NonPublic));
        // The two sign numbers, and the visible fragment and reference number as given.
        Set(statement, "_numerosCartells", new[] { 12, 35 });
        Set(statement, "_fragmentVisible", 10);
        Set(statement, "_numeroReferencia", 20);
        var statements = System.Array.CreateInstance(statement.GetType(), 10);
        for (int i = 0; i < 10; i++)
            statements.SetValue(statement, i);
        Set(applet, "_statements", statements);
        // A pack entry with all fields at their defaults.
        Set(applet, "_packInfo", Pack(applet, "PackInfo"));
        // The 0-50 track inside a canvas scaled to the world (61.8 units a number).
        var canvas = new GameObject("canvas", typeof(RectTransform));
        var track = Make<RectTransform>("track", canvas.transform);
        // At scale 0.002, the 61.8 canvas units between numbers are 0.1236 world units.
        canvas.transform.localScale = Vector3.one * 0.002f;
        // One train type entry, shared by all four slots below, with an animation clip 3 seconds
        // long.
        object train = System.Activator.CreateInstance(typeof(A34Controller).GetNestedType("TrainType", BindingFlags.NonPublic));
        Set(train, "_trainComposition", new GameObject("composition"));
        Set(train, "_train", Make<RectTransform>("train", track).gameObject);
        Set(train, "_postReference", Make<RectTransform>("post", track).gameObject);
        Set(train, "_postReferenceText", Make<TextMeshProUGUI>("post number"));
        Set(train, "_scrollRect", Make<ScrollRect>("scroll"));
        var engine = new GameObject("engine");
        var animation = engine.AddComponent<Animation>();
        animation.clip = new AnimationClip { length = 3f };
        Set(train, "_trainAnimation", animation);
        Set(train, "_trainAnimationController", engine.AddComponent<A34TrainAnimationController>());
        Set(train, "_parent", new GameObject("markers", typeof(RectTransform)));
        var trains = System.Array.CreateInstance(train.GetType(), 4);
        for (int i = 0; i < 4; i++)
            trains.SetValue(train, i);
        Set(applet, "_trains", trains);
        var outside = new GameObject("signs outside", typeof(RectTransform));
        // Four signs on a row at x -2 to 1, y -4; only two are shown for this statement.
        var signs = Enumerable.Range(0, 4).Select(i =>
        {
            object sign = new A34Controller.CartellObjects();
            var board = Make<RectTransform>("sign " + i, outside.transform);
            board.position = new Vector3(i - 2, -4, 0);
            Set(sign, "_cartell", board.gameObject);
            Set(sign, "_cartellTapar", new GameObject("cover"));
            Set(sign, "_draggable", board.gameObject.AddComponent<DraggableGameObject>());
            Set(sign, "_statementText", Make<TextMeshProUGUI>("number", board));
            return (A34Controller.CartellObjects)sign;
        }).ToArray();
        Set(applet, "_cartells", signs);
        Set(applet, "_parentCartellsFora", outside);
        Set(applet, "_cartellBrillo", new GameObject("glow"));
        var submit = new GameObject("submit");
        Set(applet, "_entrega", submit);
        var hand = Inactive("hand tutorial").AddComponent<SmartDraggAnimationController>();
        Set(hand, "_hand", Make<Image>("hand", hand.transform));
        Set(hand, "_handCanvas", hand.gameObject.AddComponent<CanvasGroup>());
        hand.gameObject.SetActive(true);
        Set(applet, "_smartDragAnimation", hand);
        // The sign the hand tutorial drags, placed on the track.
        var ghost = Make<RectTransform>("ghost sign", track);
        ghost.position = new Vector3(-2, -1, 0);
        Set(applet, "_targetGameObjectToDrag", ghost.gameObject);
        Set(applet, "_targetDragPosition", new GameObject("target", typeof(RectTransform)));
        Set(applet, "_dragStartEvent", new A34Controller.DragEvent());
        Set(applet, "_dragEndEvent", new A34Controller.DragEvent());
        // Three steps.
        Start(applet, ui, 3);

        // Two signs to hang, 12 and 35; the hand shows where the first goes while the train comes in.
        Assert.Equal("S123", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.Equal(new[] { "12", "35" }, signs.Where(c => c.Cartell.activeSelf).Select(c => c.StatementText.text));
        Assert.True(Runtime.RunUntil(() => !hand.IsAnimationPlaying && !ui.IsLocked, 30f));

        // The player takes a sign and lets it go over a number of the track.
        void Hang(int sign, int number)
        {
            applet.OnCartellSelected(sign + 1);
            // Number n is at local x -1530 + 61.8n: 12 gives -788.4, 35 gives 633 and 36 gives
            // 694.8. TransformPoint turns this into a world position.
            signs[sign].Cartell.transform.position = track.TransformPoint(new Vector3(-1530 + number * 61.8f, 15, 0));
            applet.OnCartellDeselected();
        }

        // 35 hung on 36: wrong, it goes back outside and the tens are marked on the track.
        Hang(0, 12);
        // Sign 1 shows 35 but is hung on 36.
        Hang(1, 36);
        Assert.True(submit.activeSelf);
        applet.OnSubmitButtonClick();
        // Only the misplaced sign is moved back under the outside parent.
        Assert.Same(outside.transform, signs[1].Cartell.transform.parent);
        Assert.NotSame(outside.transform, signs[0].Cartell.transform.parent);
        EndExpression(ui);
        Assert.Equal(1, applet.CurrentStep);
        // After the wrong answer, the markers under the train's parent read the tens from 10 to
        // 40.
        Assert.Equal(new[] { "10", "20", "30", "40" }, ((GameObject)Get(trains.GetValue(0), "_parent")).GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text));

        // 35 on 35: right, and the bar moves.
        Hang(1, 35);
        applet.OnSubmitButtonClick();
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f);
    }

    /// <summary>
    /// A36 on a numeric line: three jumps of 200 from 1000.
    /// </summary>
    [Fact]
    public void A36ThreeJumpsOfTwoHundredFromAThousandEndOnSixteenHundred()
    {
        var ui = Screen("C3", "S3095");
        var o = Inactive("A36");
        var applet = o.AddComponent<A36Controller>();
        // The pack's jump type is parsed from its name by Enums.
        Set(applet, "_packInfo", Pack(applet, "PackStatement", ("_jumpsType", "Summatory")));
        object statement = System.Activator.CreateInstance(typeof(A36Controller).GetNestedType("Statement", BindingFlags.NonPublic));
        // 1000 + 3 × 200 = 1600.
        Set(statement, "_startNumber", 1000);
        Set(statement, "_jumpQuantity", 3);
        Set(statement, "_jumpValue", 200);
        Set(statement, "_isFisrtNumberPositioned", true);
        var statements = System.Array.CreateInstance(statement.GetType(), 10);
        for (int i = 0; i < 10; i++)
            statements.SetValue(statement, i);
        Set(applet, "_statements", statements);

        // The line: its two ends six units apart and the node every number is drawn on.
        var lineObject = Inactive("numeric line");
        var line = lineObject.AddComponent<Contents.Widgets.NumericLine.NumericLineController>();
        // The ends sit at x -3 and x 3.
        var ends = new[] { Make<RectTransform>("left end", lineObject.transform), Make<RectTransform>("right end", lineObject.transform) };
        ends[0].position = new Vector3(-3, 0, 0);
        ends[1].position = new Vector3(3, 0, 0);
        Set(line, "_functionalExtremes", ends.Select(e => (Transform)e).ToArray());
        Set(line, "_blockingPanel", new GameObject("blocking panel"));
        Set(line, "_gesture", Make<GestureController>("gesture"));
        Set(line, "_directionTutorials", new[] { new GameObject("left tutorial"), new GameObject("right tutorial") });
        // The node template stays inactive; each field made by Field is an input with a text and
        // an Image, activated under the node.
        var nodeObject = Inactive("node");
        var node = nodeObject.AddComponent<Contents.Widgets.NumericLine.NumberNodeController>();
        QuavezoInputField Field(string name)
        {
            var input = Inactive(name);
            input.transform.SetParent(nodeObject.transform);
            var field = input.AddComponent<QuavezoInputField>();
            Set(field, "_attachedText", Make<TextMeshProUGUI>("text", input.transform));
            field.image = input.AddComponent<Image>();
            input.SetActive(true);
            return field;
        }
        Set(node, "_inputOperandField", Field("number"));
        Set(node, "_plusArrowInput", Field("plus jump"));
        Set(node, "_minusArrowInput", Field("minus jump"));
        Set(node, "_stickImage", Make<Image>("stick", nodeObject.transform));
        Set(node, "_nodeBackground", Make<Image>("background", nodeObject.transform));
        Set(node, "_deleteNodeButton", Make<Button>("delete", nodeObject.transform));
        // Node bounds at local x ±3 and a top bound 1 unit up.
        var bounds = new[] { Make<RectTransform>("bound left", nodeObject.transform), Make<RectTransform>("bound right", nodeObject.transform) };
        bounds[0].localPosition = new Vector3(-3, 0, 0);
        bounds[1].localPosition = new Vector3(3, 0, 0);
        Set(node, "_horizontalBounds", bounds.Select(b => (Transform)b).ToArray());
        var top = Make<RectTransform>("bound top", nodeObject.transform);
        top.localPosition = new Vector3(0, 1, 0);
        Set(node, "_verticalBounds", new Transform[] { top });
        Set(node, "_dragZone", new GameObject("drag zone"));
        // Two arrows, each a UILineRenderer with a Bezier.
        foreach (var side in new[] { "left arrow", "right arrow" })
            Make<UnityEngine.UI.Extensions.UILineRenderer>(side, nodeObject.transform).gameObject.AddComponent<Bezier>();
        Set(node, "_deleteArrowButtons", new[] { Make<Button>("delete left"), Make<Button>("delete right") });
        Set(node, "_jumpBackgrounds", new[] { Make<Image>("jump left"), Make<Image>("jump right") });
        Set(node, "_handTutorial", new GameObject("hand"));
        Set(node, "_handTutorialTransform", Make<RectTransform>("hand transform"));
        // Three node color entries, left at their defaults.
        Set(node, "_nodeColors", System.Array.CreateInstance(typeof(Contents.Widgets.NumericLine.NumberNodeController).GetNestedType("NumberNodeColors", BindingFlags.NonPublic), 3));
        Set(line, "_numberNodeTemplate", node);
        // The line is activated only after its node template is set.
        lineObject.SetActive(true);
        Set(applet, "_numericLine", line);
        Start(applet, ui, 1);

        // "Three jumps of 200 from 1000": the line starts with 1000 on its left end.
        var nodes = Contents.Widgets.NumericLine.NumericLineController.NumberNodes;
        Assert.Equal("C3", ui.GetUIComponent<UIStatementTextComponent>().Translator.Id);
        Assert.Single(nodes);
        Assert.Equal("1000", nodes[0]._controller.InputOperandField.Text);

        // The player jumps 200 from the last node and writes the number it lands on.
        void Jump(string landing)
        {
            // The count is taken first, so the wait below can tell when the new node exists.
            int count = nodes.Count;
            Contents.Widgets.NumericLine.NumericLineController.LastNumberNode._controller.AddNodeAutomatically(new Contents.Widgets.NumericLine.NumberNodeController.AutoAddNodeOptions
            {
                _inputValue = 200, _operatorType = Contents.Widgets.NumericLine.NumericLineController.Operator.Summatory,
                _jumpWidthMultiplier = Contents.Widgets.NumericLine.NumberNodeController.JumpWidth.Default, _maxJumps = 3
            });
            // The landing number is typed only after the new node exists.
            Assert.True(Runtime.RunUntil(() => nodes.Count == count + 1, 5f));
            Contents.Widgets.NumericLine.NumericLineController.LastNumberNode._controller.InputOperandField.Text = landing;
        }

        // Landing on 1700 is wrong; the first help rebuilds the line with the first jump solved.
        Jump("1200");
        Jump("1400");
        Jump("1700");
        Runtime.RunFrames(1);
        Assert.True(ui.SubmitButton.gameObject.activeSelf);
        ui.SubmitButton.OnPointerClick(null);
        Runtime.RunFrames(1);
        EndExpression(ui);
        Assert.Equal(1, applet.CurrentStep);
        Assert.True(Runtime.RunUntil(() => !ui.IsLocked, 10f));
        // The help leaves only the start and the first jump's 1200.
        Assert.Equal(new[] { "1000", "1200" }, nodes.Select(n => n._controller.InputOperandField.Text));

        // Two more jumps ending on 1600: right, and the bar moves.
        Jump("1400");
        Jump("1600");
        Runtime.RunFrames(1);
        ui.SubmitButton.OnPointerClick(null);
        Runtime.RunFrames(1);
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > 0f);

        // An all-jumps "until 100" pack draws its jumps forward: the number typed on the last node
        // is read as the answer, and the right one is taken.
        Set(applet, "_packInfo", Pack(applet, "PackStatement", ("_jumpsType", "SummatoryUntil100"), ("_totalJumps", true), ("_randomStatements", true)));
        float progress = ui.GetUIComponent<UIBarComponent>().TotalProgress;
        EndExpression(ui);
        Assert.True(Runtime.RunUntil(() => nodes.Count > 2 && !ui.IsLocked, 10f));
        // The solution holds one landing number per jump, so the line has one node more than the
        // solution, counting the start node.
        var solution = (System.Collections.Generic.List<int>)Get(applet, "_jumpsSolution");
        Assert.True(Runtime.RunUntil(() => nodes.Count == solution.Count + 1, 10f));
        // Node i, after the start node, gets solution entry i - 1.
        for (int i = 1; i < nodes.Count; i++)
            nodes[i]._controller.InputOperandField.Text = solution[i - 1].ToString();
        Runtime.RunFrames(1);
        ui.SubmitButton.OnPointerClick(null);
        Runtime.RunFrames(1);
        Assert.True(ui.GetUIComponent<UIBarComponent>().TotalProgress > progress);
    }

    /// <summary>The player drags a piece onto a place and lets it go.</summary>
    private static void Drop(DraggCase piece, Component place)
    {
        // The place's world position becomes the pointer's 2D position, dropping z. The drag
        // events are then sent in the order begin, drag, end.
        var at = new UnityEngine.EventSystems.PointerEventData(null) { position = place.transform.position };
        piece.OnBeginDrag(at);
        piece.OnDrag(at);
        piece.OnEndDrag(at);
    }

    // ---- the activity screen of an applet scene ----

    /// <summary>The activity screen of an applet's scene: buttons, bar, statement, help, expressions and sounds.</summary>
    private static new ActivityUI Screen(params string[] texts)
    {
        // The language is set before the texts are loaded.
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        // Ids starting with C go in as composed texts and the rest as plain ones, each with its id
        // as its English text. An empty id would throw at id[0].
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(
            texts.Where(id => id[0] != 'C').Select(id => new Core.TranslationModule.Entities.TextTranslatorEntity { id = id, engTraduction = id }).ToArray(),
            texts.Where(id => id[0] == 'C').Select(id => new Core.TranslationModule.Entities.TextTranslatorComposedEntity { id = id, engTraduction = id }).ToArray());
        // An animations queue is put in the scene before the screen is built.
        new GameObject("queue").AddComponent<AnimationsQueueController>();
        return ActivityScreen().UI;
    }

    /// <summary>The applet's object comes alive with its screen, steps and helps as its scene sets them.</summary>
    private static void Start(Applet applet, ActivityUI ui, int steps, int helps = 1, int pack = 0)
    {
        // The screen is given to the applet.
        Set(applet, "_activityUI", ui);
        // The parameters are read, changed and set back, which keeps the change if they are a
        // value type.
        object parameters = Get(applet, "_nonHyperstepsAppletParameters");
        Set(parameters, "_maxSteps", steps);
        Set(parameters, "_maxHelps", helps);
        Set(applet, "_nonHyperstepsAppletParameters", parameters);
        // Ten statements in each pack.
        var packs = System.Array.CreateInstance(typeof(Applet).GetNestedType("Pack", BindingFlags.NonPublic), pack + 1);
        for (int i = 0; i <= pack; i++)
        {
            // Each entry is read, changed and written back into the array.
            object entry = packs.GetValue(i);
            Set(entry, "_maxStatement", 9);
            packs.SetValue(entry, i);
        }
        Set(applet, "_packs", packs);
        Set(applet, "_currentPack", pack);
        // Activation wakes the applet now that all its references are set.
        applet.gameObject.SetActive(true);
        // Two frames run so the applet's start-up has happened before the test reads it.
        Runtime.RunFrames(2);
    }

    /// <summary>The character's expression animation plays: its start and end events fire.</summary>
    private static void EndExpression(ActivityUI ui)
    {
        // Each expression controller has its start fired and then its end, as if the animation had
        // played through.
        foreach (var character in ui.GetUIComponent<UICharacterExpressionsComponent>().GetComponentsInChildren<UICharacterExpressionAnimationController>())
        {
            character.OnAnimationStart();
            character.OnAnimationEnd();
        }
        // One frame lets the applet react to the ended expressions.
        Runtime.RunFrames(1);
    }

    /// <summary>A text that is also voiced (text, voice and the pair of them).</summary>
    private static SoundTextTranslator Voice(string name)
    {
        // The text, text translator and sound translator are added while the object is inactive,
        // so the pair wakes with all three present.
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
        // The pack type is looked up as a public or non-public nested type of the owner.
        var packType = owner.GetType().GetNestedType(type, BindingFlags.NonPublic | BindingFlags.Public);
        object entry = System.Activator.CreateInstance(packType);
        foreach (var (field, value) in fields)
        {
            // Each value is converted to the field's type by Enums before it is set.
            var info = Field(packType, field);
            Set(entry, field, Enums(info.FieldType, value));
        }
        // Returns an array holding just this entry.
        var array = System.Array.CreateInstance(packType, 1);
        array.SetValue(entry, 0);
        return array;
    }

    /// <summary>Enum values given by name (one, or an array of them); other values as they are.</summary>
    private static object Enums(System.Type type, object value)
    {
        // A single name becomes the enum value of that name, so "OneNumber" becomes the member of
        // that name.
        if (value is string name && type.IsEnum)
            return System.Enum.Parse(type, name);
        // An array of names becomes an array of the field's enum element type, element by element.
        if (value is string[] names && type.IsArray && type.GetElementType().IsEnum)
        {
            var array = System.Array.CreateInstance(type.GetElementType(), names.Length);
            for (int i = 0; i < names.Length; i++)
                array.SetValue(System.Enum.Parse(type.GetElementType(), names[i]), i);
            return array;
        }
        // Any other value, or a string for a field that is not an enum, is returned unchanged.
        return value;
    }

    /// <summary>
    /// Builds the owner's non-public nested NumberRange with the given bounds: Range(applet, 1, 9)
    /// gives min 1 and max 9.
    /// </summary>
    private static object Range(object owner, int min, int max)
    {
        object range = System.Activator.CreateInstance(owner.GetType().GetNestedType("NumberRange", BindingFlags.NonPublic));
        Set(range, "_min", min);
        Set(range, "_max", max);
        return range;
    }

    /// <summary>
    /// Makes an inactive object with a RectTransform. Components added to it do not get their Awake
    /// until it is activated, so their references can be set first.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.SetActive(false);
        return gameObject;
    }
}
