using System.Linq;
using Core.TranslationModule.Components;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The ball activity's multiplication pack and its help.
public partial class Root2Tests
{
    private static A19.Ball[] BallsOn(A19Controller a19) => ((System.Collections.IDictionary)Get(a19, "_ballsInMap")).Values.Cast<A19.Ball>().ToArray();

    private static void Tap(A19.Ball ball) => ball.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void A19_multiplication_pairs_a_number_with_its_product_by_the_table_of_the_statement_and_goes_on_to_the_next_table()
    {
        var screen = new Screen("S1781");
        var (a19, counter, _, _) = BallScene(screen);
        Pack(a19, 0, 1, 0);
        a19._packData = new[] { new A19Controller.PackData { _gameMode = A19Controller.GAMEMODE.Multiplication, _mStatements = new[]
        {
            new A19Controller.MStatement { _taules = new[] { 4 } }, new A19Controller.MStatement { _taules = new[] { 3 } }
        } } };
        a19.gameObject.SetActive(true);
        Runtime.RunFrames(2);
        bool ByTable(A19.Ball a, A19.Ball b, int table) => a.Value * table == b.Value || b.Value * table == a.Value;
        int Paired(int table) => BallsOn(a19).Count(a => BallsOn(a19).Any(b => b != a && ByTable(a, b, table)));

        // The statement names the table, and the nine numbers dealt pair up by it.
        Assert.Equal("C176", screen.Statement);
        Assert.Equal("S1781 4", Get<TextTranslator>(a19, "_statementText").AttachedText.text);
        Assert.Equal(9, BallsOn(a19).Length);
        Assert.True(Paired(4) >= 8);
        a19.CloseWolfMessage();

        // The tutorial pair goes to the center labelled as the product.
        var first = BallsOn(a19).Single(b => b.Id == 0);
        var partner = BallsOn(a19).Single(b => b.IsLocked);
        Assert.True(ByTable(first, partner, 4));
        int small = System.Math.Min(first.Value, partner.Value);
        Tap(first);
        Tap(partner);
        Assert.Equal(small + "x4=" + small * 4, Get(first, "_finalBallValue"));
        Assert.Equal(7, BallsOn(a19).Length);

        // A pair not by the table is let go.
        var x = BallsOn(a19)[0];
        var y = BallsOn(a19).First(b => b != x && !ByTable(x, b, 4));
        Tap(x);
        Tap(y);
        Assert.Equal(7, BallsOn(a19).Length);
        Assert.True(Runtime.RunUntil(() => counter.fillAmount > 0f, 3f));
        Assert.Equal(1f / 6f, counter.fillAmount, 3);

        // Pairs by the table fill the counter; the full counter is a right answer.
        (A19.Ball, A19.Ball) Pair() => BallsOn(a19).Where(b => !b.IsLocked).SelectMany(a => BallsOn(a19).Where(b => !b.IsLocked && b != a && ByTable(a, b, 4)).Select(b => (a, b))).FirstOrDefault();
        while (counter.fillAmount < 0.95f)
        {
            Assert.True(Runtime.RunUntil(() => Pair().Item1 != null, 30f));
            float fill = counter.fillAmount;
            var (a, b) = Pair();
            Tap(a);
            Tap(b);
            Assert.True(Runtime.RunUntil(() => counter.fillAmount > fill, 3f));
        }
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 3f));

        // The next statement deals numbers that pair up by its own table.
        screen.EndExpression();
        Assert.Equal(0f, counter.fillAmount);
        Assert.True(Runtime.RunUntil(() => BallsOn(a19).Length == 9, 3f));
        Assert.True(Paired(3) >= 8);
    }

    [Fact]
    public void A19_help_deals_the_board_again_and_shows_the_chosen_ball_as_eggs_out_of_the_ten()
    {
        var screen = ActivityScreen();
        var (a19, _, _, _) = BallScene(screen);
        Pack(a19, 0, 0, 1);
        object parameters = Get(a19, "_nonHyperstepsAppletParameters");
        Set(parameters, "_maxHelps", 1);
        Set(a19, "_nonHyperstepsAppletParameters", parameters);
        new GameObject("SoundManager").AddComponent<SoundManager>();
        var eggs = Get<GameObject>(a19, "_helpEggs");
        eggs.AddComponent<AudioSource>().clip = new AudioClip();
        foreach (Transform row in eggs.transform)
        {
            Make<TextMeshProUGUI>("tens", row.GetChild(9));
            row.GetChild(11).gameObject.AddComponent<TextMeshProUGUI>();
        }
        // The scene's multiplication help box, hidden after each pair once the help is used.
        var box = new GameObject("multiplication help").AddComponent<A19.MultiplicationHelp>();
        Set(box, "_helpObject", box.gameObject);
        Set(a19, "_helpMultiplication", box);
        var message = Get<SoundTextTranslator>(a19, "_helpMessage");
        var help = screen.UI.GetUIComponent<UIHelpComponentPro>();
        a19.gameObject.SetActive(true);
        Runtime.RunFrames(2);
        a19.CloseWolfMessage();
        var partner = BallsOn(a19).Single(b => b.IsLocked);
        Tap(BallsOn(a19).Single(b => b.Id == 0));
        Tap(partner);

        // The help clears the board and deals the statement's numbers again.
        Assert.True(Runtime.RunUntil(() => !help.IsLocked && help.CurrentState == UIHelpComponentPro.State.idle, 5f));
        help.OnCharacterClick(null);
        Assert.Empty(BallsOn(a19));
        Assert.True(message.gameObject.activeSelf);
        Assert.True(Runtime.RunUntil(() => BallsOn(a19).Length >= 6, 3f));
        Assert.Equal(new[] { 1, 2, 3, 7, 8, 9 }, BallsOn(a19).Where(b => b.Id < 6).Select(b => b.Value).OrderBy(v => v));

        // The chosen 7 is counted out as seven eggs of the ten.
        Tap(BallsOn(a19).First(b => b.Value == 7));
        var row0 = eggs.transform.GetChild(0);
        Assert.True(row0.gameObject.activeSelf);
        Assert.False(eggs.transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("10", row0.GetChild(11).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("C180", message.TextTranslator.Id);
        Runtime.RunUntil(() => false, 2f);
        Assert.Equal(7, Enumerable.Range(0, 9).Count(i => row0.GetChild(i).gameObject.activeSelf));

        // Its partner makes the ten; the eggs are put away.
        Tap(BallsOn(a19).First(b => b.Value == 3));
        Assert.False(row0.gameObject.activeSelf);
        Assert.Equal(0, Enumerable.Range(0, 9).Count(i => row0.GetChild(i).gameObject.activeSelf));
    }
}
