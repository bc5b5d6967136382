/*
 * Click handler for a locked activity under a premium subscription. Init stores the button, the
 * message screen and the animation callback, then subscribes to onClick. A click plays the
 * animation and shows the translated message for MESSAGE_ID.
 */
using Utils;
using UnityEngine;
using UnityEngine.UI;
using Utils.Translator;

namespace Core.Curriculum
{
    public class ActivityItemButtonLockedPremiumBehaviour : MonoBehaviour
    {
        private const string MESSAGE_ID = "S4980";

        private Button _button;

        private MessagePanelScreen _messagePanelScreen;

        private System.Action _buttonAnimationAction;

        public void Init(Button button, MessagePanelScreen messagePanelScreen, System.Action buttonAnimationAction)
        {
            _button = button;
            _messagePanelScreen = messagePanelScreen;
            _buttonAnimationAction = buttonAnimationAction;
            _button.onClick.AddListener(ButtonClicked);
        }
        
        private void ButtonClicked()
        {
            _buttonAnimationAction();
            _messagePanelScreen.ShowTranslatorMessage(MESSAGE_ID, null, MessagePanelScreen.MessageType.standard, null);
        }
        
        private void OnDestroy()
        {
            // Removes the same listener that Init added, so destroying this component leaves no
            // handler behind on the passed-in button.
            _button.onClick.RemoveListener(ButtonClicked);
        }
    }
}
