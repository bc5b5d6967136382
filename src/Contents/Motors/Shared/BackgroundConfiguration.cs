using UnityEngine;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Handler que facilita la configuración de los diferentes fondos
    /// </summary>
    public class BackgroundConfiguration
    {
        /// <summary>
        /// Tipos de composición
        /// </summary>
        public enum CompositionType
        {
            Bubbles,
            TwoZoned,
            Plain,
            SoloBubbles
        }

        /// <summary>
        /// Tipo de composicion de fondo
        /// </summary>
        public CompositionType Type { get; }

        /// <summary>
        /// Fondo basado o no en los colores por default
        /// </summary>
        public bool UseDefaultColors { get; }

        /// <summary>
        /// Color de fondo
        /// </summary>
        public Color BackgroundColor { get; }

        /// <summary>
        /// Color del separador de fondo
        /// </summary>
        public Color SeparatorColor { get; }
        
        /// <summary>
        /// Explicit colours. These are used as given instead of the composition's defaults.
        /// </summary>
        public BackgroundConfiguration(CompositionType type, Color backgroundColor, Color separatorColor)
        {
            Type = type;
            BackgroundColor = backgroundColor;
            SeparatorColor = separatorColor;
            UseDefaultColors = false;
        }

        /// <summary>
        /// Colours stay at default(Color), which is transparent black. They are ignored because
        /// UseDefaultColors is true.
        /// </summary>
        public BackgroundConfiguration(CompositionType type)
        {
            Type = type;
            UseDefaultColors = true;
        }
    }
}
