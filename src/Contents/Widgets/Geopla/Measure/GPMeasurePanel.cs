using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla.Measure
{
    /// <summary>
    /// Label on an edge of a shape showing its length in grid units, in the edge's colour.
    /// </summary>
    public class GPMeasurePanel : MonoBehaviour
    {
        [SerializeField] private RectTransform _targetRectTransform;
        [SerializeField] private Image _panelImage;
        [SerializeField] private TextMeshProUGUI _measureText;

        private int _measure;

        public RectTransform TargetRectTranform => _targetRectTransform != null ? _targetRectTransform : transform as RectTransform;

        public int Measure => _measure;

        public Color PanelColor
        {
            get => _panelImage != null ? _panelImage.color : Color.white;
            set { if (_panelImage != null) _panelImage.color = value; }
        }

        public void SetMeasure(int measure)
        {
            _measure = measure;
            if (_measureText != null) _measureText.text = measure.ToString();
        }
    }
}
