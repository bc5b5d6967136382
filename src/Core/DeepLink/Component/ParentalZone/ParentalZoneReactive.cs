/*
 * Opens the settings-menu page that a parental-zone deep link asks for. When the base class finds
 * a matching link, ReactiveAction stores that link and waits for the transition panel's animation
 * to end. ChangePage then picks the menu and ends the reaction, which clears the stored link.
 */
using Core.DeepLink.Actions.ParentalZone;
using Core.DeepLink.Data;
using Core.DeepLink.Validators.ParentalZone;
using static Definitions.General;
using UnityEngine;
using Contents.AppletSelector;
using Contents.UI.Others;

namespace Core.DeepLink.Component.ParentalZone
{
    public class ParentalZoneReactive : DeepLinkReactive
    {
        #region Fields

        [SerializeField] private TransitionPanelController _transitionController;
        [SerializeField] private AccountSettingsMenuController _settingsController;
        private ParentalZoneDeepLink _deepLink; 
        #endregion

        #region Public Methods

        protected override void ReactiveAction()
        {
            _transitionController.OnAnimationEndEvent += ChangePage;
            // The cast throws if the stored link of this type is not a ParentalZoneDeepLink.
            _deepLink = (ParentalZoneDeepLink) DeepLinkListener.ActiveDeepLink;
        }

        #endregion

        #region Private Methods

        private void ChangePage()
        {
            // Menu indices are News 0, Curriculum 1, Reports 3 and Settings 4; any other reaction
            // opens no menu but still ends the reaction.
            switch (_deepLink.ReactionType)
            {
                case ParentalZoneReactionsType.News :
                    _settingsController.ActiveMenu(0);
                    break;
                case ParentalZoneReactionsType.Curriculum:
                    _settingsController.ActiveMenu(1);
                    break;
                case ParentalZoneReactionsType.Reports:
                    _settingsController.ActiveMenu(3);
                    break;
                case ParentalZoneReactionsType.Settings:
                    _settingsController.ActiveMenu(4);
                    break;
            }
            OnReactEnded?.Invoke();
        }

        #endregion
    }
}
