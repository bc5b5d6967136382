/*
 * Controls the city's session start panel. Show locks picking and the camera and displays the
 * current activity's codename. The accept button starts the pre-session mood check, or, once free
 * time is exceeded, goes to the premium path. Non-premium accounts see the premium popup, and on
 * OK a parental check whose success opens the payment scene. Premium accounts instead get a
 * free-access-exceeded panel, created once from a template.
 */
using Core.Analytics;
using Core.Game.Data;
using Core.Premium.Popup;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using Utils;

namespace Core.CityBuilder
{
    public class SessionPanelController : MonoBehaviour
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private TextTranslator _nameTranslator;
        [SerializeField] private TextTranslator _descriptionTranslator;
        [SerializeField] private GameObject _activityCompositionContainer;
        [SerializeField] private GameObject _freeAccesExceededTemplate;
        [SerializeField] private Transform _freeAccesPanelParent;
        [SerializeField] private global::Contents.UI.UtilsUI.JalleViaButton _acceptButton;
        [SerializeField] private FeelingsPresessionUIController _feelingsPresessionUIController;
        [SerializeField] private PremiumPopupController _premiumPopupController;
        [SerializeField] private ParentalPanelController _parentalPanelController;

        
        public global::Contents.UI.UtilsUI.JalleViaButton AcceptButton => _acceptButton;
        
        /// <summary>
        /// Set from outside through FreeTimeExceeded and read on each accept click to choose the
        /// branch.
        /// </summary>
        private bool _freeTimeExceeded;
        public bool FreeTimeExceeded 
        {
            get => _freeTimeExceeded;
            set => _freeTimeExceeded = value;
        }

        /// <summary>
        /// Created on first need and then reused, so the close listener is added only once.
        /// </summary>
        private GameObject _freeAccesPanel;

        public void ShowFreeAccesPanel()
        {
            // This branch hides the content and shows the premium popup without taking the picking
            // or camera lock.
            if (!AccountData.Subscription.IsPremium)
            {
                _content.SetActive(false);
                _premiumPopupController.
                Show(PremiumPopupController.OriginalCallerType.CITY,OkCustomCallback,CloseCustomCallback);
                return;
            }
            if(_freeAccesPanel == null)
            {
                _freeAccesPanel = Instantiate(_freeAccesExceededTemplate, _freeAccesPanelParent);
                _freeAccesPanel.GetComponent<Core.UI.Others.FreeAppletsExceededPanel>().CloseButton.onClick.AddListener(CloseFreeAccesPanel);
            }
            _freeAccesPanel.SetActive(true);
            // Hide releases the picking and camera locks, so they are taken again right after it
            // so they stay locked while the panel is up.
            Hide();
            GameController.Instance.PickableSystem.Locked = true;
            GameController.Instance.CameraController.LockCamera();
        }
        
        private void GoBack()
        {
            // Both handlers are removed on back and on submit, so each OK press adds exactly one
            // pair and repeated OKs do not stack duplicates.
            _parentalPanelController.OnSubmitResult -= Submit;
            _parentalPanelController.OnBackButtonPressed -= GoBack;
            CloseFreeAccesPanel();
        }
        
        private void Submit(bool result)
        {
            _parentalPanelController.OnSubmitResult -= Submit;
            _parentalPanelController.OnBackButtonPressed -= GoBack;
            // On a failed check nothing more happens; the premium popup was already hidden in
            // OkCustomCallback.
            if(!result)
            {
                return;
            }
            CloseFreeAccesPanel();
            _premiumPopupController.Hide();
            _premiumPopupController.GoToPaymentScene();
        }

        
        private void CloseCustomCallback()
        {
            _premiumPopupController.Hide();
            CloseFreeAccesPanel();
        }
        
        private void OkCustomCallback()
        {
            _parentalPanelController.OnSubmitResult += Submit;
            _parentalPanelController.OnBackButtonPressed += GoBack;
            _premiumPopupController.Hide();
            _parentalPanelController.Show();
        }
        
        /// <summary>
        /// Only releases the picking and camera locks; it does not deactivate the instantiated
        /// panel or the session content.
        /// </summary>
        public void CloseFreeAccesPanel()
        {
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
        }

        public void Show()
        {
            GameController.Instance.PickableSystem.Locked = true;
            GameController.Instance.CameraController.LockCamera();
            _content.SetActive(true);
            // Writes the codename straight to the text component, bypassing the translator.
            _nameTranslator.AttachedText.text = Others.SessionController.CurrentActivity.codename;
        }

        public void Hide()
        {
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
            _content.SetActive(false);
        }

        private void Awake()
        {
            _acceptButton.AttachedButton.onClick.AddListener(() =>
            {
                if (_freeTimeExceeded)
                {
                    ShowFreeAccesPanel();
					AnalyticsHelper.LogEvent(GetEventServicesUsed(), AnalyticsHelper.EventType.family_city_freetimeexceeded);
                }
                else
                {
                    // Disabling the button stops a second click from opening the mood check twice;
                    // nothing here enables it again.
                    _acceptButton.Interactable = false;
                    _feelingsPresessionUIController.Open();
                    _content.SetActive(false);
                    GameController.LogEvent(GameController.CityAnalyticsEventType.city_startsession);
                }
            });
        }
        
        /// <summary>
        /// Always returns TrackEventServicesType.Everything.
        /// </summary>
        private Core.Analytics.TrackEventServicesType GetEventServicesUsed()
        {
            return Core.Analytics.TrackEventServicesType.Everything;
        }
    }
}
