/*
 * Drives a square board of cells keyed by GridPosition, plus four translated cardinal-direction
 * labels. InitOrientationGrid must run once before anything else: it fills the label and cell
 * dictionaries from the serialized arrays, and a second call throws on the duplicate keys.
 * SetGridSize switches between five and six rows and then freezes the layout. HelpColumnRow starts
 * a timed highlight that restores the checkerboard colors after each step.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Motor1;
using Core.TranslationModule.Components;
using Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
	public class OrientationGrid : MonoBehaviour
	{
		private const int NUM_COLUMNS = 6;
		private const int NUM_ROWS = 6;
		private const int CELL_WIDTH = 100;

		[SerializeField] private RectTransform _rectTransform;

		[SerializeField] private RectTransform _gridLayoutRectTransform;
		[SerializeField] private GridLayoutGroup _gridLayoutGroup;

		[SerializeField] private SerializedOrientation[] _serializedOrientations;
		[SerializeField] private SerializedGridPosition[] _serializedGridPositions;

		/// <summary>
		/// Objects shown only in the six-row size.
		/// </summary>
		[SerializeField] private GameObject[] _sixthRowGameObjects;

		// Colores for coordinates
		private readonly Color REGULAR_CARDINAL_COLOR = new Color(0.63f, 0.63f, 0.63f); //A0A0A0
		private readonly Color FIRST_GRID_COLOR = new Color(1, 0.97f, 0.83f); //FFF8D4
		private readonly Color SECOND_GRID_COLOR = new Color(0.71f, 0.73f, 0.85f); //B5BADA

		/// <summary>
		/// ResetGridColors reads this map by casting 0 to Count − 1 to CardinalDirection, so it
		/// must hold an unbroken run of directions starting at North.
		/// </summary>
		private Dictionary<CardinalDirection, TextMeshProUGUI> OrientationTexts = new Dictionary<CardinalDirection, TextMeshProUGUI>();

		private WaitForSeconds _waitOneSecond = new WaitForSeconds(1);

		public Dictionary<GridPosition, RectTransform> GridPositions { get; private set; } = new Dictionary<GridPosition, RectTransform>();
		public Dictionary<GridPosition, Image> GridImages { get; private set; } = new Dictionary<GridPosition, Image>();

		public void InitOrientationGrid()
		{
			foreach (SerializedOrientation orientation in _serializedOrientations)
			{
				OrientationTexts.Add(orientation.TextCardinalDirection, orientation.TextMeshPro);
				bool found;
				orientation.TextMeshPro.text = TextTranslator.GetCurrentLanguageValue(UtilFunctions.GetCardinalDirectionTranslation(orientation.TextCardinalDirection), 0, out found, false);
			}

			// Positions must be unique across the array, because Dictionary.Add throws on a
			// repeated key.
			foreach (SerializedGridPosition gridPositions in _serializedGridPositions)
			{
				GridPositions.Add(gridPositions.Position, gridPositions.RectTransform);
			}

			foreach (SerializedGridPosition gridPositions in _serializedGridPositions)
			{
				GridImages.Add(gridPositions.Position, gridPositions.Image);
			}
		}

		public void SetGridSize(GridSize gridSize)
		{
			switch (gridSize)
			{
				case GridSize.Five:
					_rectTransform.sizeDelta = Vector2.one * 500;
					foreach (GameObject gameObject in _sixthRowGameObjects)
					{
						gameObject.SetActive(false);
					}
					break;
				case GridSize.Six:
					_rectTransform.sizeDelta = Vector2.one * 600;
					foreach (GameObject gameObject in _sixthRowGameObjects)
					{
						gameObject.SetActive(true);
					}
					break;
			}

			// Lays out the cells once for the new size, then turns the group off so the computed
			// positions stay fixed.
			_gridLayoutGroup.enabled = true;
			LayoutRebuilder.ForceRebuildLayoutImmediate(_gridLayoutRectTransform);
			_gridLayoutGroup.enabled = false;
		}

		public enum GridSize
		{
			Five = 5,
			Six = 6
		}

		[System.Serializable]
		public enum CardinalDirection
		{
			North = 0,
			East = 1,
			South = 2,
			West = 3
		}

		[System.Serializable]
		public struct SerializedOrientation
		{
			[SerializeField] private CardinalDirection _cardinalDirection;
			[SerializeField] private TextMeshProUGUI _textMeshPro;

			public CardinalDirection TextCardinalDirection { get => _cardinalDirection; }
			public TextMeshProUGUI TextMeshPro { get => _textMeshPro; }
		}

		/// <summary>
		/// Used as a dictionary key through the default struct equality, which compares Row and
		/// Column.
		/// </summary>
		[System.Serializable]
		public struct GridPosition
		{
			[SerializeField] private int _row;
			[SerializeField] private int _column;

			public int Row { get => _row; }
			public int Column { get => _column; }

			public GridPosition(int row, int column)
			{
				_row = row;
				_column = column;
			}

			/// <summary>
			/// x becomes the row and y the column, truncated toward zero.
			/// </summary>
			public GridPosition(Vector2 position)
			{
				_row = (int)position.x;
				_column = (int)position.y;
			}
		}

		[System.Serializable]
		public struct SerializedGridPosition
		{
			[SerializeField] private GridPosition _gridPosition;
			[SerializeField] private RectTransform _rectTransform;
			[SerializeField] private Image _image;

			public GridPosition Position { get => _gridPosition; }
			public RectTransform RectTransform { get => _rectTransform; }
			public Image Image { get => _image; }

			public SerializedGridPosition(GridPosition gridPosition, RectTransform rectTransform, Image image)
			{
				_gridPosition = gridPosition;
				_rectTransform = rectTransform;
				_image = image;
			}
		}

		public void HelpColumnRow(C41StatementManager.BeePosition beePosition)
		{
			StartCoroutine(HighlightColumnRow(beePosition));
		}

		/// <summary>
		/// Runs three one-second steps. First, the six cells whose Row equals Position.x: the one
		/// whose Column equals Position.y turns green and the others light green. Next, the six
		/// cells whose Column equals Position.y, marking the one whose Row equals Position.x. Last,
		/// the bee's direction label. Indices run from 1 to 6, so GridImages needs all 36 positions
		/// even in the five-row size.
		/// </summary>
		private IEnumerator HighlightColumnRow(C41StatementManager.BeePosition beePosition)
		{
			for (int row = 1; row < 7; row++)
			{
				GridImages[new GridPosition((int)beePosition.Position.x, row)].color = row == (int)beePosition.Position.y ? Color.green : new Color(0.69f, 1, 0.54f);
			}

			yield return _waitOneSecond;
			ResetGridColors();

			for (int column = 1; column < 7; column++)
			{
				GridImages[new GridPosition(column, (int)beePosition.Position.y)].color = column == (int)beePosition.Position.x ? Color.green : new Color(0.69f, 1, 0.54f);
			}

			yield return _waitOneSecond;
			ResetGridColors();

			OrientationTexts[beePosition.CardinalDirection].color = Color.green;

			yield return _waitOneSecond;
			ResetGridColors();
		}

		private void ResetGridColors()
		{
			// Checkerboard: a cell takes FIRST_GRID_COLOR when its row and column share parity, so
			// (1, 1) and (2, 2) take the first color and (1, 2) takes the second.
			for (int row = 1; row < 7; row++)
			{
				for (int column = 1; column < 7; column++)
				{
					if (row % 2 == 0)
					{
						GridImages[new GridPosition(row, column)].color = column % 2 == 0 ? FIRST_GRID_COLOR : SECOND_GRID_COLOR;
					}
					else
					{
						GridImages[new GridPosition(row, column)].color = column % 2 != 0 ? FIRST_GRID_COLOR : SECOND_GRID_COLOR;
					}
				}
			}

			for (int index = 0; index < OrientationTexts.Count; index++)
			{
				OrientationTexts[(CardinalDirection)index].color = REGULAR_CARDINAL_COLOR;
			}
		}
	}
}
