/*
 * Gives adapters a common abstract base that implements IAdaptable through a single Adapt method.
 */
using Core.ManipulativeZone;

namespace Core.ManipulativeZone.Modules.Selector.Adapters
{
    public abstract class BaseAdapter : IAdaptable
    {
        #region Public Methods

        public abstract void Adapt(IWidget widget);

        #endregion
    }
}
