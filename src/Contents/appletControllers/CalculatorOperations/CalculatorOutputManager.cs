/*
 * Records what a Calculator produced when its equal action fires, and relays the calculator's
 * reset events to its own listeners. SetCalculator must be called first, because it subscribes the
 * private handlers; before that call nothing is recorded. On equal, SaveResult copies the numeric
 * result and SaveOperation stores the expression text as a new Operation, and each then raises its
 * own event. Both the AC reset and the screen reset zero the result and clear the stored list, but
 * they leave the last operation string in place.
 */
using Contents.Widgets.Calculator;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Contents.AppletControllers.CalculatorOperations
{
    public class CalculatorOutputManager
    {
        private Calculator _calculator;

        private string _currentOperation;

        private double _result;

        public UnityEvent OnSaveResult = new UnityEvent();
        public UnityEvent OnSaveOperation = new UnityEvent();
        public UnityEvent OnACPress = new UnityEvent();
        public UnityEvent OnResetScreen = new UnityEvent();

        public double Result { get { return _result; } }
        public string CurrentOperation { get {  return _currentOperation; } }

        private List<Operation> _operations = new List<Operation>();

        public List<Operation> Operations { get { return _operations; } }

        public void SetCalculator(Calculator calculator) 
        {
            _calculator = calculator;
            _calculator.OnEqualButtonPressed?.AddListener(SaveResult);
            // Added after SaveResult, so the result is stored before the operation handler runs;
            // calling SetCalculator twice subscribes every handler twice.
            _calculator.OnEqualButtonPressed?.AddListener(SaveOperation);
            _calculator.OnACPressed?.AddListener(ACResetCalculator);
            _calculator.OnResetScreen?.AddListener(ResetScreen);
        }

        private void SaveResult()
        {
            _result = _calculator.Result;
            OnSaveResult?.Invoke();
        }

        private void SaveOperation()
        {
            _currentOperation = _calculator.operationText.text;

            // Cuts everything from the first '=' on and removes spaces; for example "2 + 3 = 5"
            // becomes "2+3". Text without '=' is stored unchanged.
            if(_currentOperation.Contains("="))
            {
                _currentOperation = _currentOperation.Remove(_currentOperation.IndexOf('='));
                _currentOperation = _currentOperation.Replace(" ", "");
            }

            // The Operation constructor evaluates the expression immediately, so each list entry
            // carries both its text and its value.
            _operations.Add(new Operation(_currentOperation));
            OnSaveOperation?.Invoke();
        }

        private void ACResetCalculator()
        {
            _result = 0;
            _operations.Clear();
            OnACPress?.Invoke();
        }

        private void ResetScreen()
        {
            _result = 0;
            _operations.Clear();
            OnResetScreen?.Invoke();
        }
    }
}
