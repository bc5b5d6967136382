/*
 * Holds the parts of one dot on a CoordinatesGrid: its image, transform and label, plus the grid
 * coordinates it marks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Contents.Motors.Commons
{
    public class GridDot : MonoBehaviour
    {
        [SerializeField]
        private Image _dotImage;
        [SerializeField]
        private RectTransform _dotTransform;
        [SerializeField]
        private TextMeshProUGUI _dotText;
        /// <summary>
        /// FormerlySerializedAs lets values saved under the name _dotCavnas load into this field.
        /// </summary>
        [FormerlySerializedAs("_dotCavnas")] [SerializeField]
        private Canvas _dotCanvas;

        public Image DotImage => _dotImage;
        public RectTransform DotTransform => _dotTransform;
        public TextMeshProUGUI DotText => _dotText;
        /// <summary>
        /// Grid coordinates, set by CoordinatesGrid.AddDot; the local position is kept on
        /// DotTransform.
        /// </summary>
        public Vector2 DotPosition { get; set; }
    }
}
