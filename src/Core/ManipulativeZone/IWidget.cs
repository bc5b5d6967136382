/*
 * Widget contract combining a root GameObject, reset support and its WidgetConfiguration.
 */
namespace Core.ManipulativeZone
{
    using Core.ManipulativeZone;

    public interface IWidget : IHasRootGameObject, IResettable
    {
        WidgetConfiguration WidgetConfiguration { get; }
    }
}
