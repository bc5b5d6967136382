using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Tipo de composición de un fondo
    /// </summary>
    [System.Serializable]
    public abstract class BackgroundType
    {
        [SerializeField] protected Image _background;
        
        /// <summary>
        /// Enciende los objetos del fondo
        /// </summary>
        public abstract void Enable();

        /// <summary>
        /// Aplica los colores al fondo
        /// </summary>
        /// <param name="backgroundColor">Color del fondo</param>
        /// <param name="separatorColor">Color de los separadores</param>
        public abstract void Paint(Color backgroundColor, Color separatorColor);

        /// <summary>
        /// Aplica los colores por default al fondo
        /// </summary>
        public abstract void Paint();

        /// <summary>
        /// Apaga los objetos del fondo
        /// </summary>
        public abstract void Disable();

        protected Color GetRandomColor()
        {
            // Picks uniformly from the shared palette. The palette must not be empty.
            return Definitions.Colors.BACKGROUND_COLORS[Random.Range(0, Definitions.Colors.BACKGROUND_COLORS.Count)];
        }
    }
}
