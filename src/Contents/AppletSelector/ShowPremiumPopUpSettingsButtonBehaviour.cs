/*
 * Click handler that opens the premium popup with a fixed caller type. The add-user buttons and
 * user rows attach it at runtime in place of their real action when the feature is locked. Init
 * must be called right after AddComponent, because OnDestroy unsubscribes from the button that
 * Init stores.
 */
using Core.Others;
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletSelector
{
    public class ShowPremiumPopUpSettingsButtonBehaviour : MonoBehaviour
    {
        private Button _button;
        private PremiumPopupController _premiumPopupController;
        private PremiumPopupController.OriginalCallerType _originalCallerType;

        public void Init(Button button, PremiumPopupController premiumPopupController,
            PremiumPopupController.OriginalCallerType originalCallerType)
        {
            _button = button;
            _premiumPopupController = premiumPopupController;
            _originalCallerType = originalCallerType;
            _button.onClick.AddListener(OnButtonClicked);
        }

        /// <summary>
        /// Virtual so a subclass can change the click action. The listener registered in Init still
        /// targets this method, so an override is what runs.
        /// </summary>
        protected virtual void OnButtonClicked()
        {
            _premiumPopupController.Show(_originalCallerType, null, null);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnButtonClicked);
        }
    }
}
