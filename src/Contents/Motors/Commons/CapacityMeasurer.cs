/*
 * Shows one of three measuring vessels (test tube, beaker or glass) and sizes its fill image so
 * the fill height matches a capacity value counted in grid rows. SetFill picks the vessel, hides
 * the other two, turns the value into a height from that vessel's grid layout and writes the unit
 * label. SetMeasurerSize scales all three vessels together.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    public class CapacityMeasurer : MonoBehaviour
    {
        #region Serialized Variables

        [SerializeField] private TextMeshProUGUI _capacityText;
        
        [Header("Tools Game Object")]
        [SerializeField] private GameObject _testTube;
        [SerializeField] private GameObject _beaker;
        [SerializeField] private GameObject _glass;

        [Header("Fill Image")]
        [SerializeField] private Image _testTubeFill;
        [SerializeField] private Image _beakerFill;
        [SerializeField] private Image _glassFill;

        [Header("Grid size")]
        [SerializeField] private GridLayoutGroup _testTubeGrid;
        [SerializeField] private GridLayoutGroup _beakerGrid;
        [SerializeField] private GridLayoutGroup _glassGrid;

        #endregion

        #region Private Variables

        /// <summary>
        /// Set only by SetFill, and then shown as the whole label text.
        /// </summary>
        private string _capacityUnit = string.Empty;

        private int _capacityValue;
        private CapacityMeasuringType _measuringTool;
        
        #endregion

        #region Public Methods 

        /// <summary>
        /// The fill height is value divided by minStep, times one grid row pitch, plus offset. For
        /// example, value 30, minStep 10, a 20-unit cell and 5-unit spacing give 3 × 25 + offset =
        /// 75 + offset. minStep must be nonzero for a finite height.
        /// </summary>
        public void SetFill(int value, float minStep, CapacityMeasuringType toolType, string unit = "", float offset = 0.0f)
        {
            _capacityValue = value;
            _capacityUnit = unit;
            _measuringTool = toolType;
            float cellSize = 0;
            RectTransform toFillBar = null;

            switch (_measuringTool)
            {
                case CapacityMeasuringType.TEST_TUBE:
                    toFillBar = _testTubeFill.rectTransform;
                    // One row pitch is the cell height plus the vertical spacing between cells, so
                    // each minStep of capacity raises the fill by exactly one grid row.
                    cellSize = _testTubeGrid.spacing.y + _testTubeGrid.cellSize.y;
                    _beaker.SetActive(false);
                    _glass.SetActive(false);
                    _testTube.SetActive(true);
                    break;
                
                case CapacityMeasuringType.BEAKER:
                    toFillBar = _beakerFill.rectTransform;
                    cellSize = _beakerGrid.spacing.y + _beakerGrid.cellSize.y;
                    _testTube.SetActive(false);
                    _glass.SetActive(false);
                    _beaker.SetActive(true);
                    break;
                
                case CapacityMeasuringType.GLASS:
                    toFillBar = _glassFill.rectTransform;
                    cellSize = _glassGrid.spacing.y + _glassGrid.cellSize.y;
                    _testTube.SetActive(false);
                    _beaker.SetActive(false);
                    _glass.SetActive(true);
                    break;
            }
            
            // _capacityValue is an int but minStep is a float, so the division keeps its fraction
            // instead of truncating.
            float totalHeight = ((_capacityValue / minStep) * cellSize) + offset;

            // Only the height changes; the width is carried over from the current rect.
            toFillBar.sizeDelta = new Vector2(toFillBar.rect.width, totalHeight);
            _capacityText.text = _capacityUnit;
        }

        public void SetMeasurerSize(float size)
        {
            var fillTransform = _testTube.transform;
            // All three vessels get the same uniform scale, so switching vessels in SetFill keeps
            // the chosen size.
            _beaker.transform.localScale = _glass.transform.localScale = fillTransform.localScale = Vector3.one * size;
        }

        #endregion

        public enum CapacityMeasuringType
        {
            TEST_TUBE,
            BEAKER,
            GLASS
        };
        
    }
}
