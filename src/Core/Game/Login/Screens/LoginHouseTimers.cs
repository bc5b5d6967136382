/*
 * Drives the reminder screen that follows registration. Accept reads the timers from
 * TimerInputController and, when there is at least one, starts push notifications with them. Skip,
 * or Accept with no timers, starts notifications without user data. Both paths then go to login.
 */
using CleanProject.Scripts.Core.Push.Data;
using Core.Push.Service;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

namespace Core.Game.Login.Screens
{
    [RequireComponent(typeof(Others.TimerInputController))]
    public class LoginHouseTimers : LoginScreenController
    {
        public static LoginHouseScreenRegister.LoginData LoginData { get; set; }

        [SerializeField] private Button _skipButton;
        [SerializeField] private Button _acceptButton;
        [SerializeField] private Others.TimerInputController _timerInputController;

        private UserDefinedNotificationsData _userDefinedNotificationsData;
        private DailyNotificationData[] _dailyNotificationData;

        private void Awake()
        {
            base.Awake();

            InitializeButtons();
        }

        public override void OnTransitionEnd()
        {
            base.OnTransitionEnd();

            // Hides the back button after every slide into this screen.
            LoginInstance.BackButton.gameObject.SetActive(false);
        }

        private void Start()
        {
            // The timer controller is set up in Start, after Awake has wired the buttons.
            _timerInputController.InitializeTimerController();
        }

        private void InitializeButtons()
        {
            // Clears listeners added from script before wiring, so these handlers are not added
            // twice by script.
            _skipButton.onClick.RemoveAllListeners();
            _acceptButton.onClick.RemoveAllListeners();

            _skipButton.onClick.AddListener(OnSkip);
            _acceptButton.onClick.AddListener(OnAccept);
        }

        public void StoreResults()
        {
            DailyNotificationData[] allTimers = _timerInputController.GetTimersDataArray();

            // Reset first, so an empty timer list leaves it null, which OnAccept treats as a skip.
            _userDefinedNotificationsData = null;

            if (allTimers.Length > 0)
            {
                _userDefinedNotificationsData = new UserDefinedNotificationsData()
                {
                    DailyData = allTimers,
                };
            }
        }

        private void OnSkip()
        {
            Core.Analytics.AnalyticsHelper.LogEvent(Core.Analytics.TrackEventServicesType.Everything, Core.Analytics.AnalyticsHelper.EventType.family_register_reminder_notnow);
            PushNotificationService.Instance.InitializeNotificationsOnLogin();
            GoToLogin();
        }

        private void OnAccept()
        {
            StoreResults();
            if (_userDefinedNotificationsData != null)
            {
                Core.Analytics.AnalyticsHelper.LogEvent(Core.Analytics.TrackEventServicesType.Everything, Core.Analytics.AnalyticsHelper.EventType.family_register_reminder_ok);
                PushNotificationService.Instance.InitializeNotificationsOnLogin(_userDefinedNotificationsData);
                GoToLogin();
            }
            else
            {
                // With no timers, Accept logs the not-now event and starts notifications exactly
                // as Skip does.
                OnSkip();
            }
        }

        private void OnDestroy()
        {
            // Tells PushNotificationService to stop awaiting the iOS popup when this screen is
            // destroyed.
            PushNotificationService.Instance.CancelAwaitUntilIOSPopup();
        }
    }
}
