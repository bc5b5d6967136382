/*
 * Sets a module's state, with a flag that asks for a silent update.
 */
namespace Tayx.Graphy.UI
{
    public interface IModifiableState
    {
        void SetState(GraphyManager.ModuleState newState, bool silentUpdate);
    }
}
