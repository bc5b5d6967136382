/*
 * Drives the city view's fair entry point. Init reads whether a fair session is active and shows
 * the matching on or off sprite; when the session is active it also logs analytics and subscribes
 * to the timer-expired event, so the sprite flips to off later. StartFairSession plays an upward
 * transition and then opens the fair home scene, but only after Init has run.
 * ShowFairRequirementsNotMetNotification asks the timer controller why the fair is unavailable and
 * queues a translated notice for the level case.
 */
using Core.CityBuilder;
using Core.EventManager;
using Core.Game.Fair;
using Core.TranslationModule.Components;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using UnityEngine;
using UnityEngine.Events;

public class CBFairUIController : MonoBehaviour
{
    [SerializeField] GameObject _fairSpriteOff;
    [SerializeField] GameObject _fairSpriteOn;
    [SerializeField] Contents.UI.Others.TransitionPanelController _transitionPanel;

    /// <summary>
    /// Translation key passed to TextTranslator; together with the two values below it sets how the
    /// level-requirement notice is shown.
    /// </summary>
    string REQUIREMENT_NOT_MET_NOTIFICATION_MESSAGE_ID = "S3931";
    Notification.PriorityType REQUIREMENT_NOT_MET_NOTIFICATION_PRIORITY = Notification.PriorityType.medium;
    float REQUIREMENT_NOT_MET_NOTIFICATION_DURATION = 2f;

    bool _isInitialized = false;

    public void Init()
    {
        _isInitialized = true;

        if(FairSession.IsFairSessionActive)
        {
            GameController.LogEvent(GameController.CityAnalyticsEventType.city_fair);
            EventManager.AddListener<FairSessionTimerExpired>(OnFairSessionTimerExpired);

            EnableFair();
        }
        else
            DisableFair();
    }

    public void StartFairSession()
    {
        // If Init has not been called the button does nothing, so callers must initialise this
        // controller first.
        if(_isInitialized)
        {
            // Picking and the camera are locked before the transition so the city cannot change
            // while the animation runs; the scene opens only in the completion callback.
            GameController.Instance.PickableSystem.Locked = true;
            GameController.Instance.CameraController.LockCamera();

            _transitionPanel.StartAnimation(Contents.UI.Others.TransitionPanelController.Direction.up, new UnityAction(() =>
            {
                FairSession.LogEvent(FairSession.FairEventTypes.fair);
                FairSession.OpenFairHomeScene();
            }));
        }
    }

    public void ShowFairRequirementsNotMetNotification()
    {
        if(!FairSessionTimerController.Instance.ValidateFairRequirements(out var fairRequirementNotMetType))
        {
            // A failed validation that reports None has nothing to explain, so no notice is shown.
            if(fairRequirementNotMetType == FairSessionTimerController.FairNotAvailableType.None)
            {
                return;
            }
            else if(fairRequirementNotMetType == FairSessionTimerController.FairNotAvailableType.SessionLevelRequirementNotMet)
            {
                bool field2;
                string notificationMessage = TextTranslator.GetCurrentLanguageValue(REQUIREMENT_NOT_MET_NOTIFICATION_MESSAGE_ID, 0, out field2, false);
                ShowNotification(notificationMessage, REQUIREMENT_NOT_MET_NOTIFICATION_PRIORITY, REQUIREMENT_NOT_MET_NOTIFICATION_DURATION);
            }
            else 
            {
                // Any other reason is only logged; the player sees nothing.
                Debug.LogError("unhandled fair requirement validation. type: " + fairRequirementNotMetType);
            }
        }        
    }

    void ShowNotification(string messageId, Notification.PriorityType priorityType, float duration)
    {
        // Queue mode lets this notice wait behind others instead of replacing them; the first
        // argument holds the already translated text.
        NotificationsSystem.Instance.ShowNotification(new Notification(messageId, priorityType, duration), NotificationsSystem.NotificationShowMethod.queue);
    }

    void OnDestroy()
    {
        // Detaches the expiry handler so the event no longer calls into a destroyed object.
        EventManager.RemoveListener<FairSessionTimerExpired>(OnFairSessionTimerExpired);
    }

    void EnableFair()
    {
        _fairSpriteOff.SetActive(false);
        _fairSpriteOn.SetActive(true);
    }

    void DisableFair()
    {
        _fairSpriteOff.SetActive(true);
        _fairSpriteOn.SetActive(false);
    }

    void OnFairSessionTimerExpired(FairSessionTimerExpired e)
    {
        DisableFair();
    }
}
