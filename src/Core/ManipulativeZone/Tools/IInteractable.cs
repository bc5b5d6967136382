/*
 * Turns the implementer's interactivity on or off through a bool.
 */
namespace Core.ManipulativeZone.Tools
{
    public interface IInteractable
    {
        void SetInteractable(bool interactable);
    }
}
