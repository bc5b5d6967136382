/*
 * Gathers the parts of a distance measurer so other code can reach them: its bar object, its
 * transform, its precision lines and a unit label. IsEnabled switches the measurer on and off.
 */
using TMPro;
using UnityEngine;

namespace Contents.Motors.Commons
{
    public class MeasurerObjects : MonoBehaviour
    {
        [SerializeField]
        private GameObject _distanceMeasurer;
        [SerializeField]
        private RectTransform _distanceMeasurerRectTransform;
        [SerializeField]
        private GameObject _precisionLines;
        [SerializeField] 
        private GameObject _distanceMeasurerUnit;
        [SerializeField]
        private TextMeshProUGUI _distanceMeasurerUnitText;
        
        public GameObject DistanceMeasurer => _distanceMeasurer;
        public RectTransform DistanceMeasurerRectTransform => _distanceMeasurerRectTransform;
        public GameObject DistanceMeasurerUnit => _distanceMeasurerUnit;
        public GameObject PrecisionLines => _precisionLines;
        public TextMeshProUGUI DistanceMeasurerUnitText => _distanceMeasurerUnitText;

        public bool IsEnabled
        {
            // activeSelf reads only the measurer's own flag, so it can be true while an inactive
            // parent keeps the measurer off screen.
            get => _distanceMeasurer.activeSelf;
            set => _distanceMeasurer.SetActive(value);
        }
        
    }
}
