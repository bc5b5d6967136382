using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Gestiona fondos del applet
    /// </summary>
    public abstract class BackgroundHandler : MonoBehaviour
    {
        protected Dictionary<BackgroundConfiguration.CompositionType, BackgroundType> BackgroundTypeComponents = new Dictionary<BackgroundConfiguration.CompositionType, BackgroundType>();
        
        private BackgroundType _currentBackground;

        public abstract void Init();

        /// <summary>
        /// Aplica el fondo dada una conifguracion
        /// </summary>
        /// <param name="configuration">Configuracion de fondo</param>
        public void SetAndPaintBackground(BackgroundConfiguration configuration)
        {
            // Only logs when the type is missing. The loop then disables every registered
            // composition and paints the previous _currentBackground, which fails if none was ever
            // set.
            CheckAvailability(configuration.Type);

            // Every composition other than the requested one is disabled, so only one stays
            // visible.
            foreach (var item in BackgroundTypeComponents)
            {
                if (item.Key == configuration.Type)
                {
                    _currentBackground = item.Value;
                }
                else
                {
                    item.Value.Disable();
                }
            }

            // Painting enables the chosen composition, which covers the case where an earlier call
            // disabled it.
            PaintWithConfiguration(configuration);
        }

        /// <summary>
        /// Aplica los colores del fondo dada su configuracion
        /// </summary>
        /// <param name="configuration">Configuracion de fondo</param>
        private void PaintWithConfiguration(BackgroundConfiguration configuration)
        {
            _currentBackground.Enable();
            
            if (configuration.UseDefaultColors)
            {
                PaintBackground();
            }
            else
            {
                PaintBackground(configuration.BackgroundColor, configuration.SeparatorColor);
            }
        }

        /// <summary>
        /// Aplica los colores del fondo con los colores dados
        /// </summary>
        /// <param name="backgroundType">Tipo de fondo</param>
        /// <param name="separatorColor">Color del fondo</param>
        private void PaintBackground(Color backgroundType, Color separatorColor)
        {
            _currentBackground.Paint(backgroundType, separatorColor);
        }

        /// <summary>
        /// Aplica los colores del fondo aleatoriamente
        /// </summary>
        private void PaintBackground()
        {
            _currentBackground.Paint();
        }

        /// <summary>
        /// Verifica si una composición de fondo está disponible para hacer uso en un applet
        /// </summary>
        /// <param name="type">Tipo de fondo</param>
        private void CheckAvailability(BackgroundConfiguration.CompositionType type)
        {
            if (BackgroundTypeComponents.ContainsKey(type))
            {
                return;
            }

            Debug.LogError($"No background composition made with {type} on current Motor");
        }
    }
}
