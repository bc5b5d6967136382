/*
 * Checks a calculator entry against a statement's targets. A chain of partial operations is merged
 * into one parenthesized expression, which is rejected if too long, matched against the registered
 * operations, or else matched by value to an unused target. Each path returns a target index or
 * NOT_FOUND_INDEX, with the operation attached only when it was not a registered one.
 */
using Contents.Widgets.Calculator;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.CalculatorOperations.A149 {

	public class A149OperationValidator {

		public const int NOT_FOUND_INDEX = -1;

		/// <summary>
		/// Validate if a statement is correct with the possible results, the index positions already used and the possibles operations registered
		/// also the maximum pulsations to into
		/// </summary>
		public (int, Operation) ValidateCalculatorOutput( List<int> results, List<int> usedIndex, List<Operation> registeredOperations, int maxPulsations, List<Operation> operationsList) {
			Operation operationToCheck = CompressOperations(operationsList);
			return ValidateOperation(operationToCheck, results, usedIndex, registeredOperations, maxPulsations);
		}

		public (int, Operation) ValidateOperation(Operation operationToCheck, List<int> results, List<int> usedIndex, List<Operation> registeredOperations, int maxPulsations) {

			// Parentheses do not count toward the press limit, and a limit of NOT_FOUND_INDEX (-1)
			// skips this check.
			if(operationToCheck.OperationString.Replace("(","").Replace(")","").Length > maxPulsations && maxPulsations != NOT_FOUND_INDEX) {

				return (NOT_FOUND_INDEX,null);
			}

			Operation registeredOperation = FindRegisteredOperation(operationToCheck, registeredOperations);

			// A registered match returns a null operation and does not consult usedIndex; with all
			// targets equal, its position in registeredOperations is the index.
			if(registeredOperation != null) {

				// Check all results are the same
				if (AllResultsEqual(results)) {

					return (registeredOperations.IndexOf(registeredOperation), null);
				} else {

					return (results.IndexOf((int)registeredOperation.Result), null);
				}
			}
			// Picks the first target, in list order, that has the same value and is not in
			// usedIndex.
			if (results.Contains((int)operationToCheck.Result)) {

				for (int i = 0; i < results.Count; i++) {

					if (!usedIndex.Contains(i) && results[i] == operationToCheck.Result) {

						return (i, operationToCheck);
					}				
				}
			}
			return (NOT_FOUND_INDEX,null);
		}

		public Operation CompressOperations( List<Operation> operationsList) {

			// Needs at least one operation. Each later entry keeps its text from its first
			// operator on, and every step but the last is wrapped: [2x3, 6+4, 10-1] gives
			// ((2x3)+4)-1 if those operators are in AVAILABLE_OPERATORS.
			string compressedOperation = operationsList.Count > 1 ? "(" + operationsList[0].OperationString + ")" : operationsList[0].OperationString;

			string operation;
			int startIndex;

			for (int i = 1; i < operationsList.Count; i++) {

				operation = operationsList[i].OperationString;

				startIndex = operation.IndexOfAny(Calculator.AVAILABLE_OPERATORS);

				if(startIndex < 0) {

					break;
				}
				operation = operation.Remove(0, startIndex);

				compressedOperation += operation;

				if (i < operationsList.Count - 1) {

					compressedOperation = "(" + compressedOperation + ")";
				}
			}
			return new Operation(compressedOperation);
		}

		private Operation FindRegisteredOperation(Operation newOperation, List<Operation> registeredOperations) {
			foreach (Operation operation in registeredOperations) {
				if (operation.CompareOperations(newOperation)) {

					return operation;
				}
			}
			return null;
		}

		private bool AllResultsEqual(List<int> results) {
			// Reads results[0], so the list must not be empty.
			int result = results[0];

			for (int i = 1; i < results.Count; i++) {
				if (results[i] != result) {

					return false;
				}
			}
			return true;
		}
	}
}
