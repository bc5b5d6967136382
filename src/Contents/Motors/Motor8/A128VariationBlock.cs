/*
 * Sets up and checks a number-building activity in which digit balls are dropped onto goal slots
 * to form the biggest or smallest number, a number more or less than a shown value, or an odd or
 * even number, sometimes with a decimal separator. InitVariation wires the panel's balls and goals
 * into the motor controller. SetVariation then picks a random mode and lets SetStatementText
 * choose the rule and any comparison value. It draws distinct digits, places them on random ball
 * slots and has SetBallsSortingOrder mark which ball belongs on each goal, redrawing the
 * comparison value if the best reachable number cannot meet it. IsValidResult later checks the
 * filled goals against the rule kept in _correctionMode, Help animates an unplaced ball towards
 * its marked goal, and every per-variation size comes from VARIATIONS_INFO keyed by VariationId.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TMPro;
using Core.TranslationModule.Components;
using Core.UI.Others;
using Contents.Tools;

namespace Contents.Motors.Motor8
{
	/// <summary>
	/// A128 - Animalnumers  
	/// </summary>
	public class A128VariationBlock : M8VariationBlock
	{
		/// <summary>
		/// The correction mode is used to determined which activity rule should follow
		/// </summary>
		private RndStates _correctionMode;

		/// <summary>
		/// Use to compare settings
		/// </summary>
		private float _numToCompare;

		/// <summary>
		/// Mode selected
		/// </summary>
		private int _mode;

		/// <summary>
		/// more than sign
		/// </summary>
		private const string BIGGER_THAN_SIGN = ">";

		/// <summary>
		/// less than sign
		/// </summary>
		private const string SMALLER_THAN_SIGN = "<";

		/// <summary>
		/// number of odd options for variation 5.23
		/// </summary>
		private const int V523_NUM_ODD_VALUES = 4;

		/// <summary>
		/// number of pair options for variation 5.23
		/// </summary>
		private const int V523_NUM_PAIR_VALUES = 1;

		/// <summary>
		/// delimits when the number is one digit
		/// (used for substitute the extra 0 on balls)
		/// </summary>
		private const int MAX_ONE_DIGIT_EXCLUDED_VALUE = 10;

		/// <summary>
		/// Initializes the variation GameObjects references.
		/// </summary>
		protected override void InitVariation()
		{
			Dependencies.Resources.A128ActivityPanel.gameObject.SetActive(true);
			Dependencies.Resources.A128ActivityPanel.Colon.text = Definitions.Languages.DECIMAL_SEPARATOR;

			// Balls and Goals hold the same lists as the motor controller, so the slots that
			// SetVariation activates and marks are the ones the controller works with.
			Dependencies.MotorController.Balls = Balls = Dependencies.Resources.A128ActivityPanel.Draggables;
			Dependencies.MotorController.Goals = Goals = Dependencies.Resources.A128ActivityPanel.Goals;
		}

		/// <summary>
		/// Set the variation settings.
		/// </summary>
		protected override void SetVariation()
		{
			// Only variations whose parameters set IsDecimalMode (524 to 527) show the separator
			// between goals.
			Dependencies.Resources.A128ActivityPanel.ColonParent.SetActive(VARIATIONS_INFO[VariationId].IsDecimalMode);
			// Random.Range with int bounds excludes the top, so _mode is 0 or 1; 0 pairs with
			// Biggest, MoreThan or Pair and 1 with Smallest, LessThan or Odd.
			_mode = Random.Range(0, 2);

			// Must run before the compare branch, which displays the _numToCompare drawn here and
			// sets _correctionMode for the comparison variations.
			SetStatementText();

			//Set up the comparing sign if is necessary
			if (VARIATIONS_INFO[VariationId].IsCompareMode)
			{				
				Dependencies.Resources.A128ActivityPanel.MoreOrLessSignParent.SetActive(true);
				Dependencies.Resources.A128ActivityPanel.ValueToCompareParent.SetActive(true);

				if (_mode == 0)
				{
					Dependencies.Resources.A128ActivityPanel.MoreOrLessSign.text = BIGGER_THAN_SIGN;
					_correctionMode = RndStates.MoreThan;
				}
				else if (_mode == 1)
				{
					Dependencies.Resources.A128ActivityPanel.MoreOrLessSign.text = SMALLER_THAN_SIGN;
					_correctionMode = RndStates.LessThan;
				}

				Dependencies.Resources.A128ActivityPanel.ValueToCompre.text =
					Utils.UtilFunctions.NumberToString(_numToCompare, VARIATIONS_INFO[VariationId].DecimalDigits);
			}
			else
			{
				Dependencies.Resources.A128ActivityPanel.MoreOrLessSignParent.SetActive(false);
				Dependencies.Resources.A128ActivityPanel.ValueToCompareParent.SetActive(false);
			}

			//Generate the random draggables
			List<int> statementBallsValues = GetStatementDraggablesValues();

			//Set up the draggables random positions
			for (int i = 0; i < statementBallsValues.Count; i++)
			{
				// Each value goes to a randomly picked entry of _rndOriginPositions, which is then
				// removed so no slot gets two values; the slots left over are hidden by the next
				// loop.
				int random = Random.Range(0, _rndOriginPositions.Count);
				Balls[_rndOriginPositions[random]].gameObject.SetActive(true);
				Balls[_rndOriginPositions[random]].Text.text = statementBallsValues[i].ToString();
				_rndOriginPositions.RemoveAt(random);
			}

			for (int i = 0; i < _rndOriginPositions.Count; i++)
			{
				Balls[_rndOriginPositions[i]].gameObject.SetActive(false);
			}

			// Runs after the balls have their texts, because it finds balls by their shown value
			// to mark their goals.
			SetBallsSortingOrder(ref statementBallsValues);

			//Set up the goals
			for (int i = 0; i < Goals.Count; i++)
			{
				// Only the first ActiveGoals slots are used, one per digit of the answer.
				Goals[i].gameObject.SetActive(i < VARIATIONS_INFO[VariationId].ActiveGoals);
			}

			Dependencies.MotorController.LaunchTutorial();
		}

		/// <summary>
		/// If the variation is valid or not. returns false is there is one goal without an appropiate draggable attached.
		/// </summary>
		/// <returns><c>true</c>, if valid result, <c>false</c> otherwise.</returns>
		protected override bool IsValidResult()
		{
			bool isValid = true;

			switch (_correctionMode)
			{
				case RndStates.Biggest:
				case RndStates.Smallest:

					// All digits are distinct, so Biggest and Smallest have one correct
					// arrangement; each filled goal must hold the ball SetBallsSortingOrder marked
					// for it, and empty goals are not judged here.
					foreach (var goalCase in Goals)
					{
						if (goalCase.ObjectFilling != null)
						{
							if (goalCase.ObjectFilling.PredefinedGoalCase != goalCase ||
							    goalCase.ObjectFilling.PredefinedGoalCase == null)
							{
								isValid = false;
								break;
							}
						}
					}
					break;
				
				case RndStates.MoreThan:
				case RndStates.LessThan:
					
					// This rebuilds the typed number and inserts the separator after
					// NumNaturalDigits digits. For example, 526 (3 goals, 2 natural digits) gives
					// "45.7".
					string n = string.Empty;
					for (int i = 0; i < VARIATIONS_INFO[VariationId].ActiveGoals; i++)
					{
						n += ((DraggCaseText)Goals[i].ObjectFilling).Text.text;

						if (VARIATIONS_INFO[VariationId].IsDecimalMode &&
						    n.Length == VARIATIONS_INFO[VariationId].NumNaturalDigits)
						{		
							n += ".";
						}
					}
					// The invariant culture is needed because the separator inserted above is
					// always '.', whatever the device language.
					float number = float.Parse(n, CultureInfo.InvariantCulture);

					// Both comparisons are strict, so a number equal to _numToCompare fails either
					// way.
					if (RndStates.LessThan == _correctionMode)
					{
						if (number >= _numToCompare)
						{
							isValid = false;
						}
					}
					else if (RndStates.MoreThan == _correctionMode)
					{
						if (number <= _numToCompare)
						{
							isValid = false;
						}
					}

					break;

				case RndStates.Odd:

					// Only the last active goal is read, since the units digit decides parity; for
					// 523 with 3 goals that is Goals[2].
					if (int.Parse(((DraggCaseText)Goals[VARIATIONS_INFO[VariationId].ActiveGoals - 1].ObjectFilling).Text.text) % 2 == 0)
					{
						isValid = false;
					}
					break;

				case RndStates.Pair:

					if (int.Parse(((DraggCaseText)Goals[VARIATIONS_INFO[VariationId].ActiveGoals - 1].ObjectFilling).Text.text) % 2 > 0)
					{
						isValid = false;
					}
					break;
			}

			return isValid;
		}

		/// <summary>
		/// Helps the variation for movements, etc.
		/// </summary>
		/// <param name="calledByHelper">If set to <c>true</c> called by helper.</param>
		public override void Help(bool calledByHelper)
		{
			base.Help(calledByHelper);
			
			Motor8Controller motorController = Dependencies.MotorController;

			if ((motorController.CurrentStep == 1
				|| motorController.CurrentStep == 2))
			{
				//Special case for odd of pair variations
				if (motorController.CurrentStep == 1 && VariationId == 523)
				{
					// For 523 in step 1 a hint text for the chosen parity is shown instead of a
					// drag animation.
					if (_correctionMode == RndStates.Odd)
					{
						motorController.SetHelpText("S4854", null, UIBaffle.BaffleType.horizontal, true);
					}
					else if (_correctionMode == RndStates.Pair)
					{
						motorController.SetHelpText("S4855", null, UIBaffle.BaffleType.horizontal, true);
					}
				}
				else
				{
					// The first visible ball that is unlocked, not placed and has a marked goal is
					// animated towards that goal; the return stops after one hint.
					for (int i = 0; i < Balls.Count; i++)
					{
						if (Balls[i].gameObject.activeSelf
						    && !Balls[i].IsLocked
						    && Balls[i].CurrentGoalCase == null
						    && Balls[i].PredefinedGoalCase != null)
						{
							Dependencies.Resources.Tutorial.StartAnimation(Balls[i].gameObject, Balls[i].PredefinedGoalCase.gameObject);
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the random generated numbers.
		/// </summary>
		/// <returns>The statement draggables values.</returns>
		private List<int> GetStatementDraggablesValues()
		{
			List<int> rndNumbers = new List<int>();

			List<int> posValues = new List<int>();
			// The pool holds the digits 0 to 9, and drawing with RemoveAt keeps each chosen digit
			// distinct, which the ball lookup in SetBallsSortingOrder relies on.
			for (int i = 0; i < MAX_ONE_DIGIT_EXCLUDED_VALUE; i++)
			{
				posValues.Add(i);
			}

			switch (VariationId)
			{
				case 519:						
				case 520:							
				case 521:									
				case 522:
				case 524:						
				case 525:							
				case 526:									
				case 527:

					for (int i = 0; i < VARIATIONS_INFO[VariationId].ActiveDraggables; i++)
					{
						int r2 = Random.Range(0, posValues.Count);
						rndNumbers.Add(posValues[r2]);
						posValues.RemoveAt(r2);
					}
					break;

				case 523:

					// For 523 the 5 draggables become exactly 4 odd digits and 1 even. A digit
					// whose parity quota is used up is still removed from the pool, so each try
					// shrinks it and the do-while ends: the pool's 5 odd and 5 even digits cover
					// both quotas.
					int oddCounter = V523_NUM_ODD_VALUES;
					int pairCounter = V523_NUM_PAIR_VALUES;
					
					for (int i = 0; i < VARIATIONS_INFO[VariationId].ActiveDraggables; i++)
					{
						bool isValidValue;

						do
						{
							isValidValue = false;
							int r2 = Random.Range(0, posValues.Count);
							
							if ((posValues[r2] % 2) == 0)
							{
								if (pairCounter > 0)
								{
									pairCounter--;
									isValidValue = true;
								}
							}
							else
							{
								if (oddCounter > 0)
								{
									oddCounter--;
									isValidValue = true;
								}
							}

							if (isValidValue)
							{
								rndNumbers.Add(posValues[r2]);
								posValues.RemoveAt(r2);
							}
							else
							{
								posValues.RemoveAt(r2);
							}
						} 
						while (!isValidValue);
					}
					break;
			}

			return rndNumbers;
		}

		/// <summary>
		/// Sets the statement text.
		/// </summary>
		private void SetStatementText()
		{
			string statementId = string.Empty;
			string[] statementReplacements = null;

			switch (VariationId)
			{
				// Smallest / Biggest
				case 519:
				case 520:
				case 524:
				case 525:

					statementId = "C271";
					// Here the rule comes straight from _mode, and the replacement chosen
					// alongside must stay paired with it.
					_correctionMode = (_mode == 0) ? RndStates.Biggest : RndStates.Smallest;
					statementReplacements = (_mode == 0) ? new[] { "#S3987#" } : new[] { "#S3988#" };

					break;

				// More than X
				case 521:

					statementId = "C272";
					// Int Random.Range excludes the top, so 521 with 6 draggables gives 100 to
					// 599, matching its 3-goal answers.
					_numToCompare = Random.Range(100, VARIATIONS_INFO[VariationId].ActiveDraggables * 100);
					statementReplacements = (_mode == 0) ? new[] { "#S3987#", TextTranslator.ValueToId((int)_numToCompare) } 
						: new[] { "#S3988#", TextTranslator.ValueToId((int)_numToCompare) };

					break;

				case 522:

					statementId = "C272";
					// Gives 1000 to 5999 for the 4-goal answers of 522.
					_numToCompare = Random.Range(1000, VARIATIONS_INFO[VariationId].ActiveDraggables * 1000);
					statementReplacements = (_mode == 0) ? new[] { "#S3987#", TextTranslator.ValueToId((int)_numToCompare) } 
						: new[] { "#S3988#", TextTranslator.ValueToId((int)_numToCompare) };
					break;

				// Odd/Pair
				case 523:

					statementId = "C273";
					_correctionMode = (_mode == 0) ? RndStates.Pair : RndStates.Odd;
					statementReplacements = (_mode == 0) ? new[] { "#S1353#" } : new[] { "#S1354#" };

					break;

				// More/Less with decimal numbers

				case 526:
					
					statementId = "C272";
					// Float Random.Range includes both ends, so 526 gives 10.0 to 60.0, fitting
					// two whole digits and one decimal.
					_numToCompare = Random.Range(100f, VARIATIONS_INFO[VariationId].ActiveDraggables * 100f) / 10.0f;
					statementReplacements = (_mode == 0) ? new[] { "#S3987#", Utils.UtilFunctions.NumberToString(_numToCompare, VARIATIONS_INFO[VariationId].DecimalDigits) } 
						: new[] { "#S3988#", Utils.UtilFunctions.NumberToString(_numToCompare, VARIATIONS_INFO[VariationId].DecimalDigits) };

					break;

				case 527:

					statementId = "C272";
					// Gives 10.00 to 60.00 for 527, with two whole and two decimal digits.
					_numToCompare = Random.Range(1000f, VARIATIONS_INFO[VariationId].ActiveDraggables * 1000f) / 100.0f;
					statementReplacements = (_mode == 0) ? new[] { "#S3987#", Utils.UtilFunctions.NumberToString(_numToCompare, VARIATIONS_INFO[VariationId].DecimalDigits) } 
						: new[] { "#S3988#", Utils.UtilFunctions.NumberToString(_numToCompare, VARIATIONS_INFO[VariationId].DecimalDigits) };

					break;
			}

			// Audio is turned off for the comparison variations, whose statement contains a
			// generated number.
			if ((VariationId == 521 || VariationId == 522
			     || VariationId == 526 || VariationId == 527))
			{
				Dependencies.MotorController.DisableStatementTextAudio();
			}
			Dependencies.MotorController.SetStatementText(statementId, statementReplacements);
		}

		/// <summary>
		/// Sets the balls sorting order.
		/// </summary>
		/// <param name="statementBallsValues">Statement balls values.</param>
		private void SetBallsSortingOrder(ref List<int> statementBallsValues)
		{
			// Orders the values so the first ActiveGoals of them form the intended answer:
			// ascending gives the smallest reachable number, descending the biggest, which for
			// MoreThan and LessThan is the most favourable number checked below.
			switch (_correctionMode)
			{
				case RndStates.LessThan:
				case RndStates.Smallest:
					statementBallsValues.Sort();
					break;

				case RndStates.MoreThan:
				case RndStates.Biggest:
					statementBallsValues.Sort();
					statementBallsValues.Reverse();
					break;

				case RndStates.Odd:
					while (statementBallsValues[VARIATIONS_INFO[VariationId].ActiveGoals - 1] % 2 == 0)
					{
						int value = statementBallsValues[statementBallsValues.Count - 1];
						statementBallsValues.RemoveAt(statementBallsValues.Count - 1);
						statementBallsValues.Insert(0, value);
					}
					break;

				case RndStates.Pair:
					// Rotates right until the value at the last goal index has the wanted parity.
					// E.g. for Pair, [2,3,5,7,9] becomes [9,2,3,5,7], then [7,9,2,3,5], where
					// index 2 holds the even digit.
					while (statementBallsValues[VARIATIONS_INFO[VariationId].ActiveGoals - 1] % 2 > 0)
					{
						int value = statementBallsValues[statementBallsValues.Count - 1];
						statementBallsValues.RemoveAt(statementBallsValues.Count - 1);
						statementBallsValues.Insert(0, value);
					}
					break;
			}

			string possibleNumber = string.Empty;
			// Built the same way IsValidResult builds the answer; e.g. 526 with descending digits
			// 9,8,7 gives "98.7".
			for (int i = 0; i < VARIATIONS_INFO[VariationId].ActiveGoals; i++)
			{
				possibleNumber += statementBallsValues[i].ToString();

				if (VARIATIONS_INFO[VariationId].IsDecimalMode &&
				    possibleNumber.Length == VARIATIONS_INFO[VariationId].NumNaturalDigits)
				{
					possibleNumber += ".";
				}
			}

			float bestPossibleResult = float.Parse(possibleNumber, CultureInfo.InvariantCulture);
			int tries = 500;
			// If even the best number fails the comparison, the statement and _numToCompare are
			// redrawn and the label refreshed, up to 500 times; e.g. for 521 MoreThan with best
			// 753, a drawn 780 is redrawn. After 500 failures the last value stays.
			while (tries > 0 && !IsValidSetting(bestPossibleResult))
			{
				// Remake the statement
				SetStatementText();
				Dependencies.Resources.A128ActivityPanel.ValueToCompre.text =
					Utils.UtilFunctions.NumberToString(_numToCompare, VARIATIONS_INFO[VariationId].DecimalDigits);
				tries--;
			}

			for (int i = 0; i < VARIATIONS_INFO[VariationId].ActiveGoals; i++)
			{
				int value = statementBallsValues[i];
				// Marks the ball showing each answer digit with its goal; IsValidResult and Help
				// both read these marks.
				Balls.Find(x => x.gameObject.activeSelf && x.Text.text == value.ToString()).PredefinedGoalCase = Goals[i];
			}
		}

		/// <summary>
		/// Determine if the selection is valid
		/// </summary>
		/// <returns><c>true</c>, if valid setting was ised, <c>false</c> otherwise.</returns>
		/// <param name="bestPossibleResult">Best possible result.</param>
		private bool IsValidSetting(float bestPossibleResult)
		{
			bool valid = true;

			// Rules other than MoreThan and LessThan have no comparison value, so they are always
			// accepted.
			switch (_correctionMode)
			{
				case RndStates.MoreThan:
				
					if (bestPossibleResult <= _numToCompare)
					{
						valid = false;
					}
					break;

				case RndStates.LessThan:

					if (bestPossibleResult >= _numToCompare)
					{
						valid = false;
					}
					break;
			}

			return valid;
		}

		/// <summary>
		/// The rule a round is checked against; SetStatementText or SetVariation stores one per
		/// round in _correctionMode.
		/// </summary>
		public enum RndStates
		{
			Pair = 0,
			Odd = 1,
			MoreThan = 2,
			LessThan = 3,
			Biggest = 4,
			Smallest = 5
		}

		/// <summary>
		/// Per-variation sizes: balls shown, goals forming the answer, whether a separator and a
		/// comparison are used, and how many digits precede the separator.
		/// </summary>
		public class VariaitonParameters
		{
			public VariaitonParameters(int activeDraggables, int activeGoals, bool isDecimalMode, bool isCompareMode,
			                           int naturalDigits = -1)
			{
				if (naturalDigits == -1)
				{
					NumNaturalDigits = activeGoals;
				}

				ActiveDraggables = activeDraggables;
				ActiveGoals = activeGoals;
				IsDecimalMode = isDecimalMode;
				IsCompareMode = isCompareMode;
				NumNaturalDigits = naturalDigits;
				// E.g. 527 has 4 goals with 2 whole digits, so _numToCompare is formatted with 2
				// decimal digits.
				DecimalDigits = isDecimalMode ? ActiveGoals - NumNaturalDigits : 0;
			}

			public int ActiveDraggables { get; private set; }

			public int ActiveGoals { get; private set; }

			public bool IsDecimalMode { get; private set; }

			public bool IsCompareMode { get; private set; }

			public int NumNaturalDigits { get; private set; }

			public int DecimalDigits { get; private set; }
		}

		/// <summary>
		/// Looked up by VariationId throughout; an id missing here makes the Dictionary indexer
		/// throw KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<int, VariaitonParameters> VARIATIONS_INFO = new Dictionary<int, VariaitonParameters>()
		{
			{ 519, new VariaitonParameters(5, 3, false, false) },
			{ 520, new VariaitonParameters(6, 4, false, false) },
			{ 521, new VariaitonParameters(6, 3, false, true) },
			{ 522, new VariaitonParameters(6, 4, false, true) },
			{ 523, new VariaitonParameters(5, 3, false, false) },
			{ 524, new VariaitonParameters(5, 3, true, false, 2) },
			{ 525, new VariaitonParameters(6, 4, true, false, 2) },
			{ 526, new VariaitonParameters(6, 3, true, true, 2) },
			{ 527, new VariaitonParameters(6, 4, true, true, 2) },

		};
	}
}
