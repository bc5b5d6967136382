using Contents.AppletControllers.CalculatorOperations;
using Contents.AppletControllers.CalculatorOperations.A162;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The calculator powers applet (A162): the last digit of a power is typed, the calculator's
// powers of the base logged on the page.
public partial class Applets2Tests
{
    [Fact]
    public void A162LastDigitOfThePowerIsCheckedAndAWrongOneFillsThePageWithThePowers()
    {
        var screen = new Screen("S4927", "S5289");
        var keyboard = Keyboard();
        var controller = Inactive<A162Controller>("A162");
        screen.Join(controller, 0, 9, 1, 1);
        var (calculator, page, counter, power) = A162Scene(controller, keyboard);
        // The scene's answer field takes a single digit.
        screen.UI.InputField.MaxCharacters = 1;
        controller.gameObject.SetActive(true);

        // Pack 0 asks its first pattern first: a power of 5, whose last digit is 5.
        Runtime.RunFrames(1);
        Assert.Equal("S4927", screen.Statement);
        Assert.StartsWith("5", power.text);
        Assert.Equal("6", counter.text);
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        // A power of the base worked out on the calculator is logged on the page; another
        // number is not.
        foreach (var key in new[] { "5", "*", "5", "=" })
            calculator.GetButtonInput(key);
        Assert.Single(page.InstantiatedEntries);
        Assert.Equal("5", counter.text);
        foreach (var key in new[] { "7", "*", "3", "=" })
            calculator.GetButtonInput(key);
        Assert.Single(page.InstantiatedEntries);

        // A wrong digit: red, wiped, and the help writes the first six powers on the page.
        Type(keyboard, "3");
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunSeconds(2.1f);
        Assert.Equal("", screen.UI.InputField.AttachedText.text);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, controller.CurrentStep);
        Assert.Equal(6, page.InstantiatedEntries.Count);
        Assert.Equal("0", counter.text);

        // The right digit fills the bar; the next statement asks a base of the next pattern on a
        // cleared page.
        Runtime.RunFrames(1);
        Type(keyboard, "5");
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunSeconds(2.1f);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Assert.Equal(0, controller.CurrentStep);
        Assert.Contains(power.text[0], "649");
        Assert.Empty(page.InstantiatedEntries);
        Assert.Equal("6", counter.text);
        Assert.Equal("", screen.UI.InputField.AttachedText.text);
    }

    [Fact]
    public void A162WrongAtTheLastStepShowsTheRightDigitAndGoesOnUnscored()
    {
        var screen = new Screen("S4927", "S5289");
        var keyboard = Keyboard();
        var controller = Inactive<A162Controller>("A162");
        screen.Join(controller, 0, 9, 1, 1);
        var (_, page, _, power) = A162Scene(controller, keyboard);
        screen.UI.InputField.MaxCharacters = 1;
        controller.gameObject.SetActive(true);
        Runtime.RunFrames(1);
        Type(keyboard, "3");
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunSeconds(2.1f);
        screen.EndExpression();
        Runtime.RunFrames(1);

        // Wrong again on the last step: the right digit is written in green, then the next
        // statement follows with the bar unchanged.
        Type(keyboard, "3");
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunSeconds(3.1f);
        Assert.Equal("5", screen.UI.InputField.AttachedText.text);
        Assert.Equal(Color.green, Get<Image>(controller, "_inputFieldBackground").color);
        Runtime.RunSeconds(2.5f);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(0, controller.CurrentStep);
        Assert.Contains(power.text[0], "649");
        Assert.Empty(page.InstantiatedEntries);
        Assert.Equal("", screen.UI.InputField.AttachedText.text);
    }

    /// <summary>The scene objects A162 reads: the power, the calculator and its page of logs,
    /// the answer's background and the keyboard.</summary>
    private static (Contents.Widgets.Calculator.Calculator, PageResults, TextMeshProUGUI, TextMeshProUGUI) A162Scene(A162Controller controller, NumericKeyBoard keyboard)
    {
        var calculator = Calculator();
        var page = Inactive<PageResults>("page");
        var preset = Make<TextMeshProUGUI>("entry");
        preset.gameObject.SetActive(false);
        Set(page, "_textPreset", preset);
        Set(page, "_entriesParent", new GameObject("entries", typeof(RectTransform)).GetComponent<RectTransform>());
        page.gameObject.SetActive(true);
        var counter = Make<TextMeshProUGUI>("logs counter");
        var power = Make<TextMeshProUGUI>("power");
        Set(controller, "_powerText", power);
        Set(controller, "_inputFieldBackground", Make<Image>("input background"));
        Set(controller, "_calculator", calculator);
        Set(controller, "_calculatorBackground", Make<Image>("calculator background"));
        Set(controller, "_pageResults", page);
        Set(controller, "_pageLogsCounter", counter);
        Set(controller, "_submitDescription", Make<TextMeshProUGUI>("submit description"));
        Set(controller, "_numericKeyBoard", keyboard);
        return (calculator, page, counter, power);
    }
}
