/*
 * Confirmation popup that shows an email address in bold inside a translated message and raises
 * OnUserAccepts when its button is pressed. Texts are built in OnEnable, so SetEmail has to be
 * called before the popup is activated; otherwise the bold segment stays empty until the next
 * enable.
 */
using Core.Others;
using Contents.UI.UtilsUI;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Allera.Screens
{
    public class ResendCodePopup : MonoBehaviour
    {
        public const string ACCEPT_BUTTON_TEXT_ID = "S2055";
        public const string READY_TEXT_ID = "S4579";
        public const string POPUP_TEXT_ID = "S4580";

        public System.Action OnUserAccepts;

        [SerializeField] private TextMeshProUGUI _popupText;
        [SerializeField] private TextMeshProUGUI _headerText;
        [SerializeField] private TextMeshProUGUI _buttonText;
        [SerializeField] private JalleViaButton _acceptButton;

        private string _emailAddress;

        private void OnEnable()
        {
            SetTexts();
            _acceptButton.AttachedButton.onClick.AddListener(Accept);
        }

        private void OnDisable()
        {
            _acceptButton.AttachedButton.onClick.RemoveListener(Accept);
        }

        private void Accept()
        {
            // With no subscriber the click does nothing.
            OnUserAccepts?.Invoke();
        }

        private void SetTexts()
        {
            _popupText.SetText(GetFormatedPopupText());
            _headerText.SetText(TextTranslator.GetCurrentLanguageValue(key: READY_TEXT_ID));
            _buttonText.SetText(TextTranslator.GetCurrentLanguageValue(key: ACCEPT_BUTTON_TEXT_ID));
        }

        private string GetFormatedPopupText()
        {
            var textInBold = string.Format($"<b>{_emailAddress}</b>");
            return string.Format(TextTranslator.GetCurrentLanguageValue(key: POPUP_TEXT_ID), textInBold);
        }

        public void SetEmail(string email)
        {
            _emailAddress = email;
        }
    }
}
