/*
 * Holds a grid of TableCell entries stored row by row, so the cell at column c and row r sits at
 * index r × _columns + c; with 3 columns, column 1 of row 2 is index 7. The column and row queries
 * step through that layout to collect or sum cell values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Commons
{
	public class TableController : MonoBehaviour
	{
		[SerializeField] private TableCell[] _cells;
		[SerializeField] private int _columns;
		[SerializeField] private int _rows;

		public TableCell[] Cells { get { return _cells; } }

		private enum SolutionType
		{
			ColumnSolution = 0,
			RowSoltion = 2,
			CellSolution = 3
		}

		public void GenerateTable(int min, int max)
		{
			gameObject.SetActive(true);

			for (int i = 0; i < _cells.Length; i++)
			{
				// Random.Range on ints excludes max, so values run from min to max − 1.
				_cells[i].Value = Random.Range(min, max);
				_cells[i].Text = _cells[i].Value.ToString();
			}
		}

		public List<TableCell> GetColumnCells(int column)
		{
			List<TableCell> cellList = new List<TableCell>();

			// Starts at the column offset and jumps a full row each step.
			for (int index = column; index < _cells.Length; index += _columns)
			{
				cellList.Add(_cells[index]);
			}

			return cellList;
		}

		public List<TableCell> GetRowCells(int row)
		{
			List<TableCell> cellList = new List<TableCell>();

			for (int index = row * _columns; index < (row + 1) * _columns; index++)
			{
				cellList.Add(_cells[index]);
			}

			return cellList;
		}

		public int GetColumnSolution(int column)
		{
			int result = 0;

			for (int index = column; index < _cells.Length; index += _columns)
			{
				result += _cells[index].Value;
			}

			return result;
		}

		public int GetRowSolution(int row)
		{
			int result = 0;

			for (int index = row * _columns; index < (row + 1) * _columns; index++)
			{
				result += _cells[index].Value;
			}

			return result;
		}

		public int GetCellSolution(int column, int row)
		{
			return _cells[_columns * row + column].Value;
		}
	}
}
