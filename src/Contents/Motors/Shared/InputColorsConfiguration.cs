using System;
using UnityEngine;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Configuración de los colores que usan las cajas de entrada de texto
    /// </summary>
    [CreateAssetMenu(fileName = "New input color configuration", menuName = "Input color configuration")]
    public class InputColorsConfiguration : ScriptableObject
    {
        /// <summary>
        /// Datos del color
        /// </summary>
        [Serializable]
        public struct InputColorType
        {
            [SerializeField] private Color _color;
            /// <summary>
            /// Seconds the box stays locked after an answer. No range is enforced here.
            /// </summary>
            [SerializeField] private float _lockTimeInSeconds;

            /// <summary>
            /// Color de entrada
            /// </summary>
            public Color Color => _color;

            /// <summary>
            /// Tiempo de bloqueo despues de que se presiona el botón de hacer uso de esta caja de texto
            /// </summary>
            public float LockTimeInSeconds => _lockTimeInSeconds;
        }

        [SerializeField] private InputColorType _correct;

        [SerializeField] private InputColorType _incorrect;

        /// <summary>
        /// Color y tiempo de bloqueo para la respuesta correcta
        /// </summary>
        public InputColorType Correct => _correct;

        /// <summary>
        /// Color y tiempo de bloqueo para la respuesta incorrecta
        /// </summary>
        public InputColorType Incorrect => _incorrect;
    }
}
