/*
 * Drives the drag-to-estimate round on a plain numeric line for packs 0 to 6: the player drags the
 * florigone to where the statement number should sit, and on submit the dragged position is turned
 * back into a line value and graded by the validator. StatementBase draws the number and line
 * range on load, and this class then places the florigone on the side away from the answer and
 * resets the subline. Submit grades first in the base, and that grade then drives the subline
 * feedback, the exact-point marker, the tutorial and the watering can.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
	public class StatementA146Part1 : StatementBase
	{
		const string STATEMENT_ID = "S5114";

		public override void InitializePacks()
		{
			_packsData = new Dictionary<int, NumberGeneratorBase>()
			{
				{ 0, new NumberGeneratorRange(new Vector2Int(0, 10), new Vector2Int(1, 10)) },
				{ 1, new NumberGeneratorRange(new Vector2Int(0, 20), new Vector2Int(1, 20)) },
				{ 2, new NumberGeneratorRange(new Vector2Int(0, 100), new Vector2Int(1, 100))},
				{ 3, new NumberGeneratorRange(new Vector2Int(0, 1000), new Vector2Int(1, 1000))},
				{ 4, new NumberGeneratorRange(new Vector2Int(0, 10000), new Vector2Int(1, 10000))},
				{ 5, new NumberGeneratorRange(new Vector2Int(0, 1000000), new Vector2Int(1, 1000000))},
				{ 6, new NumberGeneratorRangeOffset(new Vector2Int(1, 9), 200)}, // Activity specific pack, range(1-9) + 200
			};
		}

		public override void ActivityDependenciesHandling(A146Controller controller)
		{
			base.ActivityDependenciesHandling(controller);

			// InputNumberController is switched off because the answer comes from the florigone
			// position.
			_controller.InputNumberController.SetStatus(false);
			_controller.A146Tutorial.InitializeDependencies(controller);

			_controller.A146Tutorial.StartTimer(1);

			// Great within 0.025 and good within 0.05 of the scaled range; the acceptable band
			// keeps its default of 0.
			_statementValidator.SetEstimationParameters(0.025f, 0.05f);
			_statementTextId = STATEMENT_ID;
		}

		public override void LoadStatement()
		{
			base.LoadStatement();

			// These must follow base.LoadStatement, which has just filled _statementNumber,
			// _statementText and _lineRange, the values they read.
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
			// base.OnSubmit has already set EstimationCorrection, so this feedback shows the
			// current round's grade.
			_controller.NumericLineController.SetSublineCorrectionFeedback(_statementValidator.EstimationCorrection);
			_controller.NumericLineController.SetSublineExactPointPosition(GetStatementNumberPosition());
			_controller.NumericLineController.SetSublineExactPointStatus(true);
			_controller.FlorigoneController.SetDraggableStatus(false);

			// GOOD and GREAT both count as correct; the range-based grading never returns
			// ACCEPTABLE.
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

		/// <summary>
		/// Packs not listed get 0 lines. For example, pack 6 gives 4 lines and pack 3 gives 10.
		/// </summary>
		public override int GetNumberVerticalLinesByPack(int numberPack)
		{
			int number = 0;
			switch (numberPack)
			{
				case 0:
					number = 2;
					break;
				case 1:
				case 6:
					number = 4;
					break;
				case 2:
				case 3:
				case 4:
				case 5:
					number = 10;
					break;
			}

			return number;
		}

		protected override void SetElementsWidth()
		{
			base.SetElementsWidth();

			SetSizeDelta(_relativeWidth, _controller.A146Tutorial.FlorigoneShadowRectTransform);
		}
	}
}
