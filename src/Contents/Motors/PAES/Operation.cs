/*
 * Base of the PAES operations. GenerateNewOperation copies the asset's ranges and multipliers into
 * dictionaries keyed by answer slot and decides whether a random remainder applies. It then lets
 * the subclass fill Values through GenerateOperation and records the asked slot, which Result
 * reads. Init must supply the StatementBuilder before HelpAction runs, since subclasses call into
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.Motors.PAES
{
	public abstract class Operation
	{
		/// <summary>
		/// GenerateOperation reads the A and B keys, so the asset's two associated answers must be
		/// A and B.
		/// </summary>
		protected Dictionary<Types.Answer, RangeValue> _rangeRandomValues;
		protected Types.Answer _answer;
		private Dictionary<Types.Answer, float> _multiplyers;

		// Añadir un resto aleatorio para alumnado avanzado.
		protected bool _addRandom;
		
		public Dictionary<Types.Answer, float> Values { get; } = new Dictionary<Types.Answer, float>();

		public virtual int Helps { get; protected set; } = 1;
		public virtual int Steps { get; protected set; } = 1;
		
		public abstract Types.OperationType OperationType { get; }

		public void GenerateNewOperation(SerializedStatement statement)
		{
			// Rangos
			_rangeRandomValues = new Dictionary<Types.Answer, RangeValue>();
			// Dictionary.Add throws on a duplicate key, so FirstAssociatedRandom and
			// SecondAssociatedRandom must differ. Without DefineTwoParameters, the second slot
			// reuses the first range and multiplier.
			_rangeRandomValues.Add(statement.Operation.FirstAssociatedRandom, statement.Operation.FirstRange);
			_rangeRandomValues.Add(statement.Operation.SecondAssociatedRandom, statement.Operation.DefineTwoParameters ? statement.Operation.SecondRange : statement.Operation.FirstRange);
			
			// Multiplicadores
			_multiplyers = new Dictionary<Types.Answer, float>();
			_multiplyers.Add(statement.Operation.FirstAssociatedRandom, statement.Operation.FirstMultiplyer);
			_multiplyers.Add(statement.Operation.SecondAssociatedRandom, statement.Operation.DefineTwoParameters ? statement.Operation.SecondMultiplyer : statement.Operation.FirstMultiplyer);

			// Only the whole-number Division and Multiplication assets have AddReminder; the
			// decimal ones add none.
			_addRandom  = OperationType == Types.OperationType.Division       && statement.Operation is ScriptableDivision { AddReminder: true };
			_addRandom |= OperationType == Types.OperationType.Multiplication && statement.Operation is ScriptableMultiplication { AddReminder: true };
			
			// Result indexes Values by _answer, so it throws if the asked slot was never added,
			// for example R in decimal multiplication.
			GenerateOperation(statement.Operation.NumDecimals);
			_answer = statement.ValueAsking;
		}
		
		protected StatementBuilder StatementBuilder { get; private set; }
		public void Init(StatementBuilder paes)
		{
			StatementBuilder = paes;
		}
		
		protected virtual void GenerateOperation(int numDecimals = 0)
		{
			// Clearing first lets subclasses Add C and R without duplicate keys. Example: range 2
			// to 5 in whole mode with multiplier 10 gives A in {20, 30, 40, 50}.
			Values.Clear();
			Values.Add(Types.Answer.A, _rangeRandomValues[Types.Answer.A].GenerateRandomValue(numDecimals) * _multiplyers[Types.Answer.A]);
			Values.Add(Types.Answer.B, _rangeRandomValues[Types.Answer.B].GenerateRandomValue(numDecimals) * _multiplyers[Types.Answer.B]);
		}

		private void GenerateRandomNumbers(SerializedStatement statementData)
		{
			foreach (Types.Answer value in Enum.GetValues(typeof(Types.Answer)))
			{
				// This uses break, not continue, so slots declared after NONE in the enum are
				// never filled.
				if (value == Types.Answer.NONE) break;
				
				if(Values.ContainsKey(value))
					Values[value] = (float)Math.Round(RandomRangeValue(statementData.Operation, value), 2);
				else Values.Add(value, (float)Math.Round(RandomRangeValue(statementData.Operation, value), 2));
			}
		}

		private float RandomRangeValue(ScriptableOperation operation, Types.Answer operator_Ans, bool opAnsReification = false, int numberOfDigits = 0)
		{
			float min = 0, max = 0, result = 0;
			float minIncrement = 0, maxIncrement = 0;

			// Example with MultipyByFirst: range 1 to 10 and multiplier 3 give min 1 + 3 = 4 and
			// max 10 + 9 = 19. A slot matching neither associated answer keeps 0 to 0.
			if (operator_Ans == operation.FirstAssociatedRandom)
			{
				min = operation.FirstRange.Begin;
				max = operation.FirstRange.End;
				if (operation.MultipyByFirst)
				{
					minIncrement = operation.FirstMultiplyer;
					maxIncrement = operation.FirstMultiplyer * operation.FirstMultiplyer;
				}
			}
			else if (operator_Ans == operation.SecondAssociatedRandom)
			{
				min = operation.SecondRange.Begin;
				max = operation.SecondRange.End;
				if (operation.MultipyBySecond)
				{
					minIncrement = operation.SecondMultiplyer;
					maxIncrement = operation.SecondMultiplyer * operation.SecondMultiplyer;
				}
			}

			min += minIncrement;
			max += maxIncrement;

			result = opAnsReification ? RandomInteger(min, max, numberOfDigits) :
				operation.NumDecimals > 0 && !opAnsReification ? RandomDecimal(min, max, operation.NumDecimals) : RandomInteger(min, max);

			return result;
		}
		
		public float RandomDecimal(float min, float max, int numberOfDecimals)
		{
			var range = max - min;
			var arc = Random.value;
			// Random.value includes 0 and 1, and the draw is then rounded up to the next step. For
			// example, min 1, max 2, one decimal and value 0.43 give 1.43, and Ceiling(14.3) × 0.1
			// = 1.5.
			var unboundNumber = (arc * range) + min;
			var increment = 1 / Math.Pow(10, numberOfDecimals);
			var hardBound = Math.Ceiling(unboundNumber / increment) * increment;
			return (float)hardBound;
		}

		public int RandomInteger(float min, float max, int numOfDigits = 0)
		{
			// Bounds are truncated and the int overload excludes max, unlike RangeValue, which
			// adds 1. numOfDigits is not used.
			return Random.Range((int)min, (int)max);
		}

		public abstract void HelpAction();
		
		public float Result => Values[_answer];
	}
}
