/*
 * Holds one puzzle: the keys to enable, the accepted operations, the target operations with their
 * results cast to int, and a key-press limit where INFINITE_PRESSES_ID means no limit. Every value
 * is set in the constructor and exposed read-only.
 */
using System.Collections.Generic;

namespace Contents.AppletControllers.CalculatorOperations.A149 {
	public class A149Statement {

		public const int INFINITE_PRESSES_ID = -1;

		private List<CalculatorKeysManager.CalculatorKeyType> _keysAvailable;

		private List<Operation> _possibleOperations;

		private List<int> _intResults;

		private List<Operation> _operationsResults;

		private int _maxKeyPresses;

		private int _optionsToFind;


		public List<CalculatorKeysManager.CalculatorKeyType> KeysAvailable {
			get {

				return _keysAvailable;
			}
		}
		public List<Operation> PossibleOperations {
			get {

				return _possibleOperations;
			}
		}
		public List<int> IntResults {
			get {

				return _intResults;
			}
		}
		public List<Operation> OperationsResults {
			get {

				return _operationsResults;
			}
		}
		public int MaxKeyPresses {
			get {

				return _maxKeyPresses;
			}
		}
		public int OptionsToFind {
			get {

				return _optionsToFind;
			}
		}

		public A149Statement( List<CalculatorKeysManager.CalculatorKeyType> keysAvailable, List<Operation> possibleOperations, List<Operation> results, int maxKeyPresses = INFINITE_PRESSES_ID) {
			_keysAvailable = keysAvailable;
			_possibleOperations = possibleOperations;
			_intResults = new List<int>();
			foreach(Operation operation in results) {
				_intResults.Add((int)operation.Result);
			}
			// The results list is stored as passed, so statements built from one list share it,
			// while each builds its own int list above.
			_operationsResults = results;
			_maxKeyPresses = maxKeyPresses;
			_optionsToFind = results.Count;
		}
	}
}
