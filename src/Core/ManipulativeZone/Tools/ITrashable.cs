/*
 * Single parameterless Trash call.
 */
namespace Core.ManipulativeZone.Tools
{
    public interface ITrashable
    {
        void Trash();
    }
}
