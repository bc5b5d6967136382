/*
 * Generic factory that creates instances of T1, which is constrained to reference types.
 */
namespace Utils
{
    public interface IFactory<T1> where T1 : class
    {
        T1 Create();
    }
}
