/*
 * A verification message panel that closes itself when its accept button is pressed. The click
 * listener is added when the panel is enabled and removed when it is disabled. This keeps exactly
 * one subscription while the panel is visible. Only the button label is translated here.
 */
using Contents.UI.UtilsUI;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Allera.Screens
{
    public class VerificationMessageScreen : MonoBehaviour
    {
        private const string HEADER_TEXT_ID = "S4570";
        private const string MESSAGE_TEXT_ID = "S4571";
        private const string ACCEPT_BUTTON_TEXT_ID = "S2055";

        [SerializeField] private TextMeshProUGUI _messageHeader;
        [SerializeField] private TextMeshProUGUI _message;
        [SerializeField] private JalleViaButton _messageButton;
        [SerializeField] private TextMeshProUGUI _acceptButtonText;
        
        private void OnEnable()
        {
            // Pairs with the RemoveListener in OnDisable; without it, each reactivation would add
            // another listener.
            _messageButton.AttachedButton.onClick.AddListener(Accepted);
            bool translated;
            _acceptButtonText.SetText(TextTranslator.GetCurrentLanguageValue(ACCEPT_BUTTON_TEXT_ID, 0, out translated, false));
        }
        
        private void Accepted()
        {
            // Hiding the panel triggers OnDisable, which removes this listener.
            gameObject.SetActive(false);
        }


        private void OnDisable() {
            _messageButton.AttachedButton.onClick.RemoveListener(Accepted);
        }
    }
}
