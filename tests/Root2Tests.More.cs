/*
 * Seven tests each drive one activity controller on a fresh activity screen. Three helpers build
 * the widget trees some of them need: a numeric grid made from a cell template, track signs, and
 * the statement's jump arrows. Each test writes the controller's fields by name, activates it, and
 * runs a frame so it starts. It then answers once wrong and once right through the controller's
 * own selection or drag callbacks and the submit button. The checks read the statement id, the
 * step counter, the UI lock and the progress bar, which stays at 0 until a right answer.
 */
using System.Linq;
using System.Reflection;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// More root activity controllers on the same activity screen.
public partial class Root2Tests
{
    [Fact]
    public void A15_places_a_question_panel_on_the_cloud_of_its_result()
    {
        var screen = ActivityScreen();
        var a15 = OnScreen<A15Controller>(screen);
        Pack(a15, 0, 0, 1);
        var panel = new GameObject("panel", typeof(RectTransform));
        Make<TextMeshProUGUI>("panel text", panel.transform);
        panel.transform.position = new Vector3(0, -50, 0);
        // Goals lie at x = 0, 10 and 20, one per cloud. For "1+1" the right one is goals[2].
        var goals = Enumerable.Range(0, 3).Select(i => { var goal = new GameObject("goal " + i).transform; goal.position = new Vector3(10 * i, 0, 0); return goal; }).ToArray();
        Set(a15, "_statements", Structs(typeof(A15Controller), "Statement", new object[] { "_questions", new[] { "1+1" } }));
        Set(a15, "_panels", new[] { panel });
        Set(a15, "_pack1GoalPositions", goals);
        Set(a15, "_pack2GoalPositions", goals);
        // No pack objects and a single sign are enough for one question.
        Set(a15, "_packObjects", new GameObject[0]);
        Set(a15, "_packsCartells", new[] { new GameObject("sign") });
        a15.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        Assert.Equal("S124", screen.Statement);
        Assert.Equal("1+1", panel.GetComponentInChildren<TextMeshProUGUI>().text);

        // Drop selects panel 0, leaves it half a unit right of a goal, and unselects it. The panel
        // then snapping to the goal's exact position shows the goal took it.
        void Drop(int goal)
        {
            a15.SelectPanel(0);
            panel.transform.position = goals[goal].position + new Vector3(0.5f, 0, 0);
            a15.UnSelectPanel();
        }
        // On a wrong cloud the panel stays but the answer is wrong; on the cloud of 2 it is right.
        Drop(1);
        Assert.Equal(goals[1].position, panel.transform.position);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        // The wrong answer leaves the bar at 0 both right after the click and after the UI
        // unlocks.
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 4f));
        Assert.Equal(0f, screen.Bar.TotalProgress);
        Drop(2);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));
    }

    [Fact]
    public void A21_empties_the_asked_cells_of_the_hundred_grid_and_marks_a_wrong_one()
    {
        Keyboard();
        var screen = ActivityScreen();
        var a21 = OnScreen<A21Controller>(screen);
        Pack(a21, 0, 0, 1);
        // Read, changed to one help, and written back into a21, so the controller holds the
        // changed value whatever the field's type.
        object parameters = Get(a21, "_nonHyperstepsAppletParameters");
        Set(parameters, "_maxHelps", 1);
        Set(a21, "_nonHyperstepsAppletParameters", parameters);
        var textGrid = new GameObject("text grid", typeof(RectTransform));
        var redGrid = new GameObject("red grid", typeof(RectTransform));
        // 100 input cells and 100 red marks, where index i of each stands for the same grid cell.
        // Their parents are handed to a21 below.
        var cells = Enumerable.Range(0, 100).Select(i => { var cell = Input("cell " + i); cell.transform.SetParent(textGrid.transform); return cell; }).ToArray();
        var reds = Enumerable.Range(0, 100).Select(i => { var red = Make<Image>("red " + i, redGrid.transform); red.gameObject.AddComponent<Animator>(); return red; }).ToArray();
        // The grid counts from 3 in steps of 2, so cell i shows 3 + 2i. cells[0] is 3, the asked
        // 15 is cells[6] (3 + 2·6), and cells[13] holds 29, which is not asked and stays closed.
        Set(a21, "_statements", Structs(typeof(A21Controller), "Statement",
            new object[] { "_visibleNumbers", new int[0], "_askedNumbers", new[] { 15 }, "_startNumber", 3, "_interval", 2 }));
        Set(a21, "_blueGrid", new GameObject("blue"));
        Set(a21, "_blackGrid", new GameObject("black"));
        Set(a21, "_redGrid", redGrid);
        Set(a21, "_textGrid", textGrid);
        a21.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The sequence 3, 5, 7... fills the grid; the cell of the asked number is empty and open.
        Assert.Equal("C118", screen.Statement);
        Assert.Equal("3", cells[0].AttachedText.text);
        Assert.Equal("", cells[6].AttachedText.text);
        Assert.True(cells[6].interactable && reds[6].gameObject.activeSelf);
        Assert.False(cells[13].interactable);

        // A wrong value: one frame after submit its red mark turns light red (255, 175, 175) and
        // the cell is emptied.
        cells[6].AttachedText.text = "16";
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunFrames(1);
        Assert.Equal(new Color32(255, 175, 175, 255), (Color32)reds[6].color);
        Assert.Equal("", cells[6].AttachedText.text);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 2f));
        // The second try on the same cell with the right number fills the bar.
        cells[6].AttachedText.text = "15";
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));
    }

    /// <summary>The 1..100 numeric grid widget, its cells made from a template as its prefab holds it.</summary>
    private static Contents.Widgets.NumericGrid.NumericGridLayoutController NumericGrid()
    {
        // The template is kept inactive, so NumericGridCell's Awake waits until its squares,
        // circle and input are assigned.
        var templateObject = new GameObject("cell", typeof(RectTransform));
        templateObject.SetActive(false);
        var template = templateObject.AddComponent<Contents.Widgets.NumericGrid.NumericGridCell>();
        template._correctnessSquare = Make<Image>("correctness", template.transform);
        template._ruleSetSquare = Make<Image>("square", template.transform);
        template._paintedCircle = Make<Image>("circle", template.transform);
        template._inputText = Input("cell input");
        template._inputText.transform.SetParent(template.transform);
        var gridObject = new GameObject("grid", typeof(RectTransform));
        // The grid is also built inactive and switched on only once _cellPrefab is set, so its
        // start-up finds the template.
        gridObject.SetActive(false);
        var grid = gridObject.AddComponent<Contents.Widgets.NumericGrid.NumericGridLayoutController>();
        Set(grid, "_cellPrefab", template);
        gridObject.SetActive(true);
        return grid;
    }

    [Fact]
    public void A72_1_asks_the_multiples_of_a_table_up_to_ten_times_it_and_checks_the_marked_cells()
    {
        var screen = ActivityScreen();
        var a72 = OnScreen<A72_1Controller>(screen);
        Pack(a72, 0, 0, 0);
        Set(a72, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 1, 1 }, "_maxHelps", new[] { 1, 1 } }).GetValue(0));
        var grid = NumericGrid();
        // Table of 3 with tutorial numbers 3 and 4. On the 1..100 grid the multiples up to ten
        // times 3 are 3, 6, ..., 30.
        Set(a72, "_packsInfo", Structs(typeof(A72_1Controller), "PackInfo",
            new object[] { "_tableMultiplier", 3, "_helpMaxMultiple", 0, "_tutorialNumbers", new[] { 3, 4 } }));
        Set(a72, "_tutorialHand", new GameObject("hand").transform);
        a72.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The tutorial marks 3 (and shows 4 being unmarked), then the grid is the player's.
        Assert.Equal("C86", screen.Statement);
        // The tutorial runs with the UI locked, and the test waits up to eight seconds for it.
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 8f));

        // Mark uses one cell as both the first and the last of a selection, which marks that cell
        // alone. Value v is GridCells[v - 1], so Mark(4) picks GridCells[3].
        void Mark(int value)
        {
            grid.FirstCellSelected(grid.GridCells[value - 1]);
            grid.LastCellSelected(grid.GridCells[value - 1]);
        }
        // 4 is not a multiple of 3. Submitting it moves the step counter to 1 and keeps statement
        // C86.
        Mark(4);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        Assert.Equal(1, a72.CurrentStep);
        Assert.Equal("C86", screen.Statement);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 8f));

        // Up to 30, all multiples of 3 and nothing else: the second part asks for the rest of the grid.
        foreach (int value in Enumerable.Range(2, 9).Select(m => 3 * m)) Mark(value);
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        // A right answer leads on to statement S667 of the second part.
        Assert.True(Runtime.RunUntil(() => screen.Statement == "S667", 2f));
    }
    /// <summary>A sign of the number track: its label first, then its arrows (one per jump length) two levels down.</summary>
    private static GameObject Sign(string name, Transform parent = null)
    {
        // Child 0 of the sign is its label, and child 1 holds a list of five arrows. The tests
        // read the label with GetComponentInChildren, since it is the sign's only text.
        var sign = new GameObject(name, typeof(RectTransform));
        sign.transform.SetParent(parent);
        Make<TextMeshProUGUI>(name + " label", sign.transform);
        var arrows = new GameObject(name + " arrows", typeof(RectTransform));
        arrows.transform.SetParent(sign.transform);
        var list = new GameObject(name + " arrow list", typeof(RectTransform));
        list.transform.SetParent(arrows.transform);
        for (int i = 0; i < 5; i++) new GameObject(name + " arrow " + i, typeof(RectTransform)).transform.SetParent(list.transform);
        return sign;
    }

    /// <summary>The statement's arrows: the jumps forward and the jumps back.</summary>
    private static GameObject StatementArrows()
    {
        // One child holds two lists of five arrows: child 0 for jumps forward, child 1 for jumps
        // back.
        var arrows = new GameObject("statement arrows", typeof(RectTransform));
        var both = new GameObject("both", typeof(RectTransform));
        both.transform.SetParent(arrows.transform);
        foreach (var way in new[] { "forward", "back" })
        {
            var list = new GameObject(way, typeof(RectTransform));
            list.transform.SetParent(both.transform);
            for (int i = 0; i < 5; i++) new GameObject(way + " " + i, typeof(RectTransform)).transform.SetParent(list.transform);
        }
        return arrows;
    }

    [Fact]
    public void A31_takes_the_jump_sign_dropped_on_the_right_slot_of_the_track_then_asks_the_result()
    {
        Keyboard();
        var screen = ActivityScreen();
        var a31 = OnScreen<A31Controller>(screen);
        Pack(a31, 0, 0, 0);
        Set(a31, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 1, 1 }, "_maxHelps", new[] { 1, 1 } }).GetValue(0));
        var placed = new GameObject("placed", typeof(RectTransform));
        var unplaced = new GameObject("unplaced", typeof(RectTransform));
        // Both placeable signs start under the unplaced parent. The controller shows only the one
        // for the statement's operation.
        var plus = Sign("plus", unplaced.transform);
        var minus = Sign("minus", unplaced.transform);
        var start = Sign("start");
        var answer = Input("answer");
        Set(a31, "_fletxesEnunciat", StatementArrows());
        Set(a31, "_cartellInici", start);
        Set(a31, "_cartellColocarSuma", plus);
        Set(a31, "_cartellColocarResta", minus);
        Set(a31, "_cartellHyperstep2", Sign("result"));
        Set(a31, "_FletxesColocadesTren", placed);
        Set(a31, "_FletxesNOColocadesTren", unplaced);
        Set(a31, "_inputText", answer);
        Set(a31, "_sumRectTransform", plus.GetComponent<RectTransform>());
        Set(a31, "_substractionRectTransform", minus.GetComponent<RectTransform>());
        Set(a31, "_controlClick", new GameObject("control click"));
        // Start 23, jump 2, addition, so the jump ends at 25.
        Set(a31, "_statements", Structs(typeof(A31Controller), "statement", new object[] { "_numero", 23, "_salt", 2, "_suma", true }));
        a31.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        screen.Tutorial.gameObject.SetActive(false);

        // 23 starts on slot 3 of the track; its jump of 2 ends on slot 5.
        Assert.Equal("S117", screen.Statement);
        Assert.Equal("23", start.GetComponentInChildren<TextMeshProUGUI>().text);
        // An addition shows the plus sign and hides the minus sign.
        Assert.True(plus.activeSelf && !minus.activeSelf);

        // Drop reports a selection, sets the sign's local x to -521.5 + 52·slot, and reports the
        // release, when the controller judges the slot. Slot 4 is x = -313.5 and slot 5 is x =
        // -261.5.
        void Drop(int slot)
        {
            a31.OnArrowSelected();
            plus.transform.localPosition = new Vector3(-521.5f + slot * 52, 25, 0);
            a31.OnArrowDeselected();
        }
        // Slot 4 is one short of slot 5, so this is wrong. The second try comes with the statement
        // unchanged.
        Drop(4);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 4f));
        Assert.Equal(1, a31.CurrentStep);
        Assert.Equal("S117", screen.Statement);

        Drop(5);
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        // S119 is the statement that asks for the result.
        Assert.True(Runtime.RunUntil(() => screen.Statement == "S119", 2f));
    }

    [Fact]
    public void A8_takes_the_jump_arrow_dropped_on_the_right_square_then_asks_the_result()
    {
        Keyboard();
        var screen = ActivityScreen();
        new GameObject("sound").AddComponent<SoundManager>();
        var a8 = OnScreen<A8Controller>(screen);
        Pack(a8, 0, 0, 0);
        Set(a8, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 1, 1 }, "_maxHelps", new[] { 1, 1 } }).GetValue(0));
        var placed = new GameObject("placed", typeof(RectTransform));
        var unplaced = new GameObject("unplaced", typeof(RectTransform));
        var plus = Sign("plus", unplaced.transform);
        var start = Sign("start");
        // The answer box sits inside the result sign, so hiding or showing the sign also hides or
        // shows the box.
        var result = new GameObject("result", typeof(RectTransform));
        var answer = Input("answer");
        answer.transform.SetParent(result.transform);
        var balls = new GameObject("balls");
        // The hand and the balls near the arrow's resting place, as close as they are on the canvas.
        balls.transform.position = new Vector3(0, -401, 0);
        // 21 balls, numbered 0 to 20. With worldPositionStays false, each one takes the
        // container's position at y = -401.
        for (int i = 0; i <= 20; i++) new GameObject("ball " + i).transform.SetParent(balls.transform, false);
        var handObject = new GameObject("hand tutorial", typeof(RectTransform));

        // Inactive while built, so the drag animation's Awake finds _hand and _handCanvas already
        // set.
        handObject.SetActive(false);
        var hand = handObject.AddComponent<Contents.Tools.SmartDraggAnimationController>();
        Set(hand, "_hand", Make<Image>("hand", hand.transform));
        Set(hand, "_handCanvas", hand.gameObject.AddComponent<CanvasGroup>());
        // Child 0 is the hand image made just above.
        hand.transform.GetChild(0).position = new Vector3(1, -400, 0);
        handObject.SetActive(true);
        // a8 gets its own submit object, separate from the screen's submit button, and the test
        // watches whether it is shown.
        var submit = new GameObject("submit");
        Set(a8, "_fletxesEnunciat", StatementArrows());
        Set(a8, "_cartellInici", start);
        Set(a8, "_cartellColocarSuma", plus);
        Set(a8, "_cartellColocarResta", Sign("minus", unplaced.transform));
        Set(a8, "_cartellHyperstep2", result);
        Set(a8, "_FletxesColocadesTren", placed);
        Set(a8, "_FletxesNOColocadesTren", unplaced);
        Set(a8, "_submitButton", submit);
        Set(a8, "_smartDragAnimation", hand);
        Set(a8, "_trainBalls", balls);
        Set(a8, "_postBackground", new GameObject("post background"));
        // Start 3, jump 2, addition: 3 + 2 = 5, so square 5 is right and square 4 is wrong.
        Set(a8, "_statements", Structs(typeof(A8Controller), "statement", new object[] { "_numero", 3, "_salt", 2, "_suma", true }));
        a8.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        Assert.Equal("S30", screen.Statement);
        Assert.Equal("3", start.GetComponentInChildren<TextMeshProUGUI>().text);
        // The submit object stays hidden until an arrow is placed.
        Assert.False(submit.activeSelf);
        // The hand shows the move first; the arrow is the player's once its loop runs.
        Assert.True(Runtime.RunUntil(() => !(bool)Get(a8, "_handAnimationActive"), 5f));

        // Same drop as in A31: local x = -521.5 + 52·square.
        void Drop(int square)
        {
            a8.OnArrowSelected();
            plus.transform.localPosition = new Vector3(-521.5f + square * 52, 25, 0);
            a8.OnArrowDeselected();
        }
        Drop(4);
        Assert.True(submit.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        Runtime.RunFrames(1);
        Assert.Equal(1, a8.CurrentStep);
        // After the wrong drop the result sign stays hidden on step 1.
        Assert.False(result.activeSelf);

        // On 3 + 2 the result sign comes, with an empty box to type 5 in.
        Assert.True(Runtime.RunUntil(() => !(bool)Get(a8, "_handAnimationActive"), 5f));
        Drop(5);
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => result.activeSelf, 2f));
        // The result box is shown empty, ready for the typed 5.
        Assert.Equal("", answer.AttachedText.text);
    }
    [Fact]
    public void B3_checks_the_balls_dropped_in_the_boxes_and_its_help_puts_a_wrong_one_in_its_own_box()
    {
        var screen = ActivityScreen();
        var b3 = OnScreen<B3Controller>(screen);
        Pack(b3, 0, 0, 1);
        // At makes a RectTransform object at a given world point.
        Transform At(string name, float x, float y) { var t = new GameObject(name, typeof(RectTransform)).transform; t.position = new Vector3(x, y, 0); return t; }
        // Ball i shows sprites[i]. The results put sprites[0] in box 1's first place and
        // sprites[1] in box 2's second place, so ball 0 belongs in box 1 and ball 1 in box 2.
        var sprites = new[] { Sprite.Create(null, default, default), Sprite.Create(null, default, default) };
        var balls = Enumerable.Range(0, 2).Select(i => { var ball = Make<Image>("ball " + i); ball.transform.position = new Vector3(i, -10, 0); return ball.gameObject; }).ToArray();
        // The boxes sit at x = -20 and 20, and each box's two holes are 1 and 2 units above it.
        var boxes = new[] { At("box 1", -20, 0), At("box 2", 20, 0) };
        Set(b3, "_statements", Structs(typeof(B3Controller), "Statement", new object[] {
            "_statementSprites", sprites.ToList(), "_boxTitle1", new[] { sprites[0] }, "_boxTitle2", new[] { sprites[1] },
            "_boxResult1", new[] { sprites[0], null }, "_boxResult2", new[] { null, sprites[1] } }));
        Set(b3, "_numberBalls", balls);
        Set(b3, "_goalPositions1", new[] { At("hole 1 a", -20, 1), At("hole 1 b", -20, 2) });
        Set(b3, "_goalPositions2", new[] { At("hole 2 a", 20, 1), At("hole 2 b", 20, 2) });
        Set(b3, "_goalSize", 4f);
        // The origins are the balls' own starting places, (0, -10) and (1, -10).
        Set(b3, "_originPositions", new[] { At("origin 0", 0, -10), At("origin 1", 1, -10) });
        Set(b3, "_box1Title", new[] { Make<Image>("title 1 a"), Make<Image>("title 1 b") });
        Set(b3, "_box2Title", new[] { Make<Image>("title 2 a"), Make<Image>("title 2 b") });
        Set(b3, "_boxesGoals", boxes);
        Set(b3, "_box1Balls", new Image[0]);
        Set(b3, "_box2Balls", new Image[0]);
        Set(b3, "_goalPositions1p3", At("p3 1", -20, 0));
        Set(b3, "_goalPositions2p3", At("p3 2", 20, 0));
        Set(b3, "_reset_btn1", new GameObject("reset 1"));
        Set(b3, "_reset_btn2", new GameObject("reset 2"));
        b3.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        Assert.Equal("S672", screen.Statement);
        Assert.Same(sprites[1], balls[1].GetComponent<Image>().sprite);

        // Drop selects the ball, puts it on the box's own position and deselects it. The
        // controller then places it in one of that box's holes.
        void Drop(int ball, int box)
        {
            b3.OnBallSelected(ball);
            balls[ball].transform.position = boxes[box].position;
            b3.OnBallDeselected();
        }
        // Both balls in the second box: the first one is wrong and goes back to its place.
        Drop(0, 1);
        Drop(1, 1);
        // Ball 0, the first dropped into box 2, took that box's first hole at (20, 1).
        Assert.Equal(new Vector3(20, 1, 0), balls[0].transform.position);
        // SubmitResult is called first and then the submit button, in that order for both answers.
        b3.SubmitResult();
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        // The help of the next step moves the wrong ball into its own box and locks it there.
        Assert.Equal(1, b3.CurrentStep);
        // The help moves ball 0 into box 1's first hole at (-20, 1). Ball 1 keeps box 2's second
        // hole.
        Assert.Equal(new Vector3(-20, 1, 0), balls[0].transform.position);
        Assert.Equal(new Vector3(20, 2, 0), balls[1].transform.position);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 4f));

        Runtime.RunFrames(200); // the first check takes its three seconds
        b3.SubmitResult();
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));
    }
    [Fact]
    public void A27_checks_the_box_the_falling_ball_lands_in_and_lets_a_swipe_change_it()
    {
        var screen = ActivityScreen();
        new GameObject("sound").AddComponent<SoundManager>();
        var a27 = OnScreen<A27Controller>(screen);
        Pack(a27, 0, 0, 1);
        // The ball prefab gets its value text, animator, color image and three clips before the
        // controller copies it.
        var prefab = Make<Melon>("ball");
        Set(prefab, "_value", Make<TextMeshProUGUI>("value", prefab.transform));
        Set(prefab, "_animator", prefab.gameObject.AddComponent<Animator>());
        Set(prefab, "_ballColorImage", prefab.gameObject.AddComponent<Image>());
        Set(prefab, "_clips", new[] { new AudioClip(), new AudioClip(), new AudioClip() });
        var boxes = Enumerable.Range(0, 3).Select(i => { var box = new GameObject("box " + i).transform; Translator("sign " + i).transform.SetParent(box); return box; }).ToArray();
        // Goals at x = -2, 0 and 2, at y = -30. The test counts the ball as landed once y <= -29.
        var goals = Enumerable.Range(0, 3).Select(i => { var goal = new GameObject("goal " + i).transform; goal.position = new Vector3(2 * i - 2, -30, 0); return goal; }).ToArray();
        var tutorial = new GameObject("tutorial");
        // The tutorial is built inactive, so its controller's Awake waits until _draggButton is
        // set.
        tutorial.SetActive(false);
        Set(tutorial.AddComponent<MelonTutorialController>(), "_draggButton", new GameObject("drag button"));
        tutorial.AddComponent<Animator>();
        // 3 + 4 = 7, below the box value 10, so the right box is the left one at x = -2.
        Set(a27, "_packsData", Structs(typeof(A27Controller), "PackInformation", new object[] { "_boxValue", 10, "_taules", new int[0],
            "_statements", Structs(typeof(A27Controller), "Statement", new object[] { "_value", "3+4", "_solution", 7 }) }));
        Set(a27, "_boxes", boxes);
        Set(a27, "_ballSprites", new[] { Sprite.Create(null, default, default) });
        Set(a27, "_ballExplsion", new[] { Sprite.Create(null, default, default) });
        Set(a27, "_ballPrefab", prefab.gameObject);
        Set(a27, "_goalPositions", goals);
        Set(a27, "_melonsCorrectContainer", new GameObject("correct").transform);
        Set(a27, "_melonsIncorrectContainer", new GameObject("incorrect").transform);
        Set(a27, "_melonsTutorial", tutorial);
        a27.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // After the tutorial the ball "3+4" falls over the middle box, "equal to 10".
        Assert.Equal("S115", screen.Statement);
        // StartActivity is called by hand to end the tutorial and drop the first ball.
        a27.StartActivity();
        // The falling ball is the Melon instance that is not the prefab.
        var ball = Object.FindObjectsOfType<Melon>().First(m => m != prefab);
        Assert.Equal("3+4", ((TextMeshProUGUI)Get(ball, "_value")).text);

        // Landing there is wrong; the ball goes up again for a second try.
        Assert.True(Runtime.RunUntil(() => ball.transform.position.y <= -29f, 5f));
        Runtime.RunFrames(1);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, a27.CurrentStep);
        // After the miss the ball rises back above y = 2 for the second try.
        Assert.True(Runtime.RunUntil(() => ball.transform.position.y > 2f, 3f));

        // A swipe to the left takes it over "less than 10", where it lands right.
        UnityEngine.Input.mousePosition = new Vector3(500, 500, 0);
        a27.DragStarts();
        UnityEngine.Input.mousePosition = new Vector3(100, 500, 0);
        a27.DragEnds();
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 5f));
        // It landed over goals[0], at x = -2.
        Assert.Equal(-2f, ball.transform.position.x);
    }
}
