namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Supports the comparison of statement results
    /// This class is abstract for future subclasses
    /// </summary>
    public abstract class Result
    {
        /// <summary>
        /// Subclasses compare by value and return false for a Result of another type.
        /// </summary>
        public abstract bool Compare(Result result);
    }
}
