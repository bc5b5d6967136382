/*
 * Singleton timer for a fair session: StartTimer checks the session-level requirement, marks the
 * session active and starts a coroutine. After FairSessionTimeInSeconds, that coroutine raises
 * FairSessionTimerExpired and clears the active flag. Starting again while active restarts the
 * countdown without raising the event, and StopTimer ends it early with the event optional.
 * FairSessionTimeInSeconds and FairSessionRequirement must be set before StartTimer, because both
 * are read there.
 */
namespace Core.Game.Fair
{
    using System.Collections;
    using UnityEngine;
    using Others;
    using EventManager;
    using CityBuilder;

    public class FairSessionTimerController : MonoBehaviour
    {
        /// <summary>
        /// The first instance keeps itself across scene loads, and any later copy destroys its own
        /// GameObject in Awake.
        /// </summary>
        public static FairSessionTimerController Instance { get; private set; }
        
        private Coroutine _coroutine;

        public int FairSessionTimeInSeconds { get; set; }
        public int FairSessionRequirement { get; set; }

        public void StartTimer()
        {
            GameController.StartTimerOnCity = false;
            
            // Check that session level requirement is met
            FairNotAvailableType notAvailableType;
            // Example: CurrentSession 3 with a requirement of 5 fails, logs "3/5" and leaves any
            // running timer as it was.
            if (!ValidateFairRequirements(out notAvailableType))
            {
                LogFairNotAvailable(notAvailableType);
                return;
            }

            if (FairSession.IsFairSessionActive)
            {
                // The old coroutine is stopped without calling OnTimerFinished, so a restart
                // raises no expiry event.
                StopCoroutine(_coroutine);
            }

            FairSession.IsFairSessionActive = true;
            _coroutine = StartCoroutine(TimerCoroutine(FairSessionTimeInSeconds));
        }

        private IEnumerator TimerCoroutine(int fairSessionTimeInSeconds)
        {
            yield return new WaitForSeconds(fairSessionTimeInSeconds);
            OnTimerFinished();
        }

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void StopTimer(bool shouldLaunchExpiredEvent = true)
        {
            // Does nothing before the first StartTimer, since _coroutine is only set there.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                // With shouldLaunchExpiredEvent false, the session ends silently and FairApplet's
                // listener is not called.
                OnTimerFinished(shouldLaunchExpiredEvent);
            }
        }

        private void OnTimerFinished(bool shouldLaunchExpiredEvent = true)
        {
            if (shouldLaunchExpiredEvent)
            {
                EventManager.TriggerEvent(new FairSessionTimerExpired());
            }
            
            FairSession.IsFairSessionActive = false;
        }

        public enum FairNotAvailableType
        {
            None,
            SessionLevelRequirementNotMet,
        }

        private void LogFairNotAvailable(FairNotAvailableType fairNotAvailableType)
        {
            string requirementDetails = "";

            switch (fairNotAvailableType)
            {
                case FairNotAvailableType.None:
                    break;
                
                case FairNotAvailableType.SessionLevelRequirementNotMet:
                    requirementDetails =
                        $"Failed Fair session level requirement: {SessionController.CurrentSession}/{FairSessionRequirement}";
                    break;
                
                default:
                    Debug.LogError($"Unhandled fair not available type: {fairNotAvailableType}");
                    break;
            }
            Debug.Log($"Fair timer not started, the following requirement failed: {fairNotAvailableType}, details: {requirementDetails}");
        }

        public bool ValidateFairRequirements(out FairNotAvailableType fairNotAvailableType)
        {
            fairNotAvailableType = FairNotAvailableType.None;
            
            // Equal values pass: session 5 with a requirement of 5 is allowed.
            bool sessionLevelReqMet = SessionController.CurrentSession >= FairSessionRequirement;
            if (!sessionLevelReqMet)
            {
                fairNotAvailableType = FairNotAvailableType.SessionLevelRequirementNotMet;
            }

            return sessionLevelReqMet;
        }
    }
}
