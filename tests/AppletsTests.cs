using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contents.AppletControllers.A103;
using Contents.AppletControllers.A146;
using Contents.AppletControllers.C40;
using Contents.Widgets.CityBuilder;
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

    [Fact]
    public void C40ColourCopyIsRightOnlyWhenEveryBrickMatches()
    {
        var target = Model(BrickColoursOptions.Red, BrickColoursOptions.Blue, null);
        var validator = (Model3DValidator)Activator.CreateInstance(
            typeof(Model3DValidator).Assembly.GetType("Contents.AppletControllers.C40.Model3DColorValidator"), true);

        var copy = Model(BrickColoursOptions.Red, BrickColoursOptions.Blue, null);
        Assert.True(validator.ValidateModels(new List<Model3D> { target }, copy));
        Assert.Empty(validator.GetWgrongBricks(target, copy));

        // A wrong colour on brick 1 and a brick placed where the target has none.
        var wrong = Model(BrickColoursOptions.Red, BrickColoursOptions.Red, BrickColoursOptions.Blue);
        Assert.False(validator.ValidateModels(new List<Model3D> { target }, wrong));
        Assert.Equal(new[] { 1, 2 }, validator.GetWgrongBricks(target, wrong).Select(b => b.Id));
    }

    /// <summary>A 2x2 model whose bricks have these colours; null leaves the brick hidden.</summary>
    private static Model3D Model(params BrickColoursOptions?[] colours)
    {
        var model = ScriptableObject.CreateInstance<Model3D>();
        var bricks = colours.Select(c => new BrickModelParams
        {
            _brickAspect = c == null ? BrickAspects.Hidden : BrickAspects.Solid,
            _brickColor = c ?? BrickColoursOptions.Any
        }).ToList();
        typeof(Model3D).GetField("_brickModelParams", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, bricks);
        return model;
    }
}
