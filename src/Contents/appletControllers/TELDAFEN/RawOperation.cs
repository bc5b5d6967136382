/*
 * Plain data form of a two-operand operation, used by the packs in two ways. As a template it
 * holds operand expressions as strings; as a concrete operation it holds numbers with a computed
 * result and remainder. Templates are built from string arrays and made concrete by calling
 * SetOperation with the evaluated operands; the copy constructor duplicates only the template
 * parts. GetDerivatedOperation applies a pairwise adjustment to the numeric operands without
 * changing this instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Contents.AppletControllers.TELDAFEN.A35Controller;

namespace Contents.AppletControllers.TELDAFEN
{
    public class RawOperation
    {
        public string[] RawOperands { get; set; }
        public float[] NumericOperands { get; set; }
        public OperationType Operator { get; set; }
        public InputCase.InputId QuestionedField { get; set; }
        public float Result { get; private set; }
        /// <summary>
        /// Set only by division; it stays 0 on a fresh instance for other operations.
        /// </summary>
        public float Reminder { get; private set; }

        /// <summary>
        /// Duplicates RawOperands so editing the copy leaves the source template intact. Numeric
        /// operands, result and remainder are not copied, and copyOperation.RawOperands must not be
        /// null.
        /// </summary>
        public RawOperation(RawOperation copyOperation)
        {
            RawOperands = new string[copyOperation.RawOperands.Length];
            copyOperation.RawOperands.CopyTo(RawOperands, 0);

            Operator = copyOperation.Operator;
            QuestionedField = copyOperation.QuestionedField;
        }

        /// <summary>
        /// Built from a displayed Operation's operands and type, with the questioned field
        /// defaulting to result.
        /// </summary>
        public RawOperation(Operation castOperation)
        {
            SetOperation(castOperation.Operands, castOperation.OperationType);
        }

        public RawOperation(float[] operands, OperationType operatorType, InputCase.InputId questionedField = InputCase.InputId.result)
        {
            SetOperation(operands, operatorType, questionedField);
        }

        /// <summary>
        /// Keeps the given array itself; template rows must go through the copy constructor before
        /// being edited, as pack 24 does.
        /// </summary>
        public RawOperation(string[] operands, OperationType operatorType, InputCase.InputId questionedField)
        {
            RawOperands = operands;
            Operator = operatorType;
            QuestionedField = questionedField;
        }


        public RawOperation() { }

        /// <summary>
        /// Returns adjusted operands with x applied to the first and y to the second. Add,
        /// Subtraction and any unlisted type add the values; Product multiplies and Division
        /// divides. For example, {12, 3} with Product and (2, 1) gives {24, 3}.
        /// </summary>
        public float[] GetDerivatedOperation(OperationType operationType, Vector2 operation)
        {
            // Cloned so this instance's NumericOperands stay unchanged.
            float[] result = (float[])NumericOperands.Clone();
            switch (operationType)
            {
                case OperationType.Add:
                case OperationType.Subtraction:
                default:
                    {
                        result[0] += operation.x;
                        result[1] += operation.y;
                        break;
                    }
                case OperationType.Product:
                    {
                        result[0] *= operation.x;
                        result[1] *= operation.y;
                        break;
                    }
                case OperationType.Division:
                    {
                        result[0] /= operation.x;
                        result[1] /= operation.y;
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Stores the operands array by reference. Reminder is assigned only for division, so for
        /// other types it keeps any earlier value.
        /// </summary>
        public void SetOperation(float[] operands, OperationType operation, InputCase.InputId questionedField = InputCase.InputId.result)
        {
            NumericOperands = operands;
            Operator = operation;
            QuestionedField = questionedField;
            switch (operation)
            {
                case OperationType.Add:
                    {
                        Result = operands[0] + operands[1];
                        break;
                    }
                case OperationType.Subtraction:
                    {
                        Result = operands[0] - operands[1];
                        break;
                    }
                case OperationType.Product:
                    {
                        Result = operands[0] * operands[1];
                        break;
                    }
                case OperationType.Division:
                    {
                        // Truncated integer quotient and remainder; for example, 16 : 3 gives
                        // Result 5 and Reminder 1.
                        Result = (int)(operands[0] / operands[1]);
                        Reminder = (int)(operands[0] % operands[1]);
                        break;
                    }
                default :
                    Debug.LogWarning("La operació a realitzar es desconeguda");
                    break;
            }
        }

        /// <summary>
        /// Logs operands, operator and result, for example "16Division3 = 5".
        /// </summary>
        public void DebugOperation()
        {
            Debug.Log($"OPeration: {NumericOperands[0]}{Operator}{NumericOperands[1]} = {Result}");
        }
    }
}
