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
public class WidgetsTests
{
    public WidgetsTests()
    {
        Runtime.Reset();
    }

    private static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) continue;
            info.SetValue(target, value);
            return;
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>
    /// Unity's serializer gives every serialized event field an (empty) event; the stand-in's
    /// AddComponent leaves them null, so they are created here.
    /// </summary>
    private static T WithEvents<T>(T component) where T : Component
    {
        for (var type = component.GetType(); type != null; type = type.BaseType)
            foreach (FieldInfo info in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(info.FieldType) && info.GetValue(component) == null)
                    info.SetValue(component, System.Activator.CreateInstance(info.FieldType));
        return component;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// A cell template as the widget's prefabs hold it: the cell, its input field with a text and
    /// a background, and its box of corner pieces with their colour feedback.
    /// </summary>
    private static GameObject CellTemplate<T>(Cell.Type type) where T : Cell
    {
        var template = new GameObject(typeof(T).Name, typeof(RectTransform));
        template.SetActive(false);

        var input = Child(template, "Input");
        var text = Child(input, "Text").AddComponent<TextMeshProUGUI>();
        var field = WithEvents(input.AddComponent<QuavezoInputField>());
        Set(field, "_attachedText", text);
        field.targetGraphic = input.AddComponent<Image>();

        var boxObject = Child(template, "Box");
        var box = boxObject.AddComponent<CellBox>();
        foreach (var corner in new[] { "_outlineTopRightCorner", "_outlineTopLeftCorner", "_outlineBottomLeftCorner", "_outlineBottomRightCorner",
                     "_backgroundTopRightCorner", "_backgroundTopLeftCorner", "_backgroundBottomLeftCorner", "_backgroundBottomRightCorner" })
            Set(box, corner, Child(boxObject, corner));
        var feedback = boxObject.AddComponent<ColorFeedbackEffect>();
        Set(feedback, "_feedbackImages", new[] { Child(boxObject, "Background").AddComponent<Image>() });
        Set(box, "_colorFeedbackEffect", feedback);

        var cell = template.AddComponent<T>();
        Set(cell, "_inputField", field);
        Set(cell, "_type", type);
        Set(cell, "_cellBox", box);
        if (cell is DecompositionCell)
        {
            var lines = Child(template, "Lines").AddComponent<LinesControl>();
            Set(lines, "_lineTop", Child(lines.gameObject, "Top"));
            Set(lines, "_lineLeft", Child(lines.gameObject, "Left"));
            Set(cell, "_linesControl", lines);
        }
        return template;
    }

    [Fact]
    public void RectangularModelChecksEachInteriorCellAgainstTheProductOfItsParts()
    {
        // The smallest grid, as the scheme builds it: the row factor's part in column 0 and the
        // column factor's part over an interior cell in column 1.
        var corner = new GameObject("Corner");
        corner.SetActive(false);
        corner.AddComponent<InvisibleCell>();
        var decomposition = CellTemplate<DecompositionCell>(Cell.Type.DECOMPOSITION);
        var interior = CellTemplate<InteriorCell>(Cell.Type.INTERIOR);

        var columns = new List<Column>();
        for (int i = 0; i < 2; i++)
        {
            var column = new GameObject("Column" + i).AddComponent<Column>();
            column.InitializeColumn(null, i);
            columns.Add(column);
        }
        columns[0].CreateSpecificColumn(new[] { corner, decomposition });
        columns[1].CreateSpecificColumn(new[] { decomposition, interior });

        var rowPart = columns[0].GetComponentsInChildren<DecompositionCell>(true)[0];
        var columnPart = columns[1].GetComponentsInChildren<DecompositionCell>(true)[0];
        var product = columns[1].GetComponentsInChildren<InteriorCell>(true)[0];
        rowPart.SetNumber(7);
        columnPart.SetNumber(30);

        var validator = new CorrectnessValidator();
        Assert.Equal(210f, validator.ResultMultiplication(columns));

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

        generator.DetermineJumps(47, 35, NumericLineController.Operator.SUM);
        Assert.Equal(new[] { 30, 3, 2 }, generator.Jumps);
        Assert.Equal(new[] { 77, 80, 82 }, generator.JumpSolutions);

        generator.DetermineJumps(52, 17, NumericLineController.Operator.Substraction);
        Assert.Equal(new[] { 10, 2, 5 }, generator.Jumps);
        Assert.Equal(new[] { 42, 40, 35 }, generator.JumpSolutions);
    }

    [Fact]
    public void GeoplaneBoardSplitsIntoSubgridsThatShareNoPin()
    {
        // A board of 10 columns by 5 rows, row by row; two subgrids of at least 5 columns each.
        var pins = new List<Vector2>();
        for (int y = 0; y < 5; y++)
            for (int x = 0; x < 10; x++)
                pins.Add(new Vector2(x, y));

        var subgrids = new Contents.Widgets.Geopla.GridGenerators.SubGridGenerator()
            .SubDivide(pins.ToArray(), new Vector2(10, 5), new Vector2(2, 1), 5);

        Assert.Equal(2, subgrids.Count);
        var first = subgrids[0].SelectMany(row => row).ToList();
        var second = subgrids[1].SelectMany(row => row).ToList();
        Assert.Equal(25, first.Count);
        Assert.Equal(25, second.Count);
        Assert.All(first, p => Assert.InRange(p.x, 0, 4));
        Assert.All(second, p => Assert.InRange(p.x, 5, 9));
        Assert.Equal(pins.OrderBy(p => p.x).ThenBy(p => p.y), first.Concat(second).OrderBy(p => p.x).ThenBy(p => p.y));
    }
}
