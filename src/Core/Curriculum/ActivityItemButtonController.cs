/*
 * Chooses one click behaviour for an activity button from the lock flag and the subscription
 * state, and attaches it. Every variant is wired to the same Animator trigger, so each one plays
 * the same press animation.
 */
using Contents.UI.Others;
using Core.Game.Data;
using Core.Game.GameRequests;
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Core.Curriculum
{
    public class ActivityItemButtonController : MonoBehaviour
    {
        [SerializeField] private Button _button;

        [SerializeField] private PremiumPopupController _premiumPopupController;
        
        [SerializeField] private TransitionPanelController _transitionPanelController;
        
        [SerializeField] private MessagePanelScreen _messagePanelScreen;

        [SerializeField] private Animator _animator;
        
        private const string BUTTON_PRESSED = "Pressed";

        public void Init(GameRequestsController.ReportsRequests.Activities activity, bool isLocked)
        {
            // Despite its name, isPremium is true when the subscription is not premium. So the
            // branches read as follows: premium and unlocked opens the activity, premium and
            // locked shows a message, and non-premium shows the premium popup whatever the lock
            // flag.
            var isPremium = !AccountData.Subscription.IsPremium;
            
            if (!isLocked && !isPremium)
            {
                // Each call to Init adds a new component to this GameObject, and each component
                // registers its own listener on _button.
                gameObject.AddComponent<ActivityItemButtonUnlockedPremiumBehaviour>()
                    .Init(_button, activity, _transitionPanelController, PressedButtonAnimation);
            }
            else if (isLocked && !isPremium)
            {
                gameObject.AddComponent<ActivityItemButtonLockedPremiumBehaviour>()
                    .Init(_button, _messagePanelScreen, PressedButtonAnimation);
            }
            else if (isPremium)
            {
                var settingsButtonBehaviour = gameObject.AddComponent<ActivityItemButtonBehaviour>();
                settingsButtonBehaviour.Init(_button, _premiumPopupController, PremiumPopupController.OriginalCallerType.CURRICULUM);
                settingsButtonBehaviour.SetButtonAnimationAction(PressedButtonAnimation);
            }
        }

        private void PressedButtonAnimation()
        {
            _animator.SetTrigger(BUTTON_PRESSED);
        }
    }
}
