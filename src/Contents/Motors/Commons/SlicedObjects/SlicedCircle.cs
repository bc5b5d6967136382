/*
 * Draws a fraction as a circle: an outline, a background disc and a radially filled disc, with
 * radius lines cloned from a hidden template at equal angles. The base class sizes everything,
 * draws the base lines, then sets the fill to numerator over denominator. Help works in steps like
 * the bar version: it adds blue help lines and turns the outline blue, then removes the base
 * lines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.SlicedObjects
{
	public class SlicedCircle : SlicedObject
	{
		const float TAU = Mathf.PI * 2;

		private readonly Color DEFAULT_LINE_COLOR = Color.black;
		private readonly Color HELP_LINE_COLOR = Color.blue;

		[SerializeField]
		private RectTransform _circleOutlineRectTransform;

		[SerializeField]
		private RectTransform _circleBackRectTransform;

		[SerializeField]
		private RectTransform _circleFilledRectTransform;
		[SerializeField]
		private Image _circleFilledImage;

		[SerializeField]
		private Image _circleOutline;
		[SerializeField]
		private Transform _linesParent;

		[SerializeField]
		private DivisionLine _line;

		private List<GameObject> _baseLines;
		private HelpState _currentHelpStep;

		protected override void SetDivisions()
		{
			DrawLines(_denominator, DEFAULT_LINE_COLOR, out _baseLines);
		}

		protected override void SetFillAmount()
		{
			// _denominator is a float, so this is float division: 3 over 8 gives 0.375.
			_circleFilledImage.fillAmount = 1 / _denominator * _numerator;
		}

		protected override void SetSize()
		{
			_circleOutlineRectTransform.sizeDelta =
				Vector2.one * _size;
			// The inner discs are 2 * LineWidth smaller, so a ring of outline LineWidth wide stays
			// visible; size 200 with width 6 gives 188.
			_circleFilledRectTransform.sizeDelta =
				_circleBackRectTransform.sizeDelta =
				Vector2.one * (_size - LineWidth * 2);

			// A line length of (_size - LineWidth) / 2 roughly spans the radius.
			_line.LineRectTransform.sizeDelta = new Vector2(LineWidth, (_size - LineWidth) / 2);
		}

		void DrawLines(float divisions, Color32 color, out List<GameObject> linesList, float widthMultiplier = 1)
		{
			var currentLineList = new List<GameObject>();

			_line.LineObject.SetActive(true);
			// Multiplies the template's current width, so the change stays on the template: after
			// Help doubles it, any later draw starts from the doubled width.
			_line.LineRectTransform.sizeDelta = new Vector2(_line.LineRectTransform.sizeDelta.x * widthMultiplier, _line.LineRectTransform.sizeDelta.y);
			_line.LineImage.color = color;

			for (int i = 0; i < divisions; i++)
			{
				var line = Instantiate(_line.LineObject, _linesParent);
				// The angle in degrees is 360 * i / divisions, so 4 divisions give 0, 90, 180 and
				// 270.
				line.transform.rotation = Quaternion.Euler(Vector3.forward * Mathf.Rad2Deg * (i / divisions * TAU));
				currentLineList.Add(line);
			}

			_line.LineObject.SetActive(false);
			linesList = currentLineList;
		}

		/// <summary>
		/// Steps in the same order as for the bar: help lines and a blue outline first, then
		/// removal of the base lines, which requires prior initialization; further calls are
		/// ignored.
		/// </summary>
		public override void Help(float irreductibleDenominator)
		{
			switch (_currentHelpStep)
			{
				case HelpState.INITIAL:
					List<GameObject> helpLineList;

					DrawLines(irreductibleDenominator, HELP_LINE_COLOR, out helpLineList, 2);
					_circleOutline.color = HELP_LINE_COLOR;

					++_currentHelpStep;															
					break;
				case HelpState.DRAWN_HELP_LINES:
					foreach (var line in _baseLines)
					{
						Destroy(line);
					}

					_baseLines.Clear();					
					++_currentHelpStep;
					break;
				default:
					break;
			}
		}
	}
}
