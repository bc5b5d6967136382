using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The three abacuses activity: beads added to the statement's number, the new numbers typed.
public partial class Root2Tests
{
    [Fact]
    public void A18_2_adds_one_bead_on_each_abacus_checks_the_numbers_and_goes_on_to_two_beads()
    {
        var screen = ActivityScreen();
        var (a18, abacuses, boxes, backgrounds, _) = Abacuses(screen, (34, 1, "T1"), (57, 2, "T2"));
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // 34 on two abacuses, the third one hidden.
        Assert.Equal("T1", screen.Statement);
        Assert.Equal(new[] { 34, 34 }, abacuses.Take(2).Select(Value));
        Assert.False(abacuses[2].activeSelf);
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        // The unit bead on the first abacus's units rod and the other one's on its tens rod.
        Drop(a18, 0, "ColliderU0");
        Drop(a18, 2, "ColliderD1");
        Assert.Equal(new[] { 35, 44 }, abacuses.Take(2).Select(Value));

        // 35 and 44 on the abacuses, but 45 typed: wrong; the help shows the beads.
        boxes[0].text = "35";
        boxes[1].text = "45";
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.All(backgrounds, b => Assert.Equal(Color.red, b.color));
        Assert.True(Runtime.RunUntil(() => backgrounds[0].color == Color.white, 2f));
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, a18.CurrentStep);
        Assert.Equal("", boxes[1].text);

        boxes[0].text = "35";
        boxes[1].text = "44";
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.All(backgrounds, b => Assert.Equal(Color.green, b.color));
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The next statement: 57 on all three abacuses, two beads to place on each.
        screen.EndExpression();
        Assert.Equal("T2", screen.Statement);
        Assert.Equal(new[] { 57, 57, 57 }, abacuses.Select(Value));
        Assert.All(boxes, b => Assert.Equal("", b.text));
    }

    [Fact]
    public void A18_2_counts_out_the_digit_sum_in_beads_for_the_number_itself_and_a_one_bead_statement_after_it_undoes_to_its_number()
    {
        var screen = ActivityScreen();
        var (a18, abacuses, boxes, backgrounds, counter) = Abacuses(screen, (34, 4, "T1"), (34, 1, "T2"));
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        Assert.Equal("7", counter.text);

        // Seven beads make 43 as well as 34: wrong; the help shows 34.
        for (int i = 0; i < 4; i++) Drop(a18, 0, "ColliderD0");
        for (int i = 0; i < 3; i++) Drop(a18, 0, "ColliderU0");
        Assert.Equal("0", counter.text);
        void Submit(string typed)
        {
            boxes[0].text = typed;
            Runtime.RunFrames(1);
            screen.UI.SubmitButton.OnPointerClick(null);
            Assert.True(Runtime.RunUntil(() => backgrounds[0].color == Color.white, 2f));
            screen.EndExpression();
        }
        Submit("43");
        Assert.Equal(1, a18.CurrentStep);
        Assert.Equal(34, Value(abacuses[0]));
        Submit("34");
        Assert.True(screen.Bar.TotalProgress > 0f);

        // The counter is gone: an added bead undone leaves the statement's 34, not an empty abacus.
        Assert.Equal("T2", screen.Statement);
        Drop(a18, 0, "ColliderU0");
        Assert.Equal(35, Value(abacuses[0]));
        a18.UndoButton(0);
        Assert.Equal(34, Value(abacuses[0]));
    }

    /// <summary>The number an abacus shows: its shown unit beads and ten times its shown tens beads.</summary>
    private static int Value(GameObject abacus) =>
        Enumerable.Range(1, 9).Sum(i => (abacus.transform.Find("bola" + i).gameObject.activeSelf ? 1 : 0) + (abacus.transform.Find("bola" + i * 10).gameObject.activeSelf ? 10 : 0));

    /// <summary>A bead taken from a source (abacus * 2, + 1 for the second one) and let go over a rod.</summary>
    private static void Drop(A18_2Controller a18, int source, string rod)
    {
        a18.OnBallSelected(source);
        a18.EntraTrigger(new GameObject(rod));
        a18.OnBallDeselected();
    }

    /// <summary>
    /// The activity as its scene holds it: three abacuses (two rods, then the unit beads bola1 to
    /// bola9 and the tens beads bola10 to bola90), each with its answer box on a background, its
    /// two bead sources, and the bead counter, hidden until a statement counts beads.
    /// </summary>
    private static (A18_2Controller, GameObject[], TextMeshProUGUI[], Image[], TextMeshProUGUI) Abacuses(Screen screen, params (int number, int beads, string text)[] statements)
    {
        var a18 = OnScreen<A18_2Controller>(screen);
        Pack(a18, 0, statements.Length - 1, 1);
        var abacuses = Enumerable.Range(0, 3).Select(a =>
        {
            var abacus = new GameObject("abacus " + a, typeof(RectTransform));
            foreach (var name in new[] { "ColliderU" + a, "ColliderD" + a }.Concat(Enumerable.Range(1, 9).Select(i => "bola" + i)).Concat(Enumerable.Range(1, 9).Select(i => "bola" + i * 10)))
                Child(abacus, name);
            return abacus;
        }).ToArray();
        var backgrounds = Enumerable.Range(0, 3).Select(a => Make<Image>("box background " + a)).ToArray();
        var boxes = backgrounds.Select(b => Make<TextMeshProUGUI>("box", b.transform)).ToArray();
        var sources = Enumerable.Range(0, 3).Select(a => new GameObject("sources " + a, typeof(RectTransform))).ToArray();
        var counter = Make<TextMeshProUGUI>("counter", new GameObject("counter panel").transform);
        counter.gameObject.SetActive(false);
        Set(a18, "_statements", Structs(typeof(A18_2Controller), "statement", statements.Select(s => new object[] { "_enunciatAbacs", s.number, "_boles", s.beads, "_enunciatText", s.text }).ToArray()));
        Set(a18, "_abac", abacuses);
        Set(a18, "_abacTextbox", boxes);
        Set(a18, "_textBoxBackgrounds", backgrounds);
        Set(a18, "_textBoxes", backgrounds.Select(b => b.gameObject).ToArray());
        Set(a18, "_fonsAgafarBoles", sources);
        Set(a18, "_fonsAgafarBolesBackground", Enumerable.Range(0, 3).Select(a => new GameObject("sources background " + a)).ToArray());
        Set(a18, "_abacusBalls", sources.SelectMany(s => new[] { Child(s, "units bead"), Child(s, "tens bead") }).ToArray());
        Set(a18, "_comptadorBoles", counter);
        Set(a18, "_controlClick", new GameObject("click blocker"));
        return (a18, abacuses, boxes, backgrounds, counter);
    }
}
