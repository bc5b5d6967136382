/*
 * Deep link action contract that is run through a parameterless Execute call.
 */
namespace Core.DeepLink.Actions.Interfaces
{
    public interface IExecutable
    {
        void Execute();
    }
}
