using Core.CityBuilder;
using Core.CityBuilder.Entities;
using Core.Game.Data;
using UnityEngine;
using Utils;
using Core.Game.Entities.SessionsModule;
using static Core.UI.Components.UIBarComponent;

namespace Core.Others
{
    /// <summary>
    /// Static state for the running session: the activity list, the index into it, and the buffered
    /// sessions used while offline.
    /// </summary>
    static public class SessionController
    {
        /// <summary>
        /// Represents the session currently active.
        /// </summary>
        static private SessionEntity _attachedSession;
        /// <summary>
        /// Represents the session currently beeing simulated
        /// </summary>
        static private Activity[] _activities;
        /// <summary>
        /// The easiest session to execute. Will only run if there aren't any valid session in the request.
        /// </summary>
        static private readonly Activity DEFAULT_ACTIVITY = new Activity()
        {
            codename = "default_activity",
            is_motor = false,
            max_duration = 150,
            min_duration = 90,
            pack = 1,
            scene_name = "default",
            variation = 5
        };

        /// <summary>
        /// Index into _activities. It equals _activities.Length once the last activity is done.
        /// </summary>
        static private int _currentActivity = 0;
        /// <summary>
        /// -1 means no buffered session has been taken yet. CompleteSession increments before use,
        /// so the first buffered session taken is index 0.
        /// </summary>
        static private int _currentBufferingSession = -1;
        static private int _doneSessions = 0;
        static private bool _isSet = false;
        /// <summary>
        /// True if the session has been set for current simulation.
        /// </summary>
        public static bool IsSet => _isSet;
        public static bool IsCompleted 
        { 
            get 
            {
                bool completed = false;
                if (_activities != null)
                {
                    // False while no session is set, even though nothing is left to run.
                    completed = _currentActivity >= _activities.Length;
                }
                return completed;
            } 
        }
        //Getters
        public static int CurrentBufferingSession { get { return _currentBufferingSession; } }
        public static int CurrentActivityIndex { get { return _currentActivity; } }
        public static Activity[] Activities { get { return _activities; } }
        /// <summary>
        /// The activity currently being simulated.
        /// </summary>
        public static Activity CurrentActivity
        {
            get
            {
                // Falls back to DEFAULT_ACTIVITY when no session is set or the index has run past
                // the end.
                if (_activities == null || _currentActivity < 0 || _currentActivity >= _activities.Length) return DEFAULT_ACTIVITY;
                return _activities[_currentActivity];
            }
        }
        public static int CurrentSession => AccountData.User.sessionNumber;
        /// <summary>
        /// How many session have been completed since the current one.
        /// </summary>
        public static int DoneSessions { get => _doneSessions; set => _doneSessions = value; }
        /// <summary>
        /// In this string is saved the activity completed used in the recover process
        /// </summary>
        private const string INFANTIL_COMPLETED_ACTIVITY_KEY = "Infantil_completed_activity";
        private const string COMPLETED_ACTIVITY_SEPARATOR = "+";
        /// <summary>
        /// Key scoped per user; for example, UserId 42 gives Infantil_completed_activity+42.
        /// </summary>
        public static string InfantilCompletedActivityKey => $"{INFANTIL_COMPLETED_ACTIVITY_KEY}{COMPLETED_ACTIVITY_SEPARATOR}{AccountData.UserId}";

        //Aux elements
        /// <summary>
        /// Used to fill all details about how many combos the player has done.
        /// </summary>
        public static ComboBarValues ComboBarValues { get; private set; }

        /// <summary>
        /// Sets up the stats of the simulation
        /// </summary>
        /// <param name="session"></param>
        public static void Set(SessionEntity session)
        {
            // Resets only the activity index. The buffering index and the done-session count keep
            // their values.
            _currentActivity = 0;
            AccountData.User.sessionNumber = session.session;
            _attachedSession = session;
            _activities = session.activities;
            UpdateComboBarValues(session.hasReachedMaxMultiplier, session.currentMultiplier, 1);
            Debug.Log(session.bufferingSessions);
            _isSet = true;
        }

        /// <summary>
        /// Attempts to load the current activity scene.
        /// </summary>
        /// <returns></returns>
        public static bool StartCurrentActivity()
        {
            // True means nothing is left to run. False means a load was attempted, even if it
            // failed. Throws when no session is set, since _activities is then null.
            if (!AreThereRemainingActivitiesInSession()) return true;
            try
            {
                SceneLoader.LoadScene(_activities[_currentActivity].scene_name);
            }
            catch
            {
                ErrorManager.OnError.Invoke(ErrorManager.ErrorType.loadSceneError, "Unable to load " + _activities[_currentActivity].scene_name);
            }
            return false;
        }

        /// <summary>
        /// Returns True if there are more activities to execute this session.
        /// </summary>
        public static bool AreThereRemainingActivitiesInSession(int amountAdded = 0)
        {
            int index = _currentActivity + amountAdded;
            // amountAdded allows looking ahead; for example, index 2 with amountAdded 1 checks
            // slot 3.
            return index >= 0 && index < _activities.Length;
        }

        /// <summary>
        /// Completes the current session and starts a new one.
        /// </summary>
        /// <returns></returns>
        public static bool CompleteActivity()
        {
            if (AccountData.IsUserEducationalPlanInfantil())
            {
                // Must run before the increment. CurrentActivity reads the index, so this stores
                // the activity just finished.
                SaveCurrentActivity();
            }

            bool sessionCompleted = false;
            ++_currentActivity;
            // If there are no activities left, the session ends
            if (StartCurrentActivity())
            {
                sessionCompleted = true;
                CompleteSession();
            }
            return sessionCompleted;
        }

        /// <summary>
        /// We save the current Activity that just has been completed for the recover process.
        /// </summary>
        private static void SaveCurrentActivity()
        {
            EncryptedPlayerPrefs.SetString(InfantilCompletedActivityKey, JsonUtility.ToJson(CurrentActivity));
        }

        /// <summary>
        /// A way to retrieve the last completed activity for the recover process.
        /// </summary>
        /// <returns>One of the otherwise hard coded Activity classes.</returns>
        public static Activity GetSavedActivity()
        {
            return JsonUtility.FromJson<Activity>(EncryptedPlayerPrefs.GetString(InfantilCompletedActivityKey));
        }

        public static void DeleteSavedActivity()
        {
            EncryptedPlayerPrefs.DeleteKey(InfantilCompletedActivityKey);
        }

        /// <summary>
        /// Completes all the activities in the current session and starts other activities.
        /// If it's a b2b user, it will attempt to ask for it to the server.
        /// </summary>
        public static void CompleteSession()
        {
            GameController.StartTimerOnCity = true;
            ++_doneSessions;
            bool reboot = true;
            // Buffered sessions are used only when the last request found no connection and the
            // account has school information.
            if (!RequestsController.WasInternetReachableLastRequest && AccountData.SchoolInformation != null)
            {
                ++_currentBufferingSession;
                if (_attachedSession.bufferingSessions != null && _currentBufferingSession < _attachedSession.bufferingSessions.Length && _attachedSession.bufferingSessions[_currentBufferingSession] != null)
                {
                    _activities = _attachedSession.bufferingSessions[_currentBufferingSession].activities;
                    _currentActivity = 0;
                    // The buffered session continues in place, so the state must not be rebooted.
                    reboot = false;
                    StartCurrentActivity();
                }
                else
                {
                    // No buffered session is left, so the player returns to the hub scene and the
                    // state is rebooted.
                    SceneLoader.LoadScene(GetSessionSceneToLoadForCurrentUser());
                }
            }
            else
            {
                SceneLoader.LoadScene(GetSessionSceneToLoadForCurrentUser());
            }
            if (reboot) RebootState();
        }

        /// <summary>
        /// Retreive the name of the scene where the user will load depending on the type of the educational plan
        /// </summary>
        /// <returns></returns>
        public static string GetSessionSceneToLoadForCurrentUser()
        {
            if (!AccountData.IsUserEducationalPlanInfantil())
            {
                return "CityBuilder";
            }
            else
            {
                return "UI_AppletSelector";
            }
        }

        public static void UpdateComboBarValues(ComboBarValues comboBarValues)
        {
            ComboBarValues = new ComboBarValues(comboBarValues);
        }

        public static void UpdateComboBarValues(bool hasReachedMaxMultiplier, int currentMultiplier, int currentStep)
        {
            ComboBarValues = new ComboBarValues(hasReachedMaxMultiplier, currentMultiplier, currentStep);
        }

        /// <summary>
        /// Rebooths the saved data to a default value.
        /// </summary>
        public static void RebootState()
        {
            // _doneSessions and ComboBarValues are left untouched.
            _attachedSession = null;
            _currentBufferingSession = -1;
            _currentActivity = 0;
            _activities = null;
            _isSet = false;
        }
    }
}
