/*
 * Shows the premium purchase screen in portrait orientation and leaves it by loading a scene
 * chosen from the static OriginalCaller. A purchase failure hides this screen and shows the error
 * screen in its place. Awake subscribes to the failure event and records the current orientation
 * before forcing portrait, and OnDestroy restores that orientation. Both the free button and the
 * public Return method leave through GoBack. Because OriginalCaller is static, it keeps its value
 * across scene loads until something sets it again.
 */
using Core.IAP.Components.UI;
using Core.Others;
using Core.Premium.Popup;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Core.Premium
{
    public class PremiumPaymentScreen : MonoBehaviour
    {
        private const string DEFAULT_ORIGINAL_SCENE = "CityBuilder";

        [SerializeField] JalleviaIAPButton _purchaseButton;
        [SerializeField] Button _freeButton;
        [SerializeField] GameObject _errorScreen;

        public static PremiumPopupController.OriginalCallerType OriginalCaller { get; set; }

        ScreenOrientation _originalOrientation;
        public event EventHandler PurchaseCompleted;

        /// <summary>
        /// Public so the error screen can leave through here, both after its cancel button and
        /// after its second failed retry.
        /// </summary>
        public void Return()
        {
            GoBack();
        }

        private void OnCancelButton()
        {
            GoBack();
        }

        private void Awake()
        {
            _purchaseButton.OnPurchaseFailed += ActivateErrorScreen;
            // The orientation is read before portrait is forced, so that OnDestroy can put back
            // the orientation the caller had.
            _originalOrientation = Screen.orientation;
            Screen.orientation = ScreenOrientation.Portrait;
        }

        private void ActivateErrorScreen(PurchaseFailureReason purchaseFailureReason)
        {
            _errorScreen.gameObject.SetActive(true);
            // Only one of the two screens stays active; the error screen's back button reverses
            // this swap.
            this.gameObject.SetActive(false);
        }

        private void Start()
        {
            _freeButton.onClick.AddListener(OnCancelButton);
        }

        private void OnDestroy()
        {
            Screen.orientation = _originalOrientation;
            _freeButton.onClick.RemoveListener(OnCancelButton);
        }

        private void GoBack()
        {
            PremiumPopupController.OriginalCallerType caller = OriginalCaller;
            // CURRICULUM, REPORTS and ADD_USERS all lead to the same settings menu scene, and CITY
            // and NONE both load the default scene.
            switch (caller)
            {
                case PremiumPopupController.OriginalCallerType.CURRICULUM:
                    SceneLoader.LoadScene("UI_AppletSelector_SettingsMenu");
                    break;

                case PremiumPopupController.OriginalCallerType.REPORTS:
                    SceneLoader.LoadScene("UI_AppletSelector_SettingsMenu");
                    break;

                case PremiumPopupController.OriginalCallerType.ADD_USERS:
                    SceneLoader.LoadScene("UI_AppletSelector_SettingsMenu");
                    break;

                case PremiumPopupController.OriginalCallerType.ACTIVITY_SCROLL:
                    SceneLoader.LoadScene("UI_AppletSelector");
                    break;

                case PremiumPopupController.OriginalCallerType.FAIR:
                    SceneLoader.LoadScene("FairHome");
                    break;

                case PremiumPopupController.OriginalCallerType.CITY:
                    SceneLoader.LoadScene(DEFAULT_ORIGINAL_SCENE);
                    break;

                case PremiumPopupController.OriginalCallerType.NONE:
                    SceneLoader.LoadScene(DEFAULT_ORIGINAL_SCENE);
                    break;

                // Reached only for a value outside the listed members, such as an integer cast to
                // the enum; it logs, reports an exception, and still loads the default scene so
                // the user is not left on this screen.
                default:
                    string warningMessage = $"Premium payment - Unknown original caller";
                    CrashlyticsHelper.Log($"{warningMessage} {OriginalCaller}, defaulting to scene: {DEFAULT_ORIGINAL_SCENE}");
                    CrashlyticsHelper.LogException(new Exception(warningMessage));
                    SceneLoader.LoadScene(DEFAULT_ORIGINAL_SCENE);
                    break;
            }
        }
    }
}
