/*
 * Shows a power next to its value: the Exponent component prints the base and exponent, and the
 * result text shows Mathf.Pow of them.
 */
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Motors.Commons
{
    public class ExponentEquality : MonoBehaviour
    {
        [SerializeField]
        private Exponent _exponent;
        [SerializeField]
        private TextMeshProUGUI _resultText;

        public void Init(Exponent.ExponentParameters parameters)
        {
            _exponent.Init(parameters);

            // Example: base 2 with exponent 3 gives 8.
            float result = Mathf.Pow(parameters.Base, parameters.Exponent);
            _resultText.text = UtilFunctions.NumberToString(result);
        }
    }
}
