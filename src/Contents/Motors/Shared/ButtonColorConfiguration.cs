using System;
using UnityEngine;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Configuración de los colores de un botón o de un hitbox
    /// </summary>
    [CreateAssetMenu(fileName = "New button color configuration", menuName = "Button color configuration")]
    public class ButtonColorConfiguration : ScriptableObject
    {
        /// <summary>
        /// Datos del tipo de color
        /// </summary>
        [Serializable]
        public struct ColorFadeType
        {
            [SerializeField] private Color _color;
            /// <summary>
            /// Fade duration in seconds as set on the asset. No range is enforced here.
            /// </summary>
            [SerializeField] private float _fadeIntTimeInSeconds;

            /// <summary>
            /// Color a usar
            /// </summary>
            public Color Color => _color;

            /// <summary>
            /// Tiempo de duración del fade
            /// </summary>
            public float FadeIntTimeInSeconds => _fadeIntTimeInSeconds;
        }

        [SerializeField] private ColorFadeType _correct;

        [SerializeField] private ColorFadeType _fail;

        /// <summary>
        /// Used for the transparent, hidden state.
        /// </summary>
        [SerializeField] private ColorFadeType _hide;

        /// <summary>
        /// Tipo de color para el color correcto
        /// </summary>
        public ColorFadeType Correct => _correct;

        /// <summary>
        /// Tipo de color para el color incorrecto
        /// </summary>
        public ColorFadeType Fail => _fail;

        /// <summary>
        /// Tipo de color para el color transparente
        /// </summary>
        public ColorFadeType Hide => _hide;
    }
}
