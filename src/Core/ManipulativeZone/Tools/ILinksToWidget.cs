/*
 * Associates the implementer with a given widget instance.
 */
namespace Core.ManipulativeZone.Tools
{
    public interface ILinksToWidget
    {
        void LinkToWidget(IWidget widget);
    }
}
