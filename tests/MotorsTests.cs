using System.Linq;
using Contents.Motors.Commons;
using Contents.Motors.Commons.Fractions;
using Contents.Motors.Commons.Series;
using Contents.Motors.Commons.Series.ColorShapeSeriesGenerator;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

// Motors (first half): the shared generators and one statement per motor.
public class MotorsTests
{
    public MotorsTests()
    {
        Runtime.Reset();
    }

    [Fact]
    public void SubtractionsHaveTheAskedResultAndFlagTheirBorrowing()
    {
        OperationGenerator generator = new GameObject().AddComponent<OperationGenerator>();
        generator._parameterType = OperationGenerator.ParameterType.ResultatResta;
        generator._parameters = "7-2-10-20";

        for (int i = 0; i < 50; i++)
        {
            OperationGenerator.OperationsValors operation = (OperationGenerator.OperationsValors)generator.Generate();
            Assert.Equal('-', operation.operation);
            Assert.Equal(7, operation.operands[0] - operation.operands[1]);
            Assert.InRange(operation.operands[0], 10, 20);
            Assert.Equal(operation.operands[0] % 10 < operation.operands[1] % 10, operation.isPortant);
        }
    }

    [Fact]
    public void SumsCarryWhenAColumnPassesNine()
    {
        OperationGenerator generator = new GameObject().AddComponent<OperationGenerator>();
        generator._parameterType = OperationGenerator.ParameterType.ResultatSuma;
        generator._parameters = "105-2";

        for (int i = 0; i < 50; i++)
        {
            OperationGenerator.OperationsValors operation = (OperationGenerator.OperationsValors)generator.Generate();
            int a = operation.operands[0], b = operation.operands[1];
            Assert.Equal(105, a + b);
            Assert.True(a >= 1 && b >= 1);
            bool carries = false;
            for (int x = a, y = b, carry = 0; x > 0 || y > 0; x /= 10, y /= 10)
            {
                carry = x % 10 + y % 10 + carry >= 10 ? 1 : 0;
                carries |= carry == 1;
            }
            Assert.Equal(carries, operation.isPortant);
        }
    }

    [Fact]
    public void NumberGeneratorKeepsClockTimesAndEvaluationsInTheirRanges()
    {
        NumberGenerator generator = new GameObject().AddComponent<NumberGenerator>();
        generator.TypeParameter = NumberGenerator.ParameterType.HourRange;
        generator.Parameter = "6-1-12-0-59-15";
        string[] times = (string[])generator.Generate();
        Assert.Equal(6, times.Length);
        foreach (string time in times)
        {
            int[] parts = time.Split(':').Select(int.Parse).ToArray();
            Assert.InRange(parts[0], 1, 12);
            Assert.Contains(parts[1], new[] { 0, 15, 30, 45 });
        }

        generator.TypeParameter = NumberGenerator.ParameterType.EvaluationRange;
        generator.Parameter = "6->-20-10-30";
        Assert.All((int[])generator.Generate(), n => Assert.InRange(n, 21, 30));

        generator.TypeParameter = NumberGenerator.ParameterType.Coordinates;
        generator.Parameter = "5-5";
        for (int i = 0; i < 30; i++)
        {
            string cell = (string)generator.Generate();
            Assert.InRange(cell[0], 'A', 'E');
            Assert.InRange(cell[1], '1', '5');
        }
    }

    [Fact]
    public void RandomNumbersAddUpToTheTotalWithOneHighest()
    {
        for (int i = 0; i < 30; i++)
        {
            RandomNumbersCollection collection = RandomNumbersGenerator.GenerateRandomNumbers(20, 4);
            Assert.Equal(20, collection.Numbers.Sum());
            Assert.All(collection.Numbers, n => Assert.True(n >= 1));
            int highest = collection.Numbers.Max();
            Assert.Equal(highest, collection.Numbers[collection.HighestNumberIndex]);
            Assert.Single(collection.Numbers, n => n == highest);
        }
    }

    [Fact]
    public void NumberSeriesRepeatTheirPatternAndFractionsGrowByTheirStep()
    {
        NumberSeriesGenerator generator = new NumberSeriesGenerator();
        Assert.Equal("3, 5, 5, 3, 3, 5", generator.GenerateRepetitionSerieWithRange(new[] { 3, 5 }, "ABBA", 6, false));
        Assert.Equal("3, 5", generator.GenerateRepetitionSerie(new[] { 3, 5 }, "AB"));
        Assert.Equal("2, 5, 8", generator.GenerateIncreasingSerie(3, 3, 2, ", "));

        FractionSerieData[] fractions = generator.GenerateIncreasingSerie(new FractionData(1, 3), 3, 2, ", ");
        Assert.Equal(new[] { 6, 7, 8 }, fractions.Select(f => f.Numerator).ToArray());
        Assert.All(fractions, f => Assert.Equal(3, f.Denominator));
        Assert.Equal(string.Empty, fractions[2].Posttext);
    }

    [Fact]
    public void CombinedSeriesTakeTurnsBetweenTheirOperations()
    {
        NumericSerieGenerator.NumericSerie serie = new CombinedOperation(4, 4,
            (NumericSerieGenerator.OperationType.Increment, 3), (NumericSerieGenerator.OperationType.Decrement, 2)).GenerateSerie();
        Assert.Equal("4, 7, 5, 8, 6, ?", serie.GENERATED_SERIE);
        Assert.Equal(9, serie.RESULT);

        serie = new SimpleOperation(1, 5, (NumericSerieGenerator.OperationType.Increment, 10), NumericSerieGenerator.RoundType.Ten).GenerateSerie();
        Assert.Equal("10, 20, 30, 40, 50, ?", serie.GENERATED_SERIE);
        Assert.Equal(60, serie.RESULT);
    }

    [Fact]
    public void ColorShapeSeriesCycleTheirShapesAndGroupDifferentObjects()
    {
        GameObject grid = new GameObject("Grid", typeof(RectTransform));
        GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
        GameObject square = new GameObject("Square", typeof(RectTransform));
        square.AddComponent<Image>();
        GameObject circle = new GameObject("Circle", typeof(RectTransform));
        circle.AddComponent<Image>();
        SeriesGenerator generator = new GameObject().AddComponent<SeriesGenerator>();
        SetField(generator, "_seriesPrefabs", new[] { square, circle });
        SetField(generator, "_gridTransform", grid.transform);
        SetField(generator, "_gridLayout", layout);

        Color32 red = new Color32(255, 0, 0, 255), blue = new Color32(0, 0, 255, 255), green = new Color32(0, 255, 0, 255);
        ColorShapeSeriesGenerator.ColorShape[] shapes =
        {
            new ColorShapeSeriesGenerator.ColorShape(null, red), new ColorShapeSeriesGenerator.ColorShape(null, blue),
            new ColorShapeSeriesGenerator.ColorShape(null, blue), new ColorShapeSeriesGenerator.ColorShape(null, green)
        };
        ColorShapeSeriesComponents[] cells = generator.InstantiateColorShapeSeries(
            new ColorShapeSeriesGenerator.ColorShapeSeriesParameters(3, shapes, generator.GridTransform, true, 2), 0);

        Assert.Equal(3, cells.Length);
        Assert.Equal(3, grid.transform.childCount);
        Color32[] expected = { red, blue, blue, green, red, blue };
        for (int i = 0; i < 6; i++)
            Assert.Equal(expected[i], (Color32)cells[i / 2].ComponentImages[i % 2].color);
        Assert.StartsWith("Circle", cells[0].ComponentImages[1].gameObject.name);

        generator.ModifyGridLayout(Vector2.one * 20, Vector2.one * 75, 1.5f);
        Assert.Equal(Vector2.one * 75, layout.cellSize);
        Assert.Equal(Vector3.one * 1.5f, grid.transform.localScale);
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
