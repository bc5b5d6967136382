using System.Linq;
using Contents.Widgets.NumericGrid;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The path activities on the 1..100 grid: the difference between a path's ends, and paths drawn to a length.
public partial class Root2Tests
{
    /// <summary>The 1..100 grid as the path scenes hold it: cells from a template with their marks, number and jump arrows.</summary>
    private static NumericGridLayoutController PathGrid()
    {
        var template = new GameObject("cell", typeof(RectTransform));
        template.SetActive(false);
        var cell = template.AddComponent<NumericGridCell>();
        cell._correctnessSquare = Make<Image>("correctness", template.transform);
        cell._ruleSetSquare = Make<Image>("square", template.transform);
        cell._paintedCircle = Make<Image>("circle", template.transform);
        cell._inputText = Input("cell number");
        cell._inputText.transform.SetParent(template.transform);
        var arrows = Make<GridCellJumpArrowsManager>("arrows", template.transform);
        foreach (var arrow in new[] { "_upArrow", "_downArrow", "_upInvertedArrow", "_downInvertedArrow", "_rightArrow", "_leftArrow" })
        {
            object entry = new GridCellJumpArrowsManager.ArrowsValues { arrowParent = new GameObject(arrow) };
            Set(arrows, arrow, entry);
        }
        Set(cell, "_arrowsManager", arrows);
        var gridObject = new GameObject("grid", typeof(RectTransform));
        gridObject.SetActive(false);
        var grid = gridObject.AddComponent<NumericGridLayoutController>();
        Set(grid, "_cellPrefab", cell);
        gridObject.SetActive(true);
        return grid;
    }

    private static SnakeSticker Sticker(string name)
    {
        var sticker = Make<SnakeSticker>(name);
        Set(sticker, "_text", Make<TextMeshProUGUI>(name + " text", sticker.transform));
        return sticker;
    }

    [Fact]
    public void A67_asks_the_difference_between_the_ends_of_a_generated_path_and_checks_the_typed_one()
    {
        var screen = ActivityScreen();
        var grid = PathGrid();
        var a67 = OnScreen<A67Controller>(screen);
        Pack(a67, 0, 1, 3);
        var creation = new GameObject("snake creation").AddComponent<SnakeCreationAlgorythm>();
        Set(creation, "_cellGrid", new Image[0]);
        var head = Sticker("head");
        var tail = Sticker("tail");
        var inputImage = Make<Image>("input image");
        Set(a67, "_forceTutorialAsFirstStatement", false);
        Set(a67, "_minMaxLength", new Vector2(3, 6));
        Set(a67, "_snakeColor", Color.blue);
        Set(a67, "_snakeCreation", creation);
        Set(a67, "_helpCounterImage", Make<Image>("counter"));
        Set(a67, "_helpCounterText", Make<TextMeshProUGUI>("counter text"));
        Set(a67, "_headSticker", head);
        Set(a67, "_tailSticker", tail);
        Set(a67, "_targetBoxPosition", new GameObject("target box"));
        Set(a67, "_originBoxPosition", new GameObject("origin box"));
        Set(a67, "_inputFieldImage", inputImage);
        a67.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // A path of 3 to 6 cells is drawn; its stickers show the numbers at its ends.
        Assert.Equal("S638", screen.Statement);
        var path = grid.GridCells.Where(c => c.AestheticState is SquareStateHandler).ToArray();
        Assert.InRange(path.Length, 2, 6);
        Assert.All(path, c => Assert.Equal(Color.blue, c._ruleSetSquare.color));
        int difference = int.Parse(head.Text.text) - int.Parse(tail.Text.text);
        Assert.True(difference > 0);

        // A wrong difference turns the box red and the first help follows.
        screen.Submit((difference + 1).ToString());
        Assert.Equal(Color.red, inputImage.color);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, a67.CurrentStep);
        Assert.Equal("", screen.UI.InputField.Text);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 2f));

        screen.Submit(difference.ToString());
        Assert.Equal(Color.green, inputImage.color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The next statement comes with a new path and an empty box.
        screen.EndExpression();
        Runtime.RunFrames(1);
        Assert.Equal(0, a67.CurrentStep);
        Assert.Equal("", screen.UI.InputField.Text);
        Assert.True(int.Parse(head.Text.text) > int.Parse(tail.Text.text));
    }
}
