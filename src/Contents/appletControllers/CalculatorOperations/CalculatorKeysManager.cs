/*
 * Builds a lookup of the serialized keys by their type once in Awake, so other code can find a key
 * through CalculatorKeys; the lookup stays empty until Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.CalculatorOperations
{
    public class CalculatorKeysManager : MonoBehaviour
    {
        [SerializeField] private List<CalculatorKey> _listOfKeys;

        private Dictionary<CalculatorKeyType, CalculatorKey> _calculatorKeys = new Dictionary<CalculatorKeyType, CalculatorKey>();

        public Dictionary<CalculatorKeyType, CalculatorKey> CalculatorKeys { get { return _calculatorKeys; } }

        private void Awake()
        {
            foreach (var key in _listOfKeys)
            {
                // Dictionary.Add throws ArgumentException on a repeated type, so two list entries
                // with the same type stop Awake there and leave the remaining keys out of the
                // lookup.
                _calculatorKeys.Add(key.Type, key);
            }
        }

        public enum CalculatorKeyType
        {
            NUMBER_0,
            NUMBER_1,
            NUMBER_2,
            NUMBER_3,
            NUMBER_4,
            NUMBER_5,
            NUMBER_6,
            NUMBER_7,
            NUMBER_8,
            NUMBER_9,
            OPERATION_ADD,
            OPERATION_SUB,
            OPERATION_MULT,
            OPERATION_DIV,
            OPERATION_EQUAL,
            OPERATION_SQRT,
            SEPARATOR_COMMA,
            SEPARATOR_LEFT_PARENTHESIS,
            SEPARATOR_RIGHT_PARENTHESIS,
            EDIT_DELETE,
            EDIT_RESET
        }
    }
}
