/*
 * Holds one calculator expression in normalized form together with its evaluated value, and
 * decides whether two expressions count as the same. The constructor rewrites 'x' to '*' and '÷'
 * to '/', strips spaces and evaluates the result through CalculatorUtil. CompareOperations strips
 * parentheses, splits each string into number tokens on Calculator.AVAILABLE_OPERATORS and
 * collects the operator characters. It then requires matching token sets, matching operator sets
 * and an exactly equal result, so reordered operands such as 2+3 and 3+2 compare as equal when '+'
 * is one of those operators.
 */
using Contents.Widgets.Calculator;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.CalculatorOperations
{
    public class Operation
    {
        private string _operationString;

        private double _result;

        public string OperationString { get {  return _operationString; } }
        public double Result { get { return _result; } }
    
        public Operation(string operationString)
        {
            _operationString = operationString;
            _operationString = _operationString.Replace('x', '*').Replace('÷', '/');
            _operationString = _operationString.Replace(" ", "");

            _result = CalculatorUtil.EvaluateExpression(_operationString);
        }

        public bool CompareOperations(Operation operationToCompare)
        {
            var operationCopyParenthesesRemoved = _operationString.Replace("(", "");
            operationCopyParenthesesRemoved = operationCopyParenthesesRemoved.Replace(")", "");
            var operationToCompareParenthesesRemoved = operationToCompare.OperationString.Replace("(", "");
            operationToCompareParenthesesRemoved = operationToCompareParenthesesRemoved.Replace(")", "");

            // A leading or doubled operator produces empty strings in the split, and those take
            // part in the comparison like any other token.
            var operationNumbers1 = operationCopyParenthesesRemoved.Split(Calculator.AVAILABLE_OPERATORS);
            var operationNumbers2 = operationToCompareParenthesesRemoved.Split(Calculator.AVAILABLE_OPERATORS);

            var areOperationsEqualByNumbers = CompareOperationNumbers(operationNumbers1, operationNumbers2);

            var operators1 = GetOperators(operationCopyParenthesesRemoved);
            var operators2 = GetOperators(operationToCompareParenthesesRemoved);

            var areOperationsEqualByOperators = CompareOperators(operators1, operators2);

            // The result check is an exact double comparison; it separates cases such as 8-2 and
            // 2-8, which share the same tokens and operators.
            return areOperationsEqualByNumbers && areOperationsEqualByOperators && _result == operationToCompare._result;
        }

        private bool CompareOperationNumbers(string[] operationNumbers1, string[] operationNumbers2)
        {
            // The counts must match, and then each element of either array must appear somewhere
            // in the other. Multiplicity is not counted, so [2,2,3] and [2,3,3] pass.
            if (operationNumbers1.Length != operationNumbers2.Length) { return false;  }

            for (int i = 0; i < operationNumbers1.Length; i++)
            {
                if (!operationNumbers1.Contains(operationNumbers2[i]))
                    return false;
                if(!operationNumbers2.Contains(operationNumbers1[i]))
                    return false;
            }

            return true;
        }

        private bool CompareOperators(char[] operators1, char[] operators2)
        {
            // Applies the same count-then-membership test used for numbers to the operator
            // characters.
            if (operators1.Length != operators2.Length) { return false; }

            for (int i = 0; i < operators1.Length; i++)
            {
                if (!operators1.Contains(operators2[i]))
                    return false;
                if(!operators2.Contains(operators1[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Collects operator characters in order of appearance, including a sign at the start of
        /// the string if that character is one of the operators.
        /// </summary>
        private char[] GetOperators(string operation)
        {
            List<char> _operators = new List<char>();

            foreach(var c in operation)
            {
                if (Calculator.AVAILABLE_OPERATORS.Contains(c))
                    _operators.Add(c);
            }

            return _operators.ToArray();
        }
    }
}
