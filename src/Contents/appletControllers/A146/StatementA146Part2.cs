/*
 * Drives the typed-answer round for packs 7 to 13: the florigone is fixed at the statement
 * number's position on the plain line, and the player types the value it marks. The range-based
 * validator compares the typed number directly with the statement number. The watering can goes to
 * where the typed value falls, or just past an end of the line when it is out of range. Loading
 * clears and limits the input field, and submitting locks it until the next load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
	public class StatementA146Part2 : StatementBase
	{
		const string STATEMENT_ID = "S5115";

		public override void InitializePacks()
		{
			// These are the same generators as packs 0 to 6 of StatementA146Part1, stored under
			// keys 7 to 13.
			_packsData = new Dictionary<int, NumberGeneratorBase>()
			{
				{ 7, new NumberGeneratorRange(new Vector2Int(0, 10), new Vector2Int(1, 10)) },
				{ 8, new NumberGeneratorRange(new Vector2Int(0, 20), new Vector2Int(1, 20)) },
				{ 9, new NumberGeneratorRange(new Vector2Int(0, 100), new Vector2Int(1, 100))},
				{ 10, new NumberGeneratorRange(new Vector2Int(0, 1000), new Vector2Int(1, 1000))},
				{ 11, new NumberGeneratorRange(new Vector2Int(0, 10000), new Vector2Int(1, 10000))},
				{ 12, new NumberGeneratorRange(new Vector2Int(0, 1000000), new Vector2Int(1, 1000000))},
				{ 13, new NumberGeneratorRangeOffset(new Vector2Int(1, 9), 200)}, // Activity specific pack, range(1-9) + 200
			};
		}

		public override void ActivityDependenciesHandling(A146Controller controller)
		{
			base.ActivityDependenciesHandling(controller);

			_controller.InputNumberController.Initialize(_controller.SubmitButton);
			// The florigone is only a marker here; the player answers through the input field,
			// which is switched on and focused.
			_controller.FlorigoneController.SetDraggableStatus(false);
			_controller.InputNumberController.SetStatus(true);
			_controller.InputNumberController.ManualSelect();

			_statementValidator.SetEstimationParameters(0.025f, 0.05f);
			_statementTextId = STATEMENT_ID;
		}

		public override void LoadStatement()
		{
			base.LoadStatement();
			
			_controller.NumericLineController.ResetSubline();
			// This reads _statementNumber, so it must come after base.LoadStatement has generated
			// it.
			_controller.FlorigoneController.SetPosition(_controller.NumericLineController.GetPositionFromNumericLineValue(_statementNumber));
			
			_controller.InputNumberController.EmptyInputField();
			// Caps the input length at the digit count of the line's upper bound _lineRange.y.
			_controller.InputNumberController.SetMaxCharacters(GetNumberDigits(_lineRange.y));
			_controller.InputNumberController.SetInteractabilityStatus(true);
			_controller.InputNumberController.ManualSelect();
		}

		public override void OnSubmit()
		{
			base.OnSubmit();
			// Input stays locked after grading until LoadStatement unlocks it.
			_controller.InputNumberController.SetInteractabilityStatus(false);
			_controller.NumericLineController.SetSublineCorrectionFeedback(_statementValidator.EstimationCorrection);

			_controller.WateringCanController.WaterInPosition(GetWateringPosition(), _statementValidator.EstimationCorrection != StatementValidator.EstimationType.BAD);
		}

		public override float GetFlorigonePositionInRange()
		{
			// The typed number itself is the player's estimate, so grading compares line values,
			// not positions.
			return _controller.InputNumberController.GetInputFieldNumber();
		}

		protected override float GetWateringPosition()
		{
			var florigonePosition = 0f;
			// The int cast only decides the out-of-range cases; in range, the untruncated value is
			// used. Example with range 0 to 10: typing 10.7 truncates to 10, which is not above
			// 10, so the can goes to the position of 10.7.
			var number = (int)_controller.InputNumberController.GetInputFieldNumber();
			if (number > _lineRange.y)
			{
				// One unit beyond the right end, so the can lands off the line; the left branch
				// mirrors this.
				florigonePosition = (_controller.NumericLineController.GetRightExtremePosition() + 1);
			}
			else if (number < _lineRange.x)
			{
				florigonePosition = (_controller.NumericLineController.GetLeftExtremePosition() - 1);
			}
			else
			{
				florigonePosition = _controller.NumericLineController.GetPositionFromNumericLineValue(_controller.InputNumberController.GetInputFieldNumber());
			}

			return florigonePosition;
		}

		public override float GetStatementNumberPosition()
		{
			// The florigone's world x, which LoadStatement set to the statement number's position.
			return _controller.FlorigoneController.FlorigoneTransform.position.x;
		}

		int GetNumberDigits(int number)
		{
			return Utils.UtilFunctions.CountDigitsOfNumber(number);
		}

		public override int GetNumberVerticalLinesByPack(int numberPack)
		{
			int number = 0;
			switch (numberPack)
			{
				case 7:
					number = 2;
					break;
				case 8:
				case 13:
					number = 4;
					break;
				case 9:
				case 10:
				case 11:
				case 12:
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
