/*
 * Background of a base image and one separator image that are enabled, disabled and painted
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Composición de fondo basado en un separador y un fondo
    /// </summary>
    [System.Serializable]
    public class TwoZonedBackground : BackgroundType
    {
        [SerializeField] private Image _separator;

        public override void Enable()
        {
            SetImageStates(true);
        }

        public override void Paint(Color backgroundColor, Color separatorColor)
        {
            _background.color = backgroundColor;
            _separator.color = separatorColor;
        }

        public override void Paint()
        {
            var color = GetRandomColor();

            _background.color = color;

            // The separator takes the same palette color with 20 percent less alpha, so alpha 1
            // becomes 0.8 and alpha 0.5 becomes 0.4, which draws it slightly more transparent than
            // the base.
            color.a -= (color.a * 0.2f);
            _separator.color = color;
        }

        public override void Disable()
        {
            SetImageStates(false);
        }

        private void SetImageStates(bool state)
        {
            _background.enabled = state;
            _separator.enabled = state;
        }
    }

}
