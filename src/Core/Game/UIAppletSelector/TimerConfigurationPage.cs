/*
 * Runs a reminder settings page. On enable it reads whether notifications were accepted, wires up
 * the back arrow, slider and accept button, and fills TimerInputController from saved daily data
 * or from defaults. The NotificationState property keeps the slider, the accept button's
 * interactability and PushNotificationService in step. On accept it collects the timer data,
 * passes it to InitializeNotificationsOnLogin, logs an analytics event when notifications are on,
 * and deactivates the page. Any deactivation cancels all notifications when the toggle is off.
 */
using System;
using System.Collections.Generic;
using CleanProject.Scripts.Core.Push.Data;
using CleanProject.Scripts.Core.Push.Persistance;
using Contents.UI.UtilsUI;
using Core.Analytics;
using Core.Game.Login.Others;
using Core.Push.Service;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.UIAppletSelector
{
    [RequireComponent(typeof(TimerInputController))]
    public class TimerConfigurationPage : MonoBehaviour
    {
        [SerializeField] private TimerInputController _timerInputController;
        
        [SerializeField] private Button _backArrow;
        
        [SerializeField] private Slider _notificationsToggle;
        [SerializeField] private JalleViaButton _acceptButton;

        private bool _notificationState = false;
        
        private NotificationsPersistanceService _notificationsPersistanceService;
        private UserDefinedNotificationsData _userDefinedNotificationsData;

        /// <summary>
        /// Writing the slider value here can raise onValueChanged. Because SetNotificationState
        /// only flips this state, the slider and the state must stay in step.
        /// </summary>
        private bool NotificationState
        {
            get => _notificationState;
            set
            {
                _notificationState = value;
                _acceptButton.Interactable = value;
                if (value)
                {
                    _notificationsToggle.value = 1;
                    PushNotificationService.Instance.AcceptNotifications();
                }
                else
                {
                    _notificationsToggle.value = 0;
                    PushNotificationService.Instance.DeclineNotifications();
                }
            }
        }
        
        private void Awake()
        {
            // Created in Awake so that the service exists before the first OnEnable reads from it.
            _notificationsPersistanceService = new NotificationsPersistanceService();
        }
        
        private void OnEnable()
        {
            // Set before SubscribeListeners, so moving the slider to the saved state does not
            // reach SetNotificationState and flip it back.
            NotificationState = _notificationsPersistanceService.UserAcceptedNotifications();
            SubscribeListeners();
            InitializeInputParameters();
        }

        private void OnDisable()
        {
            // Drops data collected during this visit, because the data is only consumed inside
            // OnAccept.
            _userDefinedNotificationsData = null;
            UnSubscribeListeners();
            // Runs on every exit, including the back arrow, so leaving with the toggle off cancels
            // all notifications even when Accept was not pressed.
            if (!NotificationState)
            {
                PushNotificationService.Instance.CancelAllNotification();
            }
        }

        private void InitializeInputParameters()
        {
            if (NotificationState)
            {
                var daysOfWeek = new List<DayOfWeek>();

                int initialHour, initialMinutes;
                var notificationsData = _notificationsPersistanceService.GetUserDefinedNotifications();
                // With no saved data the timer starts at 19:00 with no days selected.
                if (notificationsData == null)
                {
                    daysOfWeek = new List<DayOfWeek>();
                    initialHour = 19;
                    initialMinutes = 0;
                }
                else
                {
                    // The time comes from DailyData[0] only, so saved data needs at least one
                    // entry. The other entries contribute only their DayOfWeek.
                    initialHour = notificationsData.DailyData[0].Hour;
                    initialMinutes = notificationsData.DailyData[0].Minutes;
                    for (var i = 0; i < notificationsData.DailyData.Length; i++)
                    {
                        daysOfWeek.Add(notificationsData.DailyData[i].DayOfWeek);
                    }
                }

                var configurations =
                    new TimerInputController.InitialTimerComponents(initialHour, initialMinutes,
                        new[] {"00", "15", "30", "45"},
                        daysOfWeek);
                _timerInputController.InitializeTimerController(configurations);
            }
            else 
            {
                // With notifications off, the controller is initialised without a configuration.
                _timerInputController.InitializeTimerController();
            }
        }
        
        private void SubscribeListeners()
        {
            _acceptButton.AttachedButton.onClick.AddListener(OnAccept);
            _backArrow.onClick.AddListener(GoBack);
            _notificationsToggle.onValueChanged.AddListener(SetNotificationState);
        }

        private void GoBack()
        {
            gameObject.SetActive(false);
        }

        private void UnSubscribeListeners()
        {
            _acceptButton.AttachedButton.onClick.RemoveListener(OnAccept);
            _backArrow.onClick.RemoveListener(GoBack);
            _notificationsToggle.onValueChanged.RemoveListener(SetNotificationState);
        }

        private void StoreResults()
        {
            var dailyData = _timerInputController.GetTimersDataArray();
            // An empty selection clears the data and cancels all notifications, and OnAccept then
            // passes null to the service.
            if (dailyData.Length != 0)
            {
                _userDefinedNotificationsData = new UserDefinedNotificationsData {DailyData = dailyData};
            }
            else
            {
                _userDefinedNotificationsData = null;
                PushNotificationService.Instance.CancelAllNotification();
            }
        }
        
        public void SetNotificationState(float value)
        {
            // The slider value is ignored; each change event inverts the state, which relies on
            // the slider having two positions kept in step by NotificationState.
            NotificationState = !NotificationState;
        }

        private void OnAccept()
        {
            // Order matters: StoreResults fills _userDefinedNotificationsData, which
            // InitializeNotifications reads. Deactivating last then runs OnDisable, which clears
            // the data and cancels notifications if the toggle is off.
            StoreResults();
            InitializeNotifications();
            SendTrackingEvents();
            gameObject.SetActive(false);
        }

        private void InitializeNotifications()
        {
            // Both branches hand the service the current data, so it receives null when no days
            // were chosen.
            if (_userDefinedNotificationsData != null)
            {
                PushNotificationService.Instance.InitializeNotificationsOnLogin(_userDefinedNotificationsData);
            }
            else 
            {
                PushNotificationService.Instance.InitializeNotificationsOnLogin(null);
            }
        }

        private void SendTrackingEvents()
        {
            // Logged only when accepting with notifications on, so turning them off sends no
            // event.
            if (NotificationState)
            {
                AnalyticsHelper.LogEvent(TrackEventServicesType.Everything,
                    AnalyticsHelper.EventType.family_configuration_Reminders_ActivatedNotifications);
            }
        }

        private void OnDestroy()
        {
            // Runs only when the page object is destroyed, not each time it is disabled.
            PushNotificationService.Instance.CancelAwaitUntilIOSPopup();
        }
    }
}
