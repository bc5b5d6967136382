/*
 * Draws a fraction as a horizontal bar: a background and a filled rectangle, plus a grid of
 * separator lines cloned from a hidden template. The base class sizes everything first, then this
 * class draws the base grid, then widens the fill to cover numerator cells. Help advances a small
 * state machine: the first call overlays thicker blue lines for another denominator, and the
 * second call deletes the original grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.SlicedObjects
{
	public class SlicedBar : SlicedObject
	{
		/// <summary>
		/// Scales the bar height relative to one division's width; set it before
		/// InitializeFractionObject, because CellSize is read only while sizing and drawing.
		/// </summary>
		public float VerticalCellSizeMultiplier { get; private set; } = 1;

		private readonly Color DEFAULT_LINE_COLOR = Color.black;
		private readonly Color HELP_LINE_COLOR = Color.blue;

		[SerializeField]
		private RectTransform _barBackgroundRectTransform;

		[SerializeField]
		private RectTransform _barFilledRectTransform;
		[SerializeField]
		private Image _barFilledImage;

		[SerializeField]
		private Transform _linesParent;
		[SerializeField]
		private DivisionLine _line;

		/// <summary>
		/// Base grid lines from SetDivisions; null until initialization, and emptied by the second
		/// Help step.
		/// </summary>
		private List<GameObject> _baseLines;
		private HelpState _currentHelpStep;

		/// <summary>
		/// Bar height: size 400 with denominator 4 and multiplier 1 gives 100, matching one cell's
		/// width.
		/// </summary>
		private float CellSize => _size / _denominator * VerticalCellSizeMultiplier;

		protected override void SetDivisions()
		{
			DrawLines(_denominator, DEFAULT_LINE_COLOR, out _baseLines);
		}

		protected override void SetFillAmount()
		{
			// Width of the numerator cells: size 400, denominator 4 and numerator 3 give 300.
			float measure = _size / _denominator * _numerator;

			_barFilledImage.rectTransform.sizeDelta = new Vector2(measure, CellSize);
		}

		protected override void SetSize()
		{
			_barFilledRectTransform.sizeDelta =
				_barBackgroundRectTransform.sizeDelta = new Vector2(_size, CellSize);

			_line.LineRectTransform.sizeDelta = new Vector2(LineWidth, CellSize);
		}

		/// <summary>
		/// Makes divisions + 1 vertical lines spaced _size / divisions apart (size 400 and
		/// divisions 4 give x = 0, 100, 200, 300, 400), then a top and a bottom border. The
		/// template is shown only while cloning, so the clones start active and the template ends
		/// hidden.
		/// </summary>
		private void DrawLines(float divisions, Color32 color, out List<GameObject> linesList, float widthMultiplier = 1)
		{
			var currentLineList = new List<GameObject>();
			float modifiedLineWidth = LineWidth * widthMultiplier;			

			float intraDivisionMeasure = _size / divisions;

			RectTransform lineRectTransform;

			_line.LineObject.SetActive(true);

			// Lines are one line-width taller than the cell, so they cover the horizontal borders
			// at the corners.
			_line.LineRectTransform.sizeDelta =
				new Vector2(modifiedLineWidth, CellSize + modifiedLineWidth);

			_line.LineImage.color = color;

			for (int i = 0; i <= divisions; i++)
			{
				lineRectTransform = Instantiate(_line.LineRectTransform, _linesParent);
				lineRectTransform.anchoredPosition = new Vector2(intraDivisionMeasure * i, 0);
				currentLineList.Add(lineRectTransform.gameObject);
			}

			// A template clone is reused as a horizontal border: full bar width, left pivot,
			// placed at the top edge.
			lineRectTransform = Instantiate(_line.LineRectTransform, _linesParent);
			lineRectTransform.sizeDelta = new Vector2(_size, modifiedLineWidth);
			lineRectTransform.pivot = new Vector2(0, .5f);
			lineRectTransform.anchoredPosition = new Vector2(0, CellSize/2);
			currentLineList.Add(lineRectTransform.gameObject);

			// Cloned from the top border, so it keeps that size and pivot and only moves to the
			// bottom edge.
			lineRectTransform = Instantiate(lineRectTransform, _linesParent);
			lineRectTransform.anchoredPosition = new Vector2(0, -CellSize / 2);
			currentLineList.Add(lineRectTransform.gameObject);

			_line.LineObject.SetActive(false);

			linesList = currentLineList;
		}

		/// <summary>
		/// The first call draws the help grid at double width, and the second destroys the base
		/// grid, which needs initialization to have run. Later calls do nothing, and the help lines
		/// are not stored.
		/// </summary>
		public override void Help(float irreductibleDenominator)
		{
			switch (_currentHelpStep)
			{
				case HelpState.INITIAL:
					List<GameObject> helpLineList;

					DrawLines(irreductibleDenominator, HELP_LINE_COLOR, out helpLineList, 2f);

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

		public void SetVerticalCellSizeMultiplier(float multiplier)
		{
			VerticalCellSizeMultiplier = multiplier;
		}
	}
}
