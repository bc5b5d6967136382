/*
 * Runs two activity controllers end to end on a test screen: A26, where stains are dropped on the
 * parts of a drawing, and A46, where base 10 rods are dragged into two boxes before a sum is
 * typed. Each test builds the scene objects, fills the controller's private fields by name,
 * activates the controller and runs one frame. It then plays a wrong answer, checks that progress
 * stays at zero and that EndExpression moves to help step 1, plays the right answer, waits for the
 * bar to rise and ends the expression to reach the next statement. Drops and drags are simulated
 * by sending OnTriggerEnter2D by name and calling pointer handlers directly.
 */
using System.Linq;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The paint stains activity: parts of a drawing painted with the stain of their sum.
public partial class Root2Tests
{
    [Fact]
    public void A26_paints_the_parts_whose_sum_is_the_asked_number_and_checks_a_wrong_part()
    {
        var screen = ActivityScreen();
        var a26 = OnScreen<A26Controller>(screen);
        Pack(a26, 0, 0, 0);
        // One step and one help for each of the two entries, taken from the first built parameter
        // struct.
        Set(a26, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 1, 1 }, "_maxHelps", new[] { 1, 1 } }).GetValue(0));
        // The enum types are private nested types of the controller, so they are looked up with
        // NonPublic binding.
        System.Type Nested(string name) => typeof(A26Controller).GetNestedType(name, System.Reflection.BindingFlags.NonPublic);
        // Stain i shows colors[i]; the asked numbers below pick their stain through these indexes.
        var colors = new[] { Color.red, Color.blue, Color.green, Color.yellow };

        // The four stains; the dragged one is the small stain the parts' triggers know by name.
        var stains = Enumerable.Range(0, 4).Select(i =>
        {
            var small = Make<Image>("ImagePinturaTacaPetita");
            small.gameObject.AddComponent<PolygonCollider2D>();
            // Each Stain holds its container, number text, large image and the small image with a
            // collider that a drop carries.
            return new object[] { "_container", new GameObject("stain " + i), "_text", Make<TextMeshProUGUI>("stain text " + i), "_image", Make<Image>("stain " + i), "_selectedStainImage", small };
        }).ToArray();
        Set(a26, "_stains", Structs(typeof(A26Controller), "Stain", stains));

        // The pig's parts, each with its ear and the trigger that reports the stain dropped on it.
        var parts = Enumerable.Range(0, 4).Select(i =>
        {
            var part = Make<Image>("part " + i);
            Make<Image>("ear", part.transform);
            // Pointing the trigger's _script at the controller lets a stain dropped on this part
            // reach A26.
            Set(part.gameObject.AddComponent<ColliderInterceptorPaint>(), "_script", a26);
            return part;
        }).ToArray();
        // One label per part, where the controller writes that part's sum.
        var texts = parts.Select(p => Make<TextMeshProUGUI>("label", p.transform)).ToArray();
        var pig = new GameObject("pig");
        // There are three drawings, but only the pig has parts; the statement below chooses image
        // 0, the pig.
        Set(a26, "_drawings", Structs(typeof(A26Controller), "Drawing",
            new object[] { "_drawing", System.Enum.ToObject(Nested("StatementImages"), 0), "_container", pig, "_images", parts, "_texts", texts },
            new object[] { "_drawing", System.Enum.ToObject(Nested("StatementImages"), 1), "_container", new GameObject("chicken"), "_images", new Image[0], "_texts", new TextMeshProUGUI[0] },
            new object[] { "_drawing", System.Enum.ToObject(Nested("StatementImages"), 2), "_container", new GameObject("cow"), "_images", new Image[0], "_texts", new TextMeshProUGUI[0] }));
        // One statement of kind '+', with the enum value given as the character's code. Stains 0
        // to 3 stand for 5, 6, 7 and 8, the parts are labelled 2+3, 1+5, 3+4 and an empty one, and
        // the rounds ask for 5 and then 7. Round one therefore wants stain 0 (red) on 2+3, while
        // 1+5 = 6 belongs to stain 1 (blue).
        Set(a26, "_statements", Structs(typeof(A26Controller), "Statement", new object[]
        {
            "_statementKind", System.Enum.ToObject(Nested("StatementKind"), (int)'+'), "_stainNumber", new[] { 5, 6, 7, 8 }, "_stainColor", colors,
            "_statementImage", System.Enum.ToObject(Nested("StatementImages"), 0), "_valorsPartsImatgeEnunciat", new[] { "2+3", "1+5", "3+4", "" }, "_statementNumber", new[] { 5, 7 }
        }));
        var voice = Translator("voice").gameObject;
        voice.AddComponent<SoundTranslator>();
        // The sound text translator sits on an object that also carries a SoundTranslator.
        Set(a26, "_additionalSoundText", voice.AddComponent<SoundTextTranslator>());
        Set(a26, "_statementIdAddition", "T1");
        Set(a26, "_statementIdSubstraction", "T2");
        a26.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // Paint the parts that add up to 5: the sums are written on them, only stain 0 is coloured.
        var translator = ((UIStatementTextComponent)Get(screen.UI, "_statementText")).Translator;
        Assert.Equal("T1", screen.Statement);
        // The asked number reaches the statement as a translation id built from 5.
        Assert.Equal(new[] { TextTranslator.ValueToId(5) }, translator.Parameters);
        Assert.Equal(new[] { "2+3", "1+5", "3+4", "" }, texts.Select(t => t.text));
        Assert.Equal(Color.red, ((Image)Get(((System.Array)Get(a26, "_stains")).GetValue(0), "_image")).color);

        void Drop(int stain, int part)
        {
            // The chosen stain's small image supplies the collider that the part's trigger
            // receives.
            var small = (Image)Get(((System.Array)Get(a26, "_stains")).GetValue(stain), "_selectedStainImage");
            a26.OnColorSelected(stain);
            // SendMessage calls OnTriggerEnter2D on every component of the part, the
            // ColliderInterceptorPaint included, while the stain is still selected, as a real drag
            // would.
            parts[part].SendMessage("OnTriggerEnter2D", small.GetComponent<Collider2D>());
            a26.OnColorDeselected();
        }

        // Stain 0 on 1+5 is checked at once and is wrong; the help paints the distractor 6 blue.
        Drop(0, 1);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        // A wrong drop leaves the part unpainted.
        Assert.Equal(Color.white, parts[1].color);
        screen.EndExpression();
        Assert.Equal(1, a26.CurrentStep);
        Assert.Equal(Color.blue, parts[1].color);
        // Drops are made again only once the controller is no longer submitting, after a wait of
        // up to 4 seconds.
        Assert.True(Runtime.RunUntil(() => !(bool)Get(a26, "_submittingResult"), 4f));

        // Stain 0 on 2+3 paints it and its ear red and completes the round.
        Drop(0, 0);
        Assert.Equal(Color.red, parts[0].color);
        // The ear is the part's first child and is painted along with it.
        Assert.Equal(Color.red, parts[0].transform.GetChild(0).GetComponent<Image>().color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The second round asks for 7 with stain 2.
        screen.EndExpression();
        Assert.Equal(new[] { TextTranslator.ValueToId(7) }, translator.Parameters);
        Assert.Equal(Color.green, ((Image)Get(((System.Array)Get(a26, "_stains")).GetValue(2), "_image")).color);
        // In round two, which asks for 7, stain 2 keeps its green while stain 0 is greyed.
        Assert.Equal(Color.grey, ((Image)Get(((System.Array)Get(a26, "_stains")).GetValue(0), "_image")).color);
    }
}

// The base 10 sum activity: both addends built with rods in their boxes, then the sum typed.
public partial class Root2Tests
{
    /// <summary>A base 10 rod prefab of this value: its picture, selection mark, value label and collider.</summary>
    private static Contents.Widgets.Base10.Reglet Rod(int value)
    {
        // The rod stays inactive, so Unity defers its Awake until activation; it serves only as a
        // prefab for the gadget.
        var rod = Make<Contents.Widgets.Base10.Reglet>("rod " + value);
        rod.gameObject.SetActive(false);
        rod.gameObject.AddComponent<DraggableGameObject>();
        rod.gameObject.AddComponent<BoxCollider2D>();
        Set(rod, "_selectedImage", new GameObject("selected"));
        Set(rod, "_regletsImage", rod.gameObject.AddComponent<Image>());
        var label = Make<TextMeshProUGUI>("value", rod.transform);
        // The value label starts hidden, and the help is what shows it.
        label.gameObject.SetActive(false);
        Set(rod, "_value_tmp", label);
        rod.Value = value;
        return rod;
    }

    [Fact]
    public void A46_checks_the_rods_built_in_both_boxes_then_the_typed_sum()
    {
        var screen = ActivityScreen();
        var keyboard = Keyboard();
        var a46 = OnScreen<A46Controller>(screen);
        Pack(a46, 0, 0, 0);

        // The gadget is built inactive so that it starts only once its rod prefabs and parents are
        // set.
        var gadget = new GameObject("base 10", typeof(RectTransform));
        gadget.SetActive(false);
        var base10 = gadget.AddComponent<Contents.Widgets.Base10.Base10Gadget>();
        var rods = Make<RectTransform>("rods", gadget.transform);
        Set(base10, "_instatiateRegletPos", Make<RectTransform>("spawn", gadget.transform));
        Set(base10, "_regletsParent", rods);
        // Type 0 makes the one-rod and type 1 the ten-rod, as the drags below show.
        Set(base10, "_shortRegletPrefab", Rod(1));
        Set(base10, "_longRegletPrefab", Rod(10));
        // There are no spawn or creation buttons; rods are created by calling CreateReglet
        // directly.
        Set(base10, "_regletSpawnButtonImages", new Button[0]);
        Set(base10, "_creationButtons", new Button[0]);
        gadget.SetActive(true);

        // The two boxes with their numbers, 18 slots each (tens first, then ones), and their counters.
        TriggerEventCaller Box(int i)
        {
            var box = Make<TriggerEventCaller>("box " + i);
            Make<TextMeshProUGUI>("number", box.transform);
            return box;
        }
        var boxes = new[] { Box(0), Box(1) };
        // Slot i of box b sits at x = 100·b + i, so box 0 spans x 0 to 17 and box 1 spans x 100 to
        // 117; a rod's position tells which box and slot it snapped to.
        Transform[] Slots(int box) => Enumerable.Range(0, 18).Select(i => { var t = new GameObject("slot " + i).transform; t.position = new Vector3(100 * box + i, 0, 0); return t; }).ToArray();
        TextMeshProUGUI Counter(string name) => Make<TextMeshProUGUI>(name, new GameObject(name + " panel", typeof(RectTransform)).transform);
        var sum = Input("sum");
        // Two characters are enough for the sum 21.
        Set(sum, "_maxCharacters", 2);
        var sumText = sum.AttachedText;
        sumText.transform.SetParent(new GameObject("sum panel", typeof(RectTransform)).transform);
        sumText.transform.parent.SetParent(sum.transform);
        var sumColor = Make<Image>("sum colour");
        var steps = new[] { new GameObject("build"), new GameObject("type") };
        Set(a46, "_gadget", base10);
        Set(a46, "_handAnimationFirstHelp", new GameObject("hand"));
        Set(a46, "_handDeleteAnimationFirstHelp", new GameObject("delete hand"));
        // One statement: build 11 and 10, then the '+' sum.
        Set(a46, "_statements", Structs(typeof(A46Controller), "Statement", new object[] { "_hyperStep1", new[] { 11, 10 }, "_hyperStep2", '+' }));
        Set(a46, "_hyperStep1Boxes", boxes);
        Set(a46, "_hyperStep2Box", Make<TextMeshProUGUI>("operation"));
        Set(a46, "_hyperStepGameObjects", steps);
        Set(a46, "_hyperStep1TextFields", new[] { Counter("counter 0"), Counter("counter 1") });
        Set(a46, "_hyperStep2TextField", Counter("sum counter"));
        Set(a46, "_hyperStep2InputField", sumText);
        Set(a46, "_keyboard", keyboard.gameObject);
        Set(a46, "_handClick", new GameObject("hand click"));
        Set(a46, "_regletsContainer", rods.gameObject);
        Set(a46, "_box1PreparedPositions", Slots(0));
        Set(a46, "_box2PreparedPositions", Slots(1));
        Set(a46, "_helpSound", new GameObject("help sound").AddComponent<AudioSource>());
        Set(a46, "_inputColor", sumColor);
        Set(a46, "_box1", boxes[0].transform);
        Set(a46, "_box2", boxes[1].transform);
        a46.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // Build 11 and 10: the numbers are written on their boxes.
        Assert.Equal("S527", screen.Statement);
        Assert.Equal(new[] { "11", "10" }, boxes.Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.True(steps[0].activeSelf);
        Assert.False(steps[1].activeSelf);

        // A rod taken from the gadget, dragged into a box and released there snaps to the box's first free slot.
        Contents.Widgets.Base10.Reglet Drag(int type, int box)
        {
            base10.CreateReglet(type);
            // The new rod is the last child of the rods parent.
            var rod = rods.GetChild(rods.childCount - 1).GetComponent<Contents.Widgets.Base10.Reglet>();
            boxes[box].SendMessage("OnTriggerEnter2D", rod.GetComponent<Collider2D>());
            // The pointer-up comes after the box's trigger, so the rod is released over the box.
            rod.GetComponent<DraggableGameObject>().OnPointerUp(null);
            return rod;
        }
        var ten = Drag(1, 0);
        // The first ten in box 0 lands on slot 0, at x 0.
        Assert.Equal(new Vector3(0, 0, 0), ten.transform.position);
        // Box 1 now holds 10, which is already right; box 0 holds 10 instead of 11.
        Drag(1, 1);

        // A ten is not 11: wrong; the help then labels the rods with their values.
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, a46.CurrentStep);
        Assert.True(Runtime.RunUntil(() => (bool)Get(a46, "_isReady") && !screen.UI.IsLocked, 3f));
        Assert.Equal("10", ten.RegletValueTMP.text);
        Assert.True(ten.RegletValueTMP.gameObject.activeSelf);

        // The one added to the first box (in its ones slots) makes both numbers right.
        var one = Drag(0, 0);
        // The one goes to slot 9, at x 9: slots 0 to 8 hold the tens and 9 to 17 the ones.
        Assert.Equal(new Vector3(9, 0, 0), one.transform.position);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(screen.Bar.TotalProgress > 0f);

        // Then the sum is asked, over both addends rebuilt with locked rods.
        screen.EndExpression();
        Runtime.RunFrames(1);
        Assert.Equal("S528", screen.Statement);
        Assert.True(steps[1].activeSelf);
        Assert.Equal("11+10", ((TextMeshProUGUI)Get(a46, "_hyperStep2Box")).text);
        // The rebuilt rods add up to 11 + 10 = 21.
        Assert.Equal(21, rods.Cast<Transform>().Sum(r => r.GetComponent<Contents.Widgets.Base10.Reglet>().Value));
        Assert.True(base10.IsLocked);
        // Progress after the first step is kept so the test can check that a wrong sum adds
        // nothing.
        float progress = screen.Bar.TotalProgress;

        void Type(string digits)
        {
            // The text is cleared first, so each call types a whole new number.
            sumText.text = "";
            foreach (var digit in digits) keyboard.AddNumberToTextField(digit.ToString());
            screen.UI.SubmitButton.OnPointerClick(null);
        }
        Type("20");
        Assert.Equal("20", sumText.text);
        Assert.Equal(Color.red, sumColor.color);
        Assert.Equal(progress, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.True(Runtime.RunUntil(() => (bool)Get(a46, "_isReady") && !screen.UI.IsLocked, 3f));
        Type("21");
        Assert.Equal(Color.green, sumColor.color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > progress, 2f));

        // The pack starts again with the rods to build.
        screen.EndExpression();
        // With a single statement, the pack returns to the build step.
        Assert.Equal("S527", screen.Statement);
        Assert.True(steps[0].activeSelf);
    }
}
