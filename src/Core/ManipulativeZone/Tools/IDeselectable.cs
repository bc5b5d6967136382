/*
 * Single parameterless Deselect call.
 */
namespace Core.ManipulativeZone.Tools
{
    public interface IDeselectable
    {
        void Deselect();
    }
}
