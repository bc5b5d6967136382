/*
 * Routes help and automatic-answer requests to a handler chosen by the activity's current state,
 * and provides the feedback routines those handlers share. The three handlers are built once and
 * looked up by the state's integer value, so a state without an entry throws on lookup. Feedback
 * runs as coroutines on the activity controller: a red flash that clears and may reselect the
 * current operand, a green flash that waits and then calls back, and a timed extra UI lock. It
 * also decides, from the digit columns, when a vertical operation widget is worth showing. It
 * listens for an exceeded-coefficients event until Dispose removes that listener.
 */
using Contents.AppletControllers.DistributionDivision;
using System.Collections;
using System.Collections.Generic;
using Core.EventManager;
using UnityEngine;
using UnityEngine.Events;
using Utils;

namespace Contents.AppletControllers.DistributionDivision {
    public class A70HelpController {
        #region Variables

        /// <summary>
        /// Also the default duration of AdditionalInterfaceLockFor.
        /// </summary>
        public const float MINIMUM_INTERFACE_LOCK_TIME = 3f;
        private const float INCORRECT_ANIMATION_LENGTH_IN_SECONDS = 2f;

        /// <summary>
        /// Both cached waits share the two-second length and are reused by every coroutine that
        /// yields them.
        /// </summary>
        private readonly WaitForSeconds _waitAnimationLength = new WaitForSeconds(INCORRECT_ANIMATION_LENGTH_IN_SECONDS);
        private readonly A70StrategyHelp _strategyHelp;

        public readonly WaitForSeconds HelpWaitTime = new WaitForSeconds(INCORRECT_ANIMATION_LENGTH_IN_SECONDS);
        public A70Controller ActivityController { get; }

        /// <summary>
        /// Resolved on every access, so coroutines that read it after a wait see whichever operand
        /// is last at that moment.
        /// </summary>
        public DDInteractiveOperand CurrentOperand => ActivityController.Operation.LastInteractiveOperand;

        private readonly Dictionary<int, A70HelpStateHandler> _stateHandlers;
        #endregion

        private readonly Color _textHelpColor = new Color(0.12f, 0.86f, 0.12f);
        private readonly Color _incorrectTextColor = new Color(0.86f, 0.12f, 0.12f);

        public A70HelpController(A70Controller activityController)
        {
            ActivityController = activityController;
            _strategyHelp = new A70StrategyHelp(ActivityController, this);
            // Keys are ActivityStates cast to int; Help and Solve index this table directly.
            _stateHandlers = new Dictionary<int, A70HelpStateHandler>()
            {
                { (int)A70Controller.ActivityStates.SolvingOperation, new A70SolvingOperationHelpState(this) },
                { (int)A70Controller.ActivityStates.AddingCoefficients, new A70AddingCoefficientsHelpState(this) },
                { (int)A70Controller.ActivityStates.DivisionQuestions, new A70DivisionQuestionsHelpState(this) }
            };
            // Dispose removes this listener; until then the handler stays registered with the
            // event manager.
            EventManager.AddListener<OnOperationExceededPartialCoefficients>(OnOperationExceededPartialCoefficients);
        }

        public void Help() {
            _stateHandlers[(int)ActivityController.ActivityState].Help();
            // The activity is notified only after the handler's Help has run; Solve sends no such
            // notification.
            ActivityController.OnStateHelpTriggered();
        }

        public void Solve(UnityAction onSolveCallback) {
            _stateHandlers[(int)ActivityController.ActivityState].Solve(onSolveCallback);
        }
        
        // === HELPER METHODS ===
        
        public void StrategyHelp(A70StrategyHelp.StrategyHelpType helpType)
        {
            _strategyHelp.StrategyHelp(helpType);
        }
        
        private void OnOperationExceededPartialCoefficients(OnOperationExceededPartialCoefficients eventData)
        {
            // This event always maps to the ExceedsMultiplicationValues strategy.
            StrategyHelp(A70StrategyHelp.StrategyHelpType.ExceedsMultiplicationValues);
        }
        
        public void IncorrectAnimationActiveOperand(bool selectWhenFinished = true)
        {
            ActivityController.StartCoroutine(IncorrectAnimationActiveOperandCoroutine(selectWhenFinished));
        }

        public void ColorTextWaitForCallback(UnityAction callback, bool unlockUIWhenFinished = true)
        {
            ActivityController.StartCoroutine(ColorTextWaitForCallbackCoroutine(callback, unlockUIWhenFinished));
        }

        private IEnumerator ColorTextWaitForCallbackCoroutine(UnityAction callback, bool unlockUIWhenFinished)
        {
            // Typing into the operand is switched off while the filled answer is shown in green.
            CurrentOperand.IsActiveInputField = false;
            CurrentOperand.TextColor = _textHelpColor;

            CurrentOperand.TriggerFeedback();

            yield return HelpWaitTime;

            CurrentOperand.TextColorToDefault();

            if (unlockUIWhenFinished)
            {
                ActivityController.UnLockUI();
            }

            // When unlockUIWhenFinished is true, the callback runs with the UI already unlocked.
            callback?.Invoke();
        }

        private IEnumerator IncorrectAnimationActiveOperandCoroutine(bool selectWhenFinished)
        {
            // Input is blocked during the two-second red display; afterwards the entry is emptied
            // so the pupil can type again.
            CurrentOperand.InputField.enabled = false;
            CurrentOperand.TextColor = _incorrectTextColor;
            yield return _waitAnimationLength;

            CurrentOperand.InputField.enabled = true;
            CurrentOperand.InputField.Text = string.Empty;
            CurrentOperand.TextColorToDefault();
            
            if (selectWhenFinished) {
                CurrentOperand.InputField.ManualSelect();
            }
        }

        /// <summary>
        /// Only Suma and Resta can return true. For Suma, 27+15 passes, because 27 is over 10 and
        /// the units column gives 7+5=12, while 12+13 fails, because no column passes 10. For
        /// Resta, 52-17 passes, because the difference is 35 and the units digit 2 is below 7.
        /// </summary>
        public bool ShouldOperationTriggerVerticalOperationsHelp(int[] operands, VerticalOpsManager.OperationType operationType) {
            var shouldTriggerHelp =  false;
        
            switch (operationType)
            {
                case VerticalOpsManager.OperationType.Suma:
                    var atLeastOneOperandOverTen = false;
                    foreach (var i in operands) {
                        if (i > 10) {
                            atLeastOneOperandOverTen = true;
                            break;
                        }
                    }
                    if (atLeastOneOperandOverTen && IsSumCarrying(operands)) {
                        shouldTriggerHelp = true;
                    }
                    break;
                case VerticalOpsManager.OperationType.Resta:
                    var restResult = operands[0];
                    for (int i = 1; i < operands.Length; i++) {
                        restResult -= operands[i];
                    }
                    if (restResult > 10 && IsSubtractionCarrying(operands)) {
                        shouldTriggerHelp = true;
                    }
                    break;
            }
            return shouldTriggerHelp;
        }
        
        private bool IsSumCarrying(int[] operands) {
            var (stringOperands, digitsToCheck) = GetOperandsAndDigitsToCheck(operands);

            // Columns are compared from the units upward, up to the width of the largest operand;
            // a column sum of exactly 10 does not count.
            for (int i = 0; i < digitsToCheck; i++) {
                var operandsDigit = GetOperandsDigit(stringOperands, i);
                if (GetTotalDigitSum(operandsDigit) > 10) {
                    return true;
                }
            }
            return false;
        }

        private int GetTotalDigitSum(List<int> digits) {
            int totalSum = 0;
            foreach (var digit in digits) {
                totalSum += digit;
            }
            return totalSum;
        }

        // Returns a list of integers with a specific digit units (e.g. [2, 4, 9] with get 2, 4, 9).
        private List<int> GetOperandsDigit(List<string> stringOperands, int digitToCheck) {
            var result = new List<int>();
            for (int i = 0; i < stringOperands.Count; i++) {
                // Operands shorter than the column are skipped, so a column can hold fewer digits
                // than there are operands. The index counts back from the last character: for
                // "245" and column 1, index 1 gives 4.
                if (stringOperands[i].Length > digitToCheck) {
                    var digit = stringOperands[i].Length - 1 - digitToCheck;
                    result.Add(int.Parse(stringOperands[i][digit].ToString()));
                }
            }
            return result;
        }

        private bool IsSubtractionCarrying(int[] operands) {
            // Only two-operand subtraction is examined; any other count logs an error and reports
            // no borrow.
            if (operands.Length != 2) {
                Debug.LogError("Subtraction is not in correct format, only two operands should be used");
                return false;
            }

            var dividend = operands[0].ToString();
            var divisor = operands[1].ToString();
            // Digits are aligned from the right, and columns past the second operand's length are
            // ignored; for 305 and 27 the units give 5<7, so it returns true.
            for (int i = 0; i < dividend.Length; i++) {
                if (divisor.Length > i) {
                    var dividendParse = int.Parse(dividend[dividend.Length - 1 - i].ToString());
                    var divisorParse = int.Parse(divisor[divisor.Length - 1 - i].ToString());
                    if (dividendParse < divisorParse) {
                        return true;
                    }
                }
            }
            return false;
        }
        
        
        #region Vertical Operation Help Divide and Conquer


        // Returns the string representation of the number, and the maximum number of digits represented in all its operands
        private (List<string>, int) GetOperandsAndDigitsToCheck(int[] operands)
        {
            var stringOperands = new List<string>();
            // Keeping the largest value yields the digit count of the biggest operand; 7, 128 and
            // 45 give 3 columns.
            int biggerOperandToCheckDigits = -1; 
            
            foreach (var operand in operands) {
                stringOperands.Add(operand.ToString());
                if (operand > biggerOperandToCheckDigits) {
                    biggerOperandToCheckDigits = operand;
                }
            }
            return (stringOperands, biggerOperandToCheckDigits.ToString().Length);
        }

        #endregion

        public void AdditionalInterfaceLockFor(float time = MINIMUM_INTERFACE_LOCK_TIME)
        {
            // Locks at once and schedules an unlock after the given seconds; each overlapping call
            // schedules its own unlock.
            ActivityController.LockUI();
            ActivityController.StartCoroutine(AdditionalInterfaceLockCoroutine(time));
        }

        private IEnumerator AdditionalInterfaceLockCoroutine(float time)
        {
            yield return new WaitForSeconds(time);
            ActivityController.UnLockUI();
        }
        
        public void Dispose()
        {
            EventManager.RemoveListener<OnOperationExceededPartialCoefficients>(OnOperationExceededPartialCoefficients);
        }
    }
}
