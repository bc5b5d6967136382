/*
 * Drives the drag-to-estimate round on the plain numeric line for arithmetic statements: packs of
 * sums, subtractions, multiplications, divisions and square roots, plus mixed packs built from two
 * other packs. It follows the same load and submit flow as StatementA146Part1. The base generates
 * the number, text and range, the florigone starts on the side away from the answer, and submit
 * grades the dragged position before feedback, tutorial and watering use that grade. Setup hides
 * the chronometer and the coloured line so that only the plain line is shown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
	public class StatementA150Part1 : StatementBase
	{
		const string STATEMENT_ID = "S5212";

		public override void InitializePacks()
		{
			// Keys are not contiguous: 0 to 13, 26 and 27 are created here and 14 to 16 just
			// below. Any other key has no generator, so GetStatementValues and GetLineRange throw
			// KeyNotFoundException for it.
			_packsData = new Dictionary<int, NumberGeneratorBase>()
			{
				{ 0, new NumberGeneratorSum(new Vector2Int(0, 50), new Vector2Int(10, 40), new Vector2Int(5, 50)) },
				{ 1, new NumberGeneratorSum(new Vector2Int(0, 100), new Vector2Int(10, 90), new Vector2Int(5, 100))},
				{ 2, new NumberGeneratorSum(new Vector2Int(0, 1000), new Vector2Int(100, 900), new Vector2Int(10, 1000))},
				{ 3, new NumberGeneratorSum(new Vector2Int(0, 10000), new Vector2Int(100, 9000), new Vector2Int(10, 10000))},

				{ 4, new NumberGeneratorSubtract(new Vector2Int(0, 50), new Vector2Int(20, 51), new Vector2Int(5, 6)) },
				{ 5, new NumberGeneratorSubtract(new Vector2Int(0, 100), new Vector2Int(20, 101), new Vector2Int(10, 6))},
				{ 6, new NumberGeneratorSubtract(new Vector2Int(0, 1000), new Vector2Int(100, 1001), new Vector2Int(50, 21))},
				{ 7, new NumberGeneratorSubtract(new Vector2Int(0, 10000), new Vector2Int(100, 10001), new Vector2Int(50, 21))},

				{ 8, new NumberGeneratorMultiplication(new Vector2Int(0, 1000), new Vector2Int(15, 201), new Vector2Int(3, 1001)) },
				{ 9, new NumberGeneratorMultiplication(new Vector2Int(0, 10000), new Vector2Int(15, 2001), new Vector2Int(3, 10001))},

				{ 10, new NumberGeneratorDivision(new Vector2Int(0, 50), new Vector2Int(20, 141), new Vector2Int(3, 12)) },
				{ 11, new NumberGeneratorDivision(new Vector2Int(0, 500), new Vector2Int(101, 1401), new Vector2Int(3, 14))},
				{ 12, new NumberGeneratorDivision(new Vector2Int(0, 500), new Vector2Int(101, 1401), new Vector2Int(3, 14))},

				{ 13, new NumberGeneratorSquareRoot(new Vector2Int(0, 10), new Vector2Int(11, 100)) },

				{ 26, new NumberGeneratorSquareRoot(new Vector2Int(10, 20), new Vector2Int(101, 401)) },
				{ 27, new NumberGeneratorMultiplication1x2(new Vector2Int(3, 10), new Vector2Int(15, 100)) },
			};

			// These are added after the initializer because each mixed pack is built from
			// generators that must already be in the dictionary; for example, pack 14 is built
			// from packs 2 and 8.
			_packsData[14] = new NumberGeneratorRandom(_packsData[2], _packsData[8]);
			_packsData[15] = new NumberGeneratorRandom(_packsData[2], _packsData[6]);
			_packsData[16] = new NumberGeneratorRandom(_packsData[8], _packsData[11]);
		}

		public override void ActivityDependenciesHandling(A146Controller controller)
		{
			base.ActivityDependenciesHandling(controller);

			// Typed input is off because the answer is the florigone position.
			_controller.InputNumberController.SetStatus(false);
			_controller.A146Tutorial.InitializeDependencies(controller);

			_controller.A146Tutorial.StartTimer(1);

			// Disable Chronometer
			_controller.Chronometer.gameObject.SetActive(false);

			// Only the plain line and its subline are used here; the coloured line and its numbers
			// stay hidden.
			_controller.NumericLineController.SetStatus(true);
			_controller.NumericLineColoredController.SetStatus(false);
			_controller.NumericLineColoredController.SetNumbersStatus(false);

			// Great within 0.025 and good within 0.05 of the scaled range, with acceptable left at
			// 0.
			_statementValidator.SetEstimationParameters(0.025f, 0.05f);
			_statementTextId = STATEMENT_ID;
		}

		public override void LoadStatement()
		{
			base.LoadStatement();

			// These must follow base.LoadStatement, which fills the number and range they read.
			SetNumberText();
			SetInitialFlorigonePosition();

			_controller.NumericLineController.ResetSubline();
			_controller.FlorigoneController.SetDraggableStatus(true);

			// The tutorial timer restarts on every load until the last tutorial is passed.
			if (!_controller.A146Tutorial.LastTutorialPassed)
			{
				_controller.A146Tutorial.StartTimer(1);
			}
		}

		public override void OnSubmit()
		{
			base.OnSubmit();
			// EstimationCorrection was set just before by base.OnSubmit.
			_controller.NumericLineController.SetSublineCorrectionFeedback(_statementValidator.EstimationCorrection);
			_controller.NumericLineController.SetSublineExactPointPosition(GetStatementNumberPosition());
			_controller.NumericLineController.SetSublineExactPointStatus(true);
			_controller.FlorigoneController.SetDraggableStatus(false);

			// Correct means GOOD or GREAT, because the range-based grading never gives ACCEPTABLE.
			var correct = _statementValidator.EstimationCorrection != StatementValidator.EstimationType.BAD;
			_controller.A146Tutorial.TutorialCorrection(correct);
			_controller.WateringCanController.WaterInPosition(GetWateringPosition(), correct);
		}

		public override float GetFlorigonePositionInRange()
		{
			var florigonePosition = _controller.FlorigoneController.GetPosition();
			return _controller.NumericLineController.GetPositionInRange(florigonePosition);
		}

		protected override float GetWateringPosition()
		{
			return _controller.NumericLineController.GetPositionFromNumericLineValue(_statementNumber);
		}
		
		public override float GetStatementNumberPosition()
		{
			return GetWateringPosition();
		}

		public override int GetNumberVerticalLinesByPack(int numberPack)
		{
			// Packs 0 and 4 get 5 lines; every other value gets 10, including keys with no
			// generator.
			if (numberPack == 0 || numberPack == 4)
			{
				return 5;
			}
			return 10;
		}

		protected override void SetElementsWidth()
		{
			base.SetElementsWidth();

			SetSizeDelta(_relativeWidth, _controller.A146Tutorial.FlorigoneShadowRectTransform);
		}

		/// <summary>
		/// Lets a caller check a pack key before loading, since the base looks packs up with the
		/// dictionary indexer, which throws on a missing key.
		/// </summary>
		public bool ContainsPack(int numberPack)
		{
			return _packsData.ContainsKey(numberPack);
		}
	}
}
