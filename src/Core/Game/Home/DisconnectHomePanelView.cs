/*
 * Shows a translated disconnect message in its label once, when the component starts.
 */
using Core.Game.Data;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

namespace Core.Game.Home
{
    public class DisconnectHomePanelView : MonoBehaviour
    {
        private const string JALLEVIA_TEXT_ID = "S2194";
        private const string ALLERA_TEXT_ID = "S6017";

        [SerializeField] private TextMeshProUGUI _disconnectText;

        private void Start()
        {
            bool translated;
            // The text is looked up only in Start, so a later language change does not update this
            // label.
            _disconnectText.SetText(TextTranslator.GetCurrentLanguageValue(ALLERA_TEXT_ID, 0, out translated, false));
        }
    }
}
