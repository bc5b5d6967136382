/*
 * Computes the result and remainder of a two-operand arithmetic operation and shows operands,
 * operator, result and remainder in TextMeshPro fields. SetOperation is the entry point: it stores
 * the inputs, derives Result and Reminder, and rebuilds OperationValues keyed by InputCase.InputId
 * for answer checking. It then rewrites the displayed texts. The remainder object is hidden at the
 * start of every call and shown again only for a positive remainder.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Contents.AppletControllers.TELDAFEN
{
    public class Operation : MonoBehaviour
    {
        /// <summary>
        /// Symbol shown for each operation type; division is displayed as ":".
        /// </summary>
        public Dictionary<A35Controller.OperationType, string> OperationsStrings { get; private set; } = new Dictionary
            <A35Controller.OperationType, string>
        {
            { A35Controller.OperationType.Add, "+" },
            { A35Controller.OperationType.Subtraction, "-" },
            { A35Controller.OperationType.Product, "x" },
            { A35Controller.OperationType.Division, ":" }
        };

        public A35Controller.OperationType OperationType { get; private set; }
        public float[] Operands { get; private set; }
        public float Result { get; private set; }
        public int Reminder { get; private set; }
        public string OperatorText => _operatorText.text;
        /// <summary>
        /// Rebuilt on every SetOperation; the reminder entry is 0 for anything but a division with
        /// a remainder.
        /// </summary>
        public Dictionary<InputCase.InputId, float> OperationValues { get; set; } = new Dictionary<InputCase.InputId, float>();

        [SerializeField] protected TextMeshProUGUI[] _operandsFields;
        [SerializeField] protected TextMeshProUGUI _resultField;
        [SerializeField] protected TextMeshProUGUI _operatorText;
        [SerializeField] protected TextMeshProUGUI _reminderText;
        [SerializeField] protected GameObject _reminder;

        /// <summary>
        /// Shares the copy's UI field references instead of duplicating the objects, then
        /// recomputes everything from the copy's operands and type.
        /// </summary>
        public Operation (Operation copy)
        {
            _operandsFields = copy._operandsFields;
            _resultField = copy._resultField;
            _operatorText = copy._operatorText;
            _reminderText = copy._reminderText;
            _reminder = copy._reminder;
            SetOperation(copy.Operands, copy.OperationType);
        }

        public Operation() { }

        /// <summary>
        /// operands needs at least two entries, and at least as many as _operandsFields.
        /// </summary>
        public void SetOperation(float[] operands, A35Controller.OperationType operation)
        {
            // Hiding first keeps a previous operation's remainder from staying visible.
            _reminder.SetActive(false);

            OperationType = operation;
            Operands = operands;
            // Reset so that non-division operations report a remainder of 0.
            Reminder = 0;

            switch (operation)
            {
                case A35Controller.OperationType.Add:
                {
                        Result = operands[0] + operands[1];
                        break;
                }
                case A35Controller.OperationType.Subtraction:
                {
                        Result = operands[0] - operands[1];
                        break;
                }
                case A35Controller.OperationType.Product:
                {
                        Result = operands[0] * operands[1];
                        break;
                }
                case A35Controller.OperationType.Division:
                {
                        // Integer quotient and remainder, truncated toward zero; for example, 17 /
                        // 5 gives Result 3 and Reminder 2.
                        Result = (int)(operands[0] / operands[1]);
                        Reminder = (int)(operands[0] % operands[1]);
                        break;
                }
                // An unknown type leaves Result at its previous value, which is then displayed and
                // stored.
                default:
                    Debug.LogWarning("La operació a realitzar es desconeguda");
                    break;
            }

            OperationValues = new Dictionary<InputCase.InputId, float>
            {
                { InputCase.InputId.op1, Operands[0]},
                { InputCase.InputId.op2, Operands[1]},
                { InputCase.InputId.result, Result},
                { InputCase.InputId.reminder, Reminder}
            };

            _operatorText.text = OperationsStrings[operation];
            for (int i = 0; i < _operandsFields.Length; i++)
            {
                _operandsFields[i].text = operands[i].ToString();
            }

            // Only a positive remainder is shown; zero or negative ones keep the area hidden.
            if (Reminder > 0)
            {
                _reminderText.text = Reminder.ToString();
                _reminder.SetActive(true);
            }
            _resultField.text = Result.ToString();
        }
    }
}
