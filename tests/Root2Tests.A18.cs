using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The abacus, garlic bags and ball activities on the same activity screen.
public partial class Root2Tests
{
    [Fact]
    public void A18_1_shows_the_number_on_the_abacus_and_after_a_wrong_one_takes_it_as_tens_and_units()
    {
        var screen = ActivityScreen();
        var a18 = OnScreen<A18_1Controller>(screen);
        Pack(a18, 0, 0, 1);
        var abacus = new GameObject("abacus", typeof(RectTransform));
        var beads = Enumerable.Range(1, 9).SelectMany(i => new[] { i, i * 10 })
            .ToDictionary(n => n, n => { var bead = new GameObject("bola" + n); bead.transform.SetParent(abacus.transform); return bead; });
        // Each box: the typed text of an input field held in its container.
        QuavezoInputField Box(string name)
        {
            var field = Input(name);
            field.transform.SetParent(new GameObject(name + " container").transform);
            return field;
        }
        var whole = Box("whole");
        var units = Box("units");
        var tens = Box("tens");
        var backgrounds = new[] { whole, units, tens }.Select(b => b.gameObject.AddComponent<Image>()).ToArray();
        Set(a18, "_statements", Structs(typeof(A18_1Controller), "statement", new object[] { "_potArrossegar", false, "_result", 46, "_enunciat", "T1" }));
        Set(a18, "_abac", abacus);
        Set(a18, "_abacTextbox", whole.AttachedText);
        Set(a18, "_abacTextboxHelpU", units.AttachedText);
        Set(a18, "_abacTextboxHelpD", tens.AttachedText);
        Set(a18, "_abacResult", whole);
        Set(a18, "_abacUnitsResult", units);
        Set(a18, "_abacTensResult", tens);
        Set(a18, "_textBackgrounds", backgrounds);
        Set(a18, "_imageNumero", Make<Image>("number picture"));
        foreach (var label in new[] { "_abacHelpD", "_abacHelpU", "_abacTextboxHelpBalls" })
            Set(a18, label, Make<TextMeshProUGUI>(label));
        foreach (var part in new[] { "_fonsAgafarBoles", "_tutorialHandMoveBall", "_tutorialHandTeclat", "_tutorialHandDesfer", "_background123", "_background4", "_bafaradaHelpBig", "_controlClick" })
            Set(a18, part, new GameObject(part));
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // 46 is shown with four tens beads and six units beads, to be typed in the whole box.
        Assert.Equal("T1", screen.Statement);
        Assert.Equal(new[] { 10, 20, 30, 40, 1, 2, 3, 4, 5, 6 }.OrderBy(n => n), beads.Where(b => b.Value.activeSelf).Select(b => b.Key).OrderBy(n => n));
        Assert.True(whole.transform.parent.gameObject.activeSelf);
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        a18.AddNumberToTextField("6");
        a18.AddNumberToTextField("4");
        a18.AddNumberToTextField("1");
        Runtime.RunFrames(1);
        Assert.Equal("64", whole.Text);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.All(backgrounds, b => Assert.Equal(Color.red, b.color));
        Assert.True(Runtime.RunUntil(() => backgrounds[0].color == Color.white, 2f));
        Assert.Equal(0f, screen.Bar.TotalProgress);

        // The help hides the whole box: the tens and the units are typed apart.
        screen.EndExpression();
        Assert.Equal(1, a18.CurrentStep);
        Assert.False(whole.transform.parent.gameObject.activeSelf);
        a18.AddNumberToTextField("6");
        a18.SelectTextbox(2);
        a18.AddNumberToTextField("4");
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.All(backgrounds, b => Assert.Equal(Color.green, b.color));
        Assert.Equal("46", whole.Text);
        Assert.True(whole.transform.parent.gameObject.activeSelf);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The pack starts over with the whole box.
        screen.EndExpression();
        Assert.Equal(0, a18.CurrentStep);
        Assert.True(whole.transform.parent.gameObject.activeSelf);
    }
}
