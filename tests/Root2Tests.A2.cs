/*
 * Drives the A2 number-tile and A16 egg-box activities, each on its own activity screen. Every
 * object the controllers read is built first and their fields are filled by name with Set, before
 * the controller's object is activated and a first frame runs. Each test then follows the same
 * path: the statement shows, a wrong answer leaves progress at zero, EndExpression opens help step
 * 1, a right answer raises the bar after a delay, and a further EndExpression brings the second
 * statement.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The number tiles (A2) and the egg boxes (A16) on the same activity screen.
public partial class Root2Tests
{
    [Fact]
    public void A2_shows_its_numbers_on_tiles_checks_the_typed_missing_one_and_helps_along_their_order()
    {
        Keyboard();
        var screen = ActivityScreen();
        var a2 = OnScreen<A2Controller>(screen);
        Pack(a2, 0, 1, 1);
        // Four tiles for a statement of three numbers, so the fourth is expected to stay hidden.
        var tiles = Enumerable.Range(0, 4).Select(i => Tile("tile " + i)).ToArray();
        var arrow = new GameObject("arrow");
        var background = Make<Image>("input background");
        var help = new[] { new Sprite(), new Sprite(), new Sprite() };
        Set(a2, "_tomatoes", tiles);
        Set(a2, "_arrowAnimation", arrow);
        Set(a2, "_inputFieldBackground", background);
        Set(a2, "_objectSprites", new[] { new Sprite(), new Sprite(), new Sprite() });
        Set(a2, "_helpObjectSprites", help);
        // Two statements: the first misses the middle number of 3, ?, 5 with result 4, and the
        // second misses the last of 10, 20, ? with result 30.
        Set(a2, "_statement", Structs(typeof(A2Controller), "statement",
            new object[] { "_numText", new[] { "3", "?", "5" }, "_result", "4", "_mode", 0 },
            new object[] { "_numText", new[] { "10", "20", "?" }, "_result", "30", "_mode", 1 }));
        a2.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        Assert.Equal("S12", screen.Statement);
        Assert.Equal(new[] { "3", "5", "?" }.OrderBy(s => s), Labels(tiles));
        Assert.False(tiles[3].activeSelf);
        // Gives the index of the visible tile showing that label; Array.FindIndex returns -1 when
        // no visible tile matches, and the indexing below would then throw.
        int At(string label) => System.Array.FindIndex(tiles, t => t.activeSelf && t.GetComponentInChildren<TextMeshProUGUI>().text == label);

        // A wrong number turns red; the help then marks the first number of the order with its arrow.
        screen.Submit("6");
        Assert.Equal(Color.red, background.color);
        // The red mark is temporary: within 3 seconds the background returns to white.
        Assert.True(Runtime.RunUntil(() => background.color == Color.white, 3f));
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, a2.CurrentStep);
        Assert.True(arrow.activeSelf);
        // The helped tile takes one of the help sprites in place of its normal object sprite.
        Assert.Contains(tiles[At("3")].GetComponent<Image>().sprite, help);

        // Tapping it leads on to the question mark, and the missing number is typed.
        a2.SelectNumber(At("3"));
        Assert.False(arrow.activeSelf);
        // A tile that has been tapped can't be tapped again.
        Assert.False(tiles[At("3")].GetComponentInChildren<Button>().interactable);
        screen.Submit("4");
        Assert.Equal(Color.green, background.color);
        // Progress is added after a delay, so the test waits up to 3 seconds for it.
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 3f));

        // The next statement comes on fresh tiles.
        screen.EndExpression();
        Assert.Equal("S13", screen.Statement);
        Assert.Equal(new[] { "10", "20", "?" }.OrderBy(s => s), Labels(tiles));
        // The three tiles that the three numbers fill are tappable again for the new statement.
        Assert.All(tiles.Take(3), t => Assert.True(t.GetComponentInChildren<Button>().interactable));
    }

    /// <summary>A group of egg boxes named as the scene names them: "1" to "count", each holding its number of eggs.</summary>
    private static Transform EggGroups(string name, Transform parent, int count)
    {
        var groups = new GameObject(name).transform;
        groups.SetParent(parent);
        // With count 10 this makes groups "1" to "10" holding 1 to 10 eggs, 55 in all; the result
        // row is built with 20 groups, so any sum up to 20 has a group.
        for (int n = 1; n <= count; n++)
        {
            var group = new GameObject(n.ToString()).transform;
            group.SetParent(groups);
            for (int i = 0; i < n; i++) Make<Image>("egg " + i, group);
        }
        return groups;
    }

    [Fact]
    public void A16_asks_the_sum_of_two_egg_boxes_shows_the_eggs_after_a_wrong_one_and_checks_the_typed_sum()
    {
        var screen = ActivityScreen();
        var a16 = OnScreen<A16Controller>(screen);
        Pack(a16, 0, 1, 1);
        var first = Make<TextMeshProUGUI>("H_Num1");
        var second = Make<TextMeshProUGUI>("H_Num2");
        var result = Input("H_Result").AttachedText;
        var horizontal = new GameObject("horizontal");
        var eggs = new GameObject("GameObject_Ous").transform;
        eggs.SetParent(horizontal.transform);
        // Only the first row is kept, to check which group shows the first number; the other rows
        // are built with the names the scene uses.
        var box1 = EggGroups("Ous1", eggs, 10);
        EggGroups("Ous2", eggs, 10);
        EggGroups("Ous1Sota", eggs, 10);
        EggGroups("Ous2Sota", eggs, 10);
        var total = EggGroups("OusResult", eggs, 20);
        var box = Make<Image>("result box");
        var right = new Sprite();
        var wrong = new Sprite();
        Set(a16, "_statements", Structs(typeof(A16Controller), "statement",
            new object[] { "_Num1", 3, "_Num2", 4 }, new object[] { "_Num1", 6, "_Num2", 2 }));
        Set(a16, "_auxHN", new GameObject("numbers").transform);
        Set(a16, "_imageBoxResult", box);
        Set(a16, "_arrow", new GameObject("arrow"));
        Set(a16, "_textBoxCorrectSprite", right);
        Set(a16, "_textBoxIncorrectSprite", wrong);
        Set(a16, "_textBoxSprite", new Sprite());
        Set(a16, "_horizontalUI", horizontal);
        Set(a16, "_plate", new GameObject("plate"));
        a16.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // 3 + 4: the numbers are written, their boxes and the empty result box of 7 are ready but hidden.
        Assert.Equal("S323", screen.Statement);
        Assert.Equal(("3", "4"), (first.text, second.text));
        // Of the ten groups in Ous1, only group "3" is active for a first number of 3.
        Assert.Equal(new[] { "3" }, box1.Cast<Transform>().Where(g => g.gameObject.activeSelf).Select(g => g.name));
        Assert.True(total.Find("7").gameObject.activeSelf);
        Assert.All(total.Find("7").Cast<Transform>(), egg => Assert.False(egg.gameObject.activeSelf));
        Assert.False(eggs.gameObject.activeSelf);

        // A wrong sum; the help that follows shows the eggs.
        result.text = "8";
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Same(wrong, box.sprite);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, a16.CurrentStep);
        Assert.Equal("S57", screen.Statement);
        Assert.True(eggs.gameObject.activeSelf);
        // The next answer is given only once the controller reports _isReady and the UI is
        // unlocked, after a wait of up to 4 seconds.
        Assert.True(Runtime.RunUntil(() => (bool)Get(a16, "_isReady") && !screen.UI.IsLocked, 4f));

        result.text = "7";
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Same(right, box.sprite);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The next sum, 6 + 2, with the eggs hidden again.
        screen.EndExpression();
        Assert.Equal(("6", "2"), (first.text, second.text));
        Assert.Equal("S323", screen.Statement);
        Assert.False(eggs.gameObject.activeSelf);
    }
}
