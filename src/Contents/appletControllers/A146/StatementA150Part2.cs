/*
 * Drives a timed typed-answer round on the coloured numeric line. The statement ends with an
 * equals sign, the player types a result, and the chronometer allows 12 or 15 seconds depending on
 * the pack. Grading uses the ratio of the typed number to the statement number rather than line
 * positions, with great, good and acceptable bands. OnSubmit stores the typed number and precision
 * before calling the base so that the overridden CorrectEstimation can read them, and a timeout
 * raises a flag that forces a BAD grade. Pausing stops the chronometer and locks input, and
 * resuming reloads the statement.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace Contents.AppletControllers.A146
{
	public class StatementA150Part2 : StatementBase
	{
		const string STATEMENT_ID = "S5213";

		const float LOW_MAX_TIME = 12;
		const float HIGH_MAX_TIME = 15;

		/// <summary>
		/// Set by OnTimeOut and cleared by OnSubmit after it forces a BAD grade.
		/// </summary>
		bool _timeOut;

		/// <summary>
		/// The distance of the typed-to-correct ratio from 1, computed in OnSubmit and read by
		/// CorrectEstimation and GetRelativePosition.
		/// </summary>
		float _precision;
		float _playerNumber;

		public override void InitializePacks()
		{
			_packsData = new Dictionary<int, NumberGeneratorBase>()
			{
				{ 17, new NumberGeneratorSum(new Vector2Int(100, 1000), new Vector2Int(100, 901), new Vector2Int(100, 1001))},
				{ 18, new NumberGeneratorSum(new Vector2Int(1000, 10000), new Vector2Int(1000, 9001), new Vector2Int(1000, 10001))},

				{ 19, new NumberGeneratorSubtract(new Vector2Int(100, 1000), new Vector2Int(100, 1001), new Vector2Int(50, 21))},
				{ 20, new NumberGeneratorSubtract(new Vector2Int(1000, 10000), new Vector2Int(1000, 10001), new Vector2Int(500, 201))},

				{ 21, new NumberGeneratorMultiplicationUnits(new Vector2Int(100, 1000), new Vector2Int(0, 0), new Vector2Int(1, 10), new Vector2Int(1, 10), new Vector2Int(11, 1001))},
				{ 22, new NumberGeneratorMultiplicationUnits(new Vector2Int(100, 10000), new Vector2Int(1, 10), new Vector2Int(1, 10), new Vector2Int(1, 10), new Vector2Int(11, 10001))},

				{ 23, new NumberGeneratorDivisionUnits(new Vector2Int(0, 100), new Vector2Int(0, 0), new Vector2Int(4, 16), new Vector2Int(1, 10), new Vector2Int(5, 16)) },
				{ 24, new NumberGeneratorDivision(new Vector2Int(100, 1000), new Vector2Int(300, 1000), new Vector2Int(11, 30))},

				{ 28, new NumberGeneratorMultiplication1x2(new Vector2Int(3, 10), new Vector2Int(15, 100)) },
			};

			// Built after the initializer because it needs packs 17 and 19 to be present already.
			_packsData[25] = new NumberGeneratorRandom(_packsData[17], _packsData[19]);
		}

		public override void ActivityDependenciesHandling(A146Controller controller)
		{
			base.ActivityDependenciesHandling(controller);

			_controller.InputNumberController.SetStatus(true);
			_controller.InputNumberController.Initialize(_controller.SubmitButton, _controller.StatementNumberText, _controller.PlayerNumberText);
			_controller.FlorigoneController.SetDraggableStatus(false);
			_controller.NumericLineController.SetStatus(false);
			_controller.NumericLineColoredController.SetStatus(true);
			_controller.Chronometer.gameObject.SetActive(true);
			// When the timer expires, OnTimeOut submits on the player's behalf.
			_controller.Chronometer.OnTimeOutEvent += OnTimeOut;
			_controller.InputNumberController.ManualSelect();

			// Add pause event to this activity handle
			_controller.OnPause += PauseLogic;
			_controller.OnResume += ResumeLogic;

			// Precision bands: great up to 0.025, good up to 0.1 and acceptable up to 0.3, each as
			// a fraction of the correct value.
			_statementValidator.SetEstimationParameters(0.025f, 0.1f, 0.3f);
			_statementTextId = STATEMENT_ID;
		}

		public override void LoadStatement()
		{
			base.LoadStatement();

			SetNumberText();
			// The florigone is reset to 0; the player's estimate is shown on the coloured line
			// instead.
			_controller.FlorigoneController.SetPosition(0);

			_controller.InputNumberController.EmptyInputField();
			_controller.InputNumberController.SetMaxCharacters(GetNumberDigits(_lineRange.y));
			_controller.InputNumberController.SetInteractabilityStatus(true);
			_controller.InputNumberController.ManualSelect();

			_controller.NumericLineColoredController.SetNumbersStatus(false);
			// The timer is unpaused first, because a submit or pause may have left it paused, and
			// then started with the pack's limit.
			_controller.Chronometer.PauseTimer(false);
			_controller.Chronometer.PlayTimer(GetMaxTime(_controller.CurrentPack));
		}

		protected override void SetNumberText()
		{
			// Adds a trailing equals sign so the statement reads as an expression awaiting the
			// typed result.
			_controller.StatementNumberText.text = _statementText + " =";
		}

		protected override void SetElementsWidth()
		{
			_controller.NumericLineColoredController.SetLineWidth();
			_relativeWidth = _controller.NumericLineColoredController.GetRelativeWidth();
			SetSizeDelta(_relativeWidth, _controller.FlorigoneController.RectTransform);
		}

		public override float GetFlorigonePositionInRange()
		{
			return _controller.InputNumberController.GetInputFieldNumber();
		}

		public override void OnSubmit()
		{
			// An empty field counts as 0 (see GetNumber).
			var playerNumber = GetNumber(_controller.PlayerNumberText);
			_controller.NumericLineColoredController.SetPlayerNumber(playerNumber.stringNumber, playerNumber.floatNumber);
			_controller.NumericLineColoredController.SetCorrectNumberText(Utils.UtilFunctions.NumberToString(_statementNumber), _statementNumber);

			// _playerNumber and _precision must be set before base.OnSubmit, because its
			// CorrectEstimation call reads _precision.
			_playerNumber = playerNumber.floatNumber;
			_precision = GetPrecision();
			_controller.InputNumberController.SetInteractabilityStatus(false);
			_controller.NumericLineColoredController.SetCorrectNumberStatus(true);

			base.OnSubmit();

			// After a timeout, no player marker or watering is shown.
			if (!_timeOut)
			{
				var relativePosition = GetRelativePosition();
				_controller.NumericLineColoredController.SetPlayerNumberPosition(relativePosition);
				// Only GOOD and GREAT water as correct; ACCEPTABLE is treated like BAD here.
				_controller.WateringCanController.WaterInPosition(relativePosition, _statementValidator.EstimationCorrection != StatementValidator.EstimationType.BAD && _statementValidator.EstimationCorrection != StatementValidator.EstimationType.ACCEPTABLE);
				_controller.NumericLineColoredController.SetPlayerNumberStatus(true);
				_controller.Chronometer.PauseTimer(true);
			}
			else
			{
				// Replaces whatever grade the precision produced, because the answer was not
				// entered in time.
				_statementValidator.SetBadEstimation();
				_timeOut = false;
			}
			// Runs on both paths, so the chronometer is reset one second after every submit.
			_controller.Chronometer.ResetTimerAfterWait(1f);
		}

		public float GetMaxTime(int packNumber)
		{
			// Packs below 23 get 12 seconds, 23 and 24 get 15, and 25 upward get 12 again.
			// Example: pack 24 gives 15 and pack 28 gives 12.
			if (packNumber < 23)
			{
				return LOW_MAX_TIME;
			}
			else if (packNumber < 25)
			{
				return HIGH_MAX_TIME;
			}
			return LOW_MAX_TIME;
		}

		public float GetRelativePosition()
		{
			float relativePosition = _controller.NumericLineColoredController.GetEstimationRelativePosition(_precision);

			// Out-of-band answers are drawn one unit past an end, and the ratio picks the side.
			// Example: typing 150 for 100 gives 1.5, which is above 1, so right end plus 1; typing
			// 0 gives 0, so left end minus 1.
			if (_statementValidator.EstimationCorrection == StatementValidator.EstimationType.BAD) // when the number is out of range
			{
				if ((_playerNumber / _statementNumber) > 1)
				{
					relativePosition = _controller.NumericLineColoredController.GetRightExtremePosition() + 1;
				}
				else
				{
					relativePosition = _controller.NumericLineColoredController.GetLeftExtremePosition() - 1;
				}
			}

			return relativePosition;
		}

		/// <summary>
		/// Not used for watering in this mode; OnSubmit places the can with GetRelativePosition
		/// instead.
		/// </summary>
		protected override float GetWateringPosition()
		{
			return 0f;
		}

		public override int GetNumberVerticalLinesByPack(int numberPack)
		{
			return 0;
		}

		private int GetNumberDigits(int number)
		{
			return Utils.UtilFunctions.CountDigitsOfNumber(number);
		}

		public override float GetStatementNumberPosition()
		{
			return 0f;
		}

		/// <summary>
		/// The flag is raised before the controller's submit click is triggered, and OnSubmit reads
		/// it to force BAD.
		/// </summary>
		private void OnTimeOut()
		{
			_timeOut = true;
			_controller.OnSubmitButtonClick();
			_controller.InputNumberController.ManualDeselect();
		}

		protected override void CorrectEstimation()
		{
			_statementValidator.CorrectEstimation(_precision);
		}

		public float GetPrecision()
		{
			// The ratio is rounded to four decimals and then folded into its distance from 1.
			// Example: 105 for 100 gives 1.05, so 0.05, graded GOOD; 97 gives 0.97, so 0.03, also
			// GOOD because it exceeds 0.025; 0 gives 1, graded BAD.
			var precision = (_playerNumber / _statementNumber);
			precision = Utils.UtilFunctions.RoundToDecimalPoints(precision, 4);

			if (precision > 1)
			{
				precision--;
			}
			else
			{
				precision = 1 - precision;
			}

			return precision;
		}

		public (string stringNumber, float floatNumber) GetNumber(TextMeshProUGUI textMesh)
		{
			if (string.IsNullOrEmpty(textMesh.text))
			{
				// Empty text is treated as 0 so that submit still has a number to grade.
				return ("0", 0f);
			}
			return (textMesh.text, Utils.UtilFunctions.StringToFloat(textMesh.text));
		}

		public void PauseLogic(bool paused)
		{
			// Does the same thing whatever the paused argument is: stops the timer and its
			// coroutines and locks the input.
			_controller.Chronometer.PauseTimer(true);
			_controller.Chronometer.StopAllCoroutines();
			_controller.InputNumberController.SetInteractabilityStatus(false);
		}

		public void ResumeLogic()
		{
			// Reloading restarts the chronometer at full time and, once the tutorial is passed,
			// generates a new statement.
			this.LoadStatement();
		}
	}
}
