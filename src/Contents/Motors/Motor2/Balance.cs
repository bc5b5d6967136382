/*
 * Drives a balance display that shows an object image and a set of weight labels laid out in rows.
 * InstantiateWheight places each new weight in the layout row given by the current count and
 * WeightPerRow, labels it with its value and mass unit, and colours it by unit and magnitude.
 * StartTextCoroutine later equalises all weight font sizes to the smallest one after auto-sizing
 * has run. ClearWeights destroys the weights and empties the list, so placement starts again at
 * the first row.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
namespace Contents.Motors.Motor2
{
    public class Balance : MonoBehaviour
    {
        private const int ALPHA_VALUE = 255;
        /// <summary>
        /// Three shades per unit. The constructor takes them as high, medium, low, so the first
        /// colour in each entry is used for values of 100 and above.
        /// </summary>
        private readonly Dictionary<MassUnits, ColorRange> COLOR_MASSUNIT = new Dictionary<MassUnits, ColorRange>()
    {
        { MassUnits.g , new ColorRange(new Color32(253, 225, 236, ALPHA_VALUE), new Color32(133, 196, 221, ALPHA_VALUE), new Color32(131, 234, 208, ALPHA_VALUE)) },
        { MassUnits.kg, new ColorRange(new Color32(233, 151, 192, ALPHA_VALUE), new Color32(107, 186, 223, ALPHA_VALUE), new Color32(70, 218, 174, ALPHA_VALUE)) },
        { MassUnits.q, new ColorRange(new Color32(227, 84, 156, ALPHA_VALUE), new Color32(62, 180, 226, ALPHA_VALUE), new Color32(12, 200, 144, ALPHA_VALUE)) }
    };
        [SerializeField] private Image _objectImage;
        [SerializeField] private GameObject _wheightPrefab;
        [SerializeField] private GameObject _balanceObject;
        [SerializeField] private Transform[] _wheightLayouts;
        private List<Weight> _instantiatedWeights = new List<Weight>();
        public Image ObjectImage => _objectImage;
        public Transform[] WheightLayouts => _wheightLayouts;
        public GameObject WheightPrefab => _wheightPrefab;
        /// <summary>
        /// Integer division of the weight count by WeightPerRow. With WeightPerRow 3, the 4th
        /// weight goes to layout 1. WeightPerRow must be set to a non-zero value before any weight
        /// is added, and the result must stay below _wheightLayouts.Length.
        /// </summary>
        public int CurrentLayout => (int)Mathf.Floor((_instantiatedWeights.Count / WeightPerRow));
        public int WeightPerRow { get; set; }
        public void InstantiateWheight(int value, MassUnits unit)
        {
            // The row is computed before the new weight is added to the list, so a row fills with
            // exactly WeightPerRow weights.
            GameObject wheightGO = Instantiate(_wheightPrefab, _wheightLayouts[CurrentLayout]);
            wheightGO.SetActive(true);
            Weight weight = wheightGO.GetComponent<Weight>();
            weight.Text = value.NumberToString() + " " + unit.GetStringMassUnit(2);
            weight.Image.color = COLOR_MASSUNIT[unit].GetColor32FromValue(value);
            _instantiatedWeights.Add(weight);
        }
        public void SetImage(Sprite sprite)
        {
            _objectImage.preserveAspect = true;
            _objectImage.sprite = null;
            _objectImage.sprite = sprite;
        }
        public void ClearWeights()
        {
            for (int i = 0; i < _instantiatedWeights.Count; i++)
            {
                Destroy(_instantiatedWeights[i].gameObject);
            }
            // Emptying the list also resets CurrentLayout to 0.
            _instantiatedWeights.Clear();
        }
        public void ActivateBalance(bool active)
        {
            _balanceObject.SetActive(active);
        }
        public void StartTextCoroutine()
        {
            StartCoroutine(SetTextSize());
        }
        /// <summary>
        /// The first frame wait lets TextMeshPro auto-sizing settle before the smallest size is
        /// read. Auto-sizing is then switched off so the shared size sticks. With no weights,
        /// minFont stays at infinity and nothing is changed.
        /// </summary>
        private IEnumerator SetTextSize()
        {
            yield return new WaitForEndOfFrame();
            float minFont = float.PositiveInfinity;
            for (int i = 0; i < _instantiatedWeights.Count; i++)
            {
                if (minFont > _instantiatedWeights[i].FontSize)
                {
                    minFont = _instantiatedWeights[i].FontSize;
                }
            }
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < _instantiatedWeights.Count; i++)
            {
                _instantiatedWeights[i].TextMeshPro.enableAutoSizing = false;
                _instantiatedWeights[i].FontSize = minFont;
            }
        }
        private struct ColorRange
        {
            private Color32 LowColor { get; set; }
            private Color32 MediumColor { get; set; }
            private Color32 HighColor { get; set; }
            public ColorRange(Color32 highColor, Color32 mediumColor, Color32 lowColor)
            {
                HighColor = highColor;
                MediumColor = mediumColor;
                LowColor = lowColor;
            }
            /// <summary>
            /// Values 0 to 9 get the low colour, 10 to 99 the medium colour, and anything else,
            /// including negatives, the high colour. For example, 250 kg gets (233, 151, 192).
            /// </summary>
            public Color32 GetColor32FromValue(int value)
            {
                return
                    (value >= 0 && value < 10) ? LowColor :
                    (value >= 10 && value < 100) ? MediumColor :
                    HighColor;
            }
        }
    }
}
