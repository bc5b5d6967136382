/*
 * Extends Operation with editable InputCase fields so the learner can type operands, result and
 * remainder, then checks those entries against the values the base class computed. OnInit must run
 * first: it builds the Inputs map from the three serialized cases plus the remainder case and
 * sizes the per-field error state. SetOperation fills the base values and records which field is
 * questioned. ActivateQuestionField then locks every other operand field and blanks that one,
 * while SetFase0 unlocks both operands for free entry. While the controller reports phase 0,
 * selecting any field flags operands shorter than the pack allows by turning them red for 2.5
 * seconds and posting a notification.
 */
using Core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.TELDAFEN
{
    public class InputOperation : Operation
    {
        /// <summary>
        /// The initial empty map is replaced in OnInit; lookups before that throw
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<InputCase.InputId, InputCase> Inputs { get; set; } = new Dictionary<InputCase.InputId, InputCase>();
        public InputCase.InputId QuestionedField { get; private set; }

        /// <summary>
        /// Holds op1, op2 and result in that order. The index arithmetic in SelectNextInput,
        /// UpdateFieldsSize and ManageNotifications depends on this order.
        /// </summary>
        [SerializeField] private InputCase[] _inputs;
        [SerializeField] private InputCase _reminderInput;
        [SerializeField] private Animator _correctionAnimation;
        public A35Pack CurrentPack { get; private set; }

        /// <summary>
        /// One slot per _inputs entry: the running error-highlight coroutine (or null), and the
        /// background colour to restore if it is stopped early.
        /// </summary>
        private IEnumerator[] _errorTextLenghtCoroutines;
        private Color32[] _errorOldColors;

        public enum States 
        {
            IncorrectResult,
            CorrectResult,
            NonCorrected
        }
        public States State { get; set; } = States.NonCorrected;

        public void OnInit(A35Pack currentPack)
        {
            Inputs = new Dictionary<InputCase.InputId, InputCase> 
            { 
                { InputCase.InputId.op1, _inputs[0] },
                { InputCase.InputId.op2, _inputs[1] },
                { InputCase.InputId.result, _inputs[2] },
                { InputCase.InputId.reminder, _reminderInput } 
            };

            CurrentPack = currentPack;

            // Sized by _inputs.Length, so the remainder case never gets an error highlight.
            _errorTextLenghtCoroutines = new IEnumerator[_inputs.Length];
            _errorOldColors = new Color32[_inputs.Length];
            for (int i = 0; i < _errorTextLenghtCoroutines.Length; i++)
                _errorTextLenghtCoroutines[i] = null;
        }

        /// <summary>
        /// questionedField defaults to result. The base call hides the remainder area first and
        /// shows it again only for a positive remainder.
        /// </summary>
        public void SetOperation(float[] operands, A35Controller.OperationType operation, InputCase.InputId questionedField = InputCase.InputId.result)
        {
            base.SetOperation(operands, operation);
            QuestionedField = questionedField;
            
            // Neteja resultats
            Inputs[InputCase.InputId.result].InputField.Placeholder.AttachedText.text = string.Empty;
            Inputs[InputCase.InputId.reminder].InputField.Placeholder.AttachedText.text = string.Empty;

            // Contempla la divisió
            if (operation == A35Controller.OperationType.Division)
            {
                // With no remainder, the remainder area stays hidden and the method returns early.
                // Otherwise its field is cleared and limited to the digit count of the remainder;
                // for example, 17 : 5 gives 17 % 5 = 2, so one character.
                if (Reminder == 0)
                {
                    _reminder.SetActive(false);
                    return;
                }
                _reminder.SetActive(true);
                Inputs[InputCase.InputId.reminder].InputField.Text = string.Empty;
                Inputs[InputCase.InputId.reminder].InputField.MaxCharacters = (operands[0] % operands[1]).ToString().Length;
            }
        }

        /// <summary>
        /// Only the three _inputs are locked here; the remainder case keeps its current lock state.
        /// </summary>
        public void ActivateQuestionField()
        {
            for (int i = 0; i < _inputs.Length; i++)
            {
                _inputs[i].InputField.IsLocked = true;
            }
            // The length must be read before the text is cleared. The learner may then type
            // exactly as many characters as the field held, for example two for "12".
            int size = Inputs[QuestionedField].Text.Length; 
            Inputs[QuestionedField].InputField.Text = string.Empty;
            Inputs[QuestionedField].InputField.IsLocked = false;
            Inputs[QuestionedField].InputField.MaxCharacters = size;
            Inputs[QuestionedField].InputField.ManualSelect();
        }

        /// <summary>
        /// Unlocks both operands, shows their slot rows and clears all fields. It then focuses the
        /// first unlocked field among the first two inputs; the bound _inputs.Length - 1 excludes
        /// the result. Because op1 has just been unlocked, focus lands on op1.
        /// </summary>
        public void SetFase0(A35Controller.OperationType opType)
        {
            _operatorText.text = OperationsStrings[opType];
            _inputs[0].InputField.IsLocked = false;
            _inputs[1].InputField.IsLocked = false;
            _inputs[0].SubLines.gameObject.SetActive(true);
            _inputs[1].SubLines.gameObject.SetActive(true);

            ResetInputs();
            for (int i = 0; i < _inputs.Length - 1; i++)
            {
                if (!_inputs[i].InputField.IsLocked)
                {
                    _inputs[i].InputField.ManualSelect();
                    return;
                }
            }
        }

        /// <summary>
        /// Assigning through InputCase.Text also redraws each case's slot row. Result and remainder
        /// are unlocked both by Unlock(true) and by clearing IsLocked, then blanked.
        /// </summary>
        public void ResetInputs()
        {
            foreach (var item in _inputs)
            {
                item.Text = string.Empty;
                item.InputField.Placeholder.AttachedText.text = string.Empty;
            }

            Inputs[InputCase.InputId.reminder].InputField.Unlock(true);
            Inputs[InputCase.InputId.reminder].InputField.IsLocked = false;
            Inputs[InputCase.InputId.reminder].InputField.Text = string.Empty;
            
            Inputs[InputCase.InputId.result].InputField.Unlock(true);
            Inputs[InputCase.InputId.result].InputField.IsLocked = false;
            Inputs[InputCase.InputId.result].InputField.Text = string.Empty;
        }

        /// <summary>
        /// CurrentPack.OperandsMaxSize must have at least as many entries as _inputs; entries 0, 1
        /// and 2 limit op1, op2 and result.
        /// </summary>
        public void UpdateFieldsSize()
        {
            for (int i = 0; i < _inputs.Length; i++)
            {
                _inputs[i].InputField.MaxCharacters = CurrentPack.OperandsMaxSize[i];
            }
        }

        /// <summary>
        /// Moves focus after typing in op1 or op2. From op1 it goes to op2, or to the result if op2
        /// is locked. From op2 it goes to the result, and the clamp keeps the fallback on the
        /// result too. Typing in the result or any other field does nothing.
        /// </summary>
        public void SelectNextInput(TextMeshProUGUI input)
        {
            for (int i = 0; i < _inputs.Length; i++)
            {
                if (_inputs[i].InputField.AttachedText == input && i < 2)
                {
                    if (!_inputs[i + 1].InputField.IsLocked)
                        _inputs[i + 1].InputField.ManualSelect();
                    else
                        _inputs[Mathf.Clamp(i + 2, 0, _inputs.Length - 1)].InputField.ManualSelect();
                    return;
                }
            }
        }

        /// <summary>
        /// Focuses the first empty field among op1, op2 and result; if none is empty, focus stays
        /// where it is.
        /// </summary>
        public void SelectEmptyInput()
        {
            for (int i = 0; i < _inputs.Length; i++)
            {
                if (_inputs[i].InputField.Text == string.Empty)
                {
                    _inputs[i].InputField.ManualSelect();
                    return;
                }
            }
        }

        /// <summary>
        /// Compares the typed text with each float value's ToString form, so a result of 12 must be
        /// typed as "12". The remainder is only compared while its area is active.
        /// </summary>
        public bool CheckOperation()
        {
            if (Inputs[InputCase.InputId.op1].Text == OperationValues[InputCase.InputId.op1].ToString()
                && Inputs[InputCase.InputId.op2].Text == OperationValues[InputCase.InputId.op2].ToString()
                && Inputs[InputCase.InputId.result].Text == OperationValues[InputCase.InputId.result].ToString()
                && (!_reminder.activeSelf||(_reminder.activeSelf && Inputs[InputCase.InputId.reminder].Text == OperationValues[InputCase.InputId.reminder].ToString())))
            {
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Re-enables the animator, which ErrorInputLenghtCoroutine disables during a highlight.
        /// </summary>
        public void ResultAnimation(bool result)
        {
            _correctionAnimation.enabled = true;
            _correctionAnimation.SetTrigger(result ? "Correct_f0" : "Incorrect_f0");
        }

        /// <summary>
        /// Each call adds another listener per field, so this should be called once per setup.
        /// </summary>
        public void SubscribeInputsToNotificationEvent()
        {
            for (int i = 0; i < _inputs.Length; i++)
            {
                _inputs[i].InputField.OnSelectEvent.AddListener(ManageNotifications);
            }
        }

        /// <summary>
        /// Acts only in phase 0. Walks op2 then op1 (Length - 2 down to 0, skipping the result).
        /// For each operand that is non-empty but shorter than its pack maximum, it restarts the
        /// highlight. A still-running highlight is stopped and its saved colour restored first, so
        /// the red is not captured as the original colour.
        /// </summary>
        private void ManageNotifications(GameObject g)
        {
            if (A35Controller.A35Instance.IsFase0)
            {
                for (int i = _inputs.Length - 2; i >= 0; i--)
                {
                    if (_inputs[i].Text.Length > 0
                        && CurrentPack.OperandsMaxSize[i] > _inputs[i].Text.Length)
                    {
                        if (_errorTextLenghtCoroutines[i] != null)
                        {
                            StopCoroutine(_errorTextLenghtCoroutines[i]);
                            _inputs[i].Background.color = _errorOldColors[i];
                        }
                        _errorTextLenghtCoroutines[i] = ErrorInputLenghtCoroutine(i);
                        StartCoroutine(_errorTextLenghtCoroutines[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the background colour, shows red, and posts notification C169 with the 1-based
        /// field number and the field's character limit. After 2.5 seconds it restores the colour
        /// and re-enables the correction animator. Finally it clears its slot so
        /// ManageNotifications knows no highlight is running.
        /// </summary>
        private IEnumerator ErrorInputLenghtCoroutine(int i)
        {
            _correctionAnimation.enabled = false;
            Color32 oldColor = _inputs[i].Background.color;
            _errorOldColors[i] = oldColor;
            _inputs[i].Background.color = Color.red;
            string[] parameters = { Core.TranslationModule.Components.TextTranslator.ValueToId(1+i), Core.TranslationModule.Components.TextTranslator.ValueToId(_inputs[i].InputField.MaxCharacters) };
            global::TELDAFEN.NotificationsContainerController.Instance.NewNotification("C169", parameters);
            yield return new WaitForSeconds(2.5f);
            _inputs[i].Background.color = oldColor;
            _correctionAnimation.enabled = true;
            _errorTextLenghtCoroutines[i] = null;
        }
    }
}
