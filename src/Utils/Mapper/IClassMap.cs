namespace Utils.Mapper
{
    /// <summary>
    /// Defines a method for casting a reference type to another class.
    /// </summary>
    public interface IClassMap<T1,T2> where T1:class where T2:class
    {
        /// <summary>
        /// T1 and T2 must both be reference types, so a null argument is a possible input.
        /// </summary>
        T2 Map(T1 arg);
    }
    
    
}
