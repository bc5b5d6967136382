/*
 * Stores a base and an exponent, computes base raised to the exponent once at construction with
 * Math.Pow, and exposes all three numbers as formatted strings and as translator ids. CompareTo
 * orders instances by that result, which is what List.Sort relies on in PageResults. Passing an
 * object that is not a PowerRepresentation throws InvalidCastException.
 */
using Core.TranslationModule.Components;
using System;
using Utils;

namespace Contents.AppletControllers.CalculatorOperations
{
    public class PowerRepresentation : IComparable
    {
        private float _baseNumber;
        private float _powerNumber;
        private double _resultValue;

        public float BaseNumber { get { return _baseNumber; } }
        public float PowerNumber { get { return _powerNumber; } }
        public double ResultValue { get { return _resultValue; } }

        public string BaseNumberStringId { get { return TextTranslator.ValueToId(_baseNumber); } }
        public string PowerNumberStringId { get { return TextTranslator.ValueToId(_powerNumber); } }
        public string BaseNumberString { get { return UtilFunctions.NumberToString(_baseNumber); } }
        public string PowerNumberString { get { return UtilFunctions.NumberToString(_powerNumber); } }
        public string ResultValueString { get { return UtilFunctions.NumberToString(_resultValue); } }

        public PowerRepresentation (float baseNumber, float powerNumber) 
        { 
            _baseNumber = baseNumber;
            _powerNumber = powerNumber;
            // The float inputs widen to double, so 2 and 10 give exactly 1024; a negative base
            // with a fractional exponent, such as -8 and 0.5, gives NaN.
            _resultValue = Math.Pow(baseNumber, powerNumber);
        }

        public int CompareTo(object obj)
        {
            PowerRepresentation other = (PowerRepresentation)obj;
            return _resultValue.CompareTo(other._resultValue);
        }
    }
}
