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
}
