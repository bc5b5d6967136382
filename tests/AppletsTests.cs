/*
 * Exercises applet controllers directly, without loading their scenes. Each test builds a
 * generator, validator, panel or metrics handler, fills its private serialized fields by
 * reflection, then checks the statements produced or the grading returned. Randomly generated
 * statements are checked against arithmetic identities over repeated draws, and validators at the
 * edges between accepted and rejected answers. Fixed packs and hand-built statements are checked
 * against their exact texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contents.AppletControllers.A102;
using Contents.AppletControllers.A103;
using Contents.AppletControllers.A146;
using Contents.AppletControllers.C40;
using Contents.AppletControllers.CalculatorOperations;
using Contents.AppletControllers.DistributionDivision;
using Contents.Widgets.CityBuilder;
using TMPro;
using Utils;
using UnityEngine;
using Xunit;

// Applet controllers: the statements each applet generates and how it checks the answers.
public class AppletsTests : SceneTest
{
    public AppletsTests()
    {
        // xUnit creates a new instance of the class for every test, so this reset runs before each
        // one.
        Runtime.Reset();
    }

    [Fact]
    public void A146SumIsGeneratedAndEstimatesAreGraded()
    {
        // The test relies only on the returned text being integers around a plus sign whose first
        // two parts add up to the returned value.
        var generator = new NumberGeneratorSum(new Vector2Int(0, 50), new Vector2Int(10, 30), new Vector2Int(10, 40));
        var (value, text) = generator.GenerateValues();
        // Only the first two parts are summed, so the text is expected to hold a single plus sign.
        // Parsing throws if a part is not an integer.
        var addends = text.Split('+').Select(s => int.Parse(s.Trim())).ToArray();
        Assert.Equal(value, addends[0] + addends[1]);

        var validator = new StatementValidator();
        // Against the 50-unit line, 0.025 gives 1.25 and 0.05 gives 2.5, the great and good
        // tolerances worked out in the comment below.
        validator.SetEstimationParameters(0.025f, 0.05f);
        // A 0..50 line at relation 0.1 gives a tolerance of 2.5 for good and 1.25 for great.
        validator.CorrectEstimation(value + 0.5f, value, new Vector2Int(0, 50), 0.1f);
        // Off by 0.5, inside the 1.25 great band.
        Assert.Equal(StatementValidator.EstimationType.GREAT, validator.EstimationCorrection);
        // Off by 2: outside the 1.25 great band but inside the 2.5 good band.
        validator.CorrectEstimation(value + 2f, value, new Vector2Int(0, 50), 0.1f);
        Assert.Equal(StatementValidator.EstimationType.GOOD, validator.EstimationCorrection);
        // Off by 10, beyond both bands.
        validator.CorrectEstimation(value + 10f, value, new Vector2Int(0, 50), 0.1f);
        Assert.Equal(StatementValidator.EstimationType.BAD, validator.EstimationCorrection);
    }

    [Fact]
    public void A103DivisionHasARemainderAndDecomposesIntoItsDividend()
    {
        var generator = new Contents.AppletControllers.A103.StatementGenerator();
        // One random draw could pass by chance, so twenty statements at level 1 are checked.
        for (int i = 0; i < 20; i++)
        {
            var statement = generator.GenerateStatement(1);
            Assert.Equal(ActivityMode.Given, statement.ActivityMode);
            // The range 1 to Divisor - 1 requires a nonzero remainder smaller than the divisor, so
            // a statement that divides evenly fails here.
            Assert.InRange(statement.Reminder, 1, statement.Divisor - 1);
            // This is the division identity, as in 213 = 7 * 30 + 3.
            Assert.Equal(statement.Dividend, statement.Divisor * statement.Quotient + statement.Reminder);

            // GetDecomposition at index 0 returns a string that A103Utils parses back into integer
            // terms, and their sum must give back the dividend.
            var terms = A103Utils.GetValuesFromString(generator.GetDecomposition(statement, 0));
            Assert.Equal(statement.Dividend, terms.Sum());
            // Every term but the last is a multiple of the divisor; the last carries the remainder.
            Assert.All(terms.Take(terms.Count - 1), t => Assert.Equal(0, t % statement.Divisor));
            Assert.Equal(statement.Reminder, terms.Last() % statement.Divisor);
        }
    }

    [Fact]
    public void A104DigitSplitStillSumsToTheDividendAfterACarry()
    {
        // 213 by 7: 200 carries 4 into 10, and 14 divides evenly; the last 3 joins the 14 alone.
        var statement = new Contents.AppletControllers.A103.StatementGenerator.Statement { Dividend = 213, Divisor = 7, Quotient = 30, Reminder = 3 };
        // GenerateA104Decompositions returns decompositions keyed by DecompositionSystem, and only
        // the Second entry is checked.
        var split = new Contents.AppletControllers.A103.StatementGenerator().GenerateA104Decompositions(statement)[DecompositionSystem.Second];
        // 196 = 7 * 28 and 17 = 7 * 2 + 3, so the split keeps the quotient 30 and the remainder 3.
        Assert.Equal("213 = 196 + 17", split);
    }

    [Fact]
    public void C40ColourCopyIsRightOnlyWhenEveryBrickMatches()
    {
        // The target has two solid bricks and a hidden third slot.
        var target = Model(BrickColoursOptions.Red, BrickColoursOptions.Blue, null);
        // The type is looked up by its full name in the assembly of Model3DValidator. The true
        // argument lets Activator use a non-public constructor, and the instance is then used
        // through the base type.
        var validator = (Model3DValidator)Activator.CreateInstance(
            typeof(Model3DValidator).Assembly.GetType("Contents.AppletControllers.C40.Model3DColorValidator"), true);

        var copy = Model(BrickColoursOptions.Red, BrickColoursOptions.Blue, null);
        // ValidateModels takes a list of targets; with one target, the copy has to match that one.
        Assert.True(validator.ValidateModels(new List<Model3D> { target }, copy));
        Assert.Empty(validator.GetWgrongBricks(target, copy));

        // A wrong colour on brick 1 and a brick placed where the target has none.
        var wrong = Model(BrickColoursOptions.Red, BrickColoursOptions.Red, BrickColoursOptions.Blue);
        Assert.False(validator.ValidateModels(new List<Model3D> { target }, wrong));
        // The expected ids 1 and 2 are the positions of the two mismatches. Brick 0, red in both
        // models, is not reported.
        Assert.Equal(new[] { 1, 2 }, validator.GetWgrongBricks(target, wrong).Select(b => b.Id));
    }

    /// <summary>A 2x2 model whose bricks have these colours; null leaves the brick hidden.</summary>
    private static Model3D Model(params BrickColoursOptions?[] colours)
    {
        var model = ScriptableObject.CreateInstance<Model3D>();
        // A null colour becomes a Hidden brick with the Any colour rather than a solid brick with
        // a colour of its own.
        var bricks = colours.Select(c => new BrickModelParams
        {
            _brickAspect = c == null ? BrickAspects.Hidden : BrickAspects.Solid,
            _brickColor = c ?? BrickColoursOptions.Any
        }).ToList();
        // The brick list is a private field, so it is written by reflection. If _brickModelParams
        // were renamed, GetField would return null and SetValue would throw.
        typeof(Model3D).GetField("_brickModelParams", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, bricks);
        return model;
    }

    [Fact]
    public void A70QuestionsAreRightOnlyWithTheResultsOfTheDivision()
    {
        // 50 elements shared among 4 robots: 12 each, 48 handed out, 2 left.
        var division = new DDOperation(50, 4);
        var panel = new GameObject("questions").AddComponent<A70QuestionsPanel>();
        var questions = new[] { Question(), Question(), Question() };
        // The questions are set before the parameters. The asserts below treat question i as
        // answering parameter i, with 48, 2 and 12 as the right answers.
        Set(panel, "_questionPanels", questions);
        panel.SetQuestionParameters(new[]
        {
            new A70QuestionsPanel.QuestionParameters(division.Dividend - division.Remainder, "S1", A70QuestionsPanel.QuestionType.TotalDistributedElements),
            new A70QuestionsPanel.QuestionParameters(division.Remainder, "S2", A70QuestionsPanel.QuestionType.Remainder),
            new A70QuestionsPanel.QuestionParameters(division.Coefficient, "S3", A70QuestionsPanel.QuestionType.ElementsPerRobot)
        });
        // New input fields are empty, so the panel reports them unfilled.
        Assert.False(panel.AreInputsFilled);

        questions[0].InputField.Text = "48";
        questions[1].InputField.Text = "2";
        // 13 is one more than the 12 per robot, so every field is filled but not every answer is
        // right.
        questions[2].InputField.Text = "13";
        Assert.True(panel.AreInputsFilled);
        Assert.False(panel.AreAllResultsCorrect);

        questions[2].InputField.Text = "12";
        Assert.True(panel.AreAllResultsCorrect);

        // A solved question shows its result in colour and stays right.
        questions[1].ClearText();
        questions[1].Solve();
        // RemoveColorText strips the colour markup, leaving the bare remainder.
        Assert.Equal("2", questions[1].InputField.Text.RemoveColorText());
        Assert.True(panel.AreAllResultsCorrect);
    }

    [Fact]
    public void A162PowersOnThePageStayInAscendingOrderOfTheirValue()
    {
        var page = new GameObject("page").AddComponent<PageResults>();
        var preset = new GameObject("entry").AddComponent<TextMeshProUGUI>();
        // The preset is inactive like a prefab, so the activeSelf check below shows that each
        // entry is activated when it is created.
        preset.gameObject.SetActive(false);
        Set(page, "_textPreset", preset);
        // The parent object is created with a RectTransform so that the field gets the component
        // type it holds.
        Set(page, "_entriesParent", new GameObject("entries", typeof(RectTransform)).GetComponent<RectTransform>());

        page.AddLogEntry(new PowerRepresentation(2, 5));
        page.AddLogEntry(new PowerRepresentation(3, 2));
        page.AddLogEntry(new PowerRepresentation(10, 1));

        // 3^2 = 9 < 10^1 = 10 < 2^5 = 32, whatever order they were entered in.
        var values = page.InstantiatedEntries.Select(e => e.text.Substring(e.text.LastIndexOf('=') + 1).Trim()).ToArray();
        Assert.Equal(new[] { "9", "10", "32" }, values);
        Assert.All(page.InstantiatedEntries, e => Assert.True(e.gameObject.activeSelf));

        // ClearPage has to empty InstantiatedEntries as well as the page.
        page.ClearPage();
        Assert.Empty(page.InstantiatedEntries);
    }

    [Fact]
    public void A102PackFiveGivesSixDistinctSubtractionsAcrossTheCategories()
    {
        var categories = A102Categories();
        var generator = new GameObject("generator").AddComponent<A102StatementGenerator>();
        // Pack 5 yields six subtractions, two of them Mental, as the asserts below require.
        generator.InitializePack(5);
        var statement = generator.GenerateStatement(categories[0]);

        Assert.Equal(6, statement.Operations.Length);
        // Distinct over the operand pairs shows that no exercise repeats within the statement.
        Assert.Equal(6, statement.Operations.Select(o => (o.operandA, o.operandB)).Distinct().Count());
        // Two Mental operations, the same number as the Mental categories in the ring.
        Assert.Equal(2, statement.Operations.Count(o => o.type == A102StatementGenerator.OperationType.Mental));
        Assert.All(statement.Operations, o =>
        {
            Assert.Equal(A102StatementGenerator.OperationSign.Rest, o.operationSign);
            Assert.Equal(o.operandA - o.operandB, o.result);
            // The text ends at '= ' and leaves the result out.
            Assert.Equal($"{o.operandA} - {o.operandB} = ", o.text);
        });
        // Generating the statement leaves every category active.
        Assert.All(categories, c => Assert.True(c.gameObject.activeSelf));
    }

    // The six categories of the round, chained in a ring as the scene links them.
    static MillionaireOperationCategory[] A102Categories()
    {
        // The types repeat every three, so categories 0 and 3 are Calculator, 1 and 4 Write, and 2
        // and 5 Mental.
        var types = new[] { A102StatementGenerator.OperationType.Calculator, A102StatementGenerator.OperationType.Write, A102StatementGenerator.OperationType.Mental };
        var categories = Enumerable.Range(0, 6).Select(i => new GameObject("category " + i).AddComponent<MillionaireOperationCategory>()).ToArray();
        for (int i = 0; i < 6; i++)
        {
            Set(categories[i], "_operationType", types[i % 3]);
            // (i + 1) % 6 links category 5 back to 0, which closes the ring.
            Set(categories[i], "_nextOperationType", categories[(i + 1) % 6]);
        }
        return categories;
    }

    [Fact]
    public void A102PackTwentyOneLaysItsFixedExercisesInItsOwnOrder()
    {
        var generator = new GameObject("generator").AddComponent<A102StatementGenerator>();
        // Pack 21 holds fixed exercises, so exact texts are asserted instead of identities.
        generator.InitializePack(21);
        var operations = generator.GenerateStatement(A102Categories()[0]).Operations;

        Assert.Equal("435 + 177 = ", operations[1].text);
        Assert.Equal("805 - 467 = ", operations[2].text);
        // 435 + 177 = 612, the stored result of the addition at position 1.
        Assert.Equal(612, operations[1].result);
    }

    [Fact]
    public void A70MetricsTellAnOperationSolvedWithTheStrategyHelpFromOneSolvedAlone()
    {
        var metrics = new A70MetricsHandler();
        // One slip in the operation, the strategy help given after it, one slip adding coefficients.
        metrics.TriggerAction(A70Metric.MetricAction.MistakeInOperation);
        metrics.TriggerAction(A70Metric.MetricAction.StrategyHelpByError);
        metrics.TriggerAction(A70Metric.MetricAction.ErrorAddingCoefficients);
        // Each statement is closed with FinishedStatement before its metric string is read as a
        // whole.
        metrics.TriggerAction(A70Metric.MetricAction.FinishedStatement);
        Assert.Equal("0-0-0-1-0-0-0-1-0-1-0-0-12", metrics.CreateMetricsDictionary(default).metric);

        // The next statement starts clean and is solved alone; a failed division question with one slip counts half.
        metrics.TriggerAction(A70Metric.MetricAction.ResetStatement);
        metrics.TriggerAction(A70Metric.MetricAction.FailedDivisionQuestion);
        metrics.TriggerAction(A70Metric.MetricAction.ErrorInDivisionQuestion);
        metrics.TriggerAction(A70Metric.MetricAction.FinishedStatement);
        Assert.Equal("1-0-0-1-0-0-1-1-0-1-1-0-12", metrics.CreateMetricsDictionary(default).metric);
    }

    private static A70Question Question()
    {
        var fieldObject = new GameObject("field");
        fieldObject.SetActive(false);
        // The object is inactive when the component is added, so Unity holds back Awake until
        // reactivation. By then _attachedText is in place.
        var field = fieldObject.AddComponent<QuavezoInputField>();
        Set(field, "_attachedText", new GameObject("text").AddComponent<TextMeshProUGUI>());
        fieldObject.SetActive(true);

        // A70Question is created with new, and its label and input field are set through
        // reflection.
        var question = new A70Question();
        Set(question, "_textField", new GameObject("label").AddComponent<TextMeshProUGUI>());
        Set(question, "_inputField", field);
        return question;
    }

}
