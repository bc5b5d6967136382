/*
 * Drives the program's shared generators and three of its motors through their public methods,
 * then checks the results against rules worked out independently in each test. The generator tests
 * build one component or plain object, set its fields by name, and check many random draws against
 * arithmetic or counting done in the test itself. The motor tests build a scene by hand, start a
 * variation through a testing session, wait for the back end, and then act as the player through
 * answer boxes, dragged balls or typed numbers. Each motor test follows the same order: a wrong
 * answer first, then the help step, then the right answer, then the next statement. Objects are
 * often kept inactive while their fields are written, so they only start up once fully wired.
 */
using System.Linq;
using Contents.Motors.Commons;
using Contents.Motors.Commons.Fractions;
using Contents.Motors.Commons.Series;
using Contents.Motors.Commons.Series.ColorShapeSeriesGenerator;
using Contents.AppletControllers.A3.Components;
using Contents.Motors.Commons.RandomSpriteGenerator;
using UnityEngine.UI;
using System.Collections.Generic;
using Core.Contents;
using Core.UI;
using Core.UI.Components;
using Core.TranslationModule.Components;
using UnityEngine;
using Xunit;

// Motors (first half): the shared generators and one statement per motor.
public class MotorsTests : SceneTest
{
    /// <summary>
    /// xUnit creates a new instance for each fact, so this constructor runs before every test and
    /// resets the runtime and session state; statements, progress and timers from one test never
    /// reach the next.
    /// </summary>
    public MotorsTests()
    {
        Runtime.Reset();
        Core.Others.SessionController.RebootState();
    }

    [Fact]
    public void SubtractionsHaveTheAskedResultAndFlagTheirBorrowing()
    {
        // The generator is a component, so it needs a GameObject; its type and parameter fields
        // are written directly instead of through a scene.
        OperationGenerator generator = new GameObject().AddComponent<OperationGenerator>();
        generator._parameterType = OperationGenerator.ParameterType.ResultatResta;
        // The asserts below expect 7 as the difference and 10 to 20 as the range of the first
        // operand.
        generator._parameters = "7-2-10-20";

        // Fifty draws give the random generator many chances to break a rule.
        for (int i = 0; i < 50; i++)
        {
            OperationGenerator.OperationsValors operation = (OperationGenerator.OperationsValors)generator.Generate();
            Assert.Equal('-', operation.operation);
            Assert.Equal(7, operation.operands[0] - operation.operands[1]);
            Assert.InRange(operation.operands[0], 10, 20);
            // Borrowing must be flagged exactly when the minuend's units digit is smaller than the
            // subtrahend's: 13 - 6 has 3 < 6 and is flagged, while 17 - 10 has 7 < 0 false and is
            // not.
            Assert.Equal(operation.operands[0] % 10 < operation.operands[1] % 10, operation.isPortant);
        }
    }

    [Fact]
    public void SumsCarryWhenAColumnPassesNine()
    {
        OperationGenerator generator = new GameObject().AddComponent<OperationGenerator>();
        generator._parameterType = OperationGenerator.ParameterType.ResultatSuma;
        // The asserts expect every pair to add up to 105, with both operands at least 1.
        generator._parameters = "105-2";

        for (int i = 0; i < 50; i++)
        {
            OperationGenerator.OperationsValors operation = (OperationGenerator.OperationsValors)generator.Generate();
            int a = operation.operands[0], b = operation.operands[1];
            Assert.Equal(105, a + b);
            Assert.True(a >= 1 && b >= 1);
            bool carries = false;
            // Walks the columns from the units up, dividing both numbers by 10 each round until
            // both are zero; each column's carry feeds into the next column's sum.
            for (int x = a, y = b, carry = 0; x > 0 || y > 0; x /= 10, y /= 10)
            {
                // Example: 98 + 7 gives 8 + 7 = 15, carry 1, then 9 + 0 + 1 = 10, carry again, so
                // carries ends true; 100 + 5 gives 5, 0 and 1, none reaching 10, so it stays
                // false.
                carry = x % 10 + y % 10 + carry >= 10 ? 1 : 0;
                carries |= carry == 1;
            }
            // The generator's flag must match this column check in both directions: no missed
            // carries and no false ones.
            Assert.Equal(carries, operation.isPortant);
        }
    }

    [Fact]
    public void NumberGeneratorKeepsClockTimesAndEvaluationsInTheirRanges()
    {
        NumberGenerator generator = new GameObject().AddComponent<NumberGenerator>();
        generator.TypeParameter = NumberGenerator.ParameterType.HourRange;
        // The asserts expect six times, hours from 1 to 12, and minutes only on quarter hours.
        generator.Parameter = "6-1-12-0-59-15";
        string[] times = (string[])generator.Generate();
        Assert.Equal(6, times.Length);
        foreach (string time in times)
        {
            // Each time is "hours:minutes"; both parts are parsed as integers, so a leading zero
            // such as "05" still reads as 5.
            int[] parts = time.Split(':').Select(int.Parse).ToArray();
            Assert.InRange(parts[0], 1, 12);
            // Only the four quarter-hour minute values are accepted, so a minute such as 10 fails
            // the test.
            Assert.Contains(parts[1], new[] { 0, 15, 30, 45 });
        }

        generator.TypeParameter = NumberGenerator.ParameterType.EvaluationRange;
        generator.Parameter = "6->-20-10-30";
        // The same component switches mode by changing its type and parameter fields; every number
        // in the returned array must lie from 21 to 30.
        Assert.All((int[])generator.Generate(), n => Assert.InRange(n, 21, 30));

        generator.TypeParameter = NumberGenerator.ParameterType.Coordinates;
        generator.Parameter = "5-5";
        for (int i = 0; i < 30; i++)
        {
            // A cell is a letter followed by a digit, and only the first two characters are
            // checked: with these parameters letters run A to E and digits 1 to 5, so "C4" passes
            // and "F1" fails.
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
            // Asks for 20 split into four numbers, thirty times over.
            RandomNumbersCollection collection = RandomNumbersGenerator.GenerateRandomNumbers(20, 4);
            Assert.Equal(20, collection.Numbers.Sum());
            Assert.All(collection.Numbers, n => Assert.True(n >= 1));
            int highest = collection.Numbers.Max();
            // The stored index must point at the maximum, and the maximum must appear only once:
            // 8, 5, 4, 3 passes, while 7, 7, 3, 3 fails on the tie.
            Assert.Equal(highest, collection.Numbers[collection.HighestNumberIndex]);
            Assert.Single(collection.Numbers, n => n == highest);
        }
    }

    [Fact]
    public void NumberSeriesRepeatTheirPatternAndFractionsGrowByTheirStep()
    {
        NumberSeriesGenerator generator = new NumberSeriesGenerator();
        // Pattern letters map to the values in order, A to 3 and B to 5, and the pattern repeats
        // until six items: A B B A A B gives "3, 5, 5, 3, 3, 5".
        Assert.Equal("3, 5, 5, 3, 3, 5", generator.GenerateRepetitionSerieWithRange(new[] { 3, 5 }, "ABBA", 6, false));
        // This call takes no length, and here the output has one item per pattern letter.
        Assert.Equal("3, 5", generator.GenerateRepetitionSerie(new[] { 3, 5 }, "AB"));
        Assert.Equal("2, 5, 8", generator.GenerateIncreasingSerie(3, 3, 2, ", "));

        // The fraction version returns data objects instead of a string; the expected numerators
        // run 6, 7, 8 over a fixed denominator of 3.
        FractionSerieData[] fractions = generator.GenerateIncreasingSerie(new FractionData(1, 3), 3, 2, ", ");
        Assert.Equal(new[] { 6, 7, 8 }, fractions.Select(f => f.Numerator).ToArray());
        Assert.All(fractions, f => Assert.Equal(3, f.Denominator));
        // Posttext is the text after each item; the last one has none, so the series never ends
        // with a trailing separator.
        Assert.Equal(string.Empty, fractions[2].Posttext);
    }

    [Fact]
    public void CombinedSeriesTakeTurnsBetweenTheirOperations()
    {
        // The two operations take turns from 4: +3 gives 7, -2 gives 5, +3 gives 8, -2 gives 6.
        // The next term, 6 + 3 = 9, is hidden as "?" and stored in RESULT.
        NumericSerieGenerator.NumericSerie serie = new CombinedOperation(4, 4,
            (NumericSerieGenerator.OperationType.Increment, 3), (NumericSerieGenerator.OperationType.Decrement, 2)).GenerateSerie();
        Assert.Equal("4, 7, 5, 8, 6, ?", serie.GENERATED_SERIE);
        Assert.Equal(9, serie.RESULT);

        // Steps of +10 show 10 through 50, and the hidden next term is 60.
        serie = new SimpleOperation(1, 5, (NumericSerieGenerator.OperationType.Increment, 10), NumericSerieGenerator.RoundType.Ten).GenerateSerie();
        Assert.Equal("10, 20, 30, 40, 50, ?", serie.GENERATED_SERIE);
        Assert.Equal(60, serie.RESULT);
    }

    [Fact]
    public void ColorShapeSeriesCycleTheirShapesAndGroupDifferentObjects()
    {
        // The grid, its layout and the two prefabs are built by hand, and the generator's fields
        // are written by name to point at them.
        GameObject grid = new GameObject("Grid", typeof(RectTransform));
        GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
        GameObject square = new GameObject("Square", typeof(RectTransform));
        square.AddComponent<Image>();
        GameObject circle = new GameObject("Circle", typeof(RectTransform));
        circle.AddComponent<Image>();
        SeriesGenerator generator = new GameObject().AddComponent<SeriesGenerator>();
        Set(generator, "_seriesPrefabs", new[] { square, circle });
        Set(generator, "_gridTransform", grid.transform);
        Set(generator, "_gridLayout", layout);

        // Colours are held as Color32, so the checks compare byte values instead of floats.
        Color32 red = new Color32(255, 0, 0, 255), blue = new Color32(0, 0, 255, 255), green = new Color32(0, 255, 0, 255);
        // The sprites are null because only the colours are checked; two neighbouring shapes share
        // blue.
        ColorShapeSeriesGenerator.ColorShape[] shapes =
        {
            new ColorShapeSeriesGenerator.ColorShape(null, red), new ColorShapeSeriesGenerator.ColorShape(null, blue),
            new ColorShapeSeriesGenerator.ColorShape(null, blue), new ColorShapeSeriesGenerator.ColorShape(null, green)
        };
        // Three cells of two images each: the four colours are used in order and then wrap around
        // to fill the six slots.
        ColorShapeSeriesComponents[] cells = generator.InstantiateColorShapeSeries(
            new ColorShapeSeriesGenerator.ColorShapeSeriesParameters(3, shapes, generator.GridTransform, true, 2), 0);

        Assert.Equal(3, cells.Length);
        Assert.Equal(3, grid.transform.childCount);
        Color32[] expected = { red, blue, blue, green, red, blue };
        // Image i sits in cell i / 2, slot i % 2; for i = 4 that is cell 2, slot 0, which wraps
        // back to the first colour, red.
        for (int i = 0; i < 6; i++)
            Assert.Equal(expected[i], (Color32)cells[i / 2].ComponentImages[i % 2].color);
        // The second image of a cell is made from the second prefab, so its object's name starts
        // with "Circle".
        Assert.StartsWith("Circle", cells[0].ComponentImages[1].gameObject.name);

        // The asserts show the second vector becoming the layout's cell size and the float
        // becoming the grid's local scale.
        generator.ModifyGridLayout(Vector2.one * 20, Vector2.one * 75, 1.5f);
        Assert.Equal(Vector2.one * 75, layout.cellSize);
        Assert.Equal(Vector3.one * 1.5f, grid.transform.localScale);
    }

    [Fact]
    public void MoneyIsShownWithTheLargestCoinsAndNotesFirst()
    {
        GameObject holder = new GameObject("Money", typeof(RectTransform));
        // Unity delays Awake and OnEnable for components added to an inactive object until it is
        // activated, so the money components start with their fields already wired.
        holder.SetActive(false);
        CashConverter cash = holder.AddComponent<CashConverter>();
        // Each value gets its own sprite, so every row can later be told apart by its sprite.
        float[] values = { 0.5f, 1f, 2f, 5f, 10f };
        Sprite[] sprites = values.Select(v => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
        Set(cash, "_cash", values.Select((v, i) => new CashConverter.Cash { Value = v, Sprite = sprites[i] }).ToArray());

        GameObject parent = new GameObject("Rows", typeof(RectTransform));
        GameObject row = new GameObject("Row", typeof(RectTransform));
        // The row is a child of the holder, and its GridLayoutGroup is used as the default layout
        // for one row.
        row.transform.SetParent(holder.transform);
        AdaptableGridLayout grid = holder.AddComponent<AdaptableGridLayout>();
        Set(grid, "_parentGridLayout", parent.AddComponent<GridLayoutGroup>());
        Set(grid, "_defaultGridLayout", row.AddComponent<GridLayoutGroup>());
        Set(grid, "_parentRectTransform", parent.GetComponent<RectTransform>());
        GameObject coin = new GameObject("Coin", typeof(RectTransform));
        NumberAsMoney money = holder.AddComponent<NumberAsMoney>();
        Set(money, "_cashConverter", cash);
        Set(money, "_adaptableGridLayout", grid);
        Set(money, "_imagePrefab", coin.AddComponent<Image>());
        holder.SetActive(true);

        // 17.5 splits into 10 + 5 + 2 + 0.5 with the largest pieces first: one of each, four rows,
        // and the 1 is never used.
        money.GenerateEuros(17.5f);

        // Both ends of the range are included, so 5 appears among the values up to 5.
        Assert.Equal(new[] { 0.5f, 1f, 2f, 5f }, cash.GetAllValuesInRange(0, 5));
        Assert.Equal(4, grid.ContainedGridLayouts.Count);
        (Sprite sprite, int count)[] rows = grid.ContainedGridLayouts
            .Select(g => (g.GetComponentsInChildren<Image>().Last().sprite, g.transform.childCount)).ToArray();
        // Rows go from largest to smallest: sprites[4] is the 10 and sprites[0] is the 0.5.
        Assert.Equal(new[] { (sprites[4], 1), (sprites[3], 1), (sprites[2], 1), (sprites[0], 1) }, rows);
    }

    [Fact]
    public void RandomSpritesWithTheSamePartsAndPaletteDoNotFitTogether()
    {
        // The two palettes differ only in their first colour.
        Palette blue = ScriptableObject.CreateInstance<Palette>();
        Set(blue, "_colors", new[] { Color.blue, Color.white, Color.black });
        Palette red = ScriptableObject.CreateInstance<Palette>();
        Set(red, "_colors", new[] { Color.red, Color.white, Color.black });

        // A conch with three child images: body, mouth and one decoration.
        GameObject conchObject = new GameObject("Conch", typeof(RectTransform));
        Image body = new GameObject("Body", typeof(RectTransform)).AddComponent<Image>();
        Image mouth = new GameObject("Mouth", typeof(RectTransform)).AddComponent<Image>();
        Image decoration = new GameObject("Decoration", typeof(RectTransform)).AddComponent<Image>();
        foreach (Image part in new[] { body, mouth, decoration })
            part.transform.SetParent(conchObject.transform);
        ConchRandomSprite conch = conchObject.AddComponent<ConchRandomSprite>();
        Set(conch, "_body", body);
        Set(conch, "_mouth", mouth);
        Set(conch, "_bodyDecorations", new[] { decoration.gameObject });
        Set(conch, "_bodyDecorationImages", new[] { decoration });
        Set(conch, "_palettes", new[] { blue });
        // Init runs before Randomize, and again on the copy before its parameters are set.
        conch.Init();
        conch.Randomize();

        // Instantiate clones the whole object with its children; SetParameters then gives the copy
        // the conch's parts and palette.
        ConchRandomSprite copy = Object.Instantiate(conchObject).GetComponent<ConchRandomSprite>();
        copy.Init();
        copy.SetParameters(conch);
        // The same parts and the same palette do not fit the requirements, not even the conch
        // measured against itself.
        Assert.False(conch.FitsRequirements(copy));
        Assert.False(conch.FitsRequirements(conch));

        // Only the palette changes; the copy's single palette is red, so RandomizePalette can only
        // pick red.
        Set(copy, "_palettes", new[] { red });
        copy.RandomizePalette();
        Assert.True(conch.FitsRequirements(copy));
        // The copy's body image now shows red.
        Assert.Equal(Color.red, copy.GetComponentsInChildren<Image>().First(i => i.name.StartsWith("Body")).color);
    }

    [Fact]
    public void IntersectionDotsGoWhereTwoEqualCirclesCross()
    {
        // Two dots the intersection can move.
        var dots = new List<RectTransform> { Make<RectTransform>("dot 1"), Make<RectTransform>("dot 2") };
        var intersection = new GameObject("intersection").AddComponent<IntersectionDot>();

        // Radius 2 around (0, 0) and (2, 2): the circles cross at (0, 2) and (2, 0).
        intersection.UpdateIntersectionDots(2f, Vector2.zero, new Vector2(2, 2), dots, 1f);
        // Unity's Vector3 == compares within a small tolerance, so float error in the circle maths
        // does not fail the check; dots[0] must take (0, 2) and dots[1] must take (2, 0).
        Assert.True(dots[0].localPosition == new Vector3(0, 2, 0));
        Assert.True(dots[1].localPosition == new Vector3(2, 0, 0));
    }

    [Fact]
    public void PicturesAskedByIntegerFallBackLikeThoseAskedByCategory()
    {
        var owner = new GameObject("pictures");
        // Kept inactive until the default picture is written, so the catalogue starts up with it
        // in place.
        owner.SetActive(false);
        // One picture in the Euros category with integer 2.
        var images = Pictures(owner, ImageAttributes.Category.Euros, 2);
        var fallback = new ImageAttributes.Picture { _imageName = "default" };
        Set(images, "_defaultPicture", fallback);
        owner.SetActive(true);
        // Index 0 gives the only Euros picture.
        var picture = images.GetImageByCategory(ImageAttributes.Category.Euros, 0);

        // An index past the pictures with that integer gives the first one, as by category.
        Assert.Same(picture, images.GetImageByCategory(ImageAttributes.Category.Euros, 1));
        Assert.Same(picture, images.GetImageByInteger(2, 1));
        // An integer with no pictures gives the default picture.
        Assert.Same(fallback, images.GetImageByInteger(3));
        // The picture-by-integer lookup falls back to the same default picture.
        Assert.Same(fallback, images.GetPictureByInteger(3));
    }

    [Fact]
    public void ModeStatementsHaveTheMostFrequentNumberAsAnswer()
    {
        // The statement is kept as an object while its fields are written one by one, and it is
        // cast back only when handed to the generator.
        object statement = new StatisticTypes.StatementsOnAString();
        // Nine numbers drawn from 1 to 10, with the mode as the asked answer.
        Set(statement, "_numbersToGenerate", 9);
        Set(statement, "_minRange", 1);
        Set(statement, "_maxRange", 10);
        Set(statement, "_exerciseTypeSerialized", StatisticTypes.ExerciseType.Mode);
        Set(statement, "_valuesToReplace", new string[0]);
        StatisticGenerator generator = new GameObject().AddComponent<StatisticGenerator>();
        Set(generator, "_statementsOnAStrings", new[] { (StatisticTypes.StatementsOnAString)statement });

        for (int i = 0; i < 20; i++)
        {
            StatisticTypes.StatementsOnAString generated = generator.GetStringStatement(0);
            // Maps each drawn number to the number of times it appears.
            var counts = generated.PossibleResults.GroupBy(n => n).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(9, generated.PossibleResults.Length);
            // The asserts require exactly three distinct values and a single highest count, held
            // by the correct result: 4,4,4,4,2,2,7,7,7 counts 4, 2 and 3, so the answer is 4.
            Assert.Equal(3, counts.Count);
            Assert.Single(counts, c => c.Value == counts.Values.Max());
            Assert.Equal(counts.Values.Max(), counts[generated.CorrectResult]);
        }
    }

    [Fact]
    public void ColouredModeStatementsKeepAMultipleOfThreeNumbers()
    {
        object statement = new StatisticTypes.StatementsOnAString();
        // Ten numbers are asked for, but with colours enabled below the list comes back with nine.
        Set(statement, "_numbersToGenerate", 10);
        Set(statement, "_minRange", 1);
        Set(statement, "_maxRange", 10);
        Set(statement, "_exerciseTypeSerialized", StatisticTypes.ExerciseType.Mode);
        Set(statement, "_valuesToReplace", new string[0]);
        Set(statement, "_useColors", true);
        StatisticGenerator generator = new GameObject().AddComponent<StatisticGenerator>();
        Set(generator, "_statementsOnAStrings", new[] { (StatisticTypes.StatementsOnAString)statement });

        StatisticTypes.StatementsOnAString generated = generator.GetStringStatement(0);
        // Nine is the largest multiple of three not above ten.
        Assert.Equal(9, generated.PossibleResults.Length);
        // With colours, the correct result is TextMeshPro rich text that opens with a colour tag,
        // not a bare number.
        Assert.StartsWith("<color=", generated.CorrectResult);
    }

    [Fact]
    public void Motor1CountsFruitsGradesTheBoxesShakesAWrongOneAndLoadsTheNextStatement()
    {
        // Motor 1's scene at the testing session's variation 1.
        Screen screen = ActivityScreen("Motor1", 1);
        var motorObject = new GameObject("Motor1");
        // Inactive while the motor, its dependencies and its resources are wired, so its start-up
        // sees every field.
        motorObject.SetActive(false);
        var motor = motorObject.AddComponent<Motor1Controller>();
        var dependencies = motorObject.AddComponent<Contents.Motors.Motor1.DependenciesM1>();
        var resources = motorObject.AddComponent<Contents.Motors.Motor1.ResourcesManagerM1>();
        var images = Pictures(motorObject, ImageAttributes.Category.Aliments_Fruites);
        Set(dependencies, "_imageGenerator", images);
        Set(dependencies, "_numberGenerator", motorObject.AddComponent<NumberGenerator>());
        Set(dependencies, "_resources", resources);
        Set(dependencies, "_motorController", motor);
        var grid = new GameObject("grid", typeof(RectTransform));
        Set(resources, "_gridLayout", grid.transform);
        Set(resources, "_gridLayoutGroup", grid.AddComponent<GridLayoutGroup>());
        Set(resources, "_centerImage", Make<Image>("center"));
        Set(resources, "_imageVariationContainer", Make<Image>("variation image"));
        Set(resources, "_imageContainerPrefab", Make<Image>("image prefab"));
        Set(resources, "_additionalStatementText", Make<TMPro.TextMeshProUGUI>("additional text"));
        Set(resources, "_prefabContainer", new GameObject("prefabs"));
        Set(resources, "_orientationGrid", Make<Contents.Motors.Commons.OrientationGrid>("orientation"));
        // The C27 variation objects are worked on as an object and then stored in the resources.
        object c27 = new Contents.Motors.Motor1.ResourcesManagerM1.C27VariationsObjects();
        Set(c27, "_point", new GameObject("point"));
        Set(resources, "_c27Objects", c27);
        var options = new GameObject("options");
        // Four answer boxes, each with an animator, a falling-object director, a paper image, a
        // text and three more images.
        var boxes = new Contents.Motors.Motor1.Motor1ButtonComponents[4];
        for (int i = 0; i < 4; i++)
        {
            var box = new GameObject("box " + i, typeof(RectTransform));
            box.transform.SetParent(options.transform);
            boxes[i] = box.AddComponent<Contents.Motors.Motor1.Motor1ButtonComponents>();
            box.AddComponent<Animator>();
            Set(boxes[i], "_fallingObjectDirector", box.AddComponent<FallingObjectDirector>());
            Set(boxes[i], "_animator", box.GetComponent<Animator>());
            Set(boxes[i], "_paper", Make<Image>("paper", box.transform));
            Set(boxes[i], "_text", Make<TMPro.TextMeshProUGUI>("text", box.transform));
            Set(boxes[i], "_littleImage", Make<Image>("little", box.transform));
            Set(boxes[i], "_topImage", Make<Image>("top", box.transform));
            Set(boxes[i], "_bigImage", Make<Image>("big", box.transform));
        }
        Set(resources, "_motor1ButtonComponents", boxes);
        var truck = new GameObject("truck");
        truck.AddComponent<Animator>();
        truck.AddComponent<FallingObjectDirector>();
        Set(motor, "_dependencies", dependencies);
        Set(motor, "_opcionsPare", options);
        Set(motor, "_truck", truck);
        // Nine slot transforms for the boxes' positions.
        Set(motor, "_buttonPostions", Enumerable.Range(0, 9).Select(i => new GameObject("slot " + i).transform).ToArray());
        Set(motor, "_activityUI", screen.UI);
        // Activation starts the motor with all its fields in place.
        motorObject.SetActive(true);

        // The testing session's variation 1 is the fruit count of A48: four different numbers, one
        // of them the count of the fruits shown.
        Runtime.RunFrames(2);
        // Finishes the animations queued for the statement, so the boxes show their numbers.
        screen.EndQueuedAnimations();
        // The testing session asks the back end for the activity's durations.
        Assert.True(Runtime.RunUntil(() => Core.Others.SessionController.CurrentActivity.max_duration > 0, 10f));
        Assert.False(screen.UI.IsLocked);
        string[] texts = boxes.Select(b => b.Text.text).ToArray();
        // The four boxes show four different numbers.
        Assert.Equal(4, texts.Distinct().Count());
        var statement = motor.TargetStatement;
        // One correctness flag per box, in box order, so the index of the single true flag is the
        // right box.
        bool[] right = { statement._OP1Correcta, statement._OP2Correcta, statement._OP3Correcta, statement._OP4Correcta };
        int answer = System.Array.IndexOf(right, true);
        Assert.Single(right, r => r);
        // The right box's number equals how many images the motor placed: if it reads "6", six
        // fruits were instantiated.
        Assert.Equal(int.Parse(texts[answer]), motor.InstantiatedImages.Count);

        // A wrong box turns red; once the character has cheered, the help shakes it.
        int wrong = (answer + 1) % 4;
        motor.SelectedBox(wrong);
        Assert.Equal(Color.red, boxes[wrong].Paper.color);
        Runtime.RunFrames(2);
        screen.EndExpression();
        // After the character's expression ends, the motor moves to step 1, the help step.
        Assert.Equal(1, motor.CurrentStep);
        Runtime.RunSeconds(1f);
        // One second into the help, the wrong box's animator has its WrongAnimation trigger set.
        Assert.True(boxes[wrong].GetComponent<Animator>().IsTriggerSet("WrongAnimation"));
        Runtime.RunSeconds(2f);
        // Two seconds later the help is over and the UI takes input again.
        Assert.False(screen.UI.IsLocked);

        // The right box turns green, fills the bar, and a new statement follows.
        motor.SelectedBox(answer);
        Assert.Equal(Color.green, boxes[answer].Paper.color);
        Runtime.RunFrames(2);
        screen.EndQueuedAnimations();
        // A right answer adds to the progress bar.
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        Runtime.RunFrames(2);
        // A new statement object replaces the old one and the step returns to 0.
        Assert.NotSame(statement, motor.TargetStatement);
        Assert.Equal(0, motor.CurrentStep);
    }

    [Fact]
    public void Motor3SortsNumbersIntoEvenAndOddBoxesHelpsWithAWrongBallAndLoadsTheNextStatement()
    {
        // Motor 3's scene at variation 24.
        Screen screen = ActivityScreen("Motor3", 24);
        var motorObject = new GameObject("Motor3");
        motorObject.SetActive(false);
        var motor = motorObject.AddComponent<Contents.Motors.Motor3.Motor3_controller>();
        var dependencies = motorObject.AddComponent<Contents.Motors.Motor3.DependenciesM3>();
        Set(dependencies, "_imageGenerator", Pictures(motorObject, ImageAttributes.Category.Aliments_Fruites));
        Set(dependencies, "_numberGenerator", motorObject.AddComponent<NumberGenerator>());
        Set(dependencies, "_motor3", motor);
        var ballsParent = new GameObject("balls", typeof(RectTransform)).transform;
        // Four balls, each inactive while its image, draggable and controller are added and wired.
        var balls = new BallController[4];
        for (int i = 0; i < balls.Length; i++)
        {
            var ball = new GameObject("ball " + i, typeof(RectTransform));
            ball.SetActive(false);
            ball.transform.SetParent(ballsParent);
            // Each ball starts at its own height, so no two balls overlap.
            ball.transform.position = new Vector3(0, i, 0);
            ball.AddComponent<Image>();
            ball.AddComponent<DraggableGameObject>();
            balls[i] = ball.AddComponent<BallController>();
            Set(balls[i], "_ballImage", Make<Image>("inside", ball.transform));
            Set(balls[i], "_ballText", Make<TMPro.TextMeshProUGUI>("number", ball.transform));
            Set(balls[i], "_grid", Make<GridLayoutGroup>("grid", ball.transform));
            ball.SetActive(true);
        }
        var boxes = new[] { new GameObject("even box").transform, new GameObject("odd box").transform };
        // The even box and the odd box sit on opposite sides, ten units apart.
        boxes[0].position = new Vector3(5, 0, 0);
        boxes[1].position = new Vector3(-5, 0, 0);
        Set(motor, "_numberBallsParent", ballsParent);
        Set(motor, "_goalPositions", boxes);
        Set(motor, "_imagePrefab", Make<Image>("image prefab"));
        Set(motor, "_boxesTitles", boxes.Select(b => new Contents.Motors.Motor3.Motor3_controller.BoxTittleObjects
        {
            _image1 = Make<Image>("title image 1"),
            _image2 = Make<Image>("title image 2"),
            _text = Label("title", null)
        }).ToArray());
        // Colours the motor gives a ball for a right, wrong or neutral state.
        Set(motor, "_correctButton", (Color32)Color.green);
        Set(motor, "_errorButton", (Color32)Color.red);
        Set(motor, "_stdButton", (Color32)Color.white);
        Set(motor, "_lockedBAlls", new GameObject("locked balls"));
        var handObject = new GameObject("hand", typeof(RectTransform));
        // Inactive until the hand's image and canvas group are written.
        handObject.SetActive(false);
        var hand = handObject.AddComponent<Contents.Tools.SmartDraggAnimationController>();
        Set(hand, "_hand", Make<Image>("hand image", handObject.transform));
        Set(hand, "_handCanvas", handObject.AddComponent<CanvasGroup>());
        handObject.SetActive(true);
        Set(motor, "_smartAnimation", hand);
        Set(motor, "_dependencies", dependencies);
        Set(motor, "_activityUI", screen.UI);
        // One step and one help per statement.
        SetSteps(motor, 1, 1);
        motorObject.SetActive(true);

        // Variation 24 of the testing session: four different numbers from 1 to 20, the even ones
        // go in the first box and the odd ones in the second.
        Runtime.RunFrames(2);
        Assert.True(Runtime.RunUntil(() => Core.Others.SessionController.CurrentActivity.max_duration > 0, 10f));
        // The numbers are read back from the balls' texts, in ball order.
        int[] numbers = balls.Select(b => int.Parse(b.TMPro.text)).ToArray();
        Assert.Equal(4, numbers.Distinct().Count());
        Assert.All(numbers, n => Assert.InRange(n, 1, 20));
        // Even numbers go to box 0 and odd ones to box 1: 7 belongs in box 1, 12 in box 0.
        int BoxOf(int ball) => numbers[ball] % 2 == 0 ? 0 : 1;

        // The first ball goes in the wrong box: the help sends it home and the hand carries it to
        // its box.
        Drag(balls[0], boxes[1 - BoxOf(0)].position);
        for (int i = 1; i < balls.Length; i++)
            Drag(balls[i], boxes[BoxOf(i)].position);
        // Before submitting, ball 0 is recorded in the wrong box.
        Assert.Equal(1 - BoxOf(0), balls[0].PositionOccuped);
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunFrames(2);
        screen.EndExpression();
        Assert.Equal(1, motor.CurrentStep);
        // Waits up to 20 seconds for the hand to move ball 0 into its box and for the UI to
        // unlock.
        Assert.True(Runtime.RunUntil(() => balls[0].PositionOccuped == BoxOf(0) && !screen.UI.IsLocked, 20f));
        Assert.Equal(Color.green, balls[0].GetComponent<Image>().color);

        // Now every ball is in its box: the answer is right, it fills the bar and new numbers come.
        screen.UI.SubmitButton.OnPointerClick(null);
        Runtime.RunFrames(2);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndExpression();
        // Waits until no ball is moving and the UI is unlocked again.
        Assert.True(Runtime.RunUntil(() => !BallController.IsSomeBallMoving && !screen.UI.IsLocked, 20f));
        Assert.Equal(0, motor.CurrentStep);
        // -1 marks a ball that is in no box, so every ball has been sent back.
        Assert.All(balls, b => Assert.Equal(-1, b.PositionOccuped));
        // Compares the whole sequence in order, so the new statement must change at least one
        // number.
        Assert.NotEqual(numbers, balls.Select(b => int.Parse(b.TMPro.text)).ToArray());
    }

    [Fact]
    public void Motor2CountsCoinsInTwosChecksTheTypedNumberAndLoadsTheNextStatement()
    {
        // Motor 2's scene at variation 20; the helper gives it Euros pictures with integer 2.
        Screen screen = ActivityScreen("Motor2", 20);
        var motor = Motor2(screen, ImageAttributes.Category.Euros, 2);
        var grid = motor.GetComponent<Contents.Motors.Motor2.M2ResourcesManager>().GridLayout;
        var result = Get<TMPro.TextMeshProUGUI>(motor, "_resultShowEnd");
        motor.gameObject.SetActive(true);

        // Variation 20 of the testing session: coins of 2 to count, the answer is their value.
        Runtime.RunFrames(2);
        Assert.True(Runtime.RunUntil(() => Core.Others.SessionController.CurrentActivity.max_duration > 0, 10f));
        screen.EndQueuedAnimations();
        // The coins are the grid's children.
        int coins = grid.transform.childCount;
        Assert.InRange(coins, 2, 8);
        // The result panel already holds the answer: three coins give "6".
        Assert.Equal((coins * 2).ToString(), result.text);

        // A wrong number turns the box red and is cleared; the character cheers and the help
        // step begins.
        var input = screen.UI.InputField;
        // coins * 2 + 1 is odd, so it never equals the even answer.
        input.Text = (coins * 2 + 1).ToString();
        Runtime.RunFrames(1);
        // One frame lets the submit button appear after typing.
        Assert.True(screen.UI.SubmitButton.gameObject.activeSelf);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.red, ((Image)Get(motor, "_inputFieldBackground")).color);
        // The wrong number is cleared within 5 seconds.
        Assert.True(Runtime.RunUntil(() => input.Text == "", 5f));
        screen.EndExpression();
        Assert.Equal(1, motor.CurrentStep);

        // The right number turns it green, fills the bar and a new statement follows.
        input.Text = (coins * 2).ToString();
        Runtime.RunFrames(1);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.Equal(Color.green, ((Image)Get(motor, "_inputFieldBackground")).color);
        Assert.True(screen.Bar.TotalProgress > 0f);
        screen.EndQueuedAnimations();
        screen.EndExpression();
        Runtime.RunFrames(2);
        Assert.Equal(0, motor.CurrentStep);
        // The new statement starts with an empty field.
        Assert.Equal("", input.Text);
        Assert.Equal(Color.white, ((Image)Get(motor, "_inputFieldBackground")).color);
    }

    [Fact]
    public void Motor2AsksGridDotsCoordinatesAndDistancesHelpsWithTheirLinesAndGoesOn()
    {
        // Motor 2's scene at variation 619.
        Screen screen = ActivityScreen("Motor2", 619);
        var motor = Motor2(screen, ImageAttributes.Category.Euros, 2);
        var resources = motor.GetComponent<Contents.Motors.Motor2.M2ResourcesManager>();
        // The motor itself runs the dependencies' coroutines.
        Set(motor.GetComponent<Contents.Motors.Motor2.M2Dependencies>(), "_coroutineHolder", motor);
        // Builds a dot with its image, its transform and a letter text.
        GridDot Dot(string name)
        {
            var dot = Make<GridDot>(name);
            Set(dot, "_dotImage", dot.gameObject.AddComponent<Image>());
            Set(dot, "_dotTransform", dot.GetComponent<RectTransform>());
            Set(dot, "_dotText", Make<TMPro.TextMeshProUGUI>("letter", dot.transform));
            return dot;
        }
        var grid = Make<CoordinatesGrid>("coordinates grid");
        Set(grid, "_dotPreset", Dot("dot").gameObject);
        Set(grid, "_dotsParent", Make<RectTransform>("dots"));
        foreach (var axis in new[] { "_linesAxisX", "_linesAxisY" })
        {
            // Thirteen lines on each axis, indexed by coordinate, so line x passes through every
            // dot whose x coordinate is x.
            var lines = new CoordinatesGrid.GridLine[13];
            for (int i = 0; i < lines.Length; i++)
            {
                // Each line is worked on as an object and written back into the array, so the
                // image set on it reaches the stored element.
                object line = lines[i];
                Set(line, "_lineImage", Make<Image>(axis + i));
                lines[i] = (CoordinatesGrid.GridLine)line;
            }
            Set(grid, axis, lines);
        }
        Set(resources, "_coordinatesGridScript", grid);
        Set(resources, "_previewDot", Dot("preview"));
        // The motor's two coordinate inputs.
        var coordinates = motor.MultipleInputField.Inputs;
        motor.gameObject.SetActive(true);

        // Two numbers go into the coordinate fields and one goes into the screen's field; one
        // frame passes before the click so the typed text is taken.
        void Submit(params int[] answer)
        {
            if (answer.Length == 2)
                for (int i = 0; i < 2; i++)
                    coordinates[i].InputField.Text = answer[i].ToString();
            else
                screen.UI.InputField.Text = answer[0].ToString();
            Runtime.RunFrames(1);
            screen.UI.SubmitButton.OnPointerClick(null);
        }
        // Lets the right answer's feedback play out, then finishes queued animations and the
        // expression so the next statement loads.
        void Next()
        {
            Runtime.RunSeconds(2f);
            screen.EndQueuedAnimations();
            screen.EndExpression();
            Runtime.RunFrames(2);
            screen.EndQueuedAnimations();
        }

        // Variation 619 begins with the coordinates of dot A, the grid's only dot.
        Runtime.RunFrames(2);
        Assert.True(Runtime.RunUntil(() => Core.Others.SessionController.CurrentActivity.max_duration > 0, 10f));
        screen.EndQueuedAnimations();
        // The statement shows its id as its text.
        Assert.Equal("C298", screen.Statement);
        // Assert.Single returns the only dot, so A can be checked directly.
        GridDot a = Assert.Single(grid.InstantiatedDots);
        Assert.Equal("A", a.DotText.text);

        // Wrong coordinates are refused and the help flashes the lines through A.
        Image column = grid.LinesAxisX[(int)a.DotPosition.x].LineImage;
        // y + 1 is always wrong, so the second coordinate is refused.
        Submit((int)a.DotPosition.x, (int)a.DotPosition.y + 1);
        Assert.Equal(Color.red, coordinates[1].BackgroundImage.color);
        // The refused field turns back to white within 5 seconds.
        Assert.True(Runtime.RunUntil(() => coordinates[1].BackgroundImage.color == Color.white, 5f));
        screen.EndExpression();
        // The help highlights the line through A in yellow.
        Assert.Equal(Color.yellow, column.color);
        Assert.Equal(1, motor.CurrentStep);

        // The right ones are accepted, and B at a given distance from A follows.
        Submit((int)a.DotPosition.x, (int)a.DotPosition.y);
        Assert.True(screen.Bar.TotalProgress > 0f);
        Next();
        Assert.Equal("C306", screen.Statement);
        // B is the second dot placed.
        GridDot b = grid.InstantiatedDots[1];
        Submit((int)b.DotPosition.x, (int)b.DotPosition.y);
        Next();

        // C on B's column, then the distance from B to C, typed in the motor's own field.
        Assert.Equal("C297", screen.Statement);
        GridDot c = grid.InstantiatedDots[2];
        // C shares B's x coordinate, so they stand on the same column.
        Assert.Equal(b.DotPosition.x, c.DotPosition.x);
        Submit((int)c.DotPosition.x, (int)c.DotPosition.y);
        Next();
        Assert.Equal("C307", screen.Statement);
        // On one column the distance is the difference of the y values: B at y 3 and C at y 8 are
        // 5 apart.
        Submit((int)Mathf.Abs(b.DotPosition.y - c.DotPosition.y));
        Assert.Equal(Color.green, ((Image)Get(motor, "_inputFieldBackground")).color);
        Next();

        // The queue starts again on a cleared grid.
        Assert.Equal("C298", screen.Statement);
        // After the queue restarts, only A is left on the grid.
        Assert.Single(grid.InstantiatedDots);
    }

    /// <summary>
    /// Motor 2's scene, its object still inactive: the truck's animation, the motor with its
    /// dependencies, resources, images, result panel and inputs (its own field, a fraction, two
    /// coordinates and a custom one).
    /// </summary>
    private static Motor2Controller Motor2(Screen screen, ImageAttributes.Category category, int integer)
    {
        // The truck's director is added to the queue's list of animations to trigger.
        var truck = new GameObject("truck");
        truck.AddComponent<Animator>();
        ((List<AnimationObjectBase>)Get(AnimationsQueueController.Instance, "_animationsToTrigger")).Add(truck.AddComponent<FallingObjectDirector>());
        Keyboard();
        var zone = new GameObject("zone");
        zone.SetActive(false);
        // The UI exposes its manipulative zone through a read-only property, so the value is
        // written to that property's backing field.
        Set(screen.UI, "<ManipulativeZoneController>k__BackingField", zone.AddComponent<Core.ManipulativeZone.ManipulativeZoneController>());

        var motorObject = new GameObject("Motor2");
        // Left inactive; the calling test activates it once its own fields are set.
        motorObject.SetActive(false);
        var motor = motorObject.AddComponent<Motor2Controller>();
        var dependencies = motorObject.AddComponent<Contents.Motors.Motor2.M2Dependencies>();
        var resources = motorObject.AddComponent<Contents.Motors.Motor2.M2ResourcesManager>();
        Set(dependencies, "_imageGenerator", Pictures(motorObject, category, integer));
        Set(dependencies, "_numberGenerator", motorObject.AddComponent<NumberGenerator>());
        Set(dependencies, "_resources", resources);
        Set(dependencies, "_motorController", motor);
        var grid = Make<GridLayoutGroup>("grid");
        Set(resources, "_gridLayout", grid);
        var imagePrefab = new GameObject("image prefab", typeof(RectTransform));
        imagePrefab.AddComponent<Image>();
        Set(motor, "_imagePrefab", imagePrefab);
        Set(motor, "_imageContainerPrefab", Make<Image>("image container"));
        // Four images, each named after the field it fills.
        foreach (var image in new[] { "_centerImg", "_secondaryImage", "_secondaryImage_2", "_inputFieldBackground" })
            Set(motor, image, Make<Image>(image));
        Set(motor, "_whiteBackground", new GameObject("white background"));
        var resultPanel = new GameObject("result panel", typeof(RectTransform));
        // The result text sits inside a background, which sits inside the result panel.
        var result = Make<TMPro.TextMeshProUGUI>("result", Make<Image>("result background", resultPanel.transform).transform);
        Set(motor, "_resultShowEnd", result);
        var fraction = motorObject.AddComponent<Contents.Motors.Motor2.InteractiveFraction>();
        // Builds an input field with events, under the motor object, holding its own attached
        // text.
        QuavezoInputField Field(string name)
        {
            var field = WithEvents(Make<QuavezoInputField>(name, motorObject.transform));
            Set(field, "_attachedText", Make<TMPro.TextMeshProUGUI>("text", field.transform));
            return field;
        }
        foreach (var part in new[] { "_numerator", "_denominator" })
        {
            // Each part's properties are read, filled, and written back to the fraction.
            object properties = Get(fraction, part);
            Set(properties, "_backgroundImage", Make<Image>(part));
            Set(properties, "_inputField", Field(part));
            Set(properties, "_resultBackground", Make<Image>(part + " result"));
            Set(fraction, part, properties);
        }
        Set(fraction, "_parentGridLayout", Make<GridLayoutGroup>("fraction"));
        Set(motor, "_interactiveFraction", fraction);
        var coordinates = motorObject.AddComponent<Contents.Motors.Motor2.MultipleInputFields>();
        var inputs = new Contents.Motors.Motor2.MultipleInputFields.InputProperties[2];
        for (int i = 0; i < inputs.Length; i++)
        {
            object input = inputs[i];
            Set(input, "_inputField", Field("coordinate " + i));
            Set(input, "_backgroundImage", Make<Image>("coordinate background " + i));
            Set(input, "_resultText", Make<TMPro.TextMeshProUGUI>("coordinate result " + i));
            Set(input, "_resultBackground", Make<Image>("coordinate result background " + i));
            inputs[i] = (Contents.Motors.Motor2.MultipleInputFields.InputProperties)input;
        }
        Set(coordinates, "_inputs", inputs);
        Set(coordinates, "_resultInput", new GameObject("coordinates result"));
        Set(motor, "_multipleInputField", coordinates);
        // Empty parents for the fraction, the coordinate inputs and the custom field.
        foreach (var parent in new[] { "_interactiveFractionParent", "_multipleInputFields", "_customInputFieldParent" })
            Set(resources, parent, new GameObject(parent));
        var custom = motorObject.AddComponent<Contents.Motors.Motor2.CustomInputField>();
        Set(custom, "_inputBackground", Make<Image>("custom background"));
        Set(custom, "_inputField", Field("custom"));
        Set(motor, "_customInputField", custom);
        Set(motor, "_dependencies", dependencies);
        Set(motor, "_activityUI", screen.UI);
        // One step and one help per statement.
        SetSteps(motor, 1, 1);
        return motor;
    }

    /// <summary>The player drags a ball from where it is and lets it go at the given point.</summary>
    private static void Drag(BallController ball, Vector3 to)
    {
        var draggable = ball.GetComponent<DraggableGameObject>();
        // The ball's position and the target are both turned into screen points through the main
        // camera.
        var from = Camera.main.WorldToScreenPoint(ball.transform.position);
        to = Camera.main.WorldToScreenPoint(to);
        // The events are sent in the order a real press, drag and release produce, with the
        // release at the target.
        draggable.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null) { position = from });
        draggable.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = from });
        draggable.OnDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = to });
        draggable.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null) { position = to });
        draggable.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = to });
    }

    /// <summary>The steps and helps the motor's scene gives each statement.</summary>
    private static void SetSteps(Applet applet, int steps, int helps)
    {
        // The parameters are read, their step and help counts changed, and then written back to
        // the applet.
        object parameters = Get(applet, "_nonHyperstepsAppletParameters");
        Set(parameters, "_maxSteps", steps);
        Set(parameters, "_maxHelps", helps);
        Set(applet, "_nonHyperstepsAppletParameters", parameters);
    }

    private static TextTranslator Label(string name, Transform parent)
    {
        var label = new GameObject(name, typeof(RectTransform));
        label.transform.SetParent(parent);
        // A TextTranslator on an object that already holds a TextMeshPro text.
        label.AddComponent<TMPro.TextMeshProUGUI>();
        return label.AddComponent<TextTranslator>();
    }

    private static Screen ActivityScreen(string scene, int variation)
    {
        Backend.Server.EnsureStarted();
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        // Each seeded text's English translation is its own id.
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(
            new[] { "S815", "S820", "S1353", "S1354", "C131" }.Select(id => new Core.TranslationModule.Entities.TextTranslatorEntity { id = id, engTraduction = id }).ToArray(), null);
        new GameObject("queue").AddComponent<AnimationsQueueController>();
        var audios = new GameObject("audios");
        audios.SetActive(false);
        // The audio wrapper gets two right-answer clips and one error clip while inactive.
        Set(audios.AddComponent<AppletAudiosWrapper>(), "_correctClips", new[] { new AudioClip(), new AudioClip() });
        Set(audios.GetComponent<AppletAudiosWrapper>(), "_errorClips", new[] { new AudioClip() });
        audios.SetActive(true);
        var testing = new GameObject("TestingSession").AddComponent<TestingSession>();
        Runtime.Step();
        // Starts the given scene at its variation.
        testing.StartActivity(scene, 1, variation);

        return ActivityScreen();
    }

    /// <summary>The motors' picture catalogue with one picture in the given category.</summary>
    private static ImageAttributes Pictures(GameObject owner, ImageAttributes.Category category, int integer = 0)
    {
        // Directory.CreateDirectory does nothing if the folder already exists, so every test can
        // call this.
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.streamingAssetsPath, "Linux", "motores"));
        // One picture tagged with the category and holding the given integer.
        var picture = new ImageAttributes.Picture { _imageName = "picture", _integer = integer, _tags = new[] { category } };
        var images = owner.AddComponent<ImageAttributes>();
        Set(images, "_pictures", new[] { picture });
        // The same picture is also the default, so a failed lookup still returns it.
        Set(images, "_defaultPicture", picture);
        return images;
    }
}
