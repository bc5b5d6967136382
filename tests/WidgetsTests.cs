/*
 * Checks one behaviour of each classroom widget without scene files: every test builds the
 * GameObjects and components the widget needs by hand, fills its serialized private fields through
 * the Set helper or reflection, steps frames with Runtime where the widget needs Update or a
 * start, and then asserts on numbers, text or state. Objects are often kept inactive while
 * components are added and fields filled, since Unity delays Awake and OnEnable until activation,
 * and are switched on only once everything is in place. Shared builders make the templates several
 * tests use: a geoplane square, a keyboard input field, a number line and a Base10 reglet. The
 * constructor resets the runtime for each test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contents.Tools;
using Contents.Widgets.NumericLine;
using Contents.Widgets.RectangularMultiplicationModel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Widgets (the manipulatives): one job per widget, run on the Unity stand-in.
public class WidgetsTests : SceneTest
{
    public WidgetsTests()
    {
        Runtime.Reset();
    }

    [Fact]
    public void RectangularModelChecksEachInteriorCellAgainstTheProductOfItsParts()
    {
        // The smallest grid, as the scheme builds it: the row factor's part in column 0 and the
        // column factor's part over an interior cell in column 1.
        var corner = new GameObject("Corner");
        // Kept inactive, like the other cell templates, so the template's own start-up does not
        // run before the columns use it.
        corner.SetActive(false);
        corner.AddComponent<InvisibleCell>();
        var decomposition = CellTemplate<DecompositionCell>(Cell.Type.DECOMPOSITION);
        var interior = CellTemplate<InteriorCell>(Cell.Type.INTERIOR);

        var columns = new List<Column>();
        // Two columns, indexed 0 and 1, each started with a null first argument and its own index.
        for (int i = 0; i < 2; i++)
        {
            var column = new GameObject("Column" + i).AddComponent<Column>();
            column.InitializeColumn(null, i);
            columns.Add(column);
        }
        // Column 0 stacks the corner over the row factor's part; column 1 stacks the column
        // factor's part over the interior cell that must hold their product.
        columns[0].CreateSpecificColumn(new[] { corner, decomposition });
        columns[1].CreateSpecificColumn(new[] { decomposition, interior });

        // includeInactive is true so cells built from inactive templates are still found.
        var rowPart = columns[0].GetComponentsInChildren<DecompositionCell>(true)[0];
        var columnPart = columns[1].GetComponentsInChildren<DecompositionCell>(true)[0];
        var product = columns[1].GetComponentsInChildren<InteriorCell>(true)[0];
        rowPart.SetNumber(7);
        columnPart.SetNumber(30);

        var validator = new CorrectnessValidator();
        // The expected product comes from the two parts: 7 × 30 = 210.
        Assert.Equal(210f, validator.ResultMultiplication(columns));

        // 200 is not 7 × 30, so the cell is marked wrong; 210 on the same cell is then marked
        // right.
        product.SetNumber(200);
        validator.ValidateCell(product, columns);
        Assert.False(product.Correct);

        product.SetNumber(210);
        validator.ValidateCell(product, columns);
        Assert.True(product.Correct);
    }

    [Fact]
    public void NumericLineJumpsStopAtTheNextTenWhenAColumnCarriesOrBorrows()
    {
        var generator = new NumericLineJumpsGenerator();

        // 47 + 35: the tens go first (47 + 30 = 77), then the units 5 are split at the next ten, 3
        // to reach 80 and 2 to reach 82.
        generator.DetermineJumps(47, 35, NumericLineController.Operator.SUM);
        Assert.Equal(new[] { 30, 3, 2 }, generator.Jumps);
        Assert.Equal(new[] { 77, 80, 82 }, generator.JumpSolutions);

        // 52 − 17: the ten first (52 − 10 = 42), then the units 7 are split at the ten below, 2
        // down to 40 and 5 down to 35.
        generator.DetermineJumps(52, 17, NumericLineController.Operator.Substraction);
        Assert.Equal(new[] { 10, 2, 5 }, generator.Jumps);
        Assert.Equal(new[] { 42, 40, 35 }, generator.JumpSolutions);
    }

    [Fact]
    public void AGestureLineRemovedWhileAnotherIsOnLeavesThatOneToFreeTheKeyboard()
    {
        var keyboard = Keyboard();
        // One frame lets the keyboard start before any line selects; the static selection is
        // cleared so none is left over from another test.
        Runtime.Step();
        WebGLMultitouchManager.CurrentSelectedItem = null;
        (GameObject line, GameObject manager) Line(string name)
        {
            var line = new GameObject(name);
            line.SetActive(false);
            var manager = new GameObject(name + " manager");
            manager.SetActive(false);
            // The manager is wired to its line's GestureController while both are inactive, then
            // only the manager is switched on.
            Set(manager.AddComponent<GestureMultitouchManager>(), "_gestureController", line.AddComponent<GestureController>());
            manager.SetActive(true);
            return (line, manager);
        }
        var first = Line("first");
        var second = Line("second");

        // The second line takes the selection and locks the keyboard; the first one is removed meanwhile.
        second.line.SetActive(true);
        Assert.True(keyboard.IsLocked);
        // Object.Destroy takes effect at the end of the frame, so the step after it is needed
        // before the selection can be checked.
        Object.Destroy(first.manager);
        Object.Destroy(first.line);
        Runtime.Step();
        // Removing the first line must leave the second one as the selected item, or the keyboard
        // would not be freed later.
        Assert.Same(second.line, WebGLMultitouchManager.CurrentSelectedItem);

        second.line.SetActive(false);
        // Deactivating the line that holds the selection is what releases the keyboard lock.
        Assert.False(keyboard.IsLocked);
    }

    [Fact]
    public void KeyboardTellsWhenAllTheDecimalsOfAFieldAreTyped()
    {
        var keyboard = Keyboard();
        var field = InputField(new GameObject("field", typeof(RectTransform)));
        // Three integer digits and two decimals.
        field.MaxCharacters = 3;
        field.ActiveDecimalValues = true;
        field.MaxDecimalValues = 2;
        keyboard.ActiveQuavezoInputField(field);
        int filled = 0;
        // Counts how many times the event fires; the handler's argument is not used.
        keyboard.OnDecimalFieldFilled += _ => filled++;

        keyboard.AddNumberToTextField("4");
        keyboard.AddDecimalToInputField();
        keyboard.AddNumberToTextField("2");
        // After 4, the decimal sign and 2 only one decimal is typed, so the count is still 0; the
        // 5 fills the second and the count becomes 1.
        Assert.Equal(0, filled);
        keyboard.AddNumberToTextField("5");
        Assert.Equal(1, filled);
    }

    [Fact]
    public void GeoplaneBoardSplitsIntoSubgridsThatShareNoPin()
    {
        // A board of 10 columns by 5 rows, row by row; two subgrids of at least 5 columns each.
        var pins = new List<Vector2>();
        for (int y = 0; y < 5; y++)
            for (int x = 0; x < 10; x++)
                pins.Add(new Vector2(x, y));

        // A 2 by 1 split of the 10 by 5 board into subgrids at least 5 columns wide leaves a 5 by
        // 5 subgrid on each side.
        var subgrids = new Contents.Widgets.Geopla.GridGenerators.SubGridGenerator()
            .SubDivide(pins.ToArray(), new Vector2(10, 5), new Vector2(2, 1), 5);

        Assert.Equal(2, subgrids.Count);
        // Each subgrid is a list of rows; SelectMany flattens it to its pins for counting.
        var first = subgrids[0].SelectMany(row => row).ToList();
        var second = subgrids[1].SelectMany(row => row).ToList();
        Assert.Equal(25, first.Count);
        Assert.Equal(25, second.Count);
        // The first subgrid holds only columns 0 to 4 and the second only 5 to 9.
        Assert.All(first, p => Assert.InRange(p.x, 0, 4));
        Assert.All(second, p => Assert.InRange(p.x, 5, 9));
        // Both sets sorted by x then y must equal all 50 pins, so no pin is lost or repeated
        // across the two.
        Assert.Equal(pins.OrderBy(p => p.x).ThenBy(p => p.y), first.Concat(second).OrderBy(p => p.x).ThenBy(p => p.y));

        // Asked for three segments on the 10 by 10 board, it gives three whatever the widths,
        // including a tie at five and five.
        var board = new List<Vector2>();
        for (int y = 0; y < 10; y++)
            for (int x = 0; x < 10; x++)
                board.Add(new Vector2(x, y));
        for (int seed = 0; seed < 20; seed++)
        {
            // Each seed fixes Unity's random numbers, so the random widths are repeatable while
            // twenty different layouts are tried.
            Random.InitState(seed);
            Assert.Equal(3, new Contents.Widgets.Geopla.GridGenerators.SubGridGenerator()
                .NewSubDivide(board.ToArray(), Contents.Widgets.Geopla.GridGenerators.SubGridGenerator.SubDivisionType.SegmentNumber, 3).Count);
        }
    }

    [Fact]
    public void OrthogonalGeoplaneBoardIsCentredWhenRowsAndColumnsDiffer()
    {
        var min = new GameObject("min").transform;
        var max = new GameObject("max").transform;
        max.position = new Vector3(6, 6, 0);
        var generatorObject = new GameObject("Generator");
        // The generator stays inactive so only Generate is tested, without the component's own
        // start-up.
        generatorObject.SetActive(false);
        var generator = generatorObject.AddComponent<Contents.Widgets.Geopla.GridGenerators.GPOrtogonalGridGenerator>();
        foreach (var (rows, columns) in new[] { (2, 3), (3, 2) })
        {
            // With min at the origin and max at (6, 6), the centre is (3, 3); the mean pin
            // position must be there for both 2 by 3 and 3 by 2, to three decimal places.
            var pins = generator.Generate(min, max, rows, columns);
            Assert.Equal(3f, pins.Average(p => p.x), 3);
            Assert.Equal(3f, pins.Average(p => p.y), 3);
        }
    }

    [Fact]
    public void CalculatorKeysBuildTheOperationAndEqualsShowsItsResult()
    {
        var calculator = new GameObject().AddComponent<Contents.Widgets.Calculator.Calculator>();
        calculator.resultText = new GameObject().AddComponent<TextMeshProUGUI>();
        calculator.operationText = new GameObject().AddComponent<TextMeshProUGUI>();
        // One frame lets the calculator start before keys are pressed.
        Runtime.RunFrames(1);

        foreach (var key in new[] { "1", "2", "+", "3", "*", "2", "=" })
            calculator.GetButtonInput(key);

        // 18 shows that the multiplication is done before the sum: 12 + 3 × 2 = 18, where left to
        // right would give (12 + 3) × 2 = 30.
        Assert.Equal(18d, calculator.Result);
        Assert.Equal("18", calculator.resultText.text);
        // The operation text shows the multiplication as x and the result after " = ".
        Assert.Equal("12+3x2 = 18", calculator.operationText.text);
    }

    [Fact]
    public void CalculatorKeepsTheDecimalCommaOfEachOperand()
    {
        var calculator = new GameObject().AddComponent<Contents.Widgets.Calculator.Calculator>();
        calculator.resultText = new GameObject().AddComponent<TextMeshProUGUI>();
        calculator.operationText = new GameObject().AddComponent<TextMeshProUGUI>();
        Runtime.RunFrames(1);

        // A comma typed first starts 0,; a backspace on 0,25 leaves 0,2.
        foreach (var key in new[] { ",", "2", "5" })
            calculator.GetButtonInput(key);
        // After ",", "2" and "5" the number reads 0,25; the backspace drops the last digit,
        // leaving 0.2.
        calculator.BackSpace();
        Assert.Equal(0.2d, calculator.DisplayNumber);

        // On a device that writes decimals with a comma, a comma also follows an operator.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The culture is switched to es-ES, where the decimal separator is a comma; CurrentCulture
        // is restored in finally so later tests do not run under it.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
        try
        {
            // AC clears the 0.2 left over from the first part before the new operation.
            calculator.ACButtonPressed();
            foreach (var key in new[] { "1", ",", "5", "+", ",", "2", "=" })
                calculator.GetButtonInput(key);
            // 1,5 + 0,2 = 1.7, compared to 10 decimal places to allow for floating-point error.
            Assert.Equal(1.7d, calculator.Result, 10);
            // A repeated equals adds 0,2 again.
            calculator.GetButtonInput("=");
            // 1.7 + 0.2 = 1.9.
            Assert.Equal(1.9d, calculator.Result, 10);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AbacusReadsTheBeadsOnEachPoleAsUnitsAndTens()
    {
        var widget = new GameObject("Abacus");
        widget.SetActive(false);
        var controller = widget.AddComponent<Contents.Widgets.Abacus.AbacusWidgetController>();
        var poles = new Contents.Widgets.Abacus.AbacusController[2];
        for (int i = 0; i < poles.Length; i++)
        {
            poles[i] = Child(widget, "Pole" + i).AddComponent<Contents.Widgets.Abacus.AbacusController>();
            // Each pole gets its frame, rod and highlight as child objects.
            Set(poles[i], "_abacus", new Contents.Widgets.Abacus.AbacusWidgetController.AbacusType
            {
                _abacus = Child(poles[i].gameObject, "Frame"),
                _pole = Child(poles[i].gameObject, "Rod"),
                _highlight = Child(poles[i].gameObject, "Highlight")
            });
            Set(poles[i], "_widgetController", controller);
            // Up to 9 beads fit on a pole.
            Set(poles[i], "_maxBalls", 9);
            Set(poles[i], "_text", Child(poles[i].gameObject, "Text"));
            Set(poles[i], "_image", Child(poles[i].gameObject, "Image"));
        }
        var number = Child(widget, "Number").AddComponent<TextMeshProUGUI>();
        Set(controller, "_abacus", poles);
        Set(controller, "_number", number);
        Set(controller, "_numberPanel", Child(widget, "NumberPanel"));
        Set(controller, "_support", Child(widget, "Support").AddComponent<Image>());
        // The widget is switched on only after all fields are set, and two frames then let its
        // start-up run.
        widget.SetActive(true);
        Runtime.RunFrames(2);

        // Three beads on the units pole and two on the tens pole.
        for (int i = 0; i < 3; i++) Child(poles[0].AbacusType._pole, "Bead");
        for (int i = 0; i < 2; i++) Child(poles[1].AbacusType._pole, "Bead");
        controller.UpdateNumber();
        Runtime.RunFrames(2);

        // 2 tens and 3 units read as 23.
        Assert.Equal("23", number.text);
        // Three beads are fewer than the nine allowed, so another can be added.
        Assert.True(poles[0].CanAddBall);
    }

    [Fact]
    public void RandomNumberGeneratorShowsANumberOfTheChosenRange()
    {
        var generator = new GameObject().AddComponent<Contents.Widgets.RandomNumberGenerator.RandomNumberGenerator>();
        var text = new GameObject().AddComponent<TextMeshProUGUI>();
        var colors = new GameObject().AddComponent<Contents.UI.UtilsUI.ButtonColorMenuController>();
        // An empty array of button states is enough for the colour menu in this test.
        Set(colors, "_menuButtonsImages", new Contents.UI.UtilsUI.ButtonColorMenuController.ButtonState[0]);
        Set(generator, "_numberText", text);
        Set(generator, "_buttonColorController", colors);
        Runtime.RunFrames(1);
        // Before any number is drawn the text shows question marks.
        Assert.Equal("? ? ?", text.text);

        generator.ChangeRange((int)Contents.Widgets.RandomNumberGenerator.RandomNumberGenerator.NumberRangeType.hundred);
        generator.GenerateNumber();
        // The condition is never true, so this runs the full 1.5 seconds and any reveal of the
        // number can finish.
        Runtime.RunUntil(() => false, 1.5f);

        // In the hundred range the shown number must be between 1 and 99.
        Assert.InRange(int.Parse(text.text), 1, 99);
    }

    /// <summary>A unit square on a 3 by 3 board of pins, as the shape generator lays it out.</summary>
    private static Contents.Widgets.Geopla.Shape.GPShape GeoplaneSquare()
    {
        // A 3 by 3 board of pins one unit apart.
        var pin = new GameObject("Pin", typeof(RectTransform));
        // The pin is an inactive template with an image, a 2D box collider and a point component,
        // all given to the grid as its point template.
        pin.SetActive(false);
        pin.AddComponent<Image>();
        pin.AddComponent<BoxCollider2D>();
        pin.AddComponent<Contents.Widgets.Geopla.GPPoint>();
        var grid = new GameObject("Grid").AddComponent<Contents.Widgets.Geopla.GPGridController>();
        Set(grid, "_pointTemplate", pin.GetComponent<Contents.Widgets.Geopla.GPPoint>());
        var pins = new List<Vector2>();
        // Pins are listed column by column, x outer, for a 3 by 3 board.
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 3; y++)
                pins.Add(new Vector2(x, y));
        grid.Set(pins.ToArray(), new Vector2(3, 3), null);

        // The shape template carries a canvas group, a polygon collider and separate parents for
        // its vertices and its edges.
        var shapeTemplate = new GameObject("Shape", typeof(RectTransform));
        shapeTemplate.SetActive(false);
        var shape = shapeTemplate.AddComponent<Contents.Widgets.Geopla.Shape.GPShape>();
        shapeTemplate.AddComponent<CanvasGroup>();
        Set(shape, "_vertexsParent", Child(shapeTemplate, "Vertexs").transform);
        Set(shape, "_vectorsParent", Child(shapeTemplate, "Vectors").transform);
        Set(shape, "_collider", shapeTemplate.AddComponent<PolygonCollider2D>());

        var vertexTemplate = new GameObject("Vertex", typeof(RectTransform));
        vertexTemplate.SetActive(false);
        vertexTemplate.AddComponent<Image>();
        vertexTemplate.AddComponent<ProDraggable>();
        var vertex = vertexTemplate.AddComponent<Contents.Widgets.Geopla.Shape.GPVertex>();
        Set(vertex, "_attachedImage", Child(vertexTemplate, "Attached").AddComponent<Image>());

        var generator = new GameObject("Generator").AddComponent<Contents.Widgets.Geopla.Shape.GPShapeGeneratorPro>();
        Set(generator, "_shapeTemplate", shape);
        // The same vertex template is passed twice.
        Set(generator, "_vertexTemplate", new[] { vertex, vertex });

        // The corners (0,0), (0,1), (1,1) and (1,0) in that order make a unit square of rubber
        // edges.
        return generator.Generate(new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) },
            Contents.Widgets.Geopla.Shape.GPVector2.Type.rubber, default, Contents.Widgets.Geopla.Shape.GPShape.PolygonTypes.square, false);
    }

    [Fact]
    public void GeoplaneShapeFollowsAVertexDroppedOnAnotherPin()
    {
        var square = GeoplaneSquare();

        Assert.True(square.IsClosed);
        Assert.Equal(4, square.VertexsCount);
        Assert.True(square.ShapeIsRegular);
        Assert.Equal(1f, square.CalculateAreaOfShape());

        // The corner at (1, 1) is dragged near the pin at (2, 2) and snaps onto it.
        var corner = square.Vertices[2];
        var pointer = new UnityEngine.EventSystems.PointerEventData(null);
        corner.Draggable.OnBeginDrag(pointer);
        // (1.9, 2.1) is not a pin, so the end of the drag has to snap the vertex to the nearest
        // one.
        corner.transform.position = new Vector3(1.9f, 2.1f, corner.transform.position.z);
        corner.Draggable.OnEndDrag(pointer);

        Assert.True(corner.IsLastPositionValid);
        Assert.Equal(new Vector2(2, 2), (Vector2)corner.transform.position);
        Assert.False(square.ShapeIsRegular);
        // With corners (0,0), (0,1), (2,2), (1,0) the shoelace sum is 0 − 2 − 2 + 0 = −4, so the
        // area is 4 / 2 = 2.
        Assert.Equal(2f, square.CalculateAreaOfShape());
    }

    [Fact]
    public void GeoplaneShapeIsSelectedByAClickOnOneOfItsEdges()
    {
        var square = GeoplaneSquare();
        // The geoplane that keeps the list of selected shapes; its own start is not played.
        var board = new GameObject("Geoplane");
        // Inactive, so the geoplane component is never started and only its list of selected
        // shapes is used.
        board.SetActive(false);
        var geoplane = board.AddComponent<Contents.Widgets.Geopla.GPGeoplaController>();
        Set(square, "_geoplaController", geoplane);
        Assert.False(square.IsSelected);

        // A click on the listener along an edge selects its shape; a second click deselects it.
        var edge = square.VectorsList[0].GetComponentInChildren<UnityEngine.EventSystems.EventTrigger>();
        edge.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.True(square.IsSelected);
        Assert.Contains(square, geoplane.SelectedShapes);

        // A second click on the same edge removes the shape from the selection and from the
        // geoplane's list.
        edge.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.False(square.IsSelected);
        Assert.Empty(geoplane.SelectedShapes);
    }

    private static QuavezoInputField InputField(GameObject parent)
    {
        var input = Child(parent, "Input");
        // The field is built inactive and switched on only once its text and target graphic are
        // set.
        input.SetActive(false);
        var field = WithEvents(input.AddComponent<QuavezoInputField>());
        Set(field, "_attachedText", Child(input, "Text").AddComponent<TextMeshProUGUI>());
        field.targetGraphic = input.AddComponent<Image>();
        input.SetActive(true);
        return field;
    }

    [Fact]
    public void NumericGridSquaresTheCellsOfTheChosenMultiplicationTable()
    {
        var template = new GameObject("Cell", typeof(RectTransform));
        template.SetActive(false);
        var cell = template.AddComponent<Contents.Widgets.NumericGrid.NumericGridCell>();
        // The cell template carries images for the correctness mark, the rule's square and the
        // painted circle, plus an input field.
        cell._correctnessSquare = Child(template, "Correctness").AddComponent<Image>();
        cell._ruleSetSquare = Child(template, "Square").AddComponent<Image>();
        cell._paintedCircle = Child(template, "Circle").AddComponent<Image>();
        cell._inputText = InputField(template);

        var gridObject = new GameObject("Grid", typeof(RectTransform));
        gridObject.SetActive(false);
        var grid = gridObject.AddComponent<Contents.Widgets.NumericGrid.NumericGridLayoutController>();
        Set(grid, "_cellPrefab", cell);
        // Turning the grid on builds its cells from the template.
        gridObject.SetActive(true);

        // 100 cells hold the values 1 to 100 in order, so cell 0 holds 1 and cell 99 holds 100.
        Assert.Equal(100, grid.GridCells.Length);
        Assert.Equal(1, grid.GridCells[0]._targetValue);
        Assert.Equal(100, grid.GridCells[99]._targetValue);

        // The table from 3 to 30 in steps of 3 marks ten cells: 3, 6 and so on up to 30.
        var table = new Contents.Widgets.NumericGrid.NumericGridLayoutController.Rule { _startingNum = 3, _endingNum = 30, _offsetJump = 3, _ruleColor = Color.red };
        grid.AddMultiplicationTable(table);
        foreach (var gridCell in grid.GridCells)
        {
            // A cell is in the table when its value is a multiple of 3 no greater than 30; those
            // and only those get the square state.
            bool inTable = gridCell._targetValue % 3 == 0 && gridCell._targetValue <= 30;
            Assert.Equal(inTable, gridCell.AestheticState is Contents.Widgets.NumericGrid.SquareStateHandler);
        }
        // Cell index 5 holds 6, a multiple of 3, so its square takes the rule's red.
        Assert.Equal(Color.red, grid.GridCells[5]._ruleSetSquare.color);

        // Squares and circles asked for while the colours are hidden leave the marks that
        // showing the colours brings back.
        grid.GridCells[1].ChangeState(Contents.Widgets.NumericGrid.NumericGridCell.CellState.Circle, colorToApply: Color.green);
        grid.ToggleColorsHideShow();
        grid.AddMultiplicationTable(table);
        grid.GridCells[1].ChangeState(Contents.Widgets.NumericGrid.NumericGridCell.CellState.Circle, colorToApply: Color.green);
        grid.ToggleColorsHideShow();
        // Showing the colours again brings back the square on cell 2 (value 3) and the circle on
        // cell 1.
        Assert.IsType<Contents.Widgets.NumericGrid.SquareStateHandler>(grid.GridCells[2].AestheticState);
        Assert.IsType<Contents.Widgets.NumericGrid.CircledStateHandler>(grid.GridCells[1].AestheticState);

        // The circle is cleared and the table removed, after which every cell is unmarked.
        grid.GridCells[1].ChangeState(Contents.Widgets.NumericGrid.NumericGridCell.CellState.NoColors);
        grid.RemoveMultiplicationTable();
        Assert.All(grid.GridCells, c => Assert.IsType<Contents.Widgets.NumericGrid.UnmarkedStateHandler>(c.AestheticState));
    }

    private static Contents.Widgets.LNBLocation.Controllers.LNBSliderController NumberLine(string name, Contents.AppletControllers.A65.A65Controller a65, int posts)
    {
        var lineObject = new GameObject(name, typeof(RectTransform));
        lineObject.SetActive(false);
        ((RectTransform)lineObject.transform).sizeDelta = new Vector2(500, 50);
        var line = lineObject.AddComponent<Contents.Widgets.LNBLocation.Controllers.LNBSliderController>();
        Set(line, "_lineImage", Child(lineObject, "Image").AddComponent<RawImage>());
        var container = Child(lineObject, "Posts");
        for (int i = 0; i < posts; i++)
        {
            var postObject = Child(container, "Post" + i);
            var rect = (RectTransform)postObject.transform;
            rect.sizeDelta = new Vector2(10, 10);
            // Posts are 100 apart from x = −200, so five posts sit at −200, −100, 0, 100 and 200.
            postObject.transform.localPosition = new Vector3(-200 + 100 * i, 0, 0);
            var post = postObject.AddComponent<Contents.Widgets.LNBLocation.Controllers.LinePostController>();
            Set(post, "_text", Child(postObject, "Text").AddComponent<TextMeshProUGUI>());
            Set(post, "_rangeMark", Child(postObject, "Mark"));
            Set(post, "_rectTransform", rect);
            // Each post is given the A65 controller and is added to the line's post list.
            post.A65Controller = a65;
            line.LinePosts.Add(post);
        }
        lineObject.SetActive(true);
        return line;
    }

    [Fact]
    public void NumberLineNumbersItsPostsRecyclesThemWhileSlidingAndZoomsIntoAnInterval()
    {
        var a65Object = new GameObject("A65");
        a65Object.SetActive(false);
        // Inactive, so the A65 controller does not start; it only provides one pack whose results
        // are integers.
        var a65 = a65Object.AddComponent<Contents.AppletControllers.A65.A65Controller>();
        Set(a65, "_packInfos", new[] { new Contents.AppletControllers.A65.A65Controller.PackInfo { isResultInteger = true } });
        var movement = new GameObject("MovementController").AddComponent<Contents.Widgets.LNBLocation.Controllers.LNBMovementController>();
        var pooling = new GameObject("Pooling").AddComponent<Contents.Widgets.LNBLocation.Controllers.LNBPoolingController>();
        // The movement and pooling controllers refer to each other, so both references are set.
        Set(movement, "_poolingController", pooling);
        Set(pooling, "_movementController", movement);
        Set(pooling, "_a65Controller", a65);
        movement._lines.Add(NumberLine("Top", a65, 5));
        movement._lines.Add(NumberLine("Bottom", a65, 5));

        pooling.ManualStart();
        pooling.IntervalNumber = 10;
        pooling.StartingNumber = 0;
        pooling.RealStartingNumber = 30;
        pooling.RealFinalNumber = 130;
        pooling.ChangeRange(false);
        // From 0 in steps of 10 the five posts read 0 to 40.
        Assert.Equal(new[] { "0", "10", "20", "30", "40" }, pooling.TopLine.LinePosts.Select(p => p.Text.text));

        // Sliding left takes the first post out of the line; it comes back on the right as 50.
        movement.MoveLine(-1, 60);
        Runtime.RunFrames(1);
        Assert.Equal(new[] { 10f, 20f, 30f, 40f, 50f }, pooling.TopLine.LinePosts.Select(p => p.PostNumber));
        Assert.Equal(240f, pooling.TopLine.LinePosts[4].transform.localPosition.x);

        // Zooming into the interval that starts at 20 shows it in tenths.
        pooling.AddLastNumbers();
        pooling.StartingNumber = 20;
        pooling.ZoomChangeNumbers();
        pooling.ChangeRange(false);
        Assert.Equal(1f, pooling.IntervalNumber);
        Assert.Equal(20f, pooling.RealStartingNumber);
        Assert.Equal(30f, pooling.RealFinalNumber);
        // After the zoom the step is 1 and the range runs from 20 to 30.
        Assert.Equal(new[] { "17", "18", "19", "20", "21" }, pooling.TopLine.LinePosts.Select(p => p.Text.text));

        // Going back restores the previous interval.
        movement._lines.Add(NumberLine("History", a65, 0));
        movement.CurrentLine = 2;
        movement.MovementBackButton();
        Assert.Equal(1, movement.CurrentLine);
        Assert.Equal(10f, pooling.IntervalNumber);
        Assert.Equal(30f, pooling.RealStartingNumber);
    }

    private static Contents.Widgets.Base10.Reglet RegletTemplate(int value)
    {
        var template = new GameObject("Reglet" + value, typeof(RectTransform));
        template.SetActive(false);
        ((RectTransform)template.transform).sizeDelta = value == 1 ? new Vector2(10, 10) : new Vector2(10, 100);
        template.AddComponent<DraggableGameObject>();
        var reglet = template.AddComponent<Contents.Widgets.Base10.Reglet>();
        Set(reglet, "_selectedImage", Child(template, "Selected"));
        Set(reglet, "_regletsImage", template.AddComponent<Image>());
        reglet.Value = value;
        return reglet;
    }

    [Fact]
    public void Base10TenSplitsIntoTenUnitsAndKeepsItsValue()
    {
        var gadgetObject = new GameObject("Base10", typeof(RectTransform));
        gadgetObject.SetActive(false);
        var gadget = gadgetObject.AddComponent<Contents.Widgets.Base10.Base10Gadget>();
        Set(gadget, "_instatiateRegletPos", Child(gadgetObject, "Spawn").transform);
        Set(gadget, "_regletsParent", Child(gadgetObject, "Reglets").transform);
        var leftBottom = Child(gadgetObject, "LeftBottom").transform;
        // The side creation corners at ±1000 leave a wide area for placing new pieces.
        leftBottom.position = new Vector3(-1000, -1000, 0);
        var rightTop = Child(gadgetObject, "RightTop").transform;
        rightTop.position = new Vector3(1000, 1000, 0);
        Set(gadget, "_leftBottomLateralCreationPosition", leftBottom);
        Set(gadget, "_rightTopLateralCreationPosition", rightTop);
        Set(gadget, "_shortRegletPrefab", RegletTemplate(1));
        Set(gadget, "_longRegletPrefab", RegletTemplate(10));
        // Two kinds of piece, with the unit as the short prefab and the ten as the long one.
        Set(gadget, "_numberOfDifferentReglets", 2);
        Set(gadget, "_regletSpawnOffset", 1f);
        Set(gadget, "_regletSpawnButtonImages", new Button[0]);
        Set(gadget, "_creationButtons", new Button[0]);
        Set(gadget, "_regletSnapValidator", Child(gadgetObject, "Snap").AddComponent<Contents.AppletControllers.A40.RegletSnapValidator>());
        gadgetObject.SetActive(true);
        Runtime.RunFrames(1);

        // Creating piece index 1 gives a single piece worth 10, so the total value is 10.
        var ten = gadget.CreateRegletExplicit(1, false, Vector3.zero);
        Assert.Equal(10, gadget.CountInstantiatedRegletsValues());

        ten.Select();
        // The selected ten is split into ten unit pieces; one frame lets the split finish.
        gadget.PullApartReglets();
        Runtime.RunFrames(1);

        Assert.Equal(10, gadget._regletsInstantiated.Count);
        Assert.All(gadget._regletsInstantiated, r => Assert.Equal(Contents.Widgets.Base10.Reglet.Types.Reglet1, r.GetComponent<Contents.Widgets.Base10.Reglet>().Type));
        // Splitting changes the pieces but not the total: ten units of 1 still add up to 10.
        Assert.Equal(10, gadget.CountInstantiatedRegletsValues());
    }

    [Fact]
    public void PainterDrawsALineAlongThePointerAndUndoesIt()
    {
        // A camera exists for the painter, and the static ActivityUI Instance is set by reflection
        // to a UI holding default drag bounds.
        new GameObject("Camera").AddComponent<Camera>();
        var bounds = new GameObject("Bounds").AddComponent<ProDraggableBounds>();
        var uiObject = new GameObject("ActivityUI");
        uiObject.SetActive(false);
        var ui = uiObject.AddComponent<Core.UI.ActivityUI>();
        Set(ui, "_defaultDraggableBounds", bounds);
        typeof(Core.UI.ActivityUI).GetProperty("Instance").SetValue(null, ui);

        // The line prefab, as a prefab asset is, stays active.
        var linePrefab = new GameObject("Line", typeof(RectTransform));
        linePrefab.AddComponent<UnityEngine.UI.Extensions.UILineRenderer>();
        // Left active, as a prefab asset is.
        linePrefab.AddComponent<Contents.Widgets.Painter.LineDraw>();

        var painterObject = new GameObject("Painter");
        painterObject.SetActive(false);
        // The Lines child is created first, so GetChild(0) below finds it.
        Child(painterObject, "Lines");
        var painter = painterObject.AddComponent<Contents.Widgets.Painter.PainterWidget>();
        painter._linePrefab = linePrefab;
        Set(painter, "_blackboard", Child(painterObject, "Blackboard"));
        painterObject.SetActive(true);
        Runtime.RunFrames(1);

        painter.DrawEnabled = true;
        painter.OnBlackBoard();
        // The left button is held over three frames at three pointer positions, then released.
        Input.mousePosition = new Vector3(100, 100, 0);
        Input.MouseButtonsHeld.Add(0);
        Runtime.RunFrames(1);
        Input.mousePosition = new Vector3(160, 120, 0);
        Runtime.RunFrames(1);
        Input.mousePosition = new Vector3(220, 90, 0);
        Runtime.RunFrames(1);
        Input.MouseButtonsHeld.Remove(0);

        var lines = painterObject.transform.GetChild(0).GetComponentsInChildren<Contents.Widgets.Painter.LineDraw>();
        Assert.Single(lines);
        // A single stroke gives one line with one point per frame the button was held.
        Assert.Equal(3, lines[0]._lineRender.Points.Length);

        painter.RemoveLastLine();
        // One frame lets the undone line be destroyed before the check.
        Runtime.RunFrames(1);
        Assert.Empty(painterObject.transform.GetChild(0).GetComponentsInChildren<Contents.Widgets.Painter.LineDraw>());
    }

    [Fact]
    public void AreaMultiplicationPlacesPlotsAgainstTheEdgesAndRatesThePartialSums()
    {
        // A 10 by 10 base grid with one 4 by 3 plot in its top-left corner.
        var generator = new GameObject("Grid").AddComponent<Contents.Widgets.AreaMultiplication.AMGridGenerator>();
        // Inclusive corners (0,0) to (9,9) make the 10 by 10 base; (0,0) to (3,2) makes a plot 4
        // by 3, worth 12.
        generator.BaseGridDefinition = new Contents.Widgets.AreaMultiplication.AMGridDefinition(Vector2.zero, new Vector2(9, 9));
        var first = new Contents.Widgets.AreaMultiplication.AMFullGrid(generator, new Contents.Widgets.AreaMultiplication.AMGridDefinition(Vector2.zero, new Vector2(3, 2)));
        // The generator's list of plots is set by reflection to hold just the first plot.
        typeof(Contents.Widgets.AreaMultiplication.AMGridGenerator).GetProperty("CurrentGridList")
            .SetValue(generator, new List<Contents.Widgets.AreaMultiplication.AMFullGrid> { first });
        Assert.Equal(12f, first.CorrectValue);

        var validator = new Contents.Widgets.AreaMultiplication.AMGridValidator(generator);
        // Next to the first plot, on the top edge: placed.
        Assert.True(validator.ValidateNewGridPosition(new Contents.Widgets.AreaMultiplication.AMGridDefinition(new Vector2(4, 0), new Vector2(6, 2)), out var errors));
        Assert.Empty(errors);
        // Over the first plot, and floating in the middle with nothing on its left or top.
        Assert.False(validator.ValidateNewGridPosition(new Contents.Widgets.AreaMultiplication.AMGridDefinition(new Vector2(2, 1), new Vector2(4, 3)), out errors));
        Assert.Contains(Contents.Widgets.AreaMultiplication.AMGridValidator.ValidationErrorTypes.OverlapsWithAnotherGrid, errors);
        // From (6,6) to (7,7) overlaps nothing but touches neither an edge nor a plot on its left
        // or top, and that is its only error.
        Assert.False(validator.ValidateNewGridPosition(new Contents.Widgets.AreaMultiplication.AMGridDefinition(new Vector2(6, 6), new Vector2(7, 7)), out errors));
        Assert.Equal(new[] { Contents.Widgets.AreaMultiplication.AMGridValidator.ValidationErrorTypes.NotLimitingOnLeftAndTop }, errors);

        // Partial sums of 12: its tens and units are the best split; any other exact split is
        // plain, going over is wrong even with values missing.
        Assert.Equal(Contents.Widgets.AreaMultiplication.AMGridValidator.AbstractModeValidationType.Optimal, validator.ValidateAbstractModeSigns(new List<int> { 2, 10 }, 2, 12));
        // 7 + 5 = 12 is exact but not units and tens, so it is normal.
        Assert.Equal(Contents.Widgets.AreaMultiplication.AMGridValidator.AbstractModeValidationType.Normal, validator.ValidateAbstractModeSigns(new List<int> { 7, 5 }, 2, 12));
        // With one value of the two given, 10 has not reached 12, so the split is unfinished.
        Assert.Equal(Contents.Widgets.AreaMultiplication.AMGridValidator.AbstractModeValidationType.Unfinished, validator.ValidateAbstractModeSigns(new List<int> { 10 }, 2, 12));
        // 10 + 5 = 15 is more than 12, so it is incorrect although a third value is still missing.
        Assert.Equal(Contents.Widgets.AreaMultiplication.AMGridValidator.AbstractModeValidationType.Incorrect, validator.ValidateAbstractModeSigns(new List<int> { 10, 5 }, 3, 12));
    }

    [Fact]
    public void NumericGridIterationHidesOneMarkedNumberButRefillsTheHolesGrid()
    {
        var template = new GameObject("Cell", typeof(RectTransform));
        template.SetActive(false);
        var cell = template.AddComponent<Contents.Widgets.NumericGrid.NumericGridCell>();
        cell._correctnessSquare = Child(template, "Correctness").AddComponent<Image>();
        cell._ruleSetSquare = Child(template, "Square").AddComponent<Image>();
        cell._paintedCircle = Child(template, "Circle").AddComponent<Image>();
        cell._inputText = InputField(template);
        var gridObject = new GameObject("Grid", typeof(RectTransform));
        gridObject.SetActive(false);
        var grid = gridObject.AddComponent<Contents.Widgets.NumericGrid.NumericGridLayoutController>();
        Set(grid, "_cellPrefab", cell);
        gridObject.SetActive(true);
        var buttons = new GameObject("Buttons").AddComponent<Contents.Widgets.NumericGrid.NumericGridButtonManager>();
        // Counts the cells whose number is not shown.
        int Hidden() => grid.GridCells.Count(c => c.TextState != Contents.Widgets.NumericGrid.NumericGridCell.CellState.ShowText);

        // On the numbered grid, one number of the table's cells is hidden per press.
        grid.AddMultiplicationTable(new Contents.Widgets.NumericGrid.NumericGridLayoutController.Rule { _startingNum = 5, _endingNum = 50, _offsetJump = 5, _ruleColor = Color.blue });
        buttons.IterateInterrogation();
        buttons.IterateInterrogation();
        // Two presses hide two numbers, both on multiples of 5 from the table.
        Assert.Equal(2, Hidden());
        Assert.All(grid.GridCells.Where(c => c.TextState != Contents.Widgets.NumericGrid.NumericGridCell.CellState.ShowText), c => Assert.Equal(0, c._targetValue % 5));

        // On the holes grid, a press deals a fresh set of holes instead.
        grid.SwapGrids();
        Assert.Equal(Contents.Widgets.NumericGrid.NumericGridLayoutController.NumericGridLoaded.Holes, grid.CurrentGridLoaded);
        buttons.IterateInterrogation();
        // One press on the holes grid leaves ten numbers hidden.
        Assert.Equal(10, Hidden());
    }
}
