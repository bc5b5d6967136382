using System.Linq;
using Core.Contents;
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
    [Fact]
    public void A22_counts_the_garlics_of_each_bag_then_checks_two_bags_joined_into_ten()
    {
        var screen = ActivityScreen();
        var a22 = OnScreen<A22Controller>(screen);
        Pack(a22, 0, 0, 0);
        Set(a22, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 1, 1, 1 }, "_maxHelps", new[] { 1, 1, 1 } }).GetValue(0));
        var garlics = Enumerable.Range(0, 10).Select(i => Make<Image>("garlic " + i)).ToArray();
        var steps = Enumerable.Range(0, 3).Select(i => new GameObject("hyperstep " + i)).ToArray();
        var open = new Sprite();
        var staticBags = Enumerable.Range(0, 3).Select(i => { var bag = Make<Image>("bag " + i); bag.sprite = open; return bag; }).ToArray();
        var staticTexts = staticBags.Select(b => Make<TextMeshProUGUI>("count", b.transform)).ToArray();
        var bags = Enumerable.Range(0, 3).Select(i => { var bag = Make<Image>("big bag " + i); bag.transform.position = new Vector3(3 * i, 0, 0); return bag; }).ToArray();
        var bagTexts = bags.Select(b => Make<TextMeshProUGUI>("value", b.transform)).ToArray();
        var arrow = new GameObject("arrow");
        arrow.SetActive(false);
        var box = Make<Image>("input box");
        Set(a22, "_statements", Structs(typeof(A22Controller), "Statement", new object[] { "_garlics", new[] { 6, 4, 3 }, "_selectedBag", 0 }));
        Set(a22, "_hypersepsStatement", new[] { "T1", "T2", "T3" });
        Set(a22, "_activityHyperSteps", steps);
        Set(a22, "_arrowHelp", arrow);
        Set(a22, "_closedBagSprite", new Sprite());
        Set(a22, "_openBigBagSprite", new Sprite());
        Set(a22, "_inputBoxImage", box);
        Set(a22, "_staticBags", staticBags);
        Set(a22, "_staticBagTexts", staticTexts);
        Set(a22, "_garlicsList", Structs(typeof(A22Controller), "Garlic", garlics.Select(g => new object[]
        {
            "_garlic", g.gameObject, "_garlicTransform", g.transform, "_imageGarlic", g, "_textGarlic", Make<TextMeshProUGUI>("number", g.transform)
        }).ToArray()));
        Set(a22, "_bigBagList", Structs(typeof(A22Controller), "BigBag", Enumerable.Range(0, 3).Select(i => new object[]
        {
            "_bigBagTransform", bags[i].transform, "_draggableComponent", bags[i].gameObject.AddComponent<DraggableGameObject>(), "_bigBagImage", bags[i],
            "_text", bagTexts[i], "_bagEffect", new GameObject("effect " + i), "_garlicContainer", new GameObject("garlics " + i),
            "_garlicsOnBag", Structs(typeof(A22Controller), "Garlic"), "_bigBagAnimator", bags[i].gameObject.AddComponent<Animator>()
        }).ToArray()));
        a22.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The garlics of the first bag are shown, to be counted.
        Assert.Equal("T1", screen.Statement);
        Assert.Equal(6, garlics.Count(g => g.gameObject.activeSelf));
        Assert.True(steps[0].activeSelf);

        // A wrong count: the help arrow walks the garlics to be tapped in order.
        screen.Submit("5");
        Assert.Equal(Color.red, box.color);
        Assert.True(Runtime.RunUntil(() => arrow.activeSelf, 2f));
        Assert.False(screen.UI.InputField.gameObject.activeSelf);
        for (int i = 0; i < 6; i++) a22.OnGarlicIsSelected(i);
        Assert.False(arrow.activeSelf);
        Assert.Equal("6", garlics[5].GetComponentInChildren<TextMeshProUGUI>().text);

        // Right counts close each bag with its number; the last one ends the hyperstep.
        void Count(string typed)
        {
            Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 2f));
            Runtime.RunFrames(1);
            screen.Submit(typed);
        }
        Count("6");
        Assert.Equal(Color.green, box.color);
        Count("4");
        Assert.Equal("6", staticTexts[0].text);
        Assert.Equal(4, garlics.Count(g => g.gameObject.activeSelf));
        Count("3");
        Assert.Equal("4", staticTexts[1].text);
        Assert.True(screen.Bar.TotalProgress > 0f);
        float progress = screen.Bar.TotalProgress;

        // The big bags come next; the one of 4 dropped on the one of 6 makes ten.
        screen.EndExpression();
        Assert.Equal("T2", screen.Statement);
        Assert.Equal(new[] { "6", "4", "3" }, bagTexts.Select(t => t.text));
        a22.SelectBag(1);
        bags[1].transform.position = bags[0].transform.position + new Vector3(0.5f, 0, 0);
        Runtime.RunFrames(1);
        bags[1].GetComponent<DraggableGameObject>().OnPointerUp(null);
        Assert.True(Runtime.RunUntil(() => !bags[1].gameObject.activeSelf, 2f));
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > progress, 3f));
        Assert.Equal("10", bagTexts[0].text);
    }
}
