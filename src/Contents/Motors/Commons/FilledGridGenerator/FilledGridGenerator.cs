using System.Collections.Generic;
using Contents.Motors.Commons.FilledGridGenerator;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills grid patterns from their type and shows them as coloured cells in a grid layout.
/// It stands outside the Contents.Motors.Commons.FilledGridGenerator namespace, which holds its
/// patterns, because a class and a namespace cannot share that name.
/// </summary>
public class FilledGridGenerator : MonoBehaviour
{
    [SerializeField] Image _cellPrefab;
    [SerializeField] Color _filledColor = Color.white;
    [SerializeField] Color _emptyColor = Color.clear;

    public void SetPointOnArrayPosition(GridPattern pattern, int index, int value)
    {
        pattern.Result[index] = value;
    }

    public void GeneratePattern(GridPattern pattern, GridPatternType type)
    {
        int[] parameters = pattern.Parameters;
        switch (type)
        {
            case GridPatternType.EMPTY:
                Fill(pattern, 0);
                break;
            case GridPatternType.FULL:
                Fill(pattern, 1);
                break;
            case GridPatternType.RECTANGLE:
                Fill(pattern, 0);
                int sizeX = parameters != null ? parameters[0] : pattern.Width / 2;
                int sizeY = parameters != null ? parameters[1] : pattern.Height / 2;
                for (int y = pattern.Origin.y; y < pattern.Origin.y + sizeY && y < pattern.Height; y++)
                    for (int x = pattern.Origin.x; x < pattern.Origin.x + sizeX && x < pattern.Width; x++)
                        pattern.Result[y * pattern.Width + x] = 1;
                break;
            case GridPatternType.STAIR:
                Fill(pattern, 0);
                int stepX = parameters != null ? parameters[0] : 1;
                int stepY = parameters != null ? parameters[1] : 1;
                for (int x = pattern.Origin.x, y = pattern.Origin.y; x < pattern.Width && y < pattern.Height; x += stepX, y += stepY)
                    pattern.Result[y * pattern.Width + x] = 1;
                break;
            case GridPatternType.RANDOM:
                Fill(pattern, 0);
                int count = parameters != null ? parameters[0] : pattern.Result.Length / 4;
                List<int> free = new List<int>();
                for (int i = 0; i < pattern.Result.Length; i++)
                    free.Add(i);
                for (int i = 0; i < count && free.Count > 0; i++)
                {
                    int index = Random.Range(0, free.Count);
                    pattern.Result[free[index]] = 1;
                    free.RemoveAt(index);
                }
                break;
            // COMPLEX keeps the cells that were set by hand.
        }
    }

    /// <summary>
    /// Generates both patterns and returns a COMPLEX one, of the first one's size, whose cells are
    /// filled where either pattern is filled.
    /// </summary>
    public GridPattern CombinePatterns(GridPattern first, GridPattern second)
    {
        GeneratePattern(first, first.Type);
        GeneratePattern(second, second.Type);
        GridPattern combined = new GridPattern(first.Origin, GridPatternType.COMPLEX, first.Width, first.Height);
        for (int i = 0; i < combined.Result.Length; i++)
            combined.Result[i] = first.Result[i] != 0 || (i < second.Result.Length && second.Result[i] != 0) ? 1 : 0;
        return combined;
    }

    /// <summary>
    /// Lays the pattern out in the grid, one column per cell of a row and the cells sized to fit
    /// the container, and returns the cell images in the order of Result.
    /// </summary>
    public Image[] InstantiateAndGetGridPattern(GridPattern pattern, GridLayoutGroup gridLayout, RectTransform container)
    {
        gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        gridLayout.constraintCount = pattern.Width;
        float cellSize = Mathf.Min(container.rect.width / pattern.Width, container.rect.height / pattern.Height);
        if (cellSize > 0)
            gridLayout.cellSize = new Vector2(cellSize, cellSize);

        Image[] cells = new Image[pattern.Result.Length];
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] = _cellPrefab.gameObject.InstantiateAndGet<Image>(gridLayout.transform);
            cells[i].color = pattern.Result[i] != 0 ? _filledColor : _emptyColor;
            cells[i].gameObject.SetActive(true);
        }
        return cells;
    }

    private void Fill(GridPattern pattern, int value)
    {
        for (int i = 0; i < pattern.Result.Length; i++)
            pattern.Result[i] = value;
    }
}
