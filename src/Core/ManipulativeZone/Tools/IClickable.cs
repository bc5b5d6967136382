/*
 * Single parameterless click handler.
 */
namespace Core.ManipulativeZone.Tools
{
    public interface IClickable
    {
        void OnClick();
    }
}
