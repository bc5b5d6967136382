/*
 * Contract for objects that can be brought to an end through a parameterless Finish call.
 */
namespace Cinematic.Director
{
    public interface IFinishable
    {
        void Finish();
    }
}
