/*
 * Chooses, at Init, which add-user click behaviour to attach to this GameObject based on the
 * account type. School (non-home) accounts get the school variant, home premium accounts get the
 * base variant, and other home accounts get the non-premium variant. The serialized references are
 * passed through to the chosen component's Init. With _autoStart set, Start runs Init itself;
 * otherwise another caller must call Init.
 */
using Contents.UI.Others;
using Core.Game.Data;
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder
{
    public class AddUserButtonController : MonoBehaviour
    {
        [SerializeField] private Button _addUserButton;
        [SerializeField] private GameObject _disconnectPanelContent;
        [SerializeField] private StudentPasswordMediator _studentPasswordMediator;
        [SerializeField] private TransitionPanelController _transitionPanel;
        [SerializeField] private PremiumPopupController _premiumUserPopupController;
        [SerializeField] private ParentalPanelController _parentalPanelController;

        [SerializeField] private bool _autoStart;

        private void Start()
        {
            if (_autoStart)
            {
                Init();
            }
        }

        public void Init()
        {
            // Each call adds a new component, so calling Init twice, or calling it while
            // _autoStart is on, attaches two behaviours and gives the button two click handlers.
            AddUserButtonComponentChooser();
        }

        private void AddUserButtonComponentChooser()
        {
            if (!AccountData.IsHomeAccount)
            {
                gameObject.AddComponent<AddUserButtonSchoolBehaviour>().Init(_addUserButton, _disconnectPanelContent, _studentPasswordMediator, _transitionPanel);
            }
            else
            {
                if (AccountData.Subscription.IsPremium)
                {
                    gameObject.AddComponent<AddUserButtonBehaviour>().Init(_addUserButton, _disconnectPanelContent, _studentPasswordMediator, _transitionPanel);
                }
                else
                {
                    gameObject.AddComponent<AddUserButtonNotPremiumBehaviour>().Init(_addUserButton, _disconnectPanelContent, _studentPasswordMediator, _premiumUserPopupController, _transitionPanel, _parentalPanelController);
                }
            }
        }
    }
}
