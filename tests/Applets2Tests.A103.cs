using System.Linq;
using Contents.AppletControllers.A103;
using Contents.AppletControllers.A146;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The number-line estimation applet (A146) and the division decomposition applet (A103) played
// through their own controllers as their scenes start them.
public partial class Applets2Tests
{
    [Fact]
    public void A146MarkerStandsOnTheStatementNumberAndTheTypedValueIsGraded()
    {
        var screen = new Screen("S5115");
        var controller = Inactive<A146Controller>("A146");
        // Pack 7: the marker stands on a number from 1 to 9 of a 0..10 line; its value is typed.
        screen.Join(controller, 7, 9, 1, 1);
        var scene = A146Scene(controller);
        controller.gameObject.SetActive(true);

        Runtime.RunFrames(1);
        Assert.Equal("S5115", screen.Statement);
        float number = controller.StatementNumber;
        Assert.InRange(number, 1, 9);
        Assert.Equal(("0", "10"), (scene.Left.text, scene.Right.text));
        Assert.Equal(controller.NumericLineController.GetPositionFromNumericLineValue(number), controller.FlorigoneController.GetPosition(), 3);
        Assert.True(screen.UI.SubmitButton.IsLocked);

        // Three off on a 0..10 line is a bad estimate: the flower wilts, the band turns red, and
        // the next number follows without filling the bar.
        scene.Input.Text = (number + 3).ToString();
        Runtime.RunFrames(1);
        Assert.False(screen.UI.SubmitButton.IsLocked);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(-1, scene.Flower.GetInteger("FlowerState"));
        Assert.Equal(Color.red, scene.Band.color);
        Runtime.RunSeconds(3.5f);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Runtime.RunFrames(1);
        Assert.Equal("", scene.Input.Text);

        // The number itself is a great estimate: the bar fills and another statement follows.
        number = controller.StatementNumber;
        scene.Input.Text = number.ToString();
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(2, scene.Flower.GetInteger("FlowerState"));
        Assert.Equal(Color.green, scene.Band.color);
        Runtime.RunSeconds(3.5f);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Runtime.RunFrames(1);
        Assert.Equal("", scene.Input.Text);
        Assert.Equal(controller.NumericLineController.GetPositionFromNumericLineValue(controller.StatementNumber), controller.FlorigoneController.GetPosition(), 3);
    }

    [Fact]
    public void A146MarkerStartsOnTheHalfOfTheHundredsLineAwayFromTheNumber()
    {
        var screen = new Screen("S5114");
        var controller = Inactive<A146Controller>("A146");
        // Pack 6: a number inside a hundred on a line of two hundreds (300..500 for 3), dragged to.
        screen.Join(controller, 6, 9, 1, 1);
        A146Scene(controller);
        Set(controller, "_statementNumberText", Make<TextMeshProUGUI>("number"));
        controller.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // Statement after statement, the marker starts on the far half of the line from the number.
        var statement = (StatementBase)Get(controller, "_statement");
        for (int i = 0; i < 20; i++)
        {
            statement.LoadStatement();
            var range = (Vector2Int)Get(statement, "_lineRange");
            float middle = (range.x + range.y) / 2f;
            float start = controller.NumericLineController.GetPositionInRange(controller.FlorigoneController.GetPosition());
            Assert.True(controller.StatementNumber > middle ? start < middle : start > middle, $"{controller.StatementNumber} on {range}: starts at {start}");
        }
    }

    private sealed class A146Parts
    {
        public TextMeshProUGUI Left, Right;
        public QuavezoInputField Input;
        public Animator Flower;
        public Image Band;
    }

    /// <summary>The scene objects of the activity that its code reads.</summary>
    private static A146Parts A146Scene(A146Controller controller)
    {
        var parts = new A146Parts();
        var tutorial = Make<A146Tutorial>("tutorial");
        Set(tutorial, "_florigoneShadowRectTransform", Make<RectTransform>("shadow"));

        var field = Input("number input");
        var input = Make<InputNumberController>("input number");
        Set(input, "_gameObject", input.gameObject);
        Set(input, "_inputField", field);
        parts.Input = field;

        // The line, 800 wide, with its end numbers, its feedback band and exact point.
        var line = Make<NumericLineController>("line");
        var table = Make<RectTransform>("table line", line.transform);
        table.sizeDelta = new Vector2(800, 10);
        var band = Make<SublineFeedbackController>("band", line.transform);
        parts.Band = band.gameObject.AddComponent<Image>();
        Set(band, "_gameObject", band.gameObject);
        Set(band, "_rectTransform", band.transform);
        Set(band, "_image", parts.Band);
        Set(band, "_badColor", Color.red);
        Set(band, "_greatColor", Color.green);
        Set(band, "_goodColor", Color.yellow);
        Set(band, "_normalColor", Color.white);
        Set(line, "_transform", line.transform);
        Set(line, "_tableLineRectTransform", table);
        Set(line, "_leftNumberText", parts.Left = Make<TextMeshProUGUI>("left", line.transform));
        Set(line, "_rightNumberText", parts.Right = Make<TextMeshProUGUI>("right", line.transform));
        Set(line, "_sublineFeedbackController", band);
        Set(line, "_sublineExactPointObject", new GameObject("exact point"));
        Set(line, "_verticalLinePrefab", new GameObject("vertical line"));

        var flower = Make<FlorigoneController>("florigone");
        parts.Flower = flower.gameObject.AddComponent<Animator>();
        Set(flower, "_gameObject", flower.gameObject);
        Set(flower, "_transform", flower.transform);
        Set(flower, "_rectTransform", flower.transform);
        Set(flower, "_proDraggable", flower.gameObject.AddComponent<Contents.Tools.ProDraggable>());
        Set(flower, "_animator", parts.Flower);
        Set(flower, "_controller", controller);

        var can = Make<WateringCanController>("watering can");
        Set(can, "_transform", can.transform);
        Set(can, "_canAnimationObject", new GameObject("can animation"));
        Set(can, "_waterAnimation", can.gameObject.AddComponent<Animator>());

        Set(controller, "_tutorial", tutorial);
        Set(controller, "_inputNumberController", input);
        Set(controller, "_numericLineController", line);
        Set(controller, "_florigoneController", flower);
        Set(controller, "_wateringCanController", can);
        return parts;
    }

    [Fact]
    public void A103DivisionIsSolvedPartByPartOnTheMacsThenWholeOnTheMainScreen()
    {
        var screen = new Screen("S3405");
        var controller = Inactive<A103Controller>("A103");
        // Pack 1: divisions with a remainder, given split up; two hyper steps, one retry each.
        screen.Join(controller, 1, 9, 1, 1);
        controller.ChangeHyperStepsComposition(2, new[] { 1, 1 }, new[] { 1, 1 });
        // The scene's tutorial switch off: the statement plays as every one after the first.
        controller._tutorialMode = false;
        var (main, macs) = A103Scene(controller);
        controller.gameObject.SetActive(true);

        // The division on the main screen, its dividend split into parts, one mac per part; the
        // macs come in one a second.
        Runtime.RunFrames(1);
        var statement = controller.Statement;
        Assert.Equal("S3405", screen.Statement);
        Assert.Equal((statement.Dividend.ToString(), statement.Divisor.ToString()), (main.DividendField.text, main.DivisorField.text));
        Assert.Equal(statement.Dividend, main.DecompositionValues.Sum());
        var active = macs.Take(controller.ActiveMacs).ToList();
        Runtime.RunSeconds(1f + active.Count);
        Assert.All(active, m => Assert.Equal(main.DecompositionValues[macs.IndexOf(m)].ToString(), m.DividendField.text));
        Assert.All(active, m => Assert.Equal(statement.Divisor, m.Divisor));
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        // Each part's quotient one too many: wrong, the macs turn red; the retry keeps the wrong
        // quotients as placeholders.
        A103Fill(active, 1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.All(active, m => Assert.Equal(ScreenDivision.State.Incorrect, m.CurrentState));
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);
        Assert.Equal((active[0].Quotient + 1).ToString(), active[0].QuotientInput.InputField.Placeholder.AttachedText.text);
        Assert.Equal("", active[0].QuotientInput.Text);

        // The parts right: green, and the whole division is asked on the main screen.
        A103Fill(active, 0);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.All(active, m => Assert.Equal(ScreenDivision.State.Correct, m.CurrentState));
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Assert.Equal(0, controller.CurrentStep);
        A103Fill(new[] { (ScreenDivision)main }, 0);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(ScreenDivision.State.Correct, main.CurrentState);

        // The next division follows on a cleared main screen.
        screen.EndExpression();
        Assert.NotSame(statement, controller.Statement);
        Assert.Equal("", main.QuotientInput.Text);
        Assert.Equal(controller.Statement.Dividend.ToString(), main.DividendField.text);
    }

    [Fact]
    public void A103WholeDivisionWrongIsHelpedWithThePartsQuotientsThenSolvedForThePlayer()
    {
        var screen = new Screen("S3405", "S3444");
        var controller = Inactive<A103Controller>("A103");
        screen.Join(controller, 1, 9, 1, 1);
        controller.ChangeHyperStepsComposition(2, new[] { 1, 1 }, new[] { 1, 1 });
        controller._tutorialMode = false;
        var (main, macs) = A103Scene(controller);
        controller.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        var statement = controller.Statement;
        var active = macs.Take(controller.ActiveMacs).ToList();
        Runtime.RunSeconds(1f + active.Count);
        A103Fill(active, 0);
        screen.UI.SubmitButton.OnPointerClick(null);
        screen.EndExpression();

        // A wrong whole quotient: red, and the help writes the parts' quotients added up where
        // the whole one goes.
        A103Fill(new[] { (ScreenDivision)main }, 1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(ScreenDivision.State.Incorrect, main.CurrentState);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);
        Runtime.RunSeconds(1f + 2.5f * active.Count);
        Assert.Equal(string.Join(" + ", active.Select(m => m.Quotient)), main.QuotientInput.InputField.Placeholder.AttachedText.text);
        Assert.Equal("", main.QuotientInput.Text);

        // Wrong again: the division is solved for the player, and the next one follows unscored.
        A103Fill(new[] { (ScreenDivision)main }, 1);
        float progress = screen.Bar.TotalProgress;
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunSeconds(2.5f);
        Assert.Equal(statement.Quotient.ToString(), main.QuotientInput.Text);
        Assert.Equal(ScreenDivision.State.Correct, main.CurrentState);
        Runtime.RunSeconds(2f);
        screen.EndExpression();
        Assert.NotSame(statement, controller.Statement);
        Assert.Equal(progress, screen.Bar.TotalProgress);
    }

    /// <summary>Writes each division's quotient (plus the slip given) and remainder, and lets a
    /// frame show the submit button.</summary>
    private static void A103Fill(System.Collections.Generic.IEnumerable<ScreenDivision> divisions, int slip)
    {
        foreach (var division in divisions)
        {
            division.QuotientInput.Text = (division.Quotient + slip).ToString();
            if (division.Reminder != 0)
                division.ReminderInput.Text = division.Reminder.ToString();
        }
        Runtime.RunFrames(1);
        Assert.True(Core.Contents.Applet.Instance.SubmitButton.gameObject.activeSelf);
    }

    /// <summary>The scene objects of the activity that its code reads: the main screen, four macs
    /// and their grid.</summary>
    private static (MainScreen, System.Collections.Generic.List<Mac>) A103Scene(A103Controller controller)
    {
        var main = A103Division<MainScreen>("main screen");
        var block = new GameObject("decomposition", typeof(RectTransform));
        Set(main, "_decompositionBlock", block);
        Set(main, "_decompositionParent", block.transform);
        var term = Make<TextMeshProUGUI>("term");
        term.gameObject.SetActive(false);
        Set(main, "_decompositionPrefabText", term);
        Set(main, "_decompositionCanvas", block.AddComponent<CanvasGroup>());
        Set(main, "_decompositionBorder", block.AddComponent<Image>());
        main.gameObject.SetActive(true);

        var grid = Inactive<MacsGridController>("macs");
        Set(grid, "_gridlayout", grid.gameObject.AddComponent<HorizontalLayoutGroup>());
        var animation = Make<MacsParentAnimationController>("macs animation");
        Set(animation, "_animator", animation.gameObject.AddComponent<Animator>());
        Set(grid, "_animatorController", animation);
        grid.gameObject.SetActive(true);
        var macs = Enumerable.Range(0, 4).Select(i =>
        {
            var mac = A103Division<Mac>("mac " + i);
            mac.transform.SetParent(grid.transform);
            mac.gameObject.SetActive(true);
            return mac;
        }).ToList();

        var tutorialButton = Make<Button>("tutorial button");
        tutorialButton.gameObject.SetActive(false);
        Set(controller, "_macs", macs);
        Set(controller, "_mainScreen", main);
        Set(controller, "_macsParent", grid);
        Set(controller, "_tutorialBtn", tutorialButton.gameObject);
        Set(controller, "_handClickAnimation", new GameObject("hand"));
        Set(controller, "_tutorialHandClickAnimation", new GameObject("tutorial hand"));
        var helpSound = new GameObject("help baffle", typeof(RectTransform));
        helpSound.AddComponent<TextMeshProUGUI>();
        helpSound.AddComponent<Core.TranslationModule.Components.TextTranslator>();
        Set(controller, "_helpBufferSoundTranslator", helpSound.AddComponent<Core.TranslationModule.Components.SoundTranslator>());
        return (main, macs);
    }

    /// <summary>A division screen (left inactive): its display, the dividend and divisor, the
    /// quotient and remainder fields and the containers that show them.</summary>
    private static T A103Division<T>(string name) where T : ScreenDivision
    {
        var division = Inactive<T>(name);
        Set(division, "_display", Make<Image>("display", division.transform));
        Set(division, "_screenContent", division.gameObject.AddComponent<CanvasGroup>());
        foreach (var part in new[] { "_divisionContainer", "_reminderContainer", "_inputsContainer", "_divisionSign", "_equalSign1", "_equalSign2" })
            Set(division, part, Child(division.gameObject, part));
        Set(division, "_dividendField", Make<TextMeshProUGUI>("dividend", division.transform));
        Set(division, "_divisorField", Make<TextMeshProUGUI>("divisor", division.transform));
        foreach (var input in new[] { "_quotientField", "_reminderField" })
        {
            var field = Inactive<QuavezoInputField>(input + " input");
            field.transform.SetParent(division.transform);
            Set(field, "_attachedText", Make<TextMeshProUGUI>("text", field.transform));
            var placeholder = Make<Placeholder>("placeholder", field.transform);
            Set(placeholder, "_attachedText", placeholder.gameObject.AddComponent<TextMeshProUGUI>());
            Set(field, "_placeholder", placeholder);
            WithEvents(field).gameObject.SetActive(true);
            var screenField = Make<ScreenInputField>(input, division.transform);
            Set(screenField, "_inputField", field);
            Set(screenField, "_bgFieldImg", Make<Image>("background", screenField.transform));
            Set(division, input, screenField);
        }
        return division;
    }
}
