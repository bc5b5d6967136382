/*
 * Draws a fraction as a regular pentagon, taking _size as its diagonal to derive the side, apothem
 * and height. It sizes the outline and the inner shapes, then clones a line template at equal
 * angles. A radially filled mask image reveals numerator over denominator. The lines are not kept,
 * and Help keeps the base behaviour of doing nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.SlicedObjects
{
	public class SlicedPentagon : SlicedObject
	{
		/// <summary>
		/// Regular pentagon proportions for a given diagonal: with diagonal 200, the side is about
		/// 123.6 (the diagonal over the golden ratio), the apothem about 85.2 and the height about
		/// 190.2.
		/// </summary>
		private struct PentagonParameters
		{
			public float Diagonal { get; private set; }

			public float SideMeasure => Diagonal / ((1 + Mathf.Sqrt(5)) / 2);
			public float Apothem => SideMeasure / 1.45f;
			public float Height => Diagonal / Mathf.Sqrt(2 - 2 / Mathf.Sqrt(5));

			public PentagonParameters(float diagonal)
			{
				Diagonal = diagonal;
			}
		}

		[SerializeField]
		private RectTransform _pentagonOutlineRectTransform;

		[SerializeField]
		private RectTransform _pentagonBackRectTransform;

		[SerializeField]
		private RectTransform _pentagonilledRectTransform;
			

		[SerializeField]
		private Image _maskImage;
		[SerializeField]
		private RectTransform _linesParent;

		[SerializeField]
		private DivisionLine _line;

		private PentagonParameters _pentagonParameters;

		protected override void SetDivisions()
		{
			DrawLines();
		}

		protected override void SetFillAmount()
		{
			_maskImage.fillAmount = 1 / _denominator * _numerator;
		}

		protected override void SetSize()
		{
			_pentagonParameters = new PentagonParameters(_size);
			_line.LineRectTransform.sizeDelta = new Vector2(LineWidth, _size * 2);

			// The line template is twice _size long and raised by the apothem minus the line
			// width.
			_line.LineRectTransform.anchoredPosition = new Vector2(0, _pentagonParameters.Apothem - LineWidth);

			_pentagonOutlineRectTransform.sizeDelta = new Vector2(_size, _pentagonParameters.Height);

			// The inner shapes and the lines area are 2 * LineWidth smaller in each axis than the
			// outline.
			_linesParent.sizeDelta = _pentagonilledRectTransform.sizeDelta =
				_pentagonBackRectTransform.sizeDelta = new Vector2(_size, _pentagonParameters.Height) - Vector2.one * (LineWidth * 2);

			// The mask is twice the outline in each axis and is placed at the line template's
			// world position.
			_maskImage.rectTransform.sizeDelta = new Vector2(_size, _pentagonParameters.Height) * 2;
			_maskImage.rectTransform.position = _line.LineRectTransform.position;
			_pentagonilledRectTransform.position = _pentagonOutlineRectTransform.position;
		}		

		void DrawLines()
		{
			_line.LineObject.SetActive(true);

			for (int i = 0; i < _denominator; i++)
			{
				var line = Instantiate(_line.LineRectTransform, _linesParent);
				// Rotates each line clockwise by 360 / denominator * i + 180 degrees, so
				// denominator 5 gives 180, 252, 324, 396 and 468.
				line.localEulerAngles = Vector3.back * (360 / _denominator * i + 180);
			}

			_line.LineObject.SetActive(false);
		}
	}
}
