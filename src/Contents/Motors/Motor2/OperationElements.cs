/*
 * Works out a two-way arithmetic result once, in the constructor. Addition sums all the numbers.
 * Subtraction takes the first number and subtracts the others in order. For {10, 3, 2}, addition
 * gives 15 and subtraction gives 5. The array is stored by reference, and Result is not recomputed
 * if the caller later changes it. IsHelp is only stored.
 */
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class OperationElements
    {
        #region Atributos Privados

        private int[] _numbers;

        private int _result;

        private bool _isAddition;

        private bool _isHelp;

        #endregion Atributos Privados

        #region Propiedades

        public int[] Numbers { get { return _numbers; } }

        public int Result { get { return _result; } }

        public bool IsAddition { get { return _isAddition; } }

        public bool IsHelp { get { return _isHelp; } }

        #endregion Propiedades

        #region Constructores

        public OperationElements(int[] numbers, bool isAddition, bool isHelp = false)
        {
            _isAddition = isAddition;
            _numbers = numbers;
            _isHelp = isHelp;
            // The result starts at zero because the addition branch adds into it. With an empty
            // array, addition returns 0.
            _result = 0;
            SetOperation();
        }

        #endregion Constructores

        #region Metodos

        private void SetOperation()
        {
            if (_isAddition)
            {
                foreach (int number in _numbers)
                {
                    _result += number;
                }
            }
            else
            {
                // Subtraction reads index 0 straight away, so an empty array throws
                // IndexOutOfRangeException here.
                _result = _numbers[0];
                for (int i = 1; i < _numbers.Length; i++)
                {
                    _result -= _numbers[i];
                }
            }
        }

        #endregion Metodos
    }
}
