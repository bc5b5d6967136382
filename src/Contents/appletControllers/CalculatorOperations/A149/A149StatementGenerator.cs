/*
 * Supplies the puzzles of three packs and applies a chosen one to the calculator and the results
 * page. Each pack is a hard-coded list of A149Statement objects. GenerateStatement draws one at
 * random and removes it from the pool, so nothing repeats until the pool is empty and is rebuilt.
 * Applying a statement switches every calculator key on or off and writes one log line per target.
 * The pool is rebuilt from the packId passed at that moment, so a pack change takes effect only
 * once the current pool runs out.
 */
using System;
using System.Collections.Generic;

namespace Contents.AppletControllers.CalculatorOperations.A149 {
	public class A149StatementGenerator {

		/// <summary>
		/// Reset, delete and equal, included in the key set of every statement below.
		/// </summary>
		private readonly List<CalculatorKeysManager.CalculatorKeyType> BASE_KEYS;

		private readonly List<CalculatorKeysManager.CalculatorKeyType> BASIC_OPERATIONS;

		private readonly List<CalculatorKeysManager.CalculatorKeyType> EXTRA_OPERATORS;

		private readonly List<CalculatorKeysManager.CalculatorKeyType> NUMBER_KEYS;

		/// <summary>
		/// Pack 1 offers only multiplication and subtraction, and each statement adds two digits to
		/// it.
		/// </summary>
		private readonly List<CalculatorKeysManager.CalculatorKeyType> PACK_1_OPERATORS;

		/// <summary>
		/// Set by GenerateStatement; null until its first call.
		/// </summary>
		private A149Statement _currentStatement;

		/// <summary>
		/// Statements left in the current cycle; drawn ones are removed, and an empty list triggers
		/// a rebuild.
		/// </summary>
		private List<A149Statement> _listOfStatements;

		public A149Statement CurrentStatement {
			get {

				return _currentStatement;
			}
		}

		public A149StatementGenerator() {

			BASE_KEYS = new() {

				CalculatorKeysManager.CalculatorKeyType.EDIT_RESET,
				CalculatorKeysManager.CalculatorKeyType.EDIT_DELETE,
				CalculatorKeysManager.CalculatorKeyType.OPERATION_EQUAL,
			};

			BASIC_OPERATIONS = new() {

				CalculatorKeysManager.CalculatorKeyType.OPERATION_ADD,
				CalculatorKeysManager.CalculatorKeyType.OPERATION_DIV,
				CalculatorKeysManager.CalculatorKeyType.OPERATION_SUB,
				CalculatorKeysManager.CalculatorKeyType.OPERATION_MULT
			};

			EXTRA_OPERATORS = new() {

				CalculatorKeysManager.CalculatorKeyType.SEPARATOR_COMMA,
				CalculatorKeysManager.CalculatorKeyType.SEPARATOR_LEFT_PARENTHESIS,
				CalculatorKeysManager.CalculatorKeyType.SEPARATOR_RIGHT_PARENTHESIS,
				CalculatorKeysManager.CalculatorKeyType.OPERATION_SQRT
			};

			NUMBER_KEYS = new() {

				CalculatorKeysManager.CalculatorKeyType.NUMBER_0,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_1,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_2,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_3,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_4,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_5,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_6,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_7,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_8,
				CalculatorKeysManager.CalculatorKeyType.NUMBER_9,
			};

			PACK_1_OPERATORS = new() {

				CalculatorKeysManager.CalculatorKeyType.OPERATION_MULT,
				CalculatorKeysManager.CalculatorKeyType.OPERATION_SUB
			};

			_listOfStatements = new();
		}

		public void GenerateStatement(CalculatorKeysManager keysManager, PageResults pageResults, int packId) {

			// The pool is rebuilt only when exhausted; ListOfStatements returns null for a packId
			// other than 0, 1 or 2.
			if(_listOfStatements.Count <= 0) {

				_listOfStatements = ListOfStatements(packId);
			}
			
			// Random.Range with integer bounds excludes the upper bound, so with five statements
			// the index is 0 to 4.
			_currentStatement = _listOfStatements[UnityEngine.Random.Range(0, _listOfStatements.Count)];
			// Removing the drawn instance stops repeats within a cycle; each rebuild creates new
			// objects, so later cycles are unaffected.
			_listOfStatements.Remove(_currentStatement);

			SetStatementActiveKeys(keysManager, _currentStatement.KeysAvailable);
			SetPageInitialInfo(pageResults, _currentStatement.OperationsResults);
		}

		private void SetStatementActiveKeys(CalculatorKeysManager keysManager, List<CalculatorKeysManager.CalculatorKeyType> listOfKeys) {

			// Every key the manager knows is switched, so keys missing from the list are turned
			// off rather than left as they were.
			foreach (KeyValuePair<CalculatorKeysManager.CalculatorKeyType, CalculatorKey> pair in keysManager.CalculatorKeys) {

				pair.Value.SetActiveKey(listOfKeys.Contains(pair.Key));
			}
		}

		private void SetPageInitialInfo(PageResults pageResults, List<Operation> results) {
			
			for(int i = 0; i < results.Count; i++) {
				
				// Converts * and / to the shown symbols and adds the equals sign, e.g. 10*2 is
				// logged as "10x2 = ".
				string operation = results[i].OperationString.Replace("*", "x").Replace("/", "÷") + " = ";
				pageResults.AddLogEntry(operation);
			}
		}

		private List<A149Statement> ListOfStatements(int packId) {

			if(packId == 0) {

				return InitializePack0Statements();
			}

			if (packId == 1) {

				return InitializePack1Statements();
			}

			if(packId == 2) {

				return InitializePack2Statements();
			}
			
			return null;
		}

		/// <summary>
		/// In pack 0 each statement has one value to reach several times, e.g. 36 four times, so
		/// OptionsToFind equals the number of copies.
		/// </summary>
		private List<A149Statement> InitializePack0Statements() {

			List<CalculatorKeysManager.CalculatorKeyType> keysAvailable = new();
			List<CalculatorKeysManager.CalculatorKeyType> operation_01_keysAvailable = new();
			
			operation_01_keysAvailable.AddRange(BASE_KEYS);
			operation_01_keysAvailable.AddRange(BASIC_OPERATIONS);
			operation_01_keysAvailable.AddRange(NUMBER_KEYS);

			// keysAvailable gets the full set minus 1, 3, 4 and 6, while
			// operation_01_keysAvailable stays whole as the base for the later statements.
			keysAvailable.AddRange(operation_01_keysAvailable);

			keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_1);
			keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_3);
			keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_4);
			keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_6);

			// Accepted answers for 36; each fits the limit of 5 passed below, e.g. 58-22 is five
			// presses.
			List<Operation> possibleOperations = new () { 

				new Operation("58-22"),
				new Operation("9x2x2"),
				new Operation("28+8"),
				new Operation("29+7"),
				new Operation("27+9")
			};

			// All targets are equal, so a registered match is indexed by its place in
			// possibleOperations when that list is the validator's registeredOperations.
			List<Operation> results = new() {

				new Operation("36"),
				new Operation("36"),
				new Operation("36"),
				new Operation("36")
			};

			A149Statement statement_01 = new (keysAvailable, possibleOperations, results, 5);

			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_02_keysAvailable = new();
			// Copied from the whole base, so statement 1's removals do not carry over.
			operation_02_keysAvailable.AddRange(operation_01_keysAvailable);

			operation_02_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_1);
			operation_02_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_3);
			operation_02_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_4);
			operation_02_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_7);

			possibleOperations = new () {

				new Operation("59-22"),
				new Operation("28+9"),
				new Operation("29+8"),
				new Operation("62-25"),
				new Operation("65-28")
			};

			results = new() {

				new Operation("37"),
				new Operation("37"),
				new Operation("37"),
				new Operation("37")
			};

			A149Statement statement_02 = new (operation_02_keysAvailable, possibleOperations, results, 5);

			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_03_keysAvailable = new();

			operation_03_keysAvailable.AddRange(operation_01_keysAvailable);

			// Removes 0, 1 and 2; three targets of 21 with a limit of 6, e.g. 6x3+3 takes five
			// presses.
			operation_03_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_0);
			operation_03_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_1);
			operation_03_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_2);

			possibleOperations = new() {

				new Operation("3x7"),
				new Operation("99-78"),
				new Operation("31-5-5"),
				new Operation("8x3-3"),
				new Operation("6x3+3"),
				new Operation("9x2+3"),
				new Operation("31-7-3"),
			};

			results = new() {

				new Operation("21"),
				new Operation("21"),
				new Operation("21")
			};

			A149Statement statement_03 = new (operation_03_keysAvailable, possibleOperations, results, 6);

			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_04_keysAvailable = new();
			operation_04_keysAvailable.AddRange(operation_01_keysAvailable);

			// Only 2 is left among the digits, so the answers are built from 2s and get a limit of
			// 12; 22-2x2x2+2÷2 uses all twelve presses and equals 15.
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_0);
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_1);
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_3);
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_4);
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_5);
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_6);
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_7);
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_8);
			operation_04_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_9);

			possibleOperations = new() {

				new Operation("22÷2+2x2"),
				new Operation("2x2x2x2-2÷2"),
				new Operation("22-2x2x2+2÷2")
			};

			results = new() {

				new Operation("15"),
				new Operation("15"),
				new Operation("15")
			};

			A149Statement statement_04 = new (operation_04_keysAvailable, possibleOperations, results, 12);

			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_05_keysAvailable = new();
			operation_05_keysAvailable.AddRange(operation_01_keysAvailable);

			// Removes 0, 1 and 3; three targets of 33 with a limit of 6, e.g. 66÷2 or 92-59.
			operation_05_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_0);
			operation_05_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_1);
			operation_05_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_3);

			possibleOperations = new() {

				new Operation("66÷2"),
				new Operation("92-59"),
				new Operation("42-9"),
				new Operation("82-49")
			};

			results = new() {

				new Operation("33"),
				new Operation("33"),
				new Operation("33")
			};

			A149Statement statement_05 = new (operation_05_keysAvailable, possibleOperations, results, 6);

			//-----------------------------------------------------//

			List<A149Statement> statementsToReturn = new() {

				statement_01,
				statement_02,
				statement_03,
				statement_04,
				statement_05
			};

			// The order of this list does not decide play, since GenerateStatement draws at
			// random.
			return statementsToReturn;
		}

		/// <summary>
		/// In pack 1 every statement targets each value from 1 to 10 once with two digits, and
		/// lists one answer per target in the same order, e.g. 5-1-1 for 3 in statement 1.
		/// </summary>
		private List<A149Statement> InitializePack1Statements() {

			List<CalculatorKeysManager.CalculatorKeyType> keysAvailable = new();
			List<CalculatorKeysManager.CalculatorKeyType> pack_1_keysAvailable = new();

			pack_1_keysAvailable.AddRange(BASE_KEYS);
			pack_1_keysAvailable.AddRange(PACK_1_OPERATORS);

			// One target list shared by all five statements, so each has OptionsToFind of 10 and
			// distinct targets, and the validator indexes registered matches by target value.
			List<Operation> availablesTargets = new() {

				new Operation("1"),
				new Operation("2"),
				new Operation("3"),
				new Operation("4"),
				new Operation("5"),
				new Operation("6"),
				new Operation("7"),
				new Operation("8"),
				new Operation("9"),
				new Operation("10")
			};

			// Statement 1 adds the digits 1 and 5; its longest answer, 15-5-1-1-1, fills the limit
			// of 10.
			keysAvailable.AddRange(pack_1_keysAvailable);

			keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_1);
			keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_5);

			List<Operation> possibleOperations = new () { 

				new Operation("1"),
				new Operation("5-1-1-1"),
				new Operation("5-1-1"),
				new Operation("5-1"),
				new Operation("5"),
				new Operation("11-5"),
				new Operation("15-5-1-1-1"),
				new Operation("11-1-1-1"),
				new Operation("11-1-1"),
				new Operation("11-1")
			};

			A149Statement statement_01 = new (keysAvailable, possibleOperations, availablesTargets, 10);

			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_01_keysAvailable = new();
			// Digits 2 and 3 with a limit of 7; 3x3-2-2 and 3x2x2-2 both take seven presses.
			operation_01_keysAvailable.AddRange(pack_1_keysAvailable);
			operation_01_keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_2);
			operation_01_keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_3);

			possibleOperations = new() {

				new Operation("3-2"),
				new Operation("2"),
				new Operation("3"),
				new Operation("2x2"),
				new Operation("3x3-2-2"),
				new Operation("2x3"),
				new Operation("3x3-2"),
				new Operation("2x2x2"),
				new Operation("3x3"),
				new Operation("3x2x2-2")
			};

			A149Statement statement_02 = new (operation_01_keysAvailable, possibleOperations, availablesTargets, 7);

			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_02_keysAvailable = new();
			// Digits 3 and 4 with a limit of 7; 3x3-3-4 and 44-33-4 both take seven presses.
			operation_02_keysAvailable.AddRange(pack_1_keysAvailable);
			operation_02_keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_3);
			operation_02_keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_4);

			possibleOperations = new() {

				new Operation("4-3"),
				new Operation("3x3-3-4"),
				new Operation("3"),
				new Operation("4"),
				new Operation("3x3-4"),
				new Operation("3x3-3"),
				new Operation("44-33-4"),
				new Operation("3x4-4"),
				new Operation("3x3"),
				new Operation("44-34")
			};

			A149Statement statement_03 = new (operation_02_keysAvailable, possibleOperations, availablesTargets, 7);

			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_03_keysAvailable = new();
			// Digits 4 and 5 with a limit of 9; 4x4-4-5-5 takes nine presses and equals 2.
			operation_03_keysAvailable.AddRange(pack_1_keysAvailable);
			operation_03_keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_4);
			operation_03_keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_5);

			possibleOperations = new() {

				new Operation("5-4"),
				new Operation("4x4-4-5-5"),
				new Operation("4x4-4-4-5"),
				new Operation("4"),
				new Operation("5"),
				new Operation("4x4-5-5"),
				new Operation("4x4-4-5"),
				new Operation("4x4-4-4"),
				new Operation("54-45"),
				new Operation("54-44")
			};

			A149Statement statement_04 = new (operation_03_keysAvailable, possibleOperations, availablesTargets, 9);

			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_04_keysAvailable = new();
			// Digits 2 and 5 with a limit of 10; 25-2x2x2x2 takes ten presses and equals 9.
			operation_04_keysAvailable.AddRange(pack_1_keysAvailable);
			operation_04_keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_2);
			operation_04_keysAvailable.Add(CalculatorKeysManager.CalculatorKeyType.NUMBER_5);

			possibleOperations = new() {

				new Operation("5-2x2"),
				new Operation("2"),
				new Operation("5-2"),
				new Operation("2x2"),
				new Operation("5"),
				new Operation("2x2x2-2"),
				new Operation("22-5-2x5"),
				new Operation("2x2x2"),
				new Operation("25-2x2x2x2"),
				new Operation("5x2")
			};

			A149Statement statement_05 = new (operation_04_keysAvailable, possibleOperations, availablesTargets, 10);

			//-----------------------------------------------------//

			List<A149Statement> statementsToReturn = new() {

				statement_01,
				statement_02,
				statement_03,
				statement_04,
				statement_05
			};

			return statementsToReturn;
		}

		/// <summary>
		/// Pack 2 pairs each target expression with an equal expression at the same index and
		/// passes no limit, so MaxKeyPresses is INFINITE_PRESSES_ID.
		/// </summary>
		private List<A149Statement> InitializePack2Statements() {

			List<CalculatorKeysManager.CalculatorKeyType> keysAvailable = new();
			List<CalculatorKeysManager.CalculatorKeyType> operation_01_keysAvailable = new();

			operation_01_keysAvailable.AddRange(BASE_KEYS);
			operation_01_keysAvailable.AddRange(BASIC_OPERATIONS);
			operation_01_keysAvailable.AddRange(NUMBER_KEYS);

			keysAvailable.AddRange(operation_01_keysAvailable);

			// Every target of statement 1 contains a 4, which is the digit removed here.
			keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_4);

			// Each entry equals the target at its index without using a 4, e.g. 35x13+35 = 490 =
			// 35x14 and 88÷2x5 = 220 = 44x5.
			List<Operation> hiddingOperations = new() {

				new Operation("35x13+35"),
				new Operation("33x3+3"),
				new Operation("33x123+33"),
				new Operation("88÷2x5")
			};

			List<Operation> results = new() {

				new Operation("35x14"),
				new Operation("34x3"),
				new Operation("33x124"),
				new Operation("44x5")
			};

			// The limit is left at the default INFINITE_PRESSES_ID, which the validator's length
			// check skips when passed as maxPulsations.
			A149Statement statement_01 = new (keysAvailable, hiddingOperations, results);


			//-----------------------------------------------------//

			List<CalculatorKeysManager.CalculatorKeyType> operation_02_keysAvailable = new();
			// Statements 2 and 3 each get their own copy of the whole base, so removing 9 from one
			// and 6 from the other stays separate.
			List<CalculatorKeysManager.CalculatorKeyType> operation_03_keysAvailable = new();

			operation_02_keysAvailable.AddRange(operation_01_keysAvailable);
			operation_03_keysAvailable.AddRange(operation_01_keysAvailable);

			operation_02_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_9);
			operation_03_keysAvailable.Remove(CalculatorKeysManager.CalculatorKeyType.NUMBER_6);

			// Equal to the targets below without a 9, e.g. 1000-61-452 = 487 = 939-452 and 3x3x360
			// = 9x360.
			hiddingOperations = new() {

				new Operation("200+100-2"),
				new Operation("3x3x360"),
				new Operation("33x300-33x6"),
				new Operation("1000-61-452"),
			};

			results = new() {

				new Operation("99+199"),
				new Operation("9x360"),
				new Operation("33x294"),
				new Operation("939-452")
			};

			A149Statement statement_02 = new (operation_02_keysAvailable, hiddingOperations, results);

			// Statement 3's targets each contain a 6, so these avoid it, e.g. 2x3x2x33 = 396 =
			// 6x66 and 9x7x474 = 63x474.
			hiddingOperations = new() {

				new Operation("35x374+374"),
				new Operation("9x7x474"),
				new Operation("33x475+33"),
				new Operation("2x3x2x33"),
			};

			results = new() {

				new Operation("36x374"),
				new Operation("63x474"),
				new Operation("33x476"),
				new Operation("6x66")
			};

			A149Statement statement_03 = new (operation_03_keysAvailable, hiddingOperations, results);

			//-----------------------------------------------------//

			List<A149Statement> statementsToReturn = new() {

				statement_01,
				statement_02,
				statement_03
			};

			return statementsToReturn;
		}
	}

}
