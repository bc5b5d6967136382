/*
 * Moves a module to one of GraphyManager's predefined module positions.
 */
namespace Tayx.Graphy.UI
{
    public interface IMovable
    {
        void SetPosition(GraphyManager.ModulePosition newModulePosition);
    }
}
