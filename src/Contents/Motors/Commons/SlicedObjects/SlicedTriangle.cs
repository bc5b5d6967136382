/*
 * Draws a fraction as a triangle. SetSize takes the triangle's height from the outline sprite's
 * aspect ratio, places a template line at the apothem and moves the mask onto it. DrawLines clones
 * one line per slice, and SetFillAmount sets the mask's fill to numerator/denominator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.SlicedObjects
{
	public class SlicedTriangle : SlicedObject
	{
		#region SERIALIZED VARIABLES

		[SerializeField] private RectTransform _triangleBackRectTransform;
		[SerializeField] private RectTransform _triangleFilledRectTransform;
		[SerializeField] private Image _maskImage;
		[SerializeField] private Image _triangleOutline;
		[SerializeField] private RectTransform _linesParent;
		[SerializeField] private DivisionLine _line;
		#endregion
		#region PRIVATE VARIABLES

		private TriangleParameters _triangleParameters;
        #endregion
        #region EXECUTION CALLS

        protected override void SetDivisions()
        {
            DrawLines();
        }

        protected override void SetFillAmount()
        {
            _maskImage.fillAmount = 1f / _denominator * _numerator;
        }

        protected override void SetSize()
        {
            // Height follows the sprite's pixel aspect, not the equilateral formula; the apothem
            // still uses side times √3/6, so side 120 gives about 34.6.
            _triangleParameters = new TriangleParameters(_size, _size * _triangleOutline.sprite.rect.height / _triangleOutline.sprite.rect.width);
            _line.LineRectTransform.sizeDelta = new Vector2(LineWidth, _size * 2f);
            _line.LineRectTransform.anchoredPosition = new Vector2(0, _triangleParameters.Apothem - LineWidth);
            _triangleOutline.rectTransform.sizeDelta = new Vector2(_size, _triangleParameters.Height);

            var trianglefilledSizeDelta = _triangleFilledRectTransform.sizeDelta = 
                 new Vector2(_size, _triangleParameters.Height) - Vector2.one * LineWidth * 2;
            _triangleBackRectTransform.sizeDelta = trianglefilledSizeDelta;
            _linesParent.sizeDelta = trianglefilledSizeDelta;
            _maskImage.rectTransform.sizeDelta = new Vector2(_size, _triangleParameters.Height) * 2;
            // Reads the line's world position after its anchoredPosition is set above, so this
            // must stay after that line.
            _maskImage.rectTransform.position = _line.LineRectTransform.position;
            _triangleFilledRectTransform.position = _triangleOutline.rectTransform.position;
        }
        #endregion
        #region PRIVATE METHODS

        private void DrawLines()
        {
            _line.LineObject.SetActive(true);
            for(int i = 0; i < _denominator; i++)
            {
                var line = Instantiate(_line.LineRectTransform, _linesParent);
                // Angles run clockwise with a 180 offset, so 3 slices give 180, 300 and 420 (60).
                // The template is active only while cloning, so the clones start active and the
                // template stays hidden.
                line.localEulerAngles = Vector3.back * (360 / _denominator * i + 180);
            }

            _line.LineObject.SetActive(false);
        }
        #endregion
        #region INTERNAL STRUCTS

        private struct TriangleParameters
        {
            public float SideMeasure { get; private set; }
            /// <summary>
            /// Inradius of an equilateral triangle with this side.
            /// </summary>
            public float Apothem => Mathf.Sqrt(3) / 6 * SideMeasure;
            public float Height { get; private set; }

            public TriangleParameters(float sideMeasure, float height)
            {
                SideMeasure = sideMeasure;
                Height = height;
            }
        }
        #endregion
    }
}
