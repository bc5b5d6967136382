/*
 * Shows a power as two text fields, a base and an exponent, filled from an ExponentParameters
 * value.
 */
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Motors.Commons
{
    public class Exponent : MonoBehaviour
    {
        /// <summary>
        /// An immutable pair of base and exponent, set only through its constructor.
        /// </summary>
        public struct ExponentParameters
        {
            public float Base { get; }
            public float Exponent { get; }

            public ExponentParameters(float baseNumber, float exponentNumber)
            {
                Base = baseNumber;
                Exponent = exponentNumber;
            }
        }

        [SerializeField]
        private TextMeshProUGUI _baseNumberText;
        [SerializeField]
        private TextMeshProUGUI _exponentNumberText;

        public void Init(ExponentParameters parameters)
        {
            // Both numbers go through UtilFunctions.NumberToString, so they use the same number
            // format.
            _baseNumberText.text = UtilFunctions.NumberToString(parameters.Base);
            _exponentNumberText.text = UtilFunctions.NumberToString(parameters.Exponent);
        }
    }
}
