/*
 * Runs the A13 glasses controller through its two hyperstepped questions: three typed counts, one
 * of them wrong, then cups dragged onto the table. Every object the controller uses is built and
 * written into its fields before it is activated. The test then types into the fields, moves cups
 * by hand and presses submit. It reads the frame colors, the statement id and the progress bar.
 */
using System.Linq;
using Contents.Tools;
using Core.Contents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The glasses activity: ants at a table, cups on a tray.
public partial class Root2Tests
{
    [Fact]
    public void A13_checks_the_typed_counts_then_the_cups_dropped_on_the_table()
    {
        var screen = ActivityScreen();
        Keyboard();
        var a13 = OnScreen<A13Controller>(screen);
        Pack(a13, 0, 0, 0);
        // Zero steps and zero helps per hyperstep, so a wrong count gets no retry: the bar stays
        // at 0 and the activity goes on to the cups.
        Set(a13, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 0, 0 }, "_maxHelps", new[] { 0, 0 } }).GetValue(0));
        // Objects makes n numbered objects: Image objects when image is set, bare RectTransform
        // objects otherwise.
        GameObject[] Objects(string name, int n, bool image = false) =>
            Enumerable.Range(0, n).Select(i => image ? Make<Image>(name + " " + i).gameObject : new GameObject(name + " " + i, typeof(RectTransform))).ToArray();
        var cups = Objects("cup", 3);
        // Cups start at (50, 50), above the vertical bound that stays at the origin.
        foreach (var cup in cups) { cup.AddComponent<ProDraggable>(); cup.transform.position = new Vector3(50, 50, 0); }
        // Each field is parented to an Image frame, and the red mark for a wrong count is read
        // from that frame through transform.parent.
        var inputs = Enumerable.Range(0, 3).Select(i => { var field = Input("field " + i); field.transform.SetParent(Make<Image>("frame " + i).transform); return field; }).ToArray();
        var bound = new GameObject("bound").transform;
        // 3 chairs, 3 cups and 1 cup already on the table. The third field's right value, shown
        // after the check, is 3 - 1 = 2.
        Set(a13, "_statement", Structs(typeof(A13Controller), "Statement", new object[] { "_numCadires", 3, "_numGots", 3, "_numGotsTaula", 1 }));
        Set(a13, "_inside", new GameObject("inside"));
        Set(a13, "_outside", new GameObject("outside"));
        Set(a13, "_gots", cups);
        var tableCups = Objects("table cup", 6, true);
        // All six table cups start hidden, and the first frame shows exactly the one already on
        // the table.
        foreach (var cup in tableCups) cup.SetActive(false);
        Set(a13, "_gotsTaula", tableCups);
        Set(a13, "_chairs", Objects("chair", 3));
        Set(a13, "_formigues", Objects("ant", 3));
        Set(a13, "_goalPositions", Enumerable.Range(0, 3).Select(i => new GameObject("goal " + i).transform).ToArray());
        Set(a13, "_safata", Make<RectTransform>("tray"));
        Set(a13, "_helpPanel", new GameObject("help"));
        Set(a13, "_helpButonPanel", new GameObject("help button"));
        Set(a13, "_tableScene", new GameObject("table", typeof(RectTransform)));
        Set(a13, "_questionPanel", new GameObject("question"));
        Set(a13, "_audioImgFormiga", new GameObject("ant audio"));
        Set(a13, "_inputs", inputs);
        Set(a13, "_verticalBound", bound);
        ((Component)Get(screen.UI, "_statementText")).transform.SetParent(new GameObject("statement box").transform);
        a13.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The question: 3 chairs with ants, 1 cup already on the table.
        Assert.Equal("S52", screen.Statement);
        Assert.Equal(1, tableCups.Count(g => g.activeSelf));

        // A wrong count turns its field red, then the right counts are shown.
        inputs[0].AttachedText.text = "3";
        inputs[1].AttachedText.text = "1";
        inputs[2].AttachedText.text = "1";
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.red, inputs[2].transform.parent.GetComponent<Image>().color);
        Assert.True(Runtime.RunUntil(() => inputs[2].AttachedText.text == "2", 3f));
        Assert.Equal(0f, screen.Bar.TotalProgress);

        // Then the cups: two dropped below the line make three, which is right.
        Runtime.RunFrames(70); // the answer is judged a second after the right counts show
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => screen.Statement == "S27" && !screen.UI.IsLocked, 5f));
        // Both cups move to y = -10, below the bound at y = 0. With the one already on the table
        // that makes three cups for three chairs.
        cups[0].transform.position = cups[1].transform.position = new Vector3(0, -10, 0);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 5f));
    }
}
