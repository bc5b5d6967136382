/*
 * Deep link for the parental zone, holding the injected validator and action plus the reaction
 * that ParentalZoneReactive turns into a settings-menu page.
 */
using Core.DeepLink.Actions.Interfaces;
using Core.DeepLink.Actions.ParentalZone;
using Core.DeepLink.Data.Interfaces;
using Core.DeepLink.Validators;

namespace Core.DeepLink.Data
{
    public class ParentalZoneDeepLink : IDeepLink
    {
        #region Constructors

        public ParentalZoneDeepLink(DeepLinkType deepLinkType,ISceneValidable scenValidator,IExecutable action,ParentalZoneReactionsType reactionType)
        {
            DeepLinkType = deepLinkType;
            SceneValidator = scenValidator;
            Action = action;
            ReactionType = reactionType;
        }
        #endregion
        #region Properties
        public DeepLinkType DeepLinkType { get; set; }
        public ISceneValidable SceneValidator { get; set; }
        public IExecutable Action { get; set; }

        /// <summary>
        /// Set only by the constructor, and read after the scene loads to choose the menu index.
        /// </summary>
        public ParentalZoneReactionsType ReactionType { get; private set; }

        #endregion

    }
}
