/*
 * Exposes a read-only flag that tells whether initialization has completed.
 */
namespace Core.IAP
{
    public interface IIsInitialized
    {
        bool IsInitialized { get; }
    }
}
