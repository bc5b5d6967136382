/*
 * Shows the multiplication being taught: two factor labels, the labels for the parts of the first
 * factor, and a sum line that repeats the first factor. Numbers go in through
 * UtilFunctions.NumberToString and come back out by parsing the label text, so the tutorial's
 * checks compare against what is displayed. Styling calls select labels by index: 0 and 1 for the
 * factors, and 0 to 2 for the parts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.AppletControllers.A116
{
    public class TutorialVisualMultiplication : MonoBehaviour
    {
        [SerializeField] private GameObject _decompositionSum;
        /// <summary>
        /// Objects that make up the third part's display, toggled together.
        /// </summary>
        [SerializeField] private GameObject[] _thirdDecomposition;
        [SerializeField] private TextMeshProUGUI[] _multiplicationNumberTexts;
        [SerializeField] private TextMeshProUGUI[] _decompositionNumberTexts;
        [SerializeField] private TextMeshProUGUI _decompositionSumText;
        [Header("Colors")]
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _normalColor;
        [SerializeField] private Color _finishedColor;

        public Color SelectedColor => _selectedColor;
        public Color NormalColor => _normalColor;
        public Color FinishedColor => _finishedColor;

        /// <summary>
        /// Converts factor 1 once and writes that string to both its label and the sum line.
        /// </summary>
        public void SetMultiplicationNumbers(float factor1, float factor2)
        {
            var factor1String = UtilFunctions.NumberToString(factor1);
            _multiplicationNumberTexts[0].text = factor1String;
            _multiplicationNumberTexts[1].text = UtilFunctions.NumberToString(factor2);

            _decompositionSumText.text = factor1String;
        }
        
        /// <summary>
        /// Fills only as many labels as there are numbers, so extra labels keep their previous
        /// text. Passing more numbers than labels throws IndexOutOfRangeException.
        /// </summary>
        public void SetDecompositionNumbers(float[] numbers)
        {
            for (var i = 0; i < numbers.Length; i++)
                _decompositionNumberTexts[i].text = UtilFunctions.NumberToString(numbers[i]);
        }

        public void ThirdDecompositionStatus(bool status)
        {
            foreach (var decomposition in _thirdDecomposition)
                decomposition.SetActive(status);
        }
        
        public void SetDecompositionSumStatus(bool status) => _decompositionSum.SetActive(status);

        public void SetDecompositionNumberTextColor(int number, Color color) => _decompositionNumberTexts[number].color = color;

        public void SetDecompositionNumberTextBold(int number, bool bold) => _decompositionNumberTexts[number].fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;

        public float GetDecompositionValue(int number) => UtilFunctions.StringToFloat(_decompositionNumberTexts[number].text);

        /// <summary>
        /// Parsed back from the displayed text, like GetDecompositionValue, so the value matches
        /// what NumberToString wrote.
        /// </summary>
        public float GetMultiplicationValue(int number) => UtilFunctions.StringToFloat(_multiplicationNumberTexts[number].text);

        public void SetMultiplicationNumberTextColor(int number, Color color) => _multiplicationNumberTexts[number].color = color;

        public void SetMultiplicationNumberTextBold(int number, bool bold) => _multiplicationNumberTexts[number].fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;
    }
}
