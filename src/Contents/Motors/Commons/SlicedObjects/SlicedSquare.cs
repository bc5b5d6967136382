/*
 * Draws a fraction as a square split into a grid. The denominator picks a columns-by-rows preset.
 * Grid lines are cloned into two layout groups spaced one cell apart, and one filled square per
 * numerator unit is cloned into a grid whose cell size matches the preset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.SlicedObjects
{
	public class SlicedSquare : SlicedObject
	{
		#region SERIALIZED VARIABLES

		[SerializeField] private RectTransform _parentRect;
		[SerializeField] private VerticalLayoutGroup _horizontalLinesLayout;
		[SerializeField] private HorizontalLayoutGroup _verticalLinesLayout;
		[SerializeField] private GridLayoutGroup _squaresGrid;
		[SerializeField] private GameObject _squarePrefab;
		[SerializeField] private DivisionLine _verticalLine;
		[SerializeField] private DivisionLine _horizontalLine;
		#endregion
		#region PRIVATE VARIABLES

		private Dictionary<int, Vector2Int> _divisionsPresets = new Dictionary<int, Vector2Int>
		{
			{1, Vector2Int.one},
			{2, new Vector2Int(1, 2)},
			{3, new Vector2Int(1, 3)},
			{4, new Vector2Int(2, 2)},
			{5, new Vector2Int(5, 1)},
			{6, new Vector2Int(3, 2)},
			{8, new Vector2Int(4, 2)},
			{10, new Vector2Int(5, 2)},
			{12, new Vector2Int(4, 3)}
		};

		/// <summary>
		/// Only the listed denominators work; any other key makes the indexer throw
		/// KeyNotFoundException. The cast truncates the float.
		/// </summary>
		private Vector2Int CurrentPreset => _divisionsPresets[(int) _denominator];
		#endregion
		#region EXECUTION CALLS

		protected override void SetDivisions()
		{
			DrawLines();
		}

		protected override void SetFillAmount()
		{
			_squarePrefab.SetActive(true);
			for (int i = 0; i < _numerator; i++)
				Instantiate(_squarePrefab, _squaresGrid.transform);
			_squarePrefab.SetActive(false);
		}

		protected override void SetSize()
		{
			_parentRect.sizeDelta = Vector2.one * _size;
			_horizontalLine.LineRectTransform.sizeDelta = _verticalLine.LineRectTransform.sizeDelta = Vector2.one * LineWidth;
			// Size 300 with denominator 6 (3x2) gives 100x150 cells.
			_squaresGrid.cellSize = new Vector2(_parentRect.sizeDelta.x / CurrentPreset.x, _parentRect.sizeDelta.y / CurrentPreset.y);
		}
		#endregion
		#region PRIVATE METHODS

		private void DrawLines()
		{
			_horizontalLine.gameObject.SetActive(true);
			_verticalLine.gameObject.SetActive(true);
			for (int i = 0; i <= CurrentPreset.x; i++)
				Instantiate(_verticalLine, _verticalLinesLayout.transform);
			for (int i = 0; i <= CurrentPreset.y; i++)
				Instantiate(_horizontalLine, _horizontalLinesLayout.transform);
			_verticalLinesLayout.spacing = _size / CurrentPreset.x - LineWidth;
			_horizontalLinesLayout.spacing = _size / CurrentPreset.y - LineWidth;
			_horizontalLine.gameObject.SetActive(false);
			_verticalLine.gameObject.SetActive(false);
		}
		#endregion
	}
}
