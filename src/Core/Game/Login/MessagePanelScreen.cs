/*
 * Shows one message in a pop-up panel, either as plain text or as a translated text id, and closes
 * it from the OK or background button. Every Show method ends in Open, which stores the message
 * type and the pending action before activating the panel. Close hides the panel, turns the
 * background button back on and then runs that action once.
 */
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Utils
{
    /// <summary>
    /// Pop-up with one message. OK (or a tap on the background, while that button is enabled)
    /// closes it and runs the action given with the message.
    /// </summary>
    public class MessagePanelScreen : MonoBehaviour
    {
        public enum MessageType
        {
            standard,
            valid,
            warning,
            error
        }

        private const string NETWORK_ERROR_TEXT_ID = "S3811";

        [SerializeField] private GameObject _panel = null;
        [SerializeField] private TextMeshProUGUI _messageText = null;
        [SerializeField] private TextTranslator _messageTranslator = null;
        [SerializeField] private Button _okButton = null;
        [SerializeField] private Button _backgroundButton = null;

        private UnityAction _actionOnOK;

        public Button BackgroundButton => _backgroundButton;
        public MessageType CurrentType { get; private set; }
        public bool IsShown => _panel.activeSelf;
        public string Text => _messageText.text;

        private void Awake()
        {
            _okButton.onClick.AddListener(Close);
            _backgroundButton.onClick.AddListener(Close);
        }

        public void ShowMessage(string text, MessageType type = MessageType.standard, UnityAction actionOnOK = null)
        {
            // The translator is cleared before the plain text is written, so the text set on the
            // next line is the one the panel keeps.
            _messageTranslator.Clear();
            _messageText.text = text;
            Open(type, actionOnOK);
        }

        public void ShowTranslatorMessage(string textId, string[] parameters = null, MessageType type = MessageType.standard, UnityAction actionOnOK = null)
        {
            _messageTranslator.SetImmediate(textId, parameters);
            Open(type, actionOnOK);
        }

        public void ShowMessageWithoutBackgroundButton(string message, MessageType type, UnityAction actionOnOK = null)
        {
            ShowMessage(message, type, actionOnOK);
            // This runs after ShowMessage, so it lasts only for this message: Close turns the
            // background button back on.
            _backgroundButton.enabled = false;
        }

        public void ShowNetworkError()
        {
            ShowTranslatorMessage(NETWORK_ERROR_TEXT_ID, null, MessageType.error);
        }

        public void Close()
        {
            _panel.SetActive(false);
            _backgroundButton.enabled = true;
            // The action is taken and the field cleared before invoking it. An action that opens a
            // new message keeps its own new action, and a second Close does not run the old one
            // again.
            var action = _actionOnOK;
            _actionOnOK = null;
            action?.Invoke();
        }

        private void Open(MessageType type, UnityAction actionOnOK)
        {
            CurrentType = type;
            // A new Open replaces a pending action without running it, so showing a message over
            // an open one drops the first action.
            _actionOnOK = actionOnOK;
            _panel.SetActive(true);
        }
    }
}
