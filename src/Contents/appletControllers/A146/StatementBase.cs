/*
 * Holds the shared state and flow of one estimation statement: pack generators keyed by pack
 * number, the current number, text and line range, the controller and a validator.
 * ActivityDependenciesHandling must run first, since it stores the controller that every other
 * member uses. LoadStatement draws a new number from the current pack and then sets the statement
 * text and the numeric line range. OnSubmit grades the player's number through CorrectEstimation,
 * and subclasses read EstimationCorrection afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
	public abstract class StatementBase
	{
		/// <summary>
		/// Converts a relative width into RectTransform sizeDelta units in SetSizeDelta.
		/// </summary>
		private const float WORLD_WIDTH_DELTA_RELATION = 108f;
		protected const float WATERINGCAN_OFFSET = 1f;

		protected float _statementNumber;
		public float StatementNumber { get { return _statementNumber; } }
		protected string _statementText;
		protected Vector2Int _lineRange;
		protected Dictionary<int, NumberGeneratorBase> _packsData;
		protected A146Controller _controller;
		protected StatementValidator _statementValidator = new StatementValidator();

		protected string _statementTextId;

		protected float _relativeWidth;

		public abstract void InitializePacks();
		public abstract float GetFlorigonePositionInRange();
		public StatementValidator.EstimationType EstimationCorrection { get { return _statementValidator.EstimationCorrection; } }
		protected abstract float GetWateringPosition();
		public abstract float GetStatementNumberPosition();
		public abstract int GetNumberVerticalLinesByPack(int numberPack);

		public virtual void ActivityDependenciesHandling(A146Controller controller)
		{
			this._controller = controller;
			// Needs _controller, which is set on the line above.
			SetElementsWidth();
		}

		void GenerateStatement(int packNumber)
		{
			var (number, text) = GetStatementValues(packNumber);
			_statementNumber = number;
			_statementText = text;
			_lineRange = GetLineRange(packNumber);
		}

		public virtual void LoadStatement()
		{
			// Before the last tutorial is passed, no new values are generated, so the stored
			// number, text and range are kept.
			if (_controller.A146Tutorial.LastTutorialPassed)
			{
				GenerateStatement(_controller.CurrentPack);
			}
			SetStatementText();
			_controller.NumericLineController.SetRange(_lineRange);
			_controller.FlorigoneController.FlorigoneInitialState();
		}

		protected virtual void SetNumberText()
		{
			_controller.StatementNumberText.text = _statementText;
		}

		public virtual void OnSubmit()
		{
			CorrectEstimation();
		}

		void SetStatementText()
		{
			_controller.SetStatementText(_statementTextId);
		}

		protected (float statementNumber, string statementText) GetStatementValues(int packNumber)
		{
			// The dictionary indexer throws KeyNotFoundException for a pack with no generator.
			return _packsData[packNumber].GenerateValues();
		}

		protected Vector2Int GetLineRange(int packNumber)
		{
			return _packsData[packNumber].GetLineRange();
		}

		protected virtual void CorrectEstimation()
		{
			var playerNumber = GetFlorigonePositionInRange();
			// Each subclass decides what the player's number is through
			// GetFlorigonePositionInRange.
			_statementValidator.CorrectEstimation(playerNumber, _statementNumber, _lineRange, _controller.NumericLineController.NumericLineWidthRelation);
		}

		protected void SetInitialFlorigonePosition()
		{
			float florigonePosition;
			// The midpoint uses integer division, and the florigone starts half a relative width
			// in from the end farther from the answer. Example: range 0 to 9 gives a midpoint of
			// 4, so a number of 4.5 puts it near the left end.
			if (_statementNumber > (_lineRange.x + _lineRange.y) / 2)
			{
				florigonePosition = _controller.NumericLineController.GetPositionFromNumericLineValue(_lineRange.x);
				florigonePosition += _controller.NumericLineController.GetRelativeWidth() / 2;
			}
			else
			{
				florigonePosition = _controller.NumericLineController.GetPositionFromNumericLineValue(_lineRange.y);
				florigonePosition -= _controller.NumericLineController.GetRelativeWidth() / 2;
			}
			_controller.FlorigoneController.SetInitialPosition(florigonePosition);
		}

		protected void SetSizeDelta(float size, RectTransform rectTransform)
		{
			// Only the width changes; for example, a relative width of 0.5 becomes 54 while the
			// height is kept.
			rectTransform.sizeDelta = new Vector2(size * WORLD_WIDTH_DELTA_RELATION, rectTransform.sizeDelta.y);
		}

		protected virtual void SetElementsWidth()
		{
			// The line width is set before its relative width is read, and the florigone width
			// then follows that value.
			_controller.NumericLineController.SetLineWidth();
			_relativeWidth = _controller.NumericLineController.GetRelativeWidth();
			SetSizeDelta(_relativeWidth, _controller.FlorigoneController.RectTransform);
		}
	}
}
