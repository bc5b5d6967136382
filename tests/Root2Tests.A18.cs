/*
 * Drives three counting activities end to end on a shared activity screen: the A18_1 abacus, where
 * a number is shown or built with beads and typed whole or as tens and units; the A22 garlic bags,
 * counted one by one and then joined two at a time into ten; and the A19 falling balls, tapped in
 * pairs that add up to ten. Each scene helper fills the controller's fields, mostly by reflection,
 * before the test activates it. The tests then alternate input, Submit and EndExpression, which
 * takes the controller to its help step or its next statement, and read back background colours,
 * the progress bar and the counter's fill.
 */
using System.Linq;
using Core.Contents;
using Core.TranslationModule.Components;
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
        // Drag is false and the result is 46, so the number is shown on the abacus and has to be
        // typed.
        var (a18, beads, whole, units, tens, backgrounds) = Abacus(screen, false, 46);
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // 46 is shown with four tens beads and six units beads, to be typed in the whole box.
        Assert.Equal("T1", screen.Statement);
        // The bead keys are their values, so 46 means the beads 10 to 40 and 1 to 6; both sides
        // are sorted, so the order in which beads are found does not matter.
        Assert.Equal(new[] { 10, 20, 30, 40, 1, 2, 3, 4, 5, 6 }.OrderBy(n => n), beads.Where(b => b.Value.activeSelf).Select(b => b.Key).OrderBy(n => n));
        Assert.True(whole.transform.parent.gameObject.activeSelf);
        // The submit button stays hidden until something has been typed.
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        a18.AddNumberToTextField("6");
        a18.AddNumberToTextField("4");
        // A third digit is ignored, so the box holds only 64.
        a18.AddNumberToTextField("1");
        Runtime.RunFrames(1);
        Assert.Equal("64", whole.Text);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        // A wrong answer turns every background red, whole, units and tens alike, before they
        // return to white.
        Assert.All(backgrounds, b => Assert.Equal(Color.red, b.color));
        Assert.True(Runtime.RunUntil(() => backgrounds[0].color == Color.white, 2f));
        Assert.Equal(0f, screen.Bar.TotalProgress);

        // The help hides the whole box: the tens and the units are typed apart.
        screen.EndExpression();
        // EndExpression after the wrong answer moves to help step 1, which hides the whole box's
        // container.
        Assert.Equal(1, a18.CurrentStep);
        Assert.False(whole.transform.parent.gameObject.activeSelf);
        a18.AddNumberToTextField("6");
        // The 6 goes to the box selected at the start and the 4 to box 2; a green result for 46
        // means they are read as units and tens.
        a18.SelectTextbox(2);
        a18.AddNumberToTextField("4");
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.All(backgrounds, b => Assert.Equal(Color.green, b.color));
        // After the right answer by parts, the whole box is filled with 46 and shown again.
        Assert.Equal("46", whole.Text);
        Assert.True(whole.transform.parent.gameObject.activeSelf);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The pack starts over with the whole box.
        screen.EndExpression();
        // EndExpression after a right answer goes back to step 0 for the next statement.
        Assert.Equal(0, a18.CurrentStep);
        Assert.True(whole.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void A18_1_checks_a_typed_number_after_a_statement_built_with_beads()
    {
        var screen = ActivityScreen();
        var (a18, _, _, _, _, backgrounds) = Abacus(screen, true, 1);
        // Sets a different pack from the helper's, and the two statements below replace the
        // helper's single one.
        Pack(a18, 0, 1, 1);
        Set(a18, "_statements", Structs(typeof(A18_1Controller), "statement", new object[] { "_potArrossegar", true, "_result", 1, "_enunciat", "T1" },
            new object[] { "_potArrossegar", false, "_result", 46, "_enunciat", "T1" }));
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        // The tag is what marks this object as the units rod; the tens rod in another test uses
        // A18/ColliderD.
        var unitsRod = new GameObject("units rod") { tag = "A18/ColliderU" };
        a18.OnBallSelected();
        a18.EntraTrigger(unitsRod);
        // The bead is released while still inside the rod, which is what makes it count.
        a18.OnBallDeselected();
        a18.SurtTrigger(unitsRod);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));
        screen.EndExpression();
        // One frame lets the second statement set up before anything is typed.
        Runtime.RunFrames(1);

        // The next statement asks 46 typed: the submit is checked though no bead was dragged.
        a18.AddNumberToTextField("4");
        a18.AddNumberToTextField("6");
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        // Green on every background means the typed 46 was checked, not rejected for lack of
        // beads.
        Assert.All(backgrounds, b => Assert.Equal(Color.green, b.color));
    }

    /// <summary>The abacus activity as its scene holds it: the beads by name, the whole, units and tens boxes and their backgrounds.</summary>
    private static (A18_1Controller, System.Collections.Generic.Dictionary<int, GameObject>, QuavezoInputField, QuavezoInputField, QuavezoInputField, Image[]) Abacus(Screen screen, bool drag, int result)
    {
        // The abacus activity placed on the screen, with a pack set; its fields are filled in
        // below before the test activates it.
        var a18 = OnScreen<A18_1Controller>(screen);
        Pack(a18, 0, 0, 1);
        var abacus = new GameObject("abacus", typeof(RectTransform));
        // Nine values 1 to 9 and nine tens 10 to 90 give eighteen beads named by value under the
        // abacus; the dictionary lets tests look them up by value.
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
        // One background per box, in the order whole, units, tens, so backgrounds[0] is the whole
        // box's.
        var backgrounds = new[] { whole, units, tens }.Select(b => b.gameObject.AddComponent<Image>()).ToArray();
        // One statement: drag picks building with beads over typing, and result is the number
        // asked for.
        Set(a18, "_statements", Structs(typeof(A18_1Controller), "statement", new object[] { "_potArrossegar", drag, "_result", result, "_enunciat", "T1" }));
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
        var tray = new GameObject("bead tray");
        // The bead tray is given three children with RectTransforms.
        for (int i = 0; i < 3; i++) new GameObject("tray " + i, typeof(RectTransform)).transform.SetParent(tray.transform);
        Set(a18, "_fonsAgafarBoles", tray);
        // The remaining parts are plain GameObjects, enough for the controller to show and hide.
        foreach (var part in new[] { "_tutorialHandMoveBall", "_tutorialHandTeclat", "_tutorialHandDesfer", "_background123", "_background4", "_bafaradaHelpBig", "_controlClick" })
            Set(a18, part, new GameObject(part));
        return (a18, beads, whole, units, tens, backgrounds);
    }

    [Fact]
    public void A18_1_adds_a_bead_dropped_on_a_rod_but_not_one_taken_off_the_rod_before_the_drop()
    {
        var screen = ActivityScreen();
        var (a18, beads, whole, _, _, backgrounds) = Abacus(screen, true, 12);
        a18.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        // With drag on, the asked number 12 is written in the whole box and the abacus starts
        // empty.
        Assert.Equal("12", whole.Text);
        Assert.DoesNotContain(beads.Values, b => b.activeSelf);

        var unitsRod = new GameObject("units rod") { tag = "A18/ColliderU" };
        var tensRod = new GameObject("tens rod") { tag = "A18/ColliderD" };
        // One bead drag: with leaves true it exits the rod before release, with leaves false it is
        // released inside and exits afterwards.
        void Drag(GameObject rod, bool leaves)
        {
            a18.OnBallSelected();
            a18.EntraTrigger(rod);
            if (leaves) a18.SurtTrigger(rod);
            a18.OnBallDeselected();
            if (!leaves) a18.SurtTrigger(rod);
        }
        Drag(tensRod, true);
        // A bead taken off the rod before the drop adds nothing.
        Assert.DoesNotContain(beads.Values, b => b.activeSelf);
        Drag(tensRod, false);
        Drag(unitsRod, false);
        // One tens bead and one units bead, 11 in all.
        Assert.Equal(new[] { 1, 10 }, beads.Where(b => b.Value.activeSelf).Select(b => b.Key).OrderBy(n => n));

        // 11 is not 12.
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.red, backgrounds[0].color);
    }

    [Fact]
    public void A22_counts_the_garlics_of_each_bag_then_checks_two_bags_joined_into_ten()
    {
        var screen = ActivityScreen();
        // Bags of 6, 4 and 3 garlics, with the bag of 6 the one that makes ten.
        var (a22, steps, garlics, staticTexts, bags, bagTexts, arrow, box) = GarlicBags(screen);
        a22.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The garlics of the first bag are shown, to be counted.
        Assert.Equal("T1", screen.Statement);
        // Only the first bag's six garlics are shown, out of the ten garlic images.
        Assert.Equal(6, garlics.Count(g => g.gameObject.activeSelf));
        Assert.True(steps[0].activeSelf);

        // A wrong count: the help arrow walks the garlics to be tapped in order.
        screen.Submit("5");
        Assert.Equal(Color.red, box.color);
        // After the wrong count, the help arrow appears within two seconds and the answer field is
        // hidden.
        Assert.True(Runtime.RunUntil(() => arrow.activeSelf, 2f));
        Assert.False(screen.UI.InputField.gameObject.activeSelf);
        // Tapping all six garlics in order ends the help: the arrow goes away and the last garlic
        // shows the count 6.
        for (int i = 0; i < 6; i++) a22.OnGarlicIsSelected(i);
        Assert.False(arrow.activeSelf);
        Assert.Equal("6", garlics[5].GetComponentInChildren<TextMeshProUGUI>().text);

        // Right counts close each bag with its number; the last one ends the hyperstep.
        void Count(string typed)
        {
            // Each count waits for the screen to unlock and one more frame, so it is not submitted
            // during the previous answer's feedback.
            Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 2f));
            Runtime.RunFrames(1);
            screen.Submit(typed);
        }
        Count("6");
        Assert.Equal(Color.green, box.color);
        Count("4");
        // By the time the second bag can be counted, the first closed bag shows its 6 and four
        // garlics are on show.
        Assert.Equal("6", staticTexts[0].text);
        Assert.Equal(4, garlics.Count(g => g.gameObject.activeSelf));
        Count("3");
        Assert.Equal("4", staticTexts[1].text);
        Assert.True(screen.Bar.TotalProgress > 0f);
        // Kept so that a later rise can be told apart from the one this hyperstep already made.
        float progress = screen.Bar.TotalProgress;

        // The big bags come next; the one of 4 dropped on the one of 6 makes ten.
        screen.EndExpression();
        Assert.Equal("T2", screen.Statement);
        // The big bags carry the three counts in the same order.
        Assert.Equal(new[] { "6", "4", "3" }, bagTexts.Select(t => t.text));
        // Bag 1 (4) dropped on bag 0 (6) gives 10, which the statement asks for.
        Join(a22, bags, 1, 0);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > progress, 3f));
        Assert.Equal("10", bagTexts[0].text);
    }

    /// <summary>The garlic bags activity as its scene holds it: 6, 4 and 3 garlics, the bag of 6 the one to make ten.</summary>
    private static (A22Controller, GameObject[], Image[], TextMeshProUGUI[], Image[], TextMeshProUGUI[], GameObject, Image) GarlicBags(Screen screen)
    {
        var a22 = OnScreen<A22Controller>(screen);
        Pack(a22, 0, 0, 0);
        // One step and one help for each of the three hypersteps; GetValue(0) takes the single
        // struct out of the array Structs returns.
        Set(a22, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 1, 1, 1 }, "_maxHelps", new[] { 1, 1, 1 } }).GetValue(0));
        var garlics = Enumerable.Range(0, 10).Select(i => Make<Image>("garlic " + i)).ToArray();
        var steps = Enumerable.Range(0, 3).Select(i => new GameObject("hyperstep " + i)).ToArray();
        var open = new Sprite();
        var staticBags = Enumerable.Range(0, 3).Select(i => { var bag = Make<Image>("bag " + i); bag.sprite = open; return bag; }).ToArray();
        var staticTexts = staticBags.Select(b => Make<TextMeshProUGUI>("count", b.transform)).ToArray();
        // The big bags sit three units apart on x, at 0, 3 and 6, far enough that a drop next to
        // one is not next to another.
        var bags = Enumerable.Range(0, 3).Select(i => { var bag = Make<Image>("big bag " + i); bag.transform.position = new Vector3(3 * i, 0, 0); return bag; }).ToArray();
        var bagTexts = bags.Select(b => Make<TextMeshProUGUI>("value", b.transform)).ToArray();
        var arrow = new GameObject("arrow");
        arrow.SetActive(false);
        var box = Make<Image>("input box");
        // One statement: the garlic count of each bag, and the bag that has to reach ten.
        Set(a22, "_statements", Structs(typeof(A22Controller), "Statement", new object[] { "_garlics", new[] { 6, 4, 3 }, "_selectedBag", 0 }));
        // One statement text for each hyperstep, which the tests read back as T1, T2 and T3.
        Set(a22, "_hypersepsStatement", new[] { "T1", "T2", "T3" });
        Set(a22, "_activityHyperSteps", steps);
        Set(a22, "_arrowHelp", arrow);
        Set(a22, "_closedBagSprite", new Sprite());
        Set(a22, "_openBigBagSprite", new Sprite());
        Set(a22, "_inputBoxImage", box);
        Set(a22, "_staticBags", staticBags);
        Set(a22, "_staticBagTexts", staticTexts);
        // One Garlic struct for each of the ten images, each with a number label for the help's
        // taps.
        Set(a22, "_garlicsList", Structs(typeof(A22Controller), "Garlic", garlics.Select(g => new object[]
        {
            "_garlic", g.gameObject, "_garlicTransform", g.transform, "_imageGarlic", g, "_textGarlic", Make<TextMeshProUGUI>("number", g.transform)
        }).ToArray()));
        // One BigBag struct for each big bag, with its own draggable, text, effect, garlic
        // container and animator, and no garlics in it yet.
        Set(a22, "_bigBagList", Structs(typeof(A22Controller), "BigBag", Enumerable.Range(0, 3).Select(i => new object[]
        {
            "_bigBagTransform", bags[i].transform, "_draggableComponent", bags[i].gameObject.AddComponent<DraggableGameObject>(), "_bigBagImage", bags[i],
            "_text", bagTexts[i], "_bagEffect", new GameObject("effect " + i), "_garlicContainer", new GameObject("garlics " + i),
            "_garlicsOnBag", Structs(typeof(A22Controller), "Garlic"), "_bigBagAnimator", bags[i].gameObject.AddComponent<Animator>()
        }).ToArray()));
        return (a22, steps, garlics, staticTexts, bags, bagTexts, arrow, box);
    }

    /// <summary>A big bag dragged next to another one and let go: it joins it.</summary>
    private static void Join(A22Controller a22, Image[] bags, int from, int to)
    {
        // Marks the bag as the one being dragged.
        a22.SelectBag(from);
        // Half a unit to the right of the target bag, well inside the three-unit spacing, so the
        // drop lands on that bag alone.
        bags[from].transform.position = bags[to].transform.position + new Vector3(0.5f, 0, 0);
        // One frame lets the controller see the bag at its new place before the release.
        Runtime.RunFrames(1);
        bags[from].GetComponent<DraggableGameObject>().OnPointerUp(null);
        // The dragged bag is taken into the other one, so it must be deactivated within two
        // seconds.
        Assert.True(Runtime.RunUntil(() => !bags[from].gameObject.activeSelf, 2f));
    }

    [Fact]
    public void A22_after_two_joins_short_of_ten_makes_the_ten_itself_and_asks_the_total()
    {
        var screen = ActivityScreen();
        var (a22, _, _, _, bags, bagTexts, _, box) = GarlicBags(screen);
        a22.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        // The three right counts take the activity through the first hyperstep.
        foreach (var count in new[] { "6", "4", "3" })
        {
            Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 2f));
            Runtime.RunFrames(1);
            screen.Submit(count);
        }
        screen.EndExpression();

        // 3 joined to 4 makes 7; the help puts the bags back as they were.
        Join(a22, bags, 2, 1);
        Assert.True(Runtime.RunUntil(() => box.color == Color.red, 3f));
        // 3 joined to 4 gives 7, not ten, so the answer turns red.
        Assert.Equal("7", bagTexts[1].text);
        screen.EndExpression();
        // The help restores all three counts and brings the joined bag back.
        Assert.Equal(new[] { "6", "4", "3" }, bagTexts.Select(t => t.text));
        Assert.True(bags[2].gameObject.activeSelf);
        Assert.True(Runtime.RunUntil(() => box.color == Color.white, 4f));

        // Short of ten again: the bag of 6 takes the 4 itself, and the total is asked.
        Join(a22, bags, 2, 1);
        Assert.True(Runtime.RunUntil(() => box.color == Color.red, 3f));
        float progress = screen.Bar.TotalProgress;
        screen.EndExpression();
        Assert.Equal("T3", screen.Statement);
        // The controller itself moves the 4 onto the 6 to make 10, bag 1 is hidden, and the bag of
        // 3 stays.
        Assert.Equal("10", bagTexts[0].text);
        Assert.False(bags[1].gameObject.activeSelf);
        Assert.True(bags[2].gameObject.activeSelf);
        Assert.Equal("3", bagTexts[2].text);
        Assert.True(Runtime.RunUntil(() => box.color == Color.white && !screen.UI.IsLocked, 4f));
        Runtime.RunFrames(1);
        // 10 + 3 = 13 is the total asked in the third hyperstep.
        screen.Submit("13");
        Assert.Equal(Color.green, box.color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > progress, 2f));
    }

    [Fact]
    public void A19_takes_pairs_of_balls_adding_up_to_ten_lets_a_wrong_pair_go_and_ends_with_the_counter_full()
    {
        var screen = ActivityScreen();
        // The sum-to-ten pack with the numbers 1, 2, 3, 7, 8 and 9.
        var (a19, counter, wolf, hand) = BallScene(screen);
        a19.gameObject.SetActive(true);
        // Two frames let the balls be created and placed in the map read below.
        Runtime.RunFrames(2);

        // The statement's numbers fall as balls while the wolf tells the rule.
        A19.Ball[] Balls() => ((System.Collections.IDictionary)Get(a19, "_ballsInMap")).Values.Cast<A19.Ball>().ToArray();
        // Child 1 of a ball is its button, because the prefab's value label was added before it as
        // child 0.
        void Click(A19.Ball ball) => ball.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
        // A ball counts as selected while its animator's ActiveSelect flag is set.
        bool Selected(A19.Ball ball) => ball.GetComponent<Animator>().GetBool("ActiveSelect");
        Assert.Equal("C175", screen.Statement);
        Assert.True(wolf.activeSelf);
        Assert.Equal(new[] { 1, 2, 3, 7, 8, 9 }, Balls().Select(b => b.Value).OrderBy(v => v));
        a19.CloseWolfMessage();
        Assert.False(wolf.activeSelf);
        Assert.True(hand.activeSelf);

        // The tutorial: the first ball's partner is locked until the first ball is chosen.
        var first = Balls().Single(b => b.Id == 0);
        // The value that adds up to ten with the first ball, for example 3 for 7.
        var partner = Balls().Single(b => b.Value == 10 - first.Value);
        Click(partner);
        // While the tutorial runs, the partner cannot be chosen before the first ball.
        Assert.False(Selected(partner));
        Click(first);
        Click(partner);
        Assert.False(hand.activeSelf);
        Assert.True(Runtime.RunUntil(() => counter.fillAmount > 0f, 3f));
        // The right pair leaves the board, so four of the six balls remain.
        Assert.Equal(4, Balls().Length);

        // A wrong pair is let go and stays on the board.
        var x = Balls()[0];
        // Any other ball whose value does not make ten with x.
        var y = Balls().First(b => b != x && b.Value + x.Value != 10);
        Click(x);
        Assert.True(Selected(x));
        Click(y);
        Assert.False(Selected(x) || Selected(y));
        // Neither ball of a wrong pair is locked or removed.
        Assert.Equal(4, Balls().Count(b => !b.IsLocked));
        // Always false, so this just lets 2.6 seconds pass.
        Runtime.RunUntil(() => false, 2.6f);
        // One right pair so far fills the counter by 1/6, so six pairs fill it.
        Assert.Equal(1f / 6f, counter.fillAmount, 3);

        // Right pairs among the falling balls fill the counter; the full counter is a right answer.
        (A19.Ball, A19.Ball) Pair() => Balls().Where(b => !b.IsLocked).SelectMany(a => Balls().Where(b => !b.IsLocked && b != a && a.Value + b.Value == 10).Select(b => (a, b))).FirstOrDefault();
        // Compared with 0.95 rather than 1, so float rounding cannot keep the loop running after
        // the sixth pair.
        while (counter.fillAmount < 0.95f)
        {
            // Waits up to 30 seconds for falling balls to form a pair.
            Assert.True(Runtime.RunUntil(() => Pair().Item1 != null, 30f));
            float fill = counter.fillAmount;
            var (a, b) = Pair();
            Click(a);
            Click(b);
            Assert.True(Runtime.RunUntil(() => counter.fillAmount > fill, 3f));
        }
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 3f));

        // The pack starts over with an empty counter and the numbers falling again.
        screen.EndExpression();
        Assert.Equal(0f, counter.fillAmount);
        // The six numbers fall again within three seconds.
        Assert.True(Runtime.RunUntil(() => Balls().Length == 6, 3f));
    }

    /// <summary>The ball activity as its scene holds it, playing the sum-to-10 pack: the counter, the wolf panel and the tutorial hand.</summary>
    private static (A19Controller, Image, GameObject, GameObject) BallScene(Screen screen)
    {
        var a19 = OnScreen<A19Controller>(screen);
        Pack(a19, 0, 0, 0);
        // The ball prefab: its colour image, value label, button child, animator and two sound
        // clips.
        var prefab = new GameObject("ball", typeof(RectTransform));
        var ballPrefab = prefab.AddComponent<A19.Ball>();
        Set(ballPrefab, "_ballColorImage", prefab.AddComponent<Image>());
        Set(ballPrefab, "_ballValue", Make<TextMeshProUGUI>("value", prefab.transform));
        Make<Button>("button", prefab.transform);
        Set(ballPrefab, "_animator", prefab.AddComponent<Animator>());
        Set(ballPrefab, "_effectsClips", new[] { new AudioClip(), new AudioClip() });
        var eggs = new GameObject("eggs");
        // Ten rows of twelve eggs, 120 in all, under the help's egg container.
        for (int row = 0; row < 10; row++)
        {
            var eggRow = new GameObject("row " + row).transform;
            eggRow.SetParent(eggs.transform);
            for (int egg = 0; egg < 12; egg++) new GameObject("egg " + egg).transform.SetParent(eggRow);
        }
        // A statement translator that also carries the sound components.
        SoundTextTranslator Voice(string name)
        {
            var voice = Translator(name).gameObject;
            voice.AddComponent<SoundTranslator>();
            return voice.AddComponent<SoundTextTranslator>();
        }
        var counter = Make<Image>("sum counter");
        var wolf = new GameObject("wolf");
        var hand = new GameObject("hand");
        // The tutorial hand starts hidden; closing the wolf's message shows it.
        hand.SetActive(false);
        // Public fields, so they are set directly: the six numbers, a sum of 10, and a pack in Add
        // mode with no further statements.
        a19._statement = new[] { new A19Controller.Statement { _numeros = new[] { 1, 2, 3, 7, 8, 9 }, _sumValue = 10 } };
        a19._packData = new[] { new A19Controller.PackData { _gameMode = A19Controller.GAMEMODE.Add, _mStatements = new A19Controller.MStatement[0] } };
        // Sixteen places, one unit apart along x from 0 to 15, for the balls to take.
        Set(a19, "_occupedPositions", Structs(typeof(A19Controller), "OccupedPositions", Enumerable.Range(0, 16).Select(i =>
        {
            var place = new GameObject("place " + i).transform;
            place.position = new Vector3(i, 0, 0);
            return new object[] { "_transform", place };
        }).ToArray()));
        Set(a19, "_ballSprites", new[] { new Sprite(), new Sprite() });
        Set(a19, "_ballExplsion", new[] { new Sprite(), new Sprite() });
        Set(a19, "_summCounter", counter);
        Set(a19, "_handClick", hand);
        Set(a19, "_ballPrefab", prefab);
        Set(a19, "_wolfPanel", wolf);
        Set(a19, "_helpMessage", Voice("help message"));
        Set(a19, "_helpEggs", eggs);
        Set(a19, "_statementText", Translator("statement text"));
        Set(a19, "_wolfMsg", Voice("wolf message"));
        Set(a19, "_ballsContainer", new GameObject("balls").transform);
        Set(a19, "_targetBallCenter", new GameObject("center").transform);
        return (a19, counter, wolf, hand);
    }
}
