/*
 * Lays out a long division on a Canvas: two fixed operands hold the dividend and divisor, and
 * coefficient and remainder operands are created at runtime from templates in two columns.
 * UpdateDivision parses the fixed operands' text into a DDOperation, using integer or decimal
 * rules according to the input parameters. Start must run before AddOperand, because it builds the
 * type-to-column map, records the Canvas sorting that CanvasOriginalState restores, and subscribes
 * to input-field change events. Each such event restarts a coroutine that, at end of frame, marks
 * every operand's layout for rebuild and then raises OnWidgetLayoutsRebuild.
 */
using System.Collections;
using System.Collections.Generic;
using Core.EventManager;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.AppletControllers.DistributionDivision
{
	[RequireComponent(typeof(EventManager))]
	public class DDOperationController : MonoBehaviour
	{
		[Header( "Operations parameters" )] [SerializeField] private GameObject _operandTemplate;
		[SerializeField] private GameObject _separatorTemplate;
		[SerializeField] private Transform _remaindersColumn;
		[SerializeField] private Transform _coefficientsColumn;

		[Header( "Fixed operators" )] [SerializeField] private DDOperand _dividend;
		[SerializeField] private DDOperand _divisor;

		[Header( "Remainder line" )] [SerializeField] private Transform _remainderLine;
		[SerializeField] private Image _remainderLineImage;

		[Header( "Others" )] [SerializeField] private Canvas _canvas;
		public static readonly Color DEFAULT_TEXT_COLOR = Color.black;

		/// <summary>
		/// Start sends both Coefficient and Result operands to this list, so LastCoefficient can
		/// return a result operand.
		/// </summary>
		public List<DDInteractiveOperand> Coefficients { get; } = new List<DDInteractiveOperand>();
		public List<DDInteractiveOperand> Remainders { get; } = new List<DDInteractiveOperand>();
		public DDOperation Division { get; private set; }

		/// <summary>
		/// Set by AddOperand to the operand it just created, whatever its type.
		/// </summary>
		public DDInteractiveOperand LastInteractiveOperand { get; private set; }
		public DDInteractiveOperand LastCoefficient => Coefficients[Coefficients.Count - 1];
		public DDInteractiveOperand LastRemainder => Remainders[Remainders.Count - 1];

		public DDOperand Divisor => _divisor;
		public DDOperand Dividend => _dividend;

		private readonly WaitForEndOfFrame _frameDelay = new WaitForEndOfFrame();

		/// <summary>
		/// Replaced in Start; until then it is empty, and AddOperand or RemoveOperandFromList throw
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<OperandType, OperandComponents> _operandComponents = new Dictionary<OperandType, OperandComponents>();
		private CanvasParameters _originalCanvasParameters;
		private DDOperand.InputParameters _inputParameters;
		private readonly OnWidgetLayoutsRebuild _onWidgetLayoutRebuildEvent = new OnWidgetLayoutsRebuild();
		private Coroutine _frameDelayedRebuildCoroutine;

		public bool ActiveDecimals => _inputParameters.ActiveDecimals;

		/// <summary>
		/// Builds a new list on each read: coefficients and remainders first, then the dividend and
		/// the divisor.
		/// </summary>
		private List<DDOperand> TotalOperands
		{
			get
			{
				var totalOperands = new List<DDOperand>();
				totalOperands.AddRange( Coefficients );
				totalOperands.AddRange( Remainders );
				totalOperands.Add( Dividend );
				totalOperands.Add( Divisor );
				return totalOperands;
			}
		}

		/// <summary>
		/// Used with a preset division: the dividend and divisor inputs are left inactive, and
		/// Division is stored as given without parsing.
		/// </summary>
		public void InitializeValues( DDOperation division, DDOperand.InputParameters inputParameters )
		{
			_inputParameters = inputParameters;
			InitializeDivisionOperands( false );
			Division = division;
		}

		/// <summary>
		/// Leaves the dividend and divisor inputs active and Division unchanged; only
		/// UpdateDivision sets it afterwards.
		/// </summary>
		public void InitializeValues( DDOperand.InputParameters inputParameters )
		{
			_inputParameters = inputParameters;
			InitializeDivisionOperands();
		}

		private void InitializeDivisionOperands( bool activeInputs = true )
		{
			Dividend.Initialize( _inputParameters, DEFAULT_TEXT_COLOR );
			Dividend.IsActiveInputField = activeInputs;

			Divisor.Initialize( _inputParameters, DEFAULT_TEXT_COLOR );
			Divisor.IsActiveInputField = activeInputs;
		}

		/// <summary>
		/// Writes the stored Division back into the two inputs as text, so Division must already be
		/// set.
		/// </summary>
		public void AddDivisionToInputs()
		{
			Divisor.Text = UtilFunctions.NumberToString( Division.Divisor );
			Dividend.Text = UtilFunctions.NumberToString( Division.Dividend );
		}

		/// <summary>
		/// Invokes the field's modified event with its current text, so listeners run as if the
		/// user had edited it.
		/// </summary>
		public void ForceInputValueIsModified( DDOperand operand )
		{
			operand.InputField.OnValueIsModifiedEvent.Invoke( operand.InputField.AttachedText.text );
		}

		/// <summary>
		/// Empty inputs are reported before anything else, and then the decimals flag picks the
		/// parser. Division is replaced only on Correct, so a failed update keeps the previous one.
		/// </summary>
		public DivisionUpdateResultType UpdateDivision()
		{
			if ( Dividend.InputField.IsNullOrEmpty || Divisor.InputField.IsNullOrEmpty )
				return DivisionUpdateResultType.EmptyOperands;

			if ( !_inputParameters.ActiveDecimals )
				return UpdateDivisionInteger();

			return UpdateDivisionFloatingPoints();
		}

		private DivisionUpdateResultType UpdateDivisionInteger()
		{
			if ( !int.TryParse( Dividend.Text, out int dividend ) || !int.TryParse( Divisor.Text, out int divisor ) )
				return DivisionUpdateResultType.ParsingError;

			// Integer mode accepts only a nonzero dividend at least as large as a nonzero divisor:
			// 12 and 5 pass, while 5 and 12 give IncorrectValues.
			if ( divisor == 0 || dividend == 0 || divisor > dividend )
				return DivisionUpdateResultType.IncorrectValues;

			Division = new DDOperation( dividend, divisor );
			return DivisionUpdateResultType.Correct;
		}

		private DivisionUpdateResultType UpdateDivisionFloatingPoints()
		{
			if ( !decimal.TryParse( Dividend.FloatText, out decimal dividend ) || !decimal.TryParse( Divisor.FloatText, out decimal divisor ) )
				return DivisionUpdateResultType.ParsingError;

			// Decimal mode needs both values above zero but, unlike integer mode, allows a divisor
			// larger than the dividend, e.g. 0.5 divided by 2.
			if ( divisor <= decimal.Zero || dividend <= decimal.Zero )
				return DivisionUpdateResultType.IncorrectValues;

			Division = new DDOperation( dividend, divisor );
			return DivisionUpdateResultType.Correct;
		}

		/// <summary>
		/// A layerId of -1 keeps the layer captured in Start; the order and overrideSorting are
		/// applied in every case.
		/// </summary>
		public void ChangeCanvasParameters( int order, int layerId = -1, bool overrideSorting = true )
		{
			_canvas.overrideSorting = overrideSorting;
			_canvas.sortingLayerID = layerId == -1 ? _originalCanvasParameters.LayerId : layerId;
			_canvas.sortingOrder = order;
		}

		public void CanvasOriginalState()
		{
			_canvas.overrideSorting = _originalCanvasParameters.OverrideSorting;
			_canvas.sortingLayerID = _originalCanvasParameters.LayerId;
			_canvas.sortingOrder = _originalCanvasParameters.Order;
		}

		public void SetRemainderLine( bool active = true )
		{
			if ( !active )
			{
				_remainderLineImage.enabled = false;
				_remainderLine.gameObject.SetActive( false );
				return;
			}

			// Needs at least one remainder in Remainder state: the line moves to the first such
			// operand's RemainderAnchor.
			var remainderAnchor = Remainders.Find( x => x.CurrentState == DDInteractiveOperand.OperandStateType.Remainder );

			_remainderLine.gameObject.SetActive( true );
			_remainderLineImage.enabled = true;

			_remainderLine.transform.position = remainderAnchor.RemainderAnchor;
		}

		public void SetEmptyOperationOperands()
		{
			_dividend.Text = string.Empty;
			_divisor.Text = string.Empty;
		}

		public DDOperand AddOperand( OperandType operandType, bool select = true )
		{
			var operand = _operandComponents[operandType];
			// A separator goes before an operand only for Coefficient and only when the list
			// already has entries, so the first coefficient has none and Remainder and Result
			// never get one.
			var interactiveOperand = operand.ShouldContainSeparator && operand.List.Count > 0
				? InstantiateOperandWithSeparator( operand.Column )
				: InstantiateOperandWithoutSeparator( operand.Column );

			LastInteractiveOperand = interactiveOperand;
			_operandComponents[operandType].List.Add( interactiveOperand );

			if ( !select )
				return interactiveOperand;

			interactiveOperand.InputField.ManualSelect();
			return interactiveOperand;
		}

		private DDInteractiveOperand InstantiateOperandWithSeparator( Transform column )
		{
			var separator = Instantiate( _separatorTemplate, column );
			var operand = Instantiate( _operandTemplate, column ).GetComponent<DDInteractiveOperand>();
			operand.Initialize( _inputParameters, DEFAULT_TEXT_COLOR );
			operand.SetSeparator( separator );
			return operand;
		}

		private DDInteractiveOperand InstantiateOperandWithoutSeparator( Transform column )
		{
			var operand = Instantiate( _operandTemplate, column ).GetComponent<DDInteractiveOperand>();
			operand.Initialize( _inputParameters, DEFAULT_TEXT_COLOR );
			return operand;
		}

		/// <summary>
		/// Destroys all coefficient, result and remainder operands and hides the remainder line;
		/// the dividend and divisor texts are cleared only when clearDivision is true.
		/// </summary>
		public void ResetOperation( bool clearDivision = true )
		{
			ClearAllCoefficients();
			ClearAllRemainders();
			SetRemainderLine( false );

			if ( !clearDivision )
				return;

			SetEmptyOperationOperands();
		}

		public void RemoveOperandFromList( OperandType operandType, [NotNull] DDInteractiveOperand operandToDelete )
		{
			// The operand must be in that type's list: FindIndex gives -1 otherwise, and RemoveAt
			// throws before the operand is destroyed.
			int operandIndexToDelete = _operandComponents[operandType].List.FindIndex( x => x == operandToDelete );
			_operandComponents[operandType].List.RemoveAt( operandIndexToDelete );
			operandToDelete.Destroy();
		}

		private void ClearAllRemainders()
		{
			foreach ( var item in Remainders )
				item.Destroy();

			Remainders.Clear();
		}

		private void ClearAllCoefficients()
		{
			foreach ( var item in Coefficients )
				item.Destroy();

			Coefficients.Clear();
		}

		private void RebuildLayouts( OnInputFieldValueIsModified a )
		{
			// Stopping the pending coroutine merges several edits made in one frame into a single
			// rebuild.
			if ( _frameDelayedRebuildCoroutine != null )
				StopCoroutine( _frameDelayedRebuildCoroutine );

			_frameDelayedRebuildCoroutine = StartCoroutine( FrameDelayedRebuild() );
		}

		private IEnumerator FrameDelayedRebuild()
		{
			yield return _frameDelay;

			Dividend.MarkLayoutForRebuild();
			Divisor.MarkLayoutForRebuild();

			foreach ( var remainder in Remainders )
				remainder.MarkLayoutForRebuild();

			foreach ( var coefficient in Coefficients )
				coefficient.MarkLayoutForRebuild();

			// Raised only after every operand has been marked, so listeners see the full set
			// flagged for rebuild.
			EventManager.TriggerEvent( _onWidgetLayoutRebuildEvent );
		}

		private void Start()
		{
			// Result operands also go into the coefficients column and list, so they are created
			// after the coefficients and are counted in Coefficients.
			_operandComponents = new Dictionary<OperandType, OperandComponents>( 3 )
				{
					{ OperandType.Coefficient, new OperandComponents( _coefficientsColumn, Coefficients, true ) },
					{ OperandType.Remainder, new OperandComponents( _remaindersColumn, Remainders ) },
					{ OperandType.Result, new OperandComponents( _coefficientsColumn, Coefficients ) }
				}
				;

			// Captured once here; ChangeCanvasParameters and CanvasOriginalState read it, so both
			// expect Start to have run.
			_originalCanvasParameters = new CanvasParameters( _canvas.sortingOrder, _canvas.sortingLayerID, _canvas.overrideSorting );
			EventManager.AddListener<OnInputFieldValueIsModified>( RebuildLayouts );
		}

		public bool IsInputFieldContained( QuavezoInputField inputField )
		{
			// The matched operand is turned into a bool by its type's implicit conversion, so when
			// nothing matches the result is false.
			return TotalOperands.Find( x => x.InputField == inputField );
		}

		public enum OperandType
		{
			Coefficient,
			Remainder = 2,
			Result = 3,
		}

		public enum DivisionUpdateResultType
		{
			EmptyOperands,
			ParsingError,
			IncorrectValues,
			Correct
		}

		private readonly struct OperandComponents
		{
			public Transform Column { get; }
			public List<DDInteractiveOperand> List { get; }
			public bool ShouldContainSeparator { get; }

			public OperandComponents( Transform column, List<DDInteractiveOperand> list, bool shouldContainSeparator = false )
			{
				Column = column;
				List = list;
				ShouldContainSeparator = shouldContainSeparator;
			}
		}

		private readonly struct CanvasParameters
		{
			public CanvasParameters( int order, int layerId, bool overrideSorting )
			{
				Order = order;
				LayerId = layerId;
				OverrideSorting = overrideSorting;
			}

			public int Order { get; }
			public int LayerId { get; }
			public bool OverrideSorting { get; }
		}
	}
}
