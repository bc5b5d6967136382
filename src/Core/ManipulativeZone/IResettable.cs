/*
 * Single Reset call; if it is implemented on a MonoBehaviour, Unity's editor also invokes this
 * Reset method.
 */
namespace Core.ManipulativeZone
{
    public interface IResettable
    {
        void Reset();
    }
}
