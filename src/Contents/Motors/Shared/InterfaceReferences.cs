using UnityEngine;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Juntas las referencias de la interface
    /// </summary>
    [System.Serializable]
    public class InterfaceReferences
    {
        [SerializeField] private GameObject _widgetButtons;

        [SerializeField] private GameObject _pauseButton;

        [SerializeField] private GameObject _helpCharactersHolder;

        public GameObject WidgetButtons => _widgetButtons;
        public GameObject PauseButton => _pauseButton;
        public GameObject HelpCharactersHolder => _helpCharactersHolder;

        /// <summary>
        /// Aplica la configuración de la interface
        /// </summary>
        /// <param name="configuration">Configuración de Widgets, Pausa y Ayuda</param>
        public void ApplyInterfaceConfiguration(InterfaceConfiguration configuration)
        {
            // Each object's active state mirrors its flag, so a disabled feature hides its whole
            // object.
            PauseButton.SetActive(configuration.EnabledPause);
            WidgetButtons.SetActive(configuration.EnabledWidgets);
            HelpCharactersHolder.SetActive(configuration.EnabledHelper);
        }
    }
}
