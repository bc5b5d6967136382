/*
 * No-op action used by default links, so executing one changes nothing.
 */
using Core.DeepLink.Actions.Interfaces;

namespace Core.DeepLink.Actions
{
    public class BaseDeepLinkAction : IExecutable
    {
        #region Public Methods

        public void Execute() { }

        #endregion
    }
}
