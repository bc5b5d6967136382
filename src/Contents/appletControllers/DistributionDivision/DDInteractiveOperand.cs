/*
 * An operand that can switch between operator, remainder and result roles through handler objects,
 * and that can own an extra separator GameObject. Initialize builds one handler per state, and
 * ChangeState must only be called after that. ChangeState runs OnExit on the old handler and
 * OnEnter on the new one. Once a separator is set, the separator follows the operand's visibility
 * and is destroyed together with it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDInteractiveOperand : DDOperand
    {
        public enum OperandStateType
        {
            Operator,
            Remainder,
            Result
        }
        
        public enum OperatorType
        {
            None = -1,
            Sum,
            Subtraction
        }

        [Header("Operator references")]
        [SerializeField] private TextMeshProUGUI _operatorText;
        [SerializeField] private Image _operationLine;
        
        [Header("Others")]
        [SerializeField] private Transform _remainderAnchor;
        
        private OperandStateHandler _currentHandler;
        /// <summary>
        /// Keyed by the int value of OperandStateType; filled by Initialize.
        /// </summary>
        private Dictionary<int, OperandStateHandler> _stateHandlers;
        private bool _hasReferencedSeparator;
        /// <summary>
        /// Text shown for each operator; None maps to an empty string.
        /// </summary>
        public readonly Dictionary<OperatorType, string> StringByOperand = new()
        {
            {OperatorType.None, ""},
            {OperatorType.Subtraction, "-"},
            {OperatorType.Sum, "+"}
        };
        
        public OperatorType Operator { get; set; }
        public Image OperationLine => _operationLine;
        public TextMeshProUGUI OperatorText => _operatorText;
        public OperandStateType CurrentState { get; private set; }
        public Vector3 RemainderAnchor => _remainderAnchor.transform.position;
        public GameObject Separator { get; private set; }
        /// <summary>
        /// Write-only. It shows or hides the operand's GameObject, and also the separator once
        /// SetSeparator has run.
        /// </summary>
        public bool IsWholeOperandActive
        {
            set
            {
                GameObject.SetActive(value);
                if(!_hasReferencedSeparator) return;
                Separator.SetActive(value);
            }
        }
        
        /// <summary>
        /// Clears the separator flag, so a separator set before this call is no longer shown,
        /// hidden or destroyed with the operand.
        /// </summary>
        public override void Initialize(InputParameters inputParameters, Color defaultTextColor)
        {
            base.Initialize(inputParameters, defaultTextColor);

            _stateHandlers = new Dictionary<int, OperandStateHandler>
            {
                { (int)OperandStateType.Operator , new OperandOperatorState(this) },
                { (int)OperandStateType.Remainder , new OperandRemainderState(this) },
                { (int)OperandStateType.Result , new OperandResultState(this) },
            };

            _hasReferencedSeparator = false;
        }

        /// <summary>
        /// Activates the separator on assignment and enables the separator handling in
        /// IsWholeOperandActive and Destroy.
        /// </summary>
        public void SetSeparator(GameObject separator)
        {
            Separator = separator;
            Separator.SetActive(true);
            _hasReferencedSeparator = true;
        }
        
        /// <summary>
        /// Switching to the state that is already current does nothing, so OnEnter is not re-run
        /// even if activeInput or operatorType differ. Otherwise the old handler exits before
        /// CurrentState changes and the new handler enters.
        /// </summary>
        public void ChangeState(OperandStateType newState, bool activeInput = false,
            OperatorType operatorType = OperatorType.None)
        {
            var newHandler = _stateHandlers[(int)newState];
            
            if (newHandler == null) return;
            if (newHandler == _currentHandler) return;
            
            _currentHandler?.OnExit();

            _currentHandler = newHandler;
            CurrentState = newState;
            
            _currentHandler.OnEnter(activeInput, operatorType);
        }

        /// <summary>
        /// The separator is removed before the base class destroys the operand's own GameObject.
        /// </summary>
        public override void Destroy()
        {
            if(_hasReferencedSeparator) Destroy(Separator);
            
            base.Destroy();
        }
    }
}
