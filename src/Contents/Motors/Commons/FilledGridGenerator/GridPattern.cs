using UnityEngine;

namespace Contents.Motors.Commons.FilledGridGenerator
{
    /// <summary>
    /// A width x height grid of cells, stored row by row in Result (index = y * width + x); a
    /// cell holds 1 when filled and 0 when empty. FilledGridGenerator fills it from its type.
    /// </summary>
    public class GridPattern
    {
        public Vector2Int Origin { get; }
        public GridPatternType Type { get; }
        public int Width { get; }
        public int Height { get; }
        /// <summary>
        /// Sizes for the type: the block size of a RECTANGLE, the step of a STAIR or the cell count
        /// of a RANDOM pattern. Null uses the type's default.
        /// </summary>
        public int[] Parameters { get; }
        public int[] Result { get; }

        public GridPattern(Vector2Int origin, GridPatternType type, int width, int height, int[] parameters = null)
        {
            Origin = origin;
            Type = type;
            Width = width;
            Height = height;
            Parameters = parameters;
            Result = new int[width * height];
        }
    }
}
