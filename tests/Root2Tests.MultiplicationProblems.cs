/*
 * Tests MultiplicationProblemsMotor with a wrong and then a right answer to one fixed statement,
 * then checks the problem it generates next. It first registers English texts for every id the
 * statements use. It then builds an options selector and every field the motor reads, and lists
 * two statements: one with number ranges and two answer options, one drawn from a random
 * composition. The local Answer types a number and, only while no option is chosen, picks the
 * right one before submitting. The checks read field colors, the bar, the step counter and the
 * question text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The multiplication problems: a product typed in and its unit chosen in the selector.
public partial class Root2Tests
{
    [Fact]
    public void MultiplicationProblems_checks_the_typed_product_and_the_chosen_unit_then_generates_the_next_problem()
    {
        Keyboard();
        var screen = ActivityScreen();
        // The texts are registered before any translator is built. {a} and {b} in a question are
        // filled with the drawn numbers.
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(new[]
        {
            ("M1", "{a} rows of {b} chairs"), ("M2", "{a} boxes of {b} eggs"), ("A1", "chairs"), ("U1", "in all"),
            ("A2", "rows"), ("U2", "per row"), ("H1", "{a} times {b}")
        }.Select(t => new Core.TranslationModule.Entities.TextTranslatorEntity { id = t.Item1, engTraduction = t.Item2 }).ToArray(), null);
        var zone = new GameObject("zone");
        zone.SetActive(false);
        // The manipulative zone is built inactive and put into the screen UI's
        // ManipulativeZoneController auto-property through its backing field.
        Set(screen.UI, "<ManipulativeZoneController>k__BackingField", zone.AddComponent<Core.ManipulativeZone.ManipulativeZoneController>());
        var motor = OnScreen<MultiplicationProblemsMotor>(screen);
        Pack(motor, 0, 1, 1);

        // The selector: its options are laid out in the panel under the mask.
        var selectorObject = new GameObject("selector", typeof(RectTransform));
        // The selector is inactive while its fields are set, so its Awake finds the mask, option
        // prefab and texts in place.
        selectorObject.SetActive(false);
        var selector = selectorObject.AddComponent<OptionsSelector>();
        var mask = Make<RectTransform>("mask", selectorObject.transform);
        var panel = Make<RectTransform>("panel", mask);
        var optionPrefab = new GameObject("option", typeof(RectTransform));
        Make<TextMeshProUGUI>("label", optionPrefab.transform);
        var unit = Translator("unit");
        var selected = Make<TextMeshProUGUI>("selected");
        Set(selector, "_optionsMask", mask);
        Set(selector, "_optionFieldPrefab", optionPrefab);
        Set(selector, "_closeScreenPanel", new GameObject("close"));
        Set(selector, "_arrowImage", new GameObject("arrow"));
        Set(selector, "_mainText", selected);
        Set(selector, "_sufixText", unit.AttachedText);
        Set(selector, "_inputText", Make<TextMeshProUGUI>("input copy"));
        selectorObject.SetActive(true);

        var question = Translator("question").gameObject.AddComponent<SoundTranslator>();
        var input = Input("answer");
        var inputImage = input.gameObject.AddComponent<Image>();
        var selectorImage = Make<Image>("selector image");
        var help = Translator("help");
        Set(motor, "_selectorMainText", selected);
        Set(motor, "_imageField", new GameObject("image field"));
        Set(motor, "_imageSelector", selectorImage);
        Set(motor, "_questionField", question);
        Set(motor, "_selector", selector);
        Set(motor, "_selectorPanel", Make<Button>("selector button"));
        Set(motor, "_selectorButton", new GameObject("selector button object"));
        Set(motor, "_selectorText", Translator("selector text").AttachedText);
        Set(motor, "_closeSelectorPanel", Make<Image>("close selector"));
        Set(motor, "_inputField", input);
        Set(motor, "_inputFieldText", input.AttachedText);
        Set(motor, "_inputFieldImage", inputImage);
        Set(motor, "_sufixField", unit.AttachedText);
        Set(motor, "_sufixFieldImage", Make<Image>("unit image"));
        Set(motor, "_sufixBox", new GameObject("unit box"));
        Set(motor, "_helpObject", help.gameObject);
        Set(motor, "_helpObjectTextTranslator", help);
        Set(motor, "_inputLocker", new GameObject("locker"));
        Set(motor, "_buttonColors", new[] { Color.green, Color.red, Color.white });
        // First statement: "M1" with answers A2#U2 and A1#U1, the right one at index 1, with n
        // from 2..6 and x from 3..7. The second statement takes its question from the composition
        // below.
        Set(motor, "_statements", Structs(typeof(MultiplicationProblemsMotor), "Statement",
            new object[] { "_question", "M1", "_answers", new[] { "A2#U2", "A1#U1" }, "_correctAnswerIndex", 1,
                "_n", new MultiplicationProblemsMotor.NumberRangeType { _min = 2, _max = 6 },
                "_x", new MultiplicationProblemsMotor.NumberRangeType { _min = 3, _max = 7 }, "_helpDataId", "H1" },
            new object[] { "_randomComposition", true, "_answers", new[] { "A1" }, "_helpDataId", "H1" }));
        // The first number comes from 2..3, and the second from 2..3 with _even2 set. The last
        // assertion expects the second number to show as 4 or 6.
        var composition = new MultiplicationProblemsMotor.RandomMultiplicationCompositionType
        {
            _statementId = "M2", _sufixId = "U1", _containerId = "A1",
            _number1 = new MultiplicationProblemsMotor.NumberRangeType { _min = 2, _max = 3 },
            _even2 = true, _number2 = new MultiplicationProblemsMotor.NumberRangeType { _min = 2, _max = 3 }
        };
        Set(motor, "_randomMultiplicationCompositions", new[]
        {
            new MultiplicationProblemsMotor.RandomMultiplicationType { _mainText = "A1", _compositions = new[] { composition } }
        });
        Runtime.RunFrames(1);
        // The motor is activated only after all its fields are set, and it needs one more frame to
        // start.
        motor.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The first statement's numbers are drawn into its question; both options are offered.
        var numbers = Regex.Match(question.TargetTextTranslator.AttachedText.text, @"^(\d+) rows of (\d+) chairs$");
        Assert.True(numbers.Success, question.TargetTextTranslator.AttachedText.text);
        // The product comes from the numbers in the question, for example "4 rows of 5 chairs"
        // gives 20 and a wrong answer of 21.
        int product = int.Parse(numbers.Groups[1].Value) * int.Parse(numbers.Groups[2].Value);
        var options = ((TextMeshProUGUI[])Get(selector, "_optionFields"));
        // Each "main#suffix" answer shows as its capitalised main text, six dots and its suffix:
        // A2#U2 gives "Rows ...... per row".
        Assert.Equal(new[] { "Rows ...... per row", "Chairs ...... in all" }, options.Select(o => o.text));
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        // Answer types the number and waits a frame. Only while nothing is chosen (_index -1) does
        // it select options[1] through the option object that holds that label, so the second call
        // keeps the first choice.
        void Answer(int typed)
        {
            input.Text = typed.ToString();
            Runtime.RunFrames(1);
            if (selector.SelectedOption._index == -1)
                selector.SelectOption(options[1].transform.parent.gameObject);
            Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
            screen.UI.SubmitButton.OnPointerClick(null);
        }

        // The unit is right but the product wrong: only the typed box turns red and it is cleared.
        Answer(product + 1);
        Assert.Equal("in all", unit.AttachedText.text);
        Assert.Equal("chairs", selected.text);
        // Colors come from _buttonColors: green for the right unit, red for the wrong product.
        Assert.Equal(Color.red, inputImage.color);
        Assert.Equal(Color.green, selectorImage.color);
        Assert.True(Runtime.RunUntil(() => motor.IsReady, 5f));
        Assert.Equal(0f, screen.Bar.TotalProgress);
        Assert.Equal("", input.Text);
        screen.EndExpression();
        Assert.Equal(1, motor.CurrentStep);
        // After the wrong try the motor moves to step 1 and shows the help.
        Assert.True(help.gameObject.activeSelf);

        // The right product fills the bar, and the next statement is a problem generated from its composition.
        Answer(product);
        Assert.Equal(Color.green, inputImage.color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));
        Assert.True(Runtime.RunUntil(() => motor.IsReady, 5f));
        screen.EndExpression();
        // A right answer returns the motor to step 0 with the generated problem, an empty input
        // and no option chosen.
        Assert.Equal(0, motor.CurrentStep);
        Assert.Matches(@"^[23] boxes of (4|6) eggs$", question.TargetTextTranslator.AttachedText.text);
        Assert.Equal("", input.Text);
        Assert.Equal(-1, selector.SelectedOption._index);
    }
}
