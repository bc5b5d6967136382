using System.Linq;
using Contents.Motors.Commons;
using Contents.Motors.Commons.Fractions;
using Contents.Motors.Commons.Series;
using Contents.Motors.Commons.Series.ColorShapeSeriesGenerator;
using Contents.AppletControllers.A3.Components;
using Contents.Motors.Commons.RandomSpriteGenerator;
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

    [Fact]
    public void MoneyIsShownWithTheLargestCoinsAndNotesFirst()
    {
        GameObject holder = new GameObject("Money", typeof(RectTransform));
        holder.SetActive(false);
        CashConverter cash = holder.AddComponent<CashConverter>();
        float[] values = { 0.5f, 1f, 2f, 5f, 10f };
        Sprite[] sprites = values.Select(v => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
        SetField(cash, "_cash", values.Select((v, i) => new CashConverter.Cash { Value = v, Sprite = sprites[i] }).ToArray());

        GameObject parent = new GameObject("Rows", typeof(RectTransform));
        GameObject row = new GameObject("Row", typeof(RectTransform));
        row.transform.SetParent(holder.transform);
        AdaptableGridLayout grid = holder.AddComponent<AdaptableGridLayout>();
        SetField(grid, "_parentGridLayout", parent.AddComponent<GridLayoutGroup>());
        SetField(grid, "_defaultGridLayout", row.AddComponent<GridLayoutGroup>());
        SetField(grid, "_parentRectTransform", parent.GetComponent<RectTransform>());
        GameObject coin = new GameObject("Coin", typeof(RectTransform));
        NumberAsMoney money = holder.AddComponent<NumberAsMoney>();
        SetField(money, "_cashConverter", cash);
        SetField(money, "_adaptableGridLayout", grid);
        SetField(money, "_imagePrefab", coin.AddComponent<Image>());
        holder.SetActive(true);

        money.GenerateEuros(17.5f);

        Assert.Equal(new[] { 0.5f, 1f, 2f, 5f }, cash.GetAllValuesInRange(0, 5));
        Assert.Equal(4, grid.ContainedGridLayouts.Count);
        (Sprite sprite, int count)[] rows = grid.ContainedGridLayouts
            .Select(g => (g.GetComponentsInChildren<Image>().Last().sprite, g.transform.childCount)).ToArray();
        Assert.Equal(new[] { (sprites[4], 1), (sprites[3], 1), (sprites[2], 1), (sprites[0], 1) }, rows);
    }

    [Fact]
    public void RandomSpritesWithTheSamePartsAndPaletteDoNotFitTogether()
    {
        Palette blue = ScriptableObject.CreateInstance<Palette>();
        SetField(blue, "_colors", new[] { Color.blue, Color.white, Color.black });
        Palette red = ScriptableObject.CreateInstance<Palette>();
        SetField(red, "_colors", new[] { Color.red, Color.white, Color.black });

        GameObject conchObject = new GameObject("Conch", typeof(RectTransform));
        Image body = new GameObject("Body", typeof(RectTransform)).AddComponent<Image>();
        Image mouth = new GameObject("Mouth", typeof(RectTransform)).AddComponent<Image>();
        Image decoration = new GameObject("Decoration", typeof(RectTransform)).AddComponent<Image>();
        foreach (Image part in new[] { body, mouth, decoration })
            part.transform.SetParent(conchObject.transform);
        ConchRandomSprite conch = conchObject.AddComponent<ConchRandomSprite>();
        SetField(conch, "_body", body);
        SetField(conch, "_mouth", mouth);
        SetField(conch, "_bodyDecorations", new[] { decoration.gameObject });
        SetField(conch, "_bodyDecorationImages", new[] { decoration });
        SetField(conch, "_palettes", new[] { blue });
        conch.Init();
        conch.Randomize();

        ConchRandomSprite copy = Object.Instantiate(conchObject).GetComponent<ConchRandomSprite>();
        copy.Init();
        copy.SetParameters(conch);
        Assert.False(conch.FitsRequirements(copy));
        Assert.False(conch.FitsRequirements(conch));

        SetField(copy, "_palettes", new[] { red });
        copy.RandomizePalette();
        Assert.True(conch.FitsRequirements(copy));
        Assert.Equal(Color.red, copy.GetComponentsInChildren<Image>().First(i => i.name.StartsWith("Body")).color);
    }

    [Fact]
    public void ModeStatementsHaveTheMostFrequentNumberAsAnswer()
    {
        object statement = new StatisticTypes.StatementsOnAString();
        SetField(statement, "_numbersToGenerate", 9);
        SetField(statement, "_minRange", 1);
        SetField(statement, "_maxRange", 10);
        SetField(statement, "_exerciseTypeSerialized", StatisticTypes.ExerciseType.Mode);
        SetField(statement, "_valuesToReplace", new string[0]);
        StatisticGenerator generator = new GameObject().AddComponent<StatisticGenerator>();
        SetField(generator, "_statementsOnAStrings", new[] { (StatisticTypes.StatementsOnAString)statement });

        for (int i = 0; i < 20; i++)
        {
            StatisticTypes.StatementsOnAString generated = generator.GetStringStatement(0);
            var counts = generated.PossibleResults.GroupBy(n => n).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(9, generated.PossibleResults.Length);
            Assert.Equal(3, counts.Count);
            Assert.Single(counts, c => c.Value == counts.Values.Max());
            Assert.Equal(counts.Values.Max(), counts[generated.CorrectResult]);
        }
    }

    private static void SetField(object target, string name, object value)
    {
        System.Type type = target.GetType();
        System.Reflection.FieldInfo field = null;
        for (; field == null && type != null; type = type.BaseType)
            field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        field.SetValue(target, value);
    }
}
