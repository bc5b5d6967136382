/*
 * Draws a fraction as a hexagon or octagon. InitializeFractionObject stores size, denominator and
 * numerator, then picks the sprite, outer size and rotation offset. After that it applies colors,
 * sizes the parts, draws one radial line per slice and sets the mask's fill. The rotation offset
 * must be set before the lines and fill use it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.SlicedObjects
{
	public class SlicedPolygon : SlicedObject
	{
		#region SERIALIZED VARIABLES

		[SerializeField] private RectTransform _polygonOutlineRectTransform;
		[SerializeField] private RectTransform _polygonBackRectTransform;
		[SerializeField] private RectTransform _polygonFilledRectTransform;
		[SerializeField] private Image[] _polygonImages;
		[SerializeField] private Image _maskImage;
		[SerializeField] private RectTransform _linesParent;
		[SerializeField] private DivisionLine _line;
		[SerializeField] private Sprite _hexagonSprite;
		[SerializeField] private Sprite _octagonSprite;
		#endregion
		#region PRIVATE VARIABLES

		private Vector2 _polygonSize;
		private float _initialRotationAngle = 0;
		#endregion
		#region EXECUTION CALLS

		protected override void SetDivisions()
		{
			DrawLines();
		}

		protected override void SetFillAmount()
		{
			// Fill is numerator/denominator, e.g. 2 of 6 gives 0.333. Rotate is relative, so each
			// call turns the mask a further -angle, while the filled shape's angle is set
			// outright.
			_maskImage.fillAmount = 1f / _denominator * _numerator;
			_maskImage.rectTransform.Rotate(-Vector3.forward * _initialRotationAngle);
			_polygonFilledRectTransform.localEulerAngles = Vector3.forward * _initialRotationAngle;
		}

		protected override void SetSize()
		{
			_line.LineRectTransform.sizeDelta = new Vector2(LineWidth, _size * 2);
			_polygonOutlineRectTransform.sizeDelta = _polygonSize;
			// Inner parts shrink by the line width on each side: a hexagon of size 200 with width
			// 4 gives a 200x173.2 outline and 192x165.2 inside.
			var sizeDelta = _polygonFilledRectTransform.sizeDelta = _polygonSize - Vector2.one * LineWidth * 2;
			_polygonBackRectTransform.sizeDelta = sizeDelta;
			_linesParent.sizeDelta = sizeDelta;
			_maskImage.rectTransform.sizeDelta = Vector2.one * _size * 2;
		}
		#endregion
		#region PUBLIC METHODS

		public override void InitializeFractionObject(float size, float denominator, float numerator)
		{
			_size = size;
			_denominator = denominator;
			_numerator = numerator;
			SetPolygonParameters();
			AssignColors();
			SetSize();
			SetDivisions();
			SetFillAmount();
		}
		#endregion
		#region PRIVATE METHODS

		private void DrawLines()
		{
			_line.LineObject.SetActive(true);
			for (int i = 0; i < _denominator; i++)
			{
				// Each clone turns clockwise by its slice angle plus the offset, so a hexagon in 6
				// gets 30, 90, 150 and so on. The template is active only while cloning, so the
				// clones start active.
				Instantiate(_line.LineRectTransform, _linesParent).localEulerAngles = -Vector3.forward * (360f / _denominator * i + _initialRotationAngle);
			}

			_line.LineObject.SetActive(false);
		}

		private void SetPolygonParameters()
		{
			Sprite polygonSprite = null;
			_polygonSize = Vector2.one * _size;
			switch (CurrentSlicedType)
			{
				case SlicedObjectType.HEXAGON:
					polygonSprite = _hexagonSprite;
					if (_denominator != 2)
						_initialRotationAngle = 30;
					_polygonSize = new Vector2(_size, _size / 2 * Mathf.Sqrt(3));
					break;
				case SlicedObjectType.OCTAGON:
					polygonSprite = _octagonSprite;
					if (_denominator != 2)
						_initialRotationAngle = 22.5f;
					break;
			}

			foreach (var image in _polygonImages)
				image.sprite = polygonSprite;
		}
		#endregion
	}
}
