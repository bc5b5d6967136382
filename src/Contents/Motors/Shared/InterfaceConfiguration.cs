using static Core.ManipulativeZone.UIWidgetsComponent;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Handler para la configuración de la interface del applet
    /// </summary>
    public class InterfaceConfiguration
    {
        /// <summary>
        /// Widgets habilitados
        /// </summary>
        public bool EnabledWidgets { get; }

        /// <summary>
        /// Pausa habilitada
        /// </summary>
        public bool EnabledPause { get; }

        /// <summary>
        /// Ayuda habilitada
        /// </summary>
        public bool EnabledHelper { get; }

        //Valores necesarios para hacer uso de algunos componentes que no funcionan en este applet
        private readonly WidgetsInputs _widgetsInputs;
        private WidgetsInputs WidgetsInputs => _widgetsInputs;

        /// <summary>
        /// Constructor para habilitar Widgets, Pausa y Ayuda
        /// </summary>
        public InterfaceConfiguration()
        {
            EnabledWidgets = true;
            EnabledPause = true;
            EnabledHelper = true;
            // Kept only at its default value. Nothing here reads it beyond the private getter.
            _widgetsInputs = default(WidgetsInputs);
        }

        /// <summary>
        /// Constructor para habilitar la ayuda
        /// </summary>
        /// <param name="enabledHelper">Ayuda habilitada</param>
        public InterfaceConfiguration(bool enabledHelper)
        {
            EnabledWidgets = false;
            EnabledPause = false;
            _widgetsInputs = default(WidgetsInputs);

            EnabledHelper = enabledHelper;
        }
    }
}
