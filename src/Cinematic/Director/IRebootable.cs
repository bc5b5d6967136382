/*
 * Contract for objects that can restore their state through a parameterless RebootState call.
 */
namespace Cinematic.Director
{
    public interface IRebootable
    {
        void RebootState();
    }
}
