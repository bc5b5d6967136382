namespace Contents.Motors.Commons.FilledGridGenerator
{
    /// <summary>
    /// How the filled cells of a grid pattern are laid out.
    /// </summary>
    public enum GridPatternType
    {
        /// <summary>Cells set one by one (SetPointOnArrayPosition, CombinePatterns).</summary>
        COMPLEX,
        /// <summary>A block of cells from the origin, a quarter of the grid unless sizes are given.</summary>
        RECTANGLE,
        /// <summary>Cells stepping diagonally from the origin, one across and one down unless steps are given.</summary>
        STAIR,
        EMPTY,
        FULL,
        /// <summary>Random distinct cells, a quarter of the grid unless a count is given.</summary>
        RANDOM
    }
}
