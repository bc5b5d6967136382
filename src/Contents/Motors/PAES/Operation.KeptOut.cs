/*
 * Base of the problem generators, created once per subclass and bound to a StatementBuilder
 * through Init. GenerateNewOperation fills Values with a random number for each Answer before
 * NONE, using the statement's ScriptableOperation ranges. It then lets the subclass compute C from
 * A and B, and passes the result to Dependencies when one is set. Values is reused, so each
 * statement overwrites the previous numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.Motors.PAES
{
    /// <summary>
    /// Base class for all config loaded problems. Easy to expand range of problems with this motor.
    /// </summary>
    public abstract class Operation
    {
        public abstract Types.OperationType OperationType { get; }

        public Dictionary<Types.Answer, float> Values { get; private set; } = new Dictionary<Types.Answer, float>();

        protected StatementBuilder StatementBuilder;
        public float Result {  get; private set; }

        public void Init(StatementBuilder statementBuilder)
        {
            StatementBuilder = statementBuilder;
        }

        public virtual void GenerateNewOperation(SerializedStatement statementData)
        {
            GenerateRandomNumbers(statementData);
            GenerateOperation(statementData.Operation.NumDecimals);
            // Runs last so dependencies see both the operands and C.
            if(StatementBuilder.Dependencies != null)
                StatementBuilder.Dependencies.UpdateDependencies(statementData, this);
        }

        private void GenerateRandomNumbers(SerializedStatement statementData)
        {
            foreach (Types.Answer value in Enum.GetValues(typeof(Types.Answer)))
            {
                // Stops at NONE, so only members declared before it get values.
                if (value == Types.Answer.NONE) break;
                
                if(Values.ContainsKey(value))
                    Values[value] = (float)Math.Round(RandomRangeValue(statementData.Operation, value), 2);
                else Values.Add(value, (float)Math.Round(RandomRangeValue(statementData.Operation, value), 2));
            }
        }

        /// <summary>
        /// Drops the randomly drawn C so each subclass can Add its own result without a
        /// duplicate-key exception.
        /// </summary>
        protected virtual void GenerateOperation(int numDecimals = 0)
        {
            Values.Remove(Types.Answer.C);
        }

        private float RandomRangeValue(ScriptableOperation operation, Types.Answer operator_Ans, bool opAnsReification = false, int numberOfDigits = 0)
        {
            float min = 0, max = 0, result = 0;
            float minIncrement = 0, maxIncrement = 0;

            // If both associations name the same answer, the first range wins; answers matching
            // neither keep the range 0..0.
            if (operator_Ans == operation.FirstAssociatedRandom)
            {
                min = operation.FirstRange.Begin;
                max = operation.FirstRange.End;
                if (operation.MultipyByFirst)
                {
                    // Adding the increment below scales the bounds, so range 2..9 with multiplier
                    // 10 becomes 20..90.
                    minIncrement = min * operation.FirstMultiplyer - min;
                    maxIncrement = max * operation.FirstMultiplyer - max;
                }
            }
            else if (operator_Ans == operation.SecondAssociatedRandom)
            {
                min = operation.SecondRange.Begin;
                max = operation.SecondRange.End;
                if (operation.MultipyBySecond)
                {
                    minIncrement = min * operation.SecondMultiplyer - min;
                    maxIncrement = max * operation.SecondMultiplyer - max;
                }
            }

            min += minIncrement;
            max += maxIncrement;

            // With NumDecimals above 0 a decimal is drawn, otherwise an integer; the caller then
            // rounds to two places.
            result = opAnsReification ? RandomInteger(min, max, numberOfDigits) :
                operation.NumDecimals > 0 && !opAnsReification ? (float)RandomDecimal(min, max, operation.NumDecimals) : RandomInteger(min, max);

            return result;
        }
        
        public float RandomDecimal(float min, float max, int numberOfDecimals)
        {
            // Draws in [min, max] and rounds up to a multiple of 10^-n: min 1, max 3, Random.value
            // 0.4321 and n 2 give 1.8642, then 1.87.
            var range = max - min;
            var arc = Random.value;
            var unboundNumber = (arc * range) + min;
            var increment = 1 / Math.Pow(10, numberOfDecimals);
            var hardBound = Math.Ceiling((double)unboundNumber / increment) * increment;
            return (float)hardBound;
        }

        public int RandomInteger(float min, float max, int numOfDigits = 0)
        {
            // Both bounds are truncated to int, and Unity's int Range excludes the upper bound, so
            // 2..9 yields 2 to 8.
            return Random.Range((int)min, (int)max);
        }
        
        public virtual void HelpAction() => StatementBuilder.EnablesAndUseSticker();
    }
}
