/*
 * Shows a random number in a chosen range with a brief rolling animation. GenerateNumber restarts
 * a coroutine that flashes _totalAnimationNumbers random values over _numberAnimationLength
 * seconds, then settles on a final value formatted by UtilFunctions.NumberToString. The range
 * index also selects which menu toggle is coloured. Start and Reset show the "? ? ?" placeholder.
 */
using System.Collections;
using Contents.UI.UtilsUI;
using Core.ManipulativeZone;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Widgets.RandomNumberGenerator
{
    public class RandomNumberGenerator : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        [SerializeField] private TextMeshProUGUI _numberText;
        [SerializeField] private ButtonColorMenuController _buttonColorController;

        [SerializeField, Required]
        private GameObject _widgetRootGameObject;

        [SerializeField, Required] 
        private WidgetConfiguration _widgetConfiguration;

        public NumberRangeType _currentNumberRange;

        private bool _generating;
        /// <summary>
        /// Handle kept so a new request can stop the running animation.
        /// </summary>
        private Coroutine _generationCoroutine;

        private float _numberAnimationLength = 1f;
        private float _totalAnimationNumbers = 10;


        private readonly string START_SYMBOL = "? ? ?";

        public enum NumberRangeType
        {
            hundred, thousand, ten_thousand, hundred_thousand,million,ten_million
        }

        public GameObject RootGameObject => _widgetRootGameObject;

        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;

        public void ChangeRange(int range)
        {
            _currentNumberRange =(NumberRangeType) range ;
        }

        public void GenerateNumber()
        {
            if (_generating)
            {
                // The running animation is stopped so two coroutines never write the text. The
                // stopped one leaves _generating true, and the new run clears it when it ends.
                StopCoroutine(_generationCoroutine);
            }

            // The enum index doubles as the menu toggle index.
            _buttonColorController.MenuSetToggleColor((int)_currentNumberRange);

            _generationCoroutine = StartCoroutine(NumberGenerationAnimation());
        }

        private IEnumerator NumberGenerationAnimation()
        {
            _generating = true;

            // Upper bound is 10^(index + 2): hundred gives 100 and ten_million gives 10^7. The
            // integer Range excludes the maximum, so hundred yields 1 to 99.
            var maxNumber = (int) Mathf.Pow(10, (int) _currentNumberRange + 2);

            for (int i = 0; i < _totalAnimationNumbers; i++)
            {
                _numberText.text = UnityEngine.Random.Range(1, maxNumber).ToString();
                // 1 / 10 = 0.1 s per value, so the ten values take about one second.
                yield return new WaitForSeconds(_numberAnimationLength / _totalAnimationNumbers);
            }

            _numberText.text = UtilFunctions.NumberToString(UnityEngine.Random.Range(1, maxNumber).ToString());

            _generating = false;

        }


        public void Reset()
        {
            _numberText.text = START_SYMBOL;
        }

        private void Start()
        {
            Reset();
        }
    }
}
