/*
 * Default deep link with a scene validator that rejects every scene and a no-op action, so it
 * never triggers anything through the listener.
 */
using Core.DeepLink.Actions;
using Core.DeepLink.Actions.Interfaces;
using Core.DeepLink.Data.Interfaces;
using Core.DeepLink.Validators;

namespace Core.DeepLink.Data
{
    public class BaseDeepLink : IDeepLink
    {
        #region Constructors

        /// <summary>
        /// Uses type None; the listener returns a new instance of this when no link is stored.
        /// </summary>
        public BaseDeepLink()
        {
            DeepLinkType = DeepLinkType.None;
            SceneValidator = new BaseDeepLinkSceneValidator();
            Action = new BaseDeepLinkAction();
        }

        public BaseDeepLink(DeepLinkType deepLinkType)
        {
            DeepLinkType = deepLinkType;
            SceneValidator = new BaseDeepLinkSceneValidator();
            Action = new BaseDeepLinkAction();
        }

        #endregion

        #region Properties

        public DeepLinkType DeepLinkType { get; set; }
        public ISceneValidable SceneValidator { get; set; }
        public IExecutable Action { get; set; }

        #endregion
    }
}
