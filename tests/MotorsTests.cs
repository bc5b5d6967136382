using System.Linq;
using Contents.Motors.Commons;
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
}
