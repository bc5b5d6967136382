/*
 * Tests of the ball abacus, run through its controller with no scene. BallsAbacus builds the scene
 * objects, hands them to the controller's private fields and sets two four-ball statements: the
 * first lists 4, 13, 22, 31 and 40, and the second lists nothing. Drop acts out one drag of the
 * pickable ball onto a rod. Each answer follows the same order: type into the input field, run a
 * frame, click submit, read the background colour, wait for it to go back to white, then call
 * EndExpression to move to the help or the next statement.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The abacus activity that asks every number made with a given count of balls.
public partial class Root2Tests
{
    [Fact]
    public void A18_3_checks_the_number_built_with_the_balls_and_typed_then_keeps_the_found_ones_for_the_next_statement()
    {
        var screen = ActivityScreen();
        // The last two values are the rods: units first, then tens.
        var (a18, beads, counter, pickable, pastNumbers, background, units, tens) = BallsAbacus(screen);
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // Four balls to place: the statement of four, nothing on the abacus yet.
        Assert.Equal("S74", screen.Statement);
        Assert.Equal("4", counter.text);
        Assert.True(pickable.activeSelf);
        Assert.DoesNotContain(beads.Values, b => b.activeSelf);

        // One ten and three units make 13, typed as 31: wrong.
        Drop(a18, tens);
        foreach (var _ in Enumerable.Range(0, 3)) Drop(a18, units);
        // One tens drop shows bola10, and three units drops show bola1 to bola3, so the sorted
        // shown keys are 1, 2, 3, 10, which makes 13.
        Assert.Equal(new[] { 1, 2, 3, 10 }, beads.Where(b => b.Value.activeSelf).Select(b => b.Key).OrderBy(n => n));
        // Each drop takes one ball off the counter, 4 down to 0, and with none left the pickable
        // ball is hidden.
        Assert.Equal("0", counter.text);
        Assert.False(pickable.activeSelf);
        screen.UI.InputField.Text = "31";
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.red, background.color);
        Assert.True(Runtime.RunUntil(() => background.color == Color.white, 3f));
        Assert.Equal(0f, screen.Bar.TotalProgress);

        // The help types the first number of the list and gives the balls back.
        screen.EndExpression();
        // Step 1 is the help: the input holds 4, the list's first number, while the counter is
        // back at 4 and the abacus is empty, so the right answer has to be rebuilt by hand.
        Assert.Equal(1, a18.CurrentStep);
        Assert.Equal("4", screen.UI.InputField.Text);
        Assert.Equal("4", counter.text);
        Assert.DoesNotContain(beads.Values, b => b.activeSelf);
        foreach (var _ in Enumerable.Range(0, 4)) Drop(a18, units);
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.green, background.color);
        Assert.Equal("4", pastNumbers[0].text);
        Assert.True(pastNumbers[0].transform.parent.gameObject.activeSelf);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 3f));

        // The next statement goes on with the same list: the found number stays shown.
        screen.EndExpression();
        // Step 0 again means a new statement: the counter and input start over, but the first
        // found slot stays shown and the second stays hidden.
        Assert.Equal(0, a18.CurrentStep);
        Assert.Equal("4", counter.text);
        Assert.Equal("", screen.UI.InputField.Text);
        Assert.True(pastNumbers[0].transform.parent.gameObject.activeSelf);
        Assert.False(pastNumbers[1].transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void A18_3_shows_the_next_number_of_the_list_not_the_typed_one_after_a_second_wrong_answer()
    {
        var screen = ActivityScreen();
        var (a18, beads, _, _, pastNumbers, background, units, _) = BallsAbacus(screen);
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        void Answer()
        {
            foreach (var _ in Enumerable.Range(0, 4)) Drop(a18, units);
            screen.UI.InputField.Text = "40";
            Runtime.RunFrames(1);
            screen.UI.SubmitButton.OnPointerClick(null);
            Assert.Equal(Color.red, background.color);
        }
        Answer();
        Assert.True(Runtime.RunUntil(() => background.color == Color.white, 3f));
        screen.EndExpression();

        // Four units typed as 40 once more: the solution shown is 4, on the list and on the abacus.
        Answer();
        // On the second miss the colour turns green rather than going back to white. The solution
        // given is the list's 4, not the typed 40, and it is shown in the first slot and as four
        // unit beads.
        Assert.True(Runtime.RunUntil(() => background.color == Color.green, 2f));
        Assert.Equal("4", pastNumbers[0].text);
        Assert.Equal(new[] { 1, 2, 3, 4 }, beads.Where(b => b.Value.activeSelf).Select(b => b.Key).OrderBy(n => n));
    }

    [Fact]
    public void A18_3_refuses_a_number_found_in_the_statement_before_and_its_help_offers_the_next_one_of_the_list()
    {
        var screen = ActivityScreen();
        var (a18, _, _, _, pastNumbers, background, units, tens) = BallsAbacus(screen);
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        void Answer(string typed, Color shown)
        {
            screen.UI.InputField.Text = typed;
            Runtime.RunFrames(1);
            screen.UI.SubmitButton.OnPointerClick(null);
            Assert.Equal(shown, background.color);
            Assert.True(Runtime.RunUntil(() => background.color == Color.white, 3f));
            screen.EndExpression();
        }
        foreach (var _ in Enumerable.Range(0, 4)) Drop(a18, units);
        Answer("4", Color.green);

        // 4 again in the statement that goes on with the list: already found, so wrong.
        foreach (var _ in Enumerable.Range(0, 4)) Drop(a18, units);
        // The first statement already found 4, so typing 4 again is red, and the help fills in 13,
        // the list's next number.
        Answer("4", Color.red);
        Assert.Equal("13", screen.UI.InputField.Text);
        Drop(a18, tens);
        foreach (var _ in Enumerable.Range(0, 3)) Drop(a18, units);
        Answer("13", Color.green);
        // Found numbers fill the slots in the order they were found.
        Assert.Equal(new[] { "4", "13" }, pastNumbers.Take(2).Select(t => t.text));
    }

    /// <summary>The ball abacus as its scene holds it: statements of four balls, the second one going on with the first one's list.</summary>
    private static (A18_3Controller, System.Collections.Generic.Dictionary<int, GameObject>, TextMeshProUGUI, GameObject, TextMeshProUGUI[], Image, GameObject, GameObject) BallsAbacus(Screen screen)
    {
        Keyboard();
        var a18 = OnScreen<A18_3Controller>(screen);
        Pack(a18, 0, 1, 1);
        var abacus = new GameObject("abacus", typeof(RectTransform));
        new GameObject("frame").transform.SetParent(abacus.transform);
        // Each bead is keyed by the amount it adds: 1 to 9 for units and 10 to 90 for tens.
        var beads = Enumerable.Range(1, 9).SelectMany(i => new[] { i, i * 10 })
            .ToDictionary(n => n, n => Child(abacus, "bola" + n));
        var counter = Make<TextMeshProUGUI>("ball counter");
        new GameObject("counter hint").transform.SetParent(counter.transform);
        var tray = new GameObject("ball tray");
        Child(tray, "tray ball");
        var pickable = new GameObject("pickable ball");
        // Five found-number slots. Each text sits under its own parent, and the tests read that
        // parent's active state as shown or hidden.
        var pastNumbers = Enumerable.Range(0, 5).Select(i => Make<TextMeshProUGUI>("found", new GameObject("found " + i).transform)).ToArray();
        var background = Make<Image>("input background");
        Set(a18, "_abac", abacus);
        Set(a18, "_fonsAgafarBoles", tray);
        Set(a18, "_pickableBall", pickable);
        Set(a18, "_comptadorBoles", counter);
        Set(a18, "_pastNumbers", pastNumbers);
        Set(a18, "_statements", Structs(typeof(A18_3Controller), "statement",
            new object[] { "_boles", 4, "_resultsAbacs", "4,13,22,31,40" }, new object[] { "_boles", 4, "_resultsAbacs", "" }));
        Set(a18, "_inputBackground", background);
        Set(a18, "_controlClick", new GameObject("click blocker"));
        // ColliderU0 is the units rod and ColliderD0 the tens rod; the first test gets 13 from one
        // tens drop and three units drops.
        return (a18, beads, counter, pickable, pastNumbers, background, new GameObject("ColliderU0"), new GameObject("ColliderD0"));
    }

    /// <summary>The pickable ball dragged onto a rod and let go there.</summary>
    private static void Drop(A18_3Controller a18, GameObject rod)
    {
        // The ball is let go while it is still inside the rod's trigger, which puts a bead on that
        // rod; the trigger is left only after that.
        a18.OnBallSelected();
        a18.EntraTrigger(rod);
        a18.OnBallDeselected();
        a18.SurtTrigger(rod);
    }
}
