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
        Set(a26, "_hyperstepsAppletParameters", Structs(typeof(Applet), "HyperstepsAppletParameters",
            new object[] { "_maxSteps", new[] { 1, 1 }, "_maxHelps", new[] { 1, 1 } }).GetValue(0));
        System.Type Nested(string name) => typeof(A26Controller).GetNestedType(name, System.Reflection.BindingFlags.NonPublic);
        var colors = new[] { Color.red, Color.blue, Color.green, Color.yellow };

        // The four stains; the dragged one is the small stain the parts' triggers know by name.
        var stains = Enumerable.Range(0, 4).Select(i =>
        {
            var small = Make<Image>("ImagePinturaTacaPetita");
            small.gameObject.AddComponent<PolygonCollider2D>();
            return new object[] { "_container", new GameObject("stain " + i), "_text", Make<TextMeshProUGUI>("stain text " + i), "_image", Make<Image>("stain " + i), "_selectedStainImage", small };
        }).ToArray();
        Set(a26, "_stains", Structs(typeof(A26Controller), "Stain", stains));

        // The pig's parts, each with its ear and the trigger that reports the stain dropped on it.
        var parts = Enumerable.Range(0, 4).Select(i =>
        {
            var part = Make<Image>("part " + i);
            Make<Image>("ear", part.transform);
            Set(part.gameObject.AddComponent<ColliderInterceptorPaint>(), "_script", a26);
            return part;
        }).ToArray();
        var texts = parts.Select(p => Make<TextMeshProUGUI>("label", p.transform)).ToArray();
        var pig = new GameObject("pig");
        Set(a26, "_drawings", Structs(typeof(A26Controller), "Drawing",
            new object[] { "_drawing", System.Enum.ToObject(Nested("StatementImages"), 0), "_container", pig, "_images", parts, "_texts", texts },
            new object[] { "_drawing", System.Enum.ToObject(Nested("StatementImages"), 1), "_container", new GameObject("chicken"), "_images", new Image[0], "_texts", new TextMeshProUGUI[0] },
            new object[] { "_drawing", System.Enum.ToObject(Nested("StatementImages"), 2), "_container", new GameObject("cow"), "_images", new Image[0], "_texts", new TextMeshProUGUI[0] }));
        Set(a26, "_statements", Structs(typeof(A26Controller), "Statement", new object[]
        {
            "_statementKind", System.Enum.ToObject(Nested("StatementKind"), (int)'+'), "_stainNumber", new[] { 5, 6, 7, 8 }, "_stainColor", colors,
            "_statementImage", System.Enum.ToObject(Nested("StatementImages"), 0), "_valorsPartsImatgeEnunciat", new[] { "2+3", "1+5", "3+4", "" }, "_statementNumber", new[] { 5, 7 }
        }));
        var voice = Translator("voice").gameObject;
        voice.AddComponent<SoundTranslator>();
        Set(a26, "_additionalSoundText", voice.AddComponent<SoundTextTranslator>());
        Set(a26, "_statementIdAddition", "T1");
        Set(a26, "_statementIdSubstraction", "T2");
        a26.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // Paint the parts that add up to 5: the sums are written on them, only stain 0 is coloured.
        var translator = ((UIStatementTextComponent)Get(screen.UI, "_statementText")).Translator;
        Assert.Equal("T1", screen.Statement);
        Assert.Equal(new[] { TextTranslator.ValueToId(5) }, translator.Parameters);
        Assert.Equal(new[] { "2+3", "1+5", "3+4", "" }, texts.Select(t => t.text));
        Assert.Equal(Color.red, ((Image)Get(((System.Array)Get(a26, "_stains")).GetValue(0), "_image")).color);

        void Drop(int stain, int part)
        {
            var small = (Image)Get(((System.Array)Get(a26, "_stains")).GetValue(stain), "_selectedStainImage");
            a26.OnColorSelected(stain);
            parts[part].SendMessage("OnTriggerEnter2D", small.GetComponent<Collider2D>());
            a26.OnColorDeselected();
        }

        // Stain 0 on 1+5 is checked at once and is wrong; the help paints the distractor 6 blue.
        Drop(0, 1);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        Assert.Equal(Color.white, parts[1].color);
        screen.EndExpression();
        Assert.Equal(1, a26.CurrentStep);
        Assert.Equal(Color.blue, parts[1].color);
        Assert.True(Runtime.RunUntil(() => !(bool)Get(a26, "_submittingResult"), 4f));

        // Stain 0 on 2+3 paints it and its ear red and completes the round.
        Drop(0, 0);
        Assert.Equal(Color.red, parts[0].color);
        Assert.Equal(Color.red, parts[0].transform.GetChild(0).GetComponent<Image>().color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The second round asks for 7 with stain 2.
        screen.EndExpression();
        Assert.Equal(new[] { TextTranslator.ValueToId(7) }, translator.Parameters);
        Assert.Equal(Color.green, ((Image)Get(((System.Array)Get(a26, "_stains")).GetValue(2), "_image")).color);
        Assert.Equal(Color.grey, ((Image)Get(((System.Array)Get(a26, "_stains")).GetValue(0), "_image")).color);
    }
}
