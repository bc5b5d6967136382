using System.Linq;
using Contents.AppletControllers.A103;
using Contents.AppletControllers.A146;
using UnityEngine;
using Xunit;

// Applet controllers: the statements each applet generates and how it checks the answers.
public class AppletsTests
{
    public AppletsTests()
    {
        Runtime.Reset();
    }

    [Fact]
    public void A146SumIsGeneratedAndEstimatesAreGraded()
    {
        var generator = new NumberGeneratorSum(new Vector2Int(0, 50), new Vector2Int(10, 30), new Vector2Int(10, 40));
        var (value, text) = generator.GenerateValues();
        var addends = text.Split('+').Select(s => int.Parse(s.Trim())).ToArray();
        Assert.Equal(value, addends[0] + addends[1]);

        var validator = new StatementValidator();
        validator.SetEstimationParameters(0.025f, 0.05f);
        // A 0..50 line at relation 0.1 gives a tolerance of 2.5 for good and 1.25 for great.
        validator.CorrectEstimation(value + 0.5f, value, new Vector2Int(0, 50), 0.1f);
        Assert.Equal(StatementValidator.EstimationType.GREAT, validator.EstimationCorrection);
        validator.CorrectEstimation(value + 2f, value, new Vector2Int(0, 50), 0.1f);
        Assert.Equal(StatementValidator.EstimationType.GOOD, validator.EstimationCorrection);
        validator.CorrectEstimation(value + 10f, value, new Vector2Int(0, 50), 0.1f);
        Assert.Equal(StatementValidator.EstimationType.BAD, validator.EstimationCorrection);
    }

    [Fact]
    public void A103DivisionHasARemainderAndDecomposesIntoItsDividend()
    {
        var generator = new Contents.AppletControllers.A103.StatementGenerator();
        for (int i = 0; i < 20; i++)
        {
            var statement = generator.GenerateStatement(1);
            Assert.Equal(ActivityMode.Given, statement.ActivityMode);
            Assert.InRange(statement.Reminder, 1, statement.Divisor - 1);
            Assert.Equal(statement.Dividend, statement.Divisor * statement.Quotient + statement.Reminder);

            var terms = A103Utils.GetValuesFromString(generator.GetDecomposition(statement, 0));
            Assert.Equal(statement.Dividend, terms.Sum());
            // Every term but the last is a multiple of the divisor; the last carries the remainder.
            Assert.All(terms.Take(terms.Count - 1), t => Assert.Equal(0, t % statement.Divisor));
            Assert.Equal(statement.Reminder, terms.Last() % statement.Divisor);
        }
    }
}
