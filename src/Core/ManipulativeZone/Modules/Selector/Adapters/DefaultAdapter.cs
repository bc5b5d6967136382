/*
 * An adapter that leaves the widget untouched, for widget types that need no preparation on
 * selection.
 */
namespace Core.ManipulativeZone.Modules.Selector.Adapters
{
    public class DefaultAdapter : BaseAdapter
    {
        #region Public Methods

        public override void Adapt(IWidget widget)
        {
            
        }

        #endregion
    }
}
