/*
 * Drives a purchase dialog: ActivatePanel shows it with a cost, raises a blocking layer and hides
 * the message, and ClosePanel reverses all three. Init wires the back button to ClosePanel and the
 * buy button to the caller's callback. A message takes two calls to appear: one to set the text
 * and one to show it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Fair.Home
{
    public class FairBuyPanel : MonoBehaviour
    {
        private const float SHOWN_MESSAGE_TIMER = 2f;
        /// <summary>
        /// Exposes the fixed two seconds so callers can time how long a message stays up.
        /// </summary>
        public float ShownMessageTimer => SHOWN_MESSAGE_TIMER;

        [Header("Buy panel references")]
        [SerializeField] private GameObject _panel;
        [SerializeField] private TextMeshProUGUI _costText;
        [SerializeField] private Button _backButton;
        [SerializeField] private Button _buyButton;
        [SerializeField] private TextMeshProUGUI _messageText;
        [SerializeField] private GameObject _loadingPanel;
        [SerializeField] private GameObject _buyingBlockingPanel;

        public void ActivatePanel(int cost)
        {
            _panel.SetActive(true);
            _costText.text = cost.ToString();

            _buyingBlockingPanel.SetActive(true);
            // Text set by UpdateShownMessage stays hidden until EnableShownMessage runs.
            _messageText.enabled = false;
        }

        public void UpdateShownMessage(string text)
        {
            _messageText.text = text;
        }

        public void EnableShownMessage()
        {
            _messageText.enabled = true;
        }

        public void SetLoadingPanelActive(bool state)
        {
            _loadingPanel.SetActive(state);
        }

        public void ClosePanel()
        {
            _panel.SetActive(false);

            _buyingBlockingPanel.SetActive(false);
            _messageText.enabled = false;
        }

        /// <summary>
        /// Each call adds another listener pair, so a second call makes one buy click run the
        /// callback twice.
        /// </summary>
        public void Init(Action buyCallbackFunction)
        {
            _backButton.onClick.AddListener(() =>
            {
                ClosePanel();
            });

            _buyButton.onClick.AddListener(() =>
            {
                buyCallbackFunction();
            });
        }

        private void OnDestroy()
        {
            // Clears every runtime listener on both buttons, including any added outside Init.
            _backButton.onClick.RemoveAllListeners();
            _buyButton.onClick.RemoveAllListeners();
        }
    }
}
