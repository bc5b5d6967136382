namespace Utils.Mapper
{
    /// <summary>
    /// Defines a method for casting a struct type to another class.
    /// </summary>
    public interface IStructMap<T1,T2> where T1:struct where T2:class
    {
        /// <summary>
        /// The source must be a value type, so it is never null, while the result may be.
        /// </summary>
        T2 Map(T1 arg);
    }
}
