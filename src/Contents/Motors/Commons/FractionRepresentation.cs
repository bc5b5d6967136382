/*
 * Holds the numerator text, denominator text and division line image of a fraction display, and
 * exposes them read-only for other code to fill.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    public class FractionRepresentation : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _numerator;
        [SerializeField]
        private TextMeshProUGUI _denominator;
        [SerializeField]
        private Image _divisionLine;

        public TextMeshProUGUI NumeratorText => _numerator;
        public TextMeshProUGUI DenominatorText => _denominator;
        public Image DivisionLine => _divisionLine;
    }
}
