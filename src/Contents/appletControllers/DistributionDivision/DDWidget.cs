/*
 * Drives the interactive division widget: it owns one DDOperationController, a DDWidgetOperand for
 * each coefficient step, and a result operand. Editing the dividend or divisor re-parses the
 * division and resets every step; if the division is valid, it adds a first coefficient step and
 * the result operand. Typing in the result calls back into HandleLastOperand and the evaluation
 * methods, and wrong operands reported by the handler are marked one frame later while the numeric
 * keyboard is paused. ClearOperandStartingAt removes steps from the end, then refreshes the result
 * input and the operator and line states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.DistributionDivision
{
	public class DDWidget : MonoBehaviour
	{
		private const int MIN_REQUIRED_OPERANDS_FOR_OPERATION = 1;

		public static readonly Color INCORRECT_INPUT_COLOR = new Color( 250, 0, 0 );
		public static readonly Color CORRECT_INPUT_IMAGE_COLOR = Color.green;

		private readonly WaitForEndOfFrame _frameDelay = new WaitForEndOfFrame();
		private readonly DDOperand.InputParameters _widgetInputParameters = new DDOperand.InputParameters( 5, true, 3 );
		/// <summary>
		/// Each entry wraps a coefficient created in AddWidgetOperands, and its constructor
		/// receives that entry's own index in this list.
		/// </summary>
		private readonly List<DDWidgetOperand> _widgetOperands = new List<DDWidgetOperand>();
		private readonly DDWidgetLayoutHandler _layoutHandler = new DDWidgetLayoutHandler();

		[SerializeField] private DDOperationController _operationController;
		[SerializeField] private LayoutElement _remaindersLayoutElement;
		[SerializeField] private LayoutElement _coefficientsLayoutElement;
		[SerializeField] private DraggableGameObject _draggableGameObject;
		private DDWidgetEvaluationHandler _evaluationHandler;

		public DDWidgetResult ResultOperand { get; } = new DDWidgetResult();
		private DDWidgetDivision _division;

		private Coroutine _onIncorrectInputSelectionFrameDelayedCoroutine;
		private Coroutine _frameDelayedRemainderLine;

		public bool IsDivisionCorrect => ResultOperand.IsCorrectValue;
		public DDOperationController OperationController => _operationController;
		public bool IsOperationFinished => !ResultOperand.IsNullOrEmpty;

		private DDWidgetOperand LastWidgetOperand => _widgetOperands[TotalWidgetOperands - 1];
		private DDWidgetOperand PenultimateWidgetOperand => _widgetOperands[TotalWidgetOperands - 2];
		private DDWidgetOperand FirstWidgetOperand => _widgetOperands[0];
		private bool EnoughOperandsForCoefficientOperation => TotalWidgetOperands > 1;
		public int TotalWidgetOperands => _widgetOperands.Count;
		private bool CanOperationStart => _operationController.Coefficients.Count == 0 && _division.IsOperationCorrect;
		public DraggableGameObject DraggableGameObject => _draggableGameObject;


		private void Initialize()
		{
			InitializeWidget( _widgetInputParameters );
		}

		private void Initialize( DDOperand.InputParameters inputParameters ) =>
			InitializeWidget( inputParameters );

		/// <summary>
		/// Stores a preset division and rebuilds the widget with the given parameters. One frame
		/// later it writes the division into the inputs and fires the divisor's modified event, so
		/// the values are processed as if they had been edited.
		/// </summary>
		public void InitializeDivision( DDOperation division, DDOperand.InputParameters inputParameters )
		{
			OperationController.InitializeValues( division, inputParameters );
			InitializeWidget( inputParameters );
			StartCoroutine( FrameDelayedDivisionInitialization() );
		}

		private IEnumerator FrameDelayedDivisionInitialization()
		{
			yield return _frameDelay;
			OperationController.AddDivisionToInputs();
			OperationController.ForceInputValueIsModified( OperationController.Divisor );
		}

		private void InitializeWidget( DDOperand.InputParameters inputParameters )
		{
			_operationController.InitializeValues( inputParameters );
			CreateEvaluationHandler( inputParameters );
			// A new DDWidgetDivision is created on every call, and
			// OnDivisionOperandValueIsModified is attached to it.
			_division = new DDWidgetDivision( _operationController.Dividend, _operationController.Divisor );
			_division.AddOnValueIsModifiedListener( OnDivisionOperandValueIsModified );
		}

		private void CreateEvaluationHandler( DDOperand.InputParameters inputParameters )
		{
			_evaluationHandler = new DDWidgetEvaluationHandler( _widgetOperands, ResultOperand );
			// The first callback pair has no success handler and sends failures straight to
			// delayed marking; the second sends outcomes to OnCorrectResult and OnIncorrectResult.
			_evaluationHandler.CreateEvaluationMethod( _operationController.ActiveDecimals,
				new DDWidgetEvaluation.EvaluationCallback( null, DelayedIncorrectOperation ),
				new DDWidgetEvaluation.EvaluationCallback( OnCorrectResult, OnIncorrectResult ),
				inputParameters
			);
		}

		public DDWidgetOperand AddWidgetOperands()
		{
			_operationController.AddOperand( DDOperationController.OperandType.Coefficient, false );
			// The index passed is the count before adding, so it equals the new step's position in
			// _widgetOperands.
			var widgetOperand = new DDWidgetOperand( _operationController.LastInteractiveOperand, TotalWidgetOperands, new DDWidgetOperandHandler( this ) );
			_widgetOperands.Add( widgetOperand );

			// Any result already typed is cleared whenever a step is added.
			if ( !ResultOperand.IsOperandNull )
				ResultOperand.ClearInputField();

			HandleOperationLineAndOperator();

			return widgetOperand;
		}

		private void AddWidgetResultOperand()
		{
			// The result shares the coefficients column and list, and is instantiated after the
			// coefficients present when this runs.
			var resultOperand = (DDInteractiveOperand) _operationController.AddOperand( DDOperationController.OperandType.Result, false );
			ResultOperand.Initialize( resultOperand, HandleLastOperand, EvaluateLastOperand, EvaluateResult );
		}

		/// <summary>
		/// Resets steps 0 to index-2 to the default text color, skips index-1, and marks each later
		/// non-empty coefficient incorrect. For an error at step 2, index is 3: steps 0 and 1 are
		/// reset, step 2 keeps its fresh mark, and steps 3 onward are flagged.
		/// </summary>
		private void MarkIncorrectOperandStartingAt( int index )
		{
			for ( int i = 0; i < index - 1; i++ )
				_widgetOperands[i].OperandsTextAsDefault();

			for ( int i = index; i < _widgetOperands.Count; i++ )
			{
				if ( !_widgetOperands[i].Coefficient.InputField.IsNullOrEmpty )
					_widgetOperands[i].MarkOperandsAsIncorrect( DDWidgetOperand.WidgetOperandType.Coefficient, false );
			}
		}

		/// <summary>
		/// index must be at least 1, because the step before it is unlinked. With four steps and
		/// index 2, the controller operands of steps 3 and then 2 are removed, then those entries
		/// are removed, leaving steps 0 and 1.
		/// </summary>
		public void ClearOperandStartingAt( int index )
		{
			int totalOperands = TotalWidgetOperands;
			_widgetOperands[index - 1].NextWidgetOperand = null;

			// This loop reads _widgetOperands[i], so the entries stay in the list until it
			// finishes.
			for ( int i = totalOperands - 1; i >= index; i-- )
				RemoveWidgetOperandsFromController( i );

			for ( int i = totalOperands - 1; i >= index; i-- )
				_widgetOperands.RemoveAt( i );

			HandleResultOperandWithTotalWidgets();
			HandleOperationLineAndOperator();
		}

		private void HandleResultOperandWithTotalWidgets()
		{
			// With a single step left the result input is disabled; otherwise its text is cleared.
			if ( !EnoughOperandsForCoefficientOperation )
			{
				ResultOperand.ActiveInputField = false;
				return;
			}

			ResultOperand.ClearInputField();
		}

		private void RemoveWidgetOperandsFromController( int index )
		{
			// The coefficient is always removed; the dividend and product remainders are removed
			// only when the step has them.
			_operationController.RemoveOperandFromList( DDOperationController.OperandType.Coefficient, _widgetOperands[index].Coefficient );

			if ( !_widgetOperands[index].IsDividendNull )
				_operationController.RemoveOperandFromList( DDOperationController.OperandType.Remainder, _widgetOperands[index].Dividend );
			if ( !_widgetOperands[index].IsProductNull )
				_operationController.RemoveOperandFromList( DDOperationController.OperandType.Remainder, _widgetOperands[index].Product );
		}

		private void HandleOperationLineAndOperator()
		{
			// Needs at least one step. A single step shows its coefficient in Operator state; with
			// more, every step but the last goes to Result state and the last gets the
			// last-operand indicator. For example, with three steps, 0 and 1 become Result and 2
			// gets the indicator.
			if ( !EnoughOperandsForCoefficientOperation )
			{
				FirstWidgetOperand.ChangeCoefficientState( DDInteractiveOperand.OperandStateType.Operator );
				return;
			}

			for ( int i = TotalWidgetOperands - 1, index = 0; index < i; index++ )
				_widgetOperands[index].ChangeCoefficientState( DDInteractiveOperand.OperandStateType.Result );

			LastWidgetOperand.CoefficientAsLastOperandIndicator();
		}

		private void HandleLastOperand( string operandValue )
		{
			bool hasEnoughOperands = EnoughOperandsForCoefficientOperation;
			bool lastInputFieldIsNullOrEmpty = LastWidgetOperand.Coefficient.InputField.IsNullOrEmpty;
			// With two or more steps and an empty last coefficient, the penultimate step is the
			// one acted on; otherwise it is the last step.
			var operand = lastInputFieldIsNullOrEmpty && hasEnoughOperands ? PenultimateWidgetOperand : LastWidgetOperand;

			// An empty result hides the remainder line, clears the chosen step's remainder flag
			// and reopens the last coefficient. A filled result closes an empty last coefficient,
			// flags the chosen step's dividend as the remainder, and positions the line later.
			if ( !IsOperationFinished )
			{
				if ( !operand.IsDividendNull )
					operand.IsDividendRemainder = false;

				HandleLastOperandOperationFinished();
			}
			else
			{
				if ( hasEnoughOperands && lastInputFieldIsNullOrEmpty )
					HandleLastOperandNotFinishedOperation();

				operand.IsDividendRemainder = true;
				PositionRemainderLineOnWidget();
			}
		}

		private void PositionRemainderLineOnWidget()
		{
			if ( _frameDelayedRemainderLine != null )
				StopCoroutine( _frameDelayedRemainderLine );

			_frameDelayedRemainderLine = StartCoroutine( FrameDelayedRemainderLine() );
		}

		/// <summary>
		/// Two end-of-frame waits make SetRemainderLine read the anchor after any one-frame-delayed
		/// layout rebuild started in the same frame; restarting keeps only the latest request.
		/// </summary>
		private IEnumerator FrameDelayedRemainderLine()
		{
			yield return _frameDelay;
			yield return _frameDelay;

			_operationController.SetRemainderLine( true );
		}

		private void HandleLastOperandOperationFinished()
		{
			_operationController.SetRemainderLine( false );
			LastWidgetOperand.Coefficient.IsWholeOperandActive = true;
			LastWidgetOperand.Coefficient.IsActiveInputField = true;
			HandleOperationLineAndOperator();
		}

		private void HandleLastOperandNotFinishedOperation()
		{
			LastWidgetOperand.Coefficient.IsWholeOperandActive = false;
			LastWidgetOperand.Coefficient.IsActiveInputField = false;
			PenultimateWidgetOperand.CoefficientAsLastOperandIndicator();
		}

		private void OnIncorrectResult( DDWidgetEvaluationHandler.WidgetOperandResult widgetOperandResult )
		{
			// None means no single step is to blame, so only the result is marked incorrect.
			if ( widgetOperandResult.IncorrectOperand == DDWidgetOperand.WidgetOperandType.None )
			{
				ResultOperand.IncorrectResultOnOperation();
				return;
			}

			DelayedIncorrectOperation( widgetOperandResult );
		}

		private void DelayedIncorrectOperation( DDWidgetEvaluationHandler.WidgetOperandResult widgetOperandResult )
		{
			HandleFrameDelayedIncorrectOperation( widgetOperandResult );
		}

		private void HandleFrameDelayedIncorrectOperation( DDWidgetEvaluationHandler.WidgetOperandResult widgetOperandResult )
		{
			if ( _onIncorrectInputSelectionFrameDelayedCoroutine != null )
				StopCoroutine( _onIncorrectInputSelectionFrameDelayedCoroutine );

			_onIncorrectInputSelectionFrameDelayedCoroutine = StartCoroutine( FrameDelayedOnIncorrectOperationEvaluation( widgetOperandResult ) );
		}

		/// <summary>
		/// The numeric keyboard is off across both frame waits, so no input lands while marks are
		/// applied; a restarted run still turns it back on at its own end.
		/// </summary>
		private IEnumerator FrameDelayedOnIncorrectOperationEvaluation( DDWidgetEvaluationHandler.WidgetOperandResult widgetOperandResult )
		{
			NumericKeyBoard.Instance.enabled = false;

			yield return _frameDelay;

			_widgetOperands[widgetOperandResult.Index].MarkOperandsAsIncorrect( widgetOperandResult.IncorrectOperand, true );
			MarkIncorrectOperandStartingAt( widgetOperandResult.Index + 1 );
			ResultOperand.IncorrectResultOnOperation();

			yield return _frameDelay;

			NumericKeyBoard.Instance.enabled = true;
		}

		private void OnCorrectResult()
		{
			// A result that is empty, or already marked incorrect, is left as it is.
			if ( ResultOperand.IsNullOrEmpty || ResultOperand.IsIncorrectValue )
				return;

			ResultOperand.CorrectResult();
		}

		private void OnDivisionOperandValueIsModified( string a )
		{
			// Steps are reset on every edit, even an invalid one, and are recreated only when the
			// division parses correctly.
			_division.UpdateInputsWithDivisionResults( _operationController.UpdateDivision() );
			ResetOperation();

			if ( !CanOperationStart )
				return;

			AddWidgetOperands();
			AddWidgetResultOperand();
		}

		private void EvaluateResult( GameObject a )
		{
			if ( ResultOperand.IsNullOrEmpty )
				return;

			_evaluationHandler.EvaluateResult( _operationController.Division );
		}

		private void EvaluateLastOperand( GameObject a )
		{
			_evaluationHandler.EvaluateLastOperand( _operationController.Division );
		}

		public void EvaluateAllDivisionOperands()
		{
			_evaluationHandler.EvaluateAllDivisionOperands( _operationController.Division );
		}

		private void ResetOperation( bool clearDivision = false )
		{
			_operationController.ResetOperation( clearDivision );
			_widgetOperands.Clear();
		}

		private void Start()
		{
			Initialize();
			_layoutHandler.Initialize( this, _remaindersLayoutElement, _coefficientsLayoutElement );
		}

		private void OnDestroy()
		{
			_layoutHandler.Dispose();
		}
	}
}
