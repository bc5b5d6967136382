using System.Collections.Generic;
using System.Linq;
using Contents.Motors.Motor8;
using Contents.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Motor 8's multiplication-table applet (A61): a product laid out with digit balls on its goals.
public partial class Motors3Tests
{
    [Fact]
    public void A61ProductIsLaidWithDigitBallsAndAWrongOneIsSentBackByTheHelp()
    {
        var screen = new Screen("S556");
        var controller = Inactive<A61Controller>("A61");
        screen.Join(controller, 0, 9, 2, 2);
        var (balls, goals, tutorial) = A61Scene(controller, 7);
        controller.gameObject.SetActive(true);

        // Pack 0 asks the table of 7: four balls hold 7, the multiplier and the product's two
        // digits; the hand shows the first ball its goal.
        Runtime.RunFrames(1);
        Assert.Equal("S556", screen.Statement);
        int Digit(int goal) => int.Parse(balls.Single(b => b.PredefinedGoalCase == goals[goal]).Text.text);
        Assert.Equal(7, Digit(0));
        Assert.Equal(7 * Digit(1), Digit(2) * 10 + Digit(3));
        Assert.True(Runtime.RunUntil(() => !tutorial.IsAnimationPlaying, 30f));
        Assert.Same(balls[0].PredefinedGoalCase, balls[0].CurrentGoalCase);

        // The product's digits swapped: wrong; the help sends both back and the hand lays one.
        Lay(balls, goals, new[] { 0, 1, 3, 2 });
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);
        Assert.True(Runtime.RunUntil(() => !tutorial.IsAnimationPlaying, 30f));
        Assert.Equal(3, goals.Count(g => g.ObjectFilling != null && g.ObjectFilling.PredefinedGoalCase == g));
        Assert.True(screen.UI.SubmitButton.IsLocked);

        // The last ball on its goal: right; the bar fills and the next product comes on empty goals.
        Lay(balls, goals, new[] { 0, 1, 2, 3 });
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Assert.Equal(0, controller.CurrentStep);
        Assert.All(goals, g => Assert.Null(g.ObjectFilling));
        Assert.Equal(7 * Digit(1), Digit(2) * 10 + Digit(3));
    }

    [Fact]
    public void A61BallHiddenForAOneDigitProductTakesNoGoalWithTheDigitItKeptFromBefore()
    {
        var screen = new Screen("S556");
        var controller = Inactive<A61Controller>("A61");
        screen.Join(controller, 0, 9, 2, 2);
        var (balls, goals, tutorial) = A61Scene(controller, 2);
        controller.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        Assert.True(Runtime.RunUntil(() => !tutorial.IsAnimationPlaying, 30f));

        // Products of 2 answered right until a one-digit one hides a ball that still shows a digit
        // of the new statement.
        bool Stale() => balls.Any(h => !h.gameObject.activeSelf && balls.Any(b => b.gameObject.activeSelf && b.Text.text == h.Text.text));
        for (int i = 0; i < 40 && !Stale(); i++)
        {
            Lay(balls, goals, new[] { 0, 1, 2, 3 });
            screen.UI.SubmitButton.OnPointerClick(null);
            screen.EndExpression();
        }
        Assert.True(Stale());

        // Every shown ball has the goal of its digit, so a wrong answer's help keeps the 2 laid
        // on the first goal.
        Assert.Null(balls.Single(b => !b.gameObject.activeSelf).PredefinedGoalCase);
        Assert.All(balls.Where(b => b.gameObject.activeSelf), b => Assert.NotNull(b.PredefinedGoalCase));
        Lay(balls, goals, new[] { 0, 2, 1, 3 });
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);
        Assert.Equal("2", ((DraggCaseText)goals[0].ObjectFilling).Text.text);
    }

    /// <summary>The A61 scene: the pack's table, four digit balls over four goals, the hand and the feedback screen.</summary>
    private static (List<DraggCaseText>, List<GoalCase>, SmartDraggAnimationController) A61Scene(A61Controller controller, int table)
    {
        var packs = System.Array.CreateInstance(Field(typeof(A61Controller), "_packInfo").FieldType.GetElementType(), 1);
        object pack = packs.GetValue(0);
        Set(pack, "_taules", new[] { table });
        packs.SetValue(pack, 0);
        Set(controller, "_packInfo", packs);
        var goals = Enumerable.Range(0, 4).Select(i => Make<GoalCase>("goal " + i)).ToList();
        var balls = Enumerable.Range(0, 4).Select(i =>
        {
            var ball = Make<DraggCaseText>("ball " + i);
            Set(ball, "_text", Make<TextMeshProUGUI>("digit", ball.transform));
            ball.transform.position = new Vector3(10 * i, -10, 0);
            goals[i].transform.position = new Vector3(10 * i, 0, 0);
            return ball;
        }).ToList();
        var tutorial = Inactive<SmartDraggAnimationController>("hand tutorial");
        Set(tutorial, "_hand", Make<Image>("hand", tutorial.transform));
        Set(tutorial, "_handCanvas", tutorial.gameObject.AddComponent<CanvasGroup>());
        tutorial.gameObject.SetActive(true);
        Set(controller, "_goals", goals.ToArray());
        Set(controller, "_balls", balls.ToArray());
        Set(controller, "_tutorial", tutorial);
        Set(controller, "_screenBackground", Make<Image>("background"));
        Set(controller, "_screenImage", Make<Image>("screen"));
        Set(controller, "_screenAnimator", controller.gameObject.AddComponent<Animator>());
        Set(controller, "_screenFeedback", new[] { new Sprite(), new Sprite(), new Sprite() });
        Set(controller, "_screenColors", new[] { Color.green, Color.red, Color.white });
        return (balls, goals, tutorial);
    }

    /// <summary>Each free ball dragged onto a goal: the ball meant for goal k onto goal order[k].</summary>
    private static void Lay(List<DraggCaseText> balls, List<GoalCase> goals, int[] order)
    {
        foreach (var ball in balls.Where(b => b.gameObject.activeSelf && !b.IsLocked).OrderBy(b => b.CurrentGoalCase == null))
        {
            ball.OnBeginDrag(null);
            ball.OnDrag(new PointerEventData(null) { position = goals[order[goals.IndexOf(ball.PredefinedGoalCase)]].transform.position });
            ball.OnEndDrag(null);
        }
    }
}
