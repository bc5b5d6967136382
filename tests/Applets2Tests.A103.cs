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
}
