/*
 * Asks the player to bracket a non-perfect-square radicand between two consecutive whole numbers,
 * its integer square root and that root plus one. SetVariation picks the root for the variation,
 * shows a radicand in between, builds five distinct candidate values and deals them onto five
 * random visible balls. The two correct balls get Goals[0] and Goals[1] as their predefined goals,
 * and their indexes are remembered for checking. Help adds a help text for empty or
 * non-consecutive answers before the base help runs.
 */
using Contents.Tools;
using Utils;
using Core.UI.Others;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor8
{
	public class A159_3VariationBlock : M8VariationBlock
	{
		private const string STATEMENT_ID = "S5144";

		private const string EMPTY_HELP_ID = "S5145";
		private const string NON_CONSECUTIVE_HELP_ID = "S5146";

		/// <summary>
		/// The number of balls shown, which is two correct values plus three distractors. Balls
		/// must have at least this many entries or GetBallsPositions never finishes.
		/// </summary>
		private const int NUM_BALLS = 5;

		/// <summary>
		/// The integer part of the square root of the shown radicand; the correct answers are this
		/// and this plus one.
		/// </summary>
		private int _result;

		private int _firstCorrectBallId;
		private int _secondCorrectBallId;

		/// <summary>
		/// A ball counts as wrong when it sits in no goal or in a goal other than its predefined
		/// one.
		/// </summary>
		private bool IsIncorrectBall(int ballId)
		{
			return Balls[ballId].CurrentGoalCase == null || Balls[ballId].PredefinedGoalCase != Balls[ballId].CurrentGoalCase;
		}

		protected override void InitVariation()
		{
			Dependencies.MotorController.SetStatementText(STATEMENT_ID);
			Dependencies.Resources.A159ActivityPanel.gameObject.SetActive(true);

			Dependencies.MotorController.Balls = Balls = Dependencies.Resources.A159ActivityPanel.Draggables;
			Dependencies.MotorController.Goals = Goals = Dependencies.Resources.A159ActivityPanel.Goals;
			Dependencies.MotorController.ChangeStepComposition(1);
		}

		protected override void SetVariation()
		{
			switch (VariationId)
			{
				case 665:
					// Range has an exclusive upper bound, so variation 665 draws 2..11 and 666
					// draws 8..15.
					_result = UnityEngine.Random.Range(2, 12);
					break;

				case 666:
					_result = UnityEngine.Random.Range(8, 16);
					break;
			}

			// For _result = 3: lowerSquare = 9 and upperSquare = 16, so the shown number is drawn from 10..15,
			// strictly between the two squares.
			int lowerSquare = (int)Mathf.Pow(_result, 2);
			int upperSquare = (int)Mathf.Pow(_result + 1, 2);

			// Starting at lowerSquare+1 keeps the number from being a perfect square, so its root is
			// never a whole number.
			int radicand = UnityEngine.Random.Range(lowerSquare+1, upperSquare);
			Dependencies.Resources.A159ActivityPanel.SquareRoot.SetNumber(radicand);

			// The correct pair comes first, so GeneratePossibleAnswers only adds distractors after
			// it.
			List<int> values = new List<int>() { _result, _result + 1 };
			GeneratePossibleAnswers(values);
			List<int> ballsPositions = GetBallsPositions();
			SetUpButtons(ballsPositions, values);
		}

		/// <summary>
		/// Only the two correct balls are inspected; distractors count only by taking a correct
		/// ball's goal.
		/// </summary>
		protected override bool IsValidResult()
		{
			if (IsIncorrectBall(_firstCorrectBallId) || IsIncorrectBall(_secondCorrectBallId))
			{
				return false;
			}
			return true;
		}

		public override void Help(bool calledByHelper)
		{
			List<int> ballsInGoalCount = new List<int>();
			for (int i = 0; i < Balls.Count; i++)
			{
				if (Balls[i].CurrentGoalCase != null)
				{
					ballsInGoalCount.Add(i);
				}
			}

			// Filled means every goal has a ball. The help text then compares the two placed
			// numbers, for example 5 and 7 differ by 2 and get the non-consecutive text.
			bool areAllGoalsFilled = ballsInGoalCount.Count == Goals.Count;
			bool areAllGoalsEmpty = ballsInGoalCount.Count == 0;

			if (areAllGoalsFilled)
			{
				int number1 = (int)Utils.UtilFunctions.StringToFloat(Balls[ballsInGoalCount[0]].Text.text);
				int number2 = (int)Utils.UtilFunctions.StringToFloat(Balls[ballsInGoalCount[1]].Text.text);
				if (Mathf.Abs(number1 - number2) != 1)
				{
					Dependencies.MotorController.SetHelpText(NON_CONSECUTIVE_HELP_ID, null);
				}
			}
			else if (areAllGoalsEmpty)
			{
				Dependencies.MotorController.SetHelpText(EMPTY_HELP_ID, null);
			}

			// Runs after the custom help text is set, and any submit lock the base help leaves is
			// then removed.
			base.Help(calledByHelper);

			if (Dependencies.MotorController.SubmitButton.IsLocked)
			{
				Dependencies.MotorController.SubmitButton.Unlock();
			}
		}

		/// <summary>
		/// Shows only the balls chosen by GetBallsPositions and hides the rest. Values are drawn at
		/// random and removed from the list, which leaves `values` empty afterwards.
		/// </summary>
		private void SetUpButtons(List<int> ballsIds, List<int> values)
		{
			for (int i = 0; i < Balls.Count; i++)
			{
				if (ballsIds.Contains(i))
				{
					Balls[i].gameObject.SetActive(true);

					int id = UnityEngine.Random.Range(0, values.Count);
					int value = values[id];
					values.RemoveAt(id);

					Balls[i].Text.text = Utils.UtilFunctions.NumberToString(value);
					if (value == _result)
					{
						Balls[i].PredefinedGoalCase = Goals[0];
						_firstCorrectBallId = i;
					}
					else if (value == _result + 1)
					{
						Balls[i].PredefinedGoalCase = Goals[1];
						_secondCorrectBallId = i;
					}
				}
				else
				{
					Balls[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Adds three more values within 4 of `_result`, all unique and at least 2. With `_result`
		/// = 2 the allowed candidates are 2..6, and after removing 2 and 3 exactly 4, 5 and 6
		/// remain, so the loop still ends.
		/// </summary>
		private void GeneratePossibleAnswers(List<int> values)
		{
			int count = values.Count;
			for (int i = 0; i < NUM_BALLS - count; i++)
			{
				int value;
				do
				{
					value = _result + UnityEngine.Random.Range(-4, 5);
				}
				while (values.Contains(value) || value < 2);
				values.Add(value);
			}
		}

		/// <summary>
		/// Picks NUM_BALLS distinct ball indexes in random order by retrying duplicates.
		/// </summary>
		private List<int> GetBallsPositions()
		{
			List<int> ballsIds = new List<int>();
			for (int i = 0; i < NUM_BALLS; i++)
			{
				int id;
				do
				{
					id = UnityEngine.Random.Range(0, Balls.Count);
				}
				while (ballsIds.Contains(id));
				ballsIds.Add(id);
			}
			return ballsIds;
		}
	}
}
