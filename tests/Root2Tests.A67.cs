/*
 * Tests the two path activities, A67 and A73, on a numeric grid built from a cell template, with
 * stickers marking a path's ends. Each test wires a controller's fields, activates it and runs a
 * frame. A67 generates a coloured path and asks for the difference between the numbers at its
 * ends, while A73 asks for paths of a set length drawn with pointer events on the cells. Both then
 * go through a wrong answer, help step 1, a right answer and the next statement.
 */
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
        // The template cell stays inactive; it is the prefab the grid's cells are made from.
        var template = new GameObject("cell", typeof(RectTransform));
        template.SetActive(false);
        var cell = template.AddComponent<NumericGridCell>();
        cell._correctnessSquare = Make<Image>("correctness", template.transform);
        cell._ruleSetSquare = Make<Image>("square", template.transform);
        cell._paintedCircle = Make<Image>("circle", template.transform);
        cell._inputText = Input("cell number");
        cell._inputText.transform.SetParent(template.transform);
        var arrows = Make<GridCellJumpArrowsManager>("arrows", template.transform);
        // Each of the six arrows gets an entry with its own parent object.
        foreach (var arrow in new[] { "_upArrow", "_downArrow", "_upInvertedArrow", "_downInvertedArrow", "_rightArrow", "_leftArrow" })
        {
            object entry = new GridCellJumpArrowsManager.ArrowsValues { arrowParent = new GameObject(arrow) };
            Set(arrows, arrow, entry);
        }
        Set(cell, "_arrowsManager", arrows);
        var gridObject = new GameObject("grid", typeof(RectTransform));
        // The grid object stays inactive until the cell prefab is set, so Unity runs its Awake
        // only after that.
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
        // Generated paths are 3 to 6 cells long.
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
        // Path cells are the ones whose aesthetic state is a SquareStateHandler.
        var path = grid.GridCells.Where(c => c.AestheticState is SquareStateHandler).ToArray();
        Assert.InRange(path.Length, 2, 6);
        Assert.All(path, c => Assert.Equal(Color.blue, c._ruleSetSquare.color));
        // With a head of 45 and a tail of 42, the asked difference is 3, and 4 is then the wrong
        // answer.
        int difference = int.Parse(head.Text.text) - int.Parse(tail.Text.text);
        Assert.True(difference > 0);

        // A wrong difference turns the box red and the first help follows.
        screen.Submit((difference + 1).ToString());
        Assert.Equal(Color.red, inputImage.color);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, a67.CurrentStep);
        // The wrong answer is cleared from the input.
        Assert.Equal("", screen.UI.InputField.Text);
        Assert.True(Runtime.RunUntil(() => !screen.UI.IsLocked, 2f));

        screen.Submit(difference.ToString());
        Assert.Equal(Color.green, inputImage.color);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The next statement comes with a new path and an empty box.
        screen.EndExpression();
        Runtime.RunFrames(1);
        // The new statement starts back at step 0.
        Assert.Equal(0, a67.CurrentStep);
        Assert.Equal("", screen.UI.InputField.Text);
        Assert.True(int.Parse(head.Text.text) > int.Parse(tail.Text.text));
    }

    [Fact]
    public void A73_asks_for_paths_of_a_generated_length_and_checks_the_drawn_ones()
    {
        var screen = ActivityScreen();
        var grid = PathGrid();
        // An event system, plus a PointerRaycaster wired to it and kept inactive until its fields
        // are set, supports the pointer drawing on the grid.
        new GameObject("event system").AddComponent<UnityEngine.EventSystems.EventSystem>();
        var raycasterObject = new GameObject("raycaster");
        raycasterObject.SetActive(false);
        var raycaster = raycasterObject.AddComponent<PointerRaycaster>();
        Set(raycaster, "_eventSystem", UnityEngine.EventSystems.EventSystem.current);
        Set(raycaster, "_gfxRaycaster", raycasterObject.AddComponent<GraphicRaycaster>());
        raycasterObject.SetActive(true);
        var a73 = OnScreen<A73Controller>(screen);
        Pack(a73, 0, 1, 2);
        var length = ScriptableObject.CreateInstance<SpecLength>();
        // A help path of 6 cells starting at first, with its tail at first: Cells(40) covers cells
        // 40 to 45.
        A73Controller.Snake Cells(int first) => new A73Controller.Snake { snakeCells = Enumerable.Range(first, 6).ToList(), tail = first };
        A73Controller.Statement Statement() => new A73Controller.Statement
        {
            statementLogic = length, statementType = A73Controller.StatementType.Equal, numberOfSnakes = 1, snakesHelp = new[] { Cells(40), Cells(60) }
        };
        var stickers = new GameObject("stickers").transform;
        var headPrefab = Sticker("head prefab");
        var tailPrefab = Sticker("tail prefab");
        headPrefab.gameObject.SetActive(false);
        tailPrefab.gameObject.SetActive(false);
        Set(a73, "_statements", new[] { Statement(), Statement() });
        // The length pack gives targets from 3 to 5.
        Set(a73, "_packInfos", new[] { new A73Controller.PackInfos { packtype = A73Controller.PackType.Lenght, min = 3, max = 5 } });
        Set(a73, "_enunciats", new[] { "T1", "T2", "T3", "S12" });
        Set(a73, "_helpTexts", new[] { "S13", "S59", "S103", "S106", "S324", "S801" });
        Set(a73, "_snakeColorsToDraw", new[] { Color.red, Color.green });
        Set(a73, "_pointerRaycaster", raycaster);
        Set(a73, "_headStickerPrefab", headPrefab.gameObject);
        Set(a73, "_tailStickerPrefab", tailPrefab.gameObject);
        Set(a73, "_headStickerParent", stickers);
        Set(a73, "_tailStickerParent", stickers);
        Set(a73, "_tutorialHand", new GameObject("hand").transform);
        // The tutorial hand draws cells 0 to 5.
        Set(a73, "_tutorialSnake", new[] { Cells(0) });
        a73.gameObject.SetActive(true);
        Runtime.RunFrames(1);

        // The first statement asks for paths of a length taken from the pack; the hand draws one first.
        int target = a73.Statements[0].targetLength;
        Assert.InRange(target, 3, 5);
        Assert.Equal("T1", screen.Statement);
        // Drawing is blocked while the tutorial runs; afterwards, the hand's path has left a head
        // sticker and a tail sticker.
        Assert.True(Runtime.RunUntil(() => !grid.BlockedDrawing, 3f));
        Assert.Equal(2, stickers.childCount);
        // Submit appears only once a path is drawn.
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        void Draw(int first, int cells)
        {
            // Draw(20, 4) presses cell 20, enters cells 21 to 23 and releases on 23.
            grid.GridCells[first].PointerDown();
            for (int i = first + 1; i < first + cells; i++) grid.GridCells[i].PointerEnter(i);
            // Mouse button 0 is listed as released only while PointerUp runs, then removed so that
            // later frames don't see it.
            UnityEngine.Input.MouseButtonsReleased.Add(0);
            grid.GridCells[first + cells - 1].PointerUp();
            UnityEngine.Input.MouseButtonsReleased.Remove(0);
            Runtime.RunFrames(1);
        }

        // A path one cell too long is wrong; the help draws a path of the right length.
        Draw(20, target + 1);
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        // Each path brings two stickers, so the tutorial's two plus this path's two make four.
        Assert.Equal(4, stickers.childCount);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(0f, screen.Bar.TotalProgress);
        screen.EndExpression();
        Assert.Equal(1, a73.CurrentStep);
        Runtime.RunFrames(1);
        // The help marks exactly target cells as help cells.
        Assert.Equal(target, grid.GridCells.Count(c => c._isHelpCell));
        Assert.False(screen.UI.SubmitButton.gameObject.activeSelf);

        Draw(20, target);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(Runtime.RunUntil(() => screen.Bar.TotalProgress > 0f, 2f));

        // The next statement asks for one path of a new length, on a cleared grid.
        screen.EndExpression();
        Runtime.RunFrames(1);
        Assert.Equal("T2", screen.Statement);
        Assert.Equal(0, a73.CurrentStep);
        Assert.False(grid.BlockedDrawing);
        // Every cell is back to unmarked.
        Assert.All(grid.GridCells, c => Assert.IsType<UnmarkedStateHandler>(c.AestheticState));
    }
}
