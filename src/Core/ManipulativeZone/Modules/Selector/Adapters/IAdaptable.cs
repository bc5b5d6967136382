/*
 * Adapt call that receives the widget to adapt to.
 */
namespace Core.ManipulativeZone.Modules.Selector.Adapters
{
    public interface IAdaptable
    {
        void Adapt(IWidget widget);
    }
}
