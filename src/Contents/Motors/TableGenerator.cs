using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Core.TranslationModule.Components;

namespace Contents.Motors
{
    /// <summary>
    /// Builds a grid. The first row holds the top headers, the first cell of each later row holds a
    /// left header, and every other cell is content.
    /// </summary>
    public class TableGenerator : MonoBehaviour
    {
        /// <summary>
        /// Tipos de columnas de una tabla
        /// </summary>
        public enum HeaderType
        {
            Top,
            Left,
            Content
        }

        [SerializeField] private TableCell[] _cells;
        [SerializeField] private GridLayoutGroup _layout;
        [SerializeField] private GameObject _cellPrefab;

        [SerializeField] private Color _titleColor;

        private int _rows;
        private int _columns;

        //Axis properties
        private TextMeshProUGUI[] _topAxisTexts;
        private TextMeshProUGUI[] _leftAxisTexts;

        private TextMeshProUGUI[] _contentTexts;

        /// <summary>
        /// Genera una tabla a partir de los parámetros establecidos
        /// </summary>
        /// <param name="rows">Cantidad de filas</param>
        /// <param name="columns">Cantidad de columnas</param>
        /// <param name="constraintType">Tipo de restricción (columna o fila)</param>
        /// <returns>El total de celdas de contenido</returns>
        public int GenerateTable(int rows, int columns, GridLayoutGroup.Constraint constraintType = GridLayoutGroup.Constraint.FixedColumnCount)
        {
            _columns = columns;
            _rows = rows;

            _layout.constraint = constraintType;
            // The count is always set to columns, even when a FixedRowCount constraint is passed.
            _layout.constraintCount = columns;

            _cells = new TableCell[columns * rows];

            _topAxisTexts = new TextMeshProUGUI[columns];
            // Rows must be at least 1 or this size is negative. The top-left cell belongs to the
            // top axis, so only rows - 1 left headers exist.
            _leftAxisTexts = new TextMeshProUGUI[rows - 1];

            // For example, rows 3 and columns 4 give 12 cells: 4 top, 2 left and 6 content.
            _contentTexts = new TextMeshProUGUI[(columns * rows) - (_topAxisTexts.Length + _leftAxisTexts.Length)];

            int cellContent = 0, topAxis = 0, leftAxis = 0;
            GameObject cell;

            for (int i = 0; i < _cells.Length; i++)
            {
                cell = Instantiate(_cellPrefab, _layout.transform);

                _cells[i] = cell.GetComponent<TableCell>();

                // Classification follows row-major order. Indices below columns are the first row,
                // and a multiple of columns starts a new row.
                if (i < columns)
                {
                    _topAxisTexts[topAxis] = _cells[i].TextComponent;
                    topAxis++;
                }
                else if (i % columns == 0)
                {
                    _leftAxisTexts[leftAxis] = _cells[i].TextComponent;
                    leftAxis++;
                }
                else
                {
                    _contentTexts[cellContent] = _cells[i].TextComponent;
                    cellContent++;
                }

                // Activated explicitly, which implies the prefab may be stored inactive.
                cell.SetActive(true);
            }

            // The returned count is how many texts FillHeaders needs for Content.
            return _contentTexts.Length;
        }

        /// <summary>
        /// Llena los encabezados de los ejes de la tabla
        /// </summary>
        /// <param name="texts">Textos a insertar</param>
        /// <param name="type">Tipos de los ejes</param>
        public void FillHeaders(string[] texts, HeaderType type)
        {
            switch (type)
            {
                case HeaderType.Top:
                    for (int i = 0; i < _topAxisTexts.Length; i++)
                    {
                        _topAxisTexts[i].text = TextTranslator.GetCurrentLanguageValue(texts[i], 0, out _, false);
                    }
                    break;

                case HeaderType.Left:
                    for (int i = 0; i < _leftAxisTexts.Length; i++)
                    {
                        _leftAxisTexts[i].text = TextTranslator.GetCurrentLanguageValue(texts[i], 0, out _, false);
                    }
                    break;

                case HeaderType.Content:
                    for (int i = 0; i < _contentTexts.Length; i++)
                    {
                        _contentTexts[i].text = texts[i];
                    }
                    break;
            }


        }

        /// <summary>
        /// Resetea la tabla generada en su totalidad
        /// </summary>
        public void ResetTable()
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                Destroy(_cells[i].gameObject);
            }
        }

        /// <summary>
        /// Cambia el tamaño de las celdar de la tabla
        /// </summary>
        /// <param name="newSize">Nuevo tamaño de las celdas</param>
        public void ChangeCellSize(Vector2 newSize)
        {
            _layout.cellSize =  newSize;
        }

        /// <summary>
        /// Coloca los colores de los respectivos ejes
        /// </summary>
        /// <param name="type">Tipo de eje</param>
        public void SetColorTitles(HeaderType type)
        {
            switch (type)
            {
                case HeaderType.Top:
                    for (int i = 0; i < _topAxisTexts.Length; i++)
                    {
                        _cells[i].ImageComponent.color = new Color32(0, 160, 255, 255);
                    }
                    break;

                case HeaderType.Left:
                    // Cell 0 is the top-left corner. The loop below also reaches it, since 0 %
                    // columns == 0.
                    _cells[0].ImageComponent.color = new Color32(0, 160, 255, 255);
                    for (int i = 0; i < _cells.Length; i++)
                    {
                        // Every multiple of _columns, including row 0, is the first cell of a row.
                        if (i % _columns == 0)
                        {
                            _cells[i].ImageComponent.color = new Color32(0, 160, 255, 255);
                        }
                    }
                    break;
            }
        }
    }

}
