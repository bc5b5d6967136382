using System.Collections.Generic;
using System.Linq;
using Contents.Animations;
using Contents.Widgets.AreaMultiplication;
using ObjectPoolerNamespace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Area multiplication: the field of the statement's product is fenced with the rake, its product
// typed in the popup, and the tractor takes the crop in.
public partial class Applets3Tests
{
    [Fact]
    public void AreaMultiplicationFieldIsFencedAndItsProductTypedThenTheTractorComes()
    {
        var screen = new SceneTest.Screen("C104");
        Keyboard();
        var go = new GameObject("AreaMultiplication", typeof(RectTransform));
        go.SetActive(false);
        var applet = go.AddComponent<AreaMultiplication_Applet>();
        screen.Join(applet, 0, 1, 2, 2);
        // Two hypersteps: the multiplication, then the harvest.
        object hypersteps = Get<object>(applet, "_hyperstepsAppletParameters");
        Set(hypersteps, "_maxSteps", new[] { 2, 2 });
        Set(hypersteps, "_maxHelps", new[] { 2, 2 });
        Set(applet, "_hyperstepsAppletParameters", hypersteps);
        // Pack 0 multiplies 2 by 3 in a rectangular field.
        var operation = new AreaMultiplication_Applet.Operation { operator1 = 2, operator2 = 3 };
        Set(applet, "_statements", new List<AreaMultiplication_Applet.Statement>
        {
            new AreaMultiplication_Applet.Statement { minOperation = operation, maxOperation = operation, maxGridsInColumns = 2, maxGridsInRows = 2 }
        });
        Set(applet, "_modelType", AMController.ModelType.Rectangular);
        // The widget, its new-operation panel and its menu refer to each other.
        var widget = Make<AMController>("widget", go.transform);
        var parts = new Component[] { widget, Make<AMNewOperationPanelController>("new operation", go.transform), Make<AMWidgetMenuController>("menu", go.transform) };
        Existing.AddRange(parts);
        Existing.Add(screen.UI);
        foreach (var part in parts)
            Fill(part, part.transform, 7);
        Set(applet, "_amWidget", widget);
        Fill(applet, go.transform, 5);

        // The field's looks, and the pools of signs and result panels.
        var generator = applet.AMWidget.GridGenerator;
        foreach (var sprites in new[] { "_emptySprites", "_selectedSprites", "_fullSprites", "_solvedSprites" })
            Set(generator, sprites, new List<Sprite> { Sprite.Blank(sprites) });
        foreach (var textures in new[] { "_emptyTextures", "_selectedTextures", "_fullTextures", "_solvedTextures" })
            Set(generator, textures, new List<Texture2D> { new Texture2D(4, 4) });
        foreach (var materials in new[] { "_emptyMaterials", "_selectedMaterials", "_fullMaterials" })
            Set(generator, materials, new List<Material> { new Material(Shader.Find("UI/Default")) });
        Get<Image>(widget, "_additionDarkPanel").gameObject.AddComponent<Canvas>();
        var result = Get<AMGridResult>(generator, "_resultPanelPrefab");
        Set(result, "_canvasGroup", result.gameObject.AddComponent<CanvasGroup>());
        Set(Get<ObjectPoolerTool>(generator, "_objectPooler"), "_pools", new List<ObjectPoolerTool.Pool>
        {
            new ObjectPoolerTool.Pool { _tag = "SignPool", _prefab = Get<AMGridSign>(generator, "_gridSignPrefab").gameObject, _size = 4 },
            new ObjectPoolerTool.Pool { _tag = "ResultPool", _prefab = result.gameObject, _size = 2 },
        });
        // The tractor pulls a wagon until it is past the end of the field.
        var tractor = Get<TractorController>(applet, "_tractorController");
        Set(tractor, "_wagonPrefab", BuildOf(typeof(WagonController), tractor.transform, 2, true).gameObject);
        var end = new GameObject("field end").transform;
        end.position = new Vector3(100, 0, 0);
        Set(tractor, "limitTransform", end);
        go.SetActive(true);
        Runtime.RunFrames(3);

        // A field of 2 by 3 plots; the statement names the two numbers.
        Assert.Equal("C104", screen.Statement);
        var elements = (AMGridElement[])Get<object>(generator, "_instantiatedElementList");
        Assert.Equal(6, elements.Length);
        Assert.All(elements, e => Assert.Equal(AMGridElement.StateType.Empty, e.CurrentState));

        // The rake is dragged from the first plot to the last: one fenced field, its popup open.
        generator.GetElement(Vector2.zero).OnBeginDrag();
        generator.GetElement(new Vector2(1, 2)).OnPointerEnter();
        generator.GetElement(Vector2.zero).OnEndDrag();
        var field = Assert.Single(generator.CurrentGridList);
        Assert.Equal(6f, field.CorrectValue);
        var popup = applet.AMWidget.MultiplicationPopupController.CurrentlyUsingPopupView;
        Assert.True(popup.IsVisible);

        // 5 is wrong: the help step follows, with the times-table hint.
        Get<QuavezoInputField>(popup, "_resultInputField").Text = "5";
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.False(field.IsMultiplicationCorrect);
        Assert.True(popup.IsVisible);
        Assert.Equal("C105", screen.UI.GetUIComponent<Core.UI.Components.UIHelpComponentPro>().Baffle.TargetTextTranslator.Id);

        // 6 is right: the field is solved, then the tractor takes the crop in.
        Get<QuavezoInputField>(popup, "_resultInputField").Text = "6";
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(field.IsMultiplicationCorrect);
        Assert.All(elements, e => Assert.Equal(AMGridElement.StateType.Solved, e.CurrentState));
        float share = screen.Bar.TotalProgress;
        screen.EndExpression();
        Assert.Equal(1, applet.CurrentHyperStep);
        Assert.True(Runtime.RunUntil(() => !tractor.gameObject.activeSelf, 10));

        // The next statement: a new empty field.
        screen.EndExpression();
        Assert.Equal(0, applet.CurrentHyperStep);
        Assert.Equal(1, Get<int>(applet, "_currentStatement"));
        // The solved field counted once: each of the two hypersteps earned the same share.
        Assert.Equal(2 * share, screen.Bar.TotalProgress, 3);
        Assert.Empty(generator.CurrentGridList);
        Assert.All((AMGridElement[])Get<object>(generator, "_instantiatedElementList"), e => Assert.Equal(AMGridElement.StateType.Empty, e.CurrentState));
    }
}
