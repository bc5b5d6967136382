/*
 * Builds number-series exercises: the learner sees a generated sequence and types the missing
 * value. The constructor maps each variation ID to an array of series generators.
 * GenerateVariation picks one generator from that array at random, shows the text of the series it
 * returns and uses the series' result as the answer. The generators are created once per block
 * instance and reused for every statement.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.Commons.Series;
using UnityEngine;
using NumericSerie = Contents.Motors.Commons.Series.NumericSerieGenerator.NumericSerie;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Directa de 10 en 10 y de 100 en 100 (progresiones aritméticas)
    /// </summary>
    public class B6VariationBlock : M2VariationBlock
    {
        /// <summary>
        /// Translated statement text shown for every variation.
        /// </summary>
        private const string STATEMENT_ID = "S3239";
    
        /// <summary>
        /// Maps each variation ID to its candidate generators; filled in the constructor and read
        /// only by GenerateVariation.
        /// </summary>
        private Dictionary<string, NumericSerieGenerator[]> _variationsData;
        
        /// <summary>
        /// Runs the base constructor first, then fills the variation map.
        /// </summary>
        public B6VariationBlock() : base()
        {
            // Array sizes differ: "418" and "419" hold five generators, "429" six and the others
            // three. Each generator's chance per statement is therefore one over its array's
            // length.
            Dictionary<string, NumericSerieGenerator[]> variationsData = new Dictionary<string, NumericSerieGenerator[]>();
            
            //Achieve +1, +2, +3, +5 or +10 numbers in less than 5 iterations
            variationsData.Add
            (
                "418", new[]
                {
                    new SimpleOperation(1, 5, (NumericSerieGenerator.OperationType.Increment, 1), NumericSerieGenerator.RoundType.None),
                    new SimpleOperation(1, 5, (NumericSerieGenerator.OperationType.Increment, 2), NumericSerieGenerator.RoundType.None),
                    new SimpleOperation(1, 5, (NumericSerieGenerator.OperationType.Increment, 3), NumericSerieGenerator.RoundType.None),
                    new SimpleOperation(1, 5, (NumericSerieGenerator.OperationType.Increment, 5), NumericSerieGenerator.RoundType.Five),
                    new SimpleOperation(1, 5, (NumericSerieGenerator.OperationType.Increment, 10), NumericSerieGenerator.RoundType.Ten),
                }
            );

            //+ and - by 1 and 10, by this order and in 10 or less iterations
            variationsData.Add
            (
                "419", new NumericSerieGenerator[]
                {
                    new Repetition(3, 7, 1, 10),
                    new Repetition(3, 7, 10, 20),
                    new BinaryRepetition(2),
                    new BinaryRepetition(3),
                    new NumberShifting(3)
                }
            );

            //series in 10 and 11 iterations
            variationsData.Add
            (
                "421", new NumericSerieGenerator[]
                {
                    new SimpleOperation(5, 10, (NumericSerieGenerator.OperationType.Increment, 10), NumericSerieGenerator.RoundType.Ten),
                    new CombinedOperation(1, 10, (NumericSerieGenerator.OperationType.Increment, 3), (NumericSerieGenerator.OperationType.Decrement, 2)),
                    new FibonacciRepetition(5, 1, 6)
                }
            );
            
            //+ and - on 8 iterations and + and - with large steps and swings on the next ones
            variationsData.Add
            (
                "423", new NumericSerieGenerator[]
                {
                    new BackAndForth(3, 1, 10),
                    new CombinedOperation(10, 20, (NumericSerieGenerator.OperationType.Increment, 5), (NumericSerieGenerator.OperationType.Decrement, 2)),
                    new FibonacciRepetition(5, 3, 6)
                }
            );
            
            //kindda + and - by 1, 2, 3, 4, 5, 25, 30 and 5x2-1 and 2x3-1 within 13 iterations
            variationsData.Add
            (
                "425", new NumericSerieGenerator[]
                {
                    new SimpleOperation(3, 5, (NumericSerieGenerator.OperationType.Increment, 25), NumericSerieGenerator.RoundType.Five),
                    new CombinedOperation(10, 20, (NumericSerieGenerator.OperationType.Increment, 5), (NumericSerieGenerator.OperationType.Increment, 3)),
                    new CombinedOperation(10, 20, (NumericSerieGenerator.OperationType.Multiply, 2), (NumericSerieGenerator.OperationType.Decrement, 1))
                }
            );

            //small swings and + and - by 1-4 between 80-90 numbers in 10 iterations
            variationsData.Add
            (
                "427", new NumericSerieGenerator[]
                {
                    new BackAndForth(3, 80, 90),
                    new BackAndForth(4, 80, 90),
                    new NumberShifting(3)
                }
            );

            //kindda fibonacci and operations up to 20 between 70 and 90 within 16 iterations
            variationsData.Add
            (
                "429", new NumericSerieGenerator[]
                {
                    new FibonacciRepetition(5, 10, 13),
                    new CombinedOperation(10, 20, (NumericSerieGenerator.OperationType.Multiply, 3), (NumericSerieGenerator.OperationType.Decrement, 1)),
                    new CombinedOperation(10, 20, (NumericSerieGenerator.OperationType.Multiply, 3), (NumericSerieGenerator.OperationType.Decrement, 5)),
                    new SimpleOperation(1, 10, (NumericSerieGenerator.OperationType.Increment, 7), NumericSerieGenerator.RoundType.None),
                    new SimpleOperation(70, 90, (NumericSerieGenerator.OperationType.Decrement, 9), NumericSerieGenerator.RoundType.None),
                    new NumberShifting(3)
                }
            );
            
            // The field is assigned only after every entry has been added.
            _variationsData = variationsData;
        }

        /// <summary>
        /// Prepares a statement for the iteration it's requested based on the received variation.
        /// </summary>
        /// <param name="variation">The variation of the statement that will be prepared</param>
        /// <returns>A statement ready to be processed by the motor</returns>
        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();
            // The statement text is the same whatever the variation.
            MotorController.SetStatementText(STATEMENT_ID);

            // The int Range excludes its upper bound, so any index of the array can be drawn; an
            // unlisted ID throws KeyNotFoundException.
            NumericSerie serie = _variationsData[variation][UnityEngine.Random.Range(0, _variationsData[variation].Length)].GenerateSerie();
            // The displayed series and the expected answer come from the same NumericSerie, so
            // they always match.
            Resources.VariationText.text = serie.GENERATED_SERIE;
            statement.SetResults(new SingleIntResult(serie.RESULT));

            // Font size is inversely proportional to text length: 12 characters give 200, 24 give
            // 100 and 6 give 400, so longer series shrink to fit.
            Resources.VariationText.fontSize = 200f * (12f / Resources.VariationText.text.Length);
            
            return statement;
        }
    }
}
