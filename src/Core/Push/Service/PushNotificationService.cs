/*
 * Holds one lazily created service that forwards notification calls to a notification
 * implementation kept in a static field. Construction sets a base implementation. The login and
 * B2C entry points replace it with a user-defined or default implementation chosen from persisted
 * state, start that implementation, and register predefined notifications once it signals that it
 * is initialized. Scheduling, cancelling and initialization calls go to whichever implementation
 * is current, so calls made before either entry point reach the base one. Accepting or declining
 * notifications is recorded through the persistence service only.
 */
using CleanProject.Scripts.Core.Push.Data;
using CleanProject.Scripts.Core.Push.Implementations;
using CleanProject.Scripts.Core.Push.Interfaces;
using CleanProject.Scripts.Core.Push.Persistance;
using CleanProject.Scripts.Core.Push.Structs;
using Core.Push.Implementations;
using Core.Push.Services.Interfaces;
using System;

namespace Core.Push.Service
{
    public sealed class PushNotificationService : INotificationService
    {
        private static PushNotificationService _instance;

        /// <summary>
        /// Created on first read; every later read returns that same object, and the private
        /// constructor prevents other instances.
        /// </summary>
        public static PushNotificationService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PushNotificationService();
                }
                return _instance;
            }
        }

        private bool _isFirstAccess = true;

        /// <summary>
        /// Static, so the static B2C callback can reach it. Each entry point replaces it, and the
        /// previous implementation keeps any handlers still attached to it.
        /// </summary>
        private static BaseNotificationsImplementation _pushNotificationImplementation;
        private readonly IPersistance _notificationPersistanceService;
        private readonly INotificationsDataToServer _sendNotificationDataToServerService;

        public event EventHandler OnNotificationScheduled;
        public event EventHandler OnNotificationFailed;

        private PushNotificationService()
        {
            _pushNotificationImplementation = new BaseNotificationsImplementation();
            _notificationPersistanceService = new NotificationsPersistanceService();
        }

        /// <summary>
        /// Detaches the server-reporting handlers only when both the implementation and the
        /// reporting service are set.
        /// </summary>
        ~PushNotificationService()
        {
            if (_pushNotificationImplementation == null || _sendNotificationDataToServerService == null)
            {
                return;
            }

            _pushNotificationImplementation.OnNotificationClicked -= _sendNotificationDataToServerService.SendNotificationClickedInfo;
            _pushNotificationImplementation.OnNotificationReceived -= _sendNotificationDataToServerService.SendNotificationReceivedInfo;
        }

        /// <summary>
        /// The persisted user-defined flag decides which implementation handles everything after
        /// this call.
        /// </summary>
        private void SetNotificationsImplementation()
        {
            if (_notificationPersistanceService.UserHasDefinedNotifications())
            {
                _pushNotificationImplementation = new UserDefinedNotificationsImplementation();
            }
            else
            {
                _pushNotificationImplementation = new DefaultNotificationsImplementation();
            }
        }

        #region Interface implementation

        /// <summary>
        /// The save runs before the implementation is chosen, so the choice reads persisted state
        /// after the new data is stored.
        /// </summary>
        public void InitializeNotificationsOnLogin(UserDefinedNotificationsData userDefinedNotifications = null)
        {
            if (userDefinedNotifications != null)
            {
                _notificationPersistanceService.SaveUserDefinedNotification(userDefinedNotifications);
            }

            SetNotificationsImplementation();
            InitializePredefinedNotificationsOnLogin();
        }

        public void InitializeB2CNotifications()
        {
            SetNotificationsImplementation();
            InitializePredefinedNotificationsForB2C();
        }

        /// <summary>
        /// Forwards to the current implementation; before either entry point runs, that is the base
        /// implementation from the constructor.
        /// </summary>
        public void ScheduleNotification(NotificationData notificationData)
        {
            _pushNotificationImplementation.ScheduleNotification(notificationData);
        }

        public void ImmediateNotification(NotificationData notificationData)
        {
            _pushNotificationImplementation.ImmediateNotification(notificationData);
        }

        public void CancelAllNotification()
        {
            _pushNotificationImplementation.CancelAllNotification();
        }

        public void CancelNotification(int id)
        {
            _pushNotificationImplementation.CancelNotification(id);
        }

        public void InitializeService()
        {
            _pushNotificationImplementation.InitializeNotificationService();
        }

        public void AcceptNotifications()
        {
            _notificationPersistanceService.SetAcceptNotifications();
        }

        public void DeclineNotifications()
        {
            _notificationPersistanceService.SetDeclineNotifications();
        }

        /// <summary>
        /// Creates a base implementation if the static field is null, so the call always has a
        /// target.
        /// </summary>
        public void CancelAwaitUntilIOSPopup()
        {
            if (_pushNotificationImplementation == null)
            {
                _pushNotificationImplementation = new BaseNotificationsImplementation();
            }

            _pushNotificationImplementation.CancelAwaitUntilPopup();
        }

        /// <summary>
        /// Reports the state of the current implementation, creating a base one first if the field
        /// is null.
        /// </summary>
        public bool IsInitialized()
        {
            if (_pushNotificationImplementation == null)
            {
                _pushNotificationImplementation = new BaseNotificationsImplementation();
            }

            return _pushNotificationImplementation.IsInitialized();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Subscribes before starting the service, so an initialization signal raised during
        /// InitializeNotificationService still reaches the handler.
        /// </summary>
        private void InitializePredefinedNotificationsForB2C()
        {
            _pushNotificationImplementation.OnServiceInitialized += InitializePredefinedNotificationsForB2C;

            _pushNotificationImplementation.InitializeNotificationService();
        }

        private void InitializePredefinedNotificationsOnLogin()
        {
            _pushNotificationImplementation.OnServiceInitialized += InitializePredefinedNotificationsOnLogin;

            _pushNotificationImplementation.InitializeNotificationService();
        }

        /// <summary>
        /// Unsubscribes first, making the handler one-shot: a later InitializeService call that
        /// raises the signal again does not register the B2C notifications a second time.
        /// </summary>
        private static void InitializePredefinedNotificationsForB2C(object sender, EventArgs e)
        {
            _pushNotificationImplementation.OnServiceInitialized -= InitializePredefinedNotificationsForB2C;

            _pushNotificationImplementation.InitializePredefinedNotificationsForB2C();
        }

        /// <summary>
        /// Removes itself before registering, so predefined notifications are added once per login
        /// initialization.
        /// </summary>
        private void InitializePredefinedNotificationsOnLogin(object sender, EventArgs e)
        {
            _pushNotificationImplementation.OnServiceInitialized -= InitializePredefinedNotificationsOnLogin;

            _pushNotificationImplementation.InitializePredefinedNotifications();
        }

        /// <summary>
        /// Re-raises the failure with this service as sender and null event arguments.
        /// </summary>
        private void NotificationFailed(object sender, EventArgs e)
        {
            OnNotificationFailed?.Invoke(this, null);
        }

        /// <summary>
        /// Re-raises the scheduling signal with this service as sender and null event arguments.
        /// </summary>
        private void NotificationScheduled(object sender, EventArgs e)
        {
            OnNotificationScheduled?.Invoke(this, null);
        }

        #endregion
    }
}
