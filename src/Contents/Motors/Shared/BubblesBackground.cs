/*
 * Background made of a base image, bubble images and separator images, all turned on or off
 * together by flipping each Image's enabled flag rather than deactivating GameObjects. Painting
 * colors only the base and the separators, and the bubbles keep their own color.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Composición de fondo basado en burbujas
    /// </summary>
    [Serializable]
    public class BubblesBackground : BackgroundType
    {
        /// <summary>
        /// Field initializers give five bubble slots and two separator slots, but serialized
        /// inspector data replaces them. Every entry must hold an Image, because SetImageStates and
        /// Paint dereference each one.
        /// </summary>
        [SerializeField] private Image[] _bubbles=new Image[5];
        [SerializeField] private Image[] _separator=new Image[2];

        /// <summary>
        /// White at 30 of 255 alpha, about 0.12, given to the separators when Paint runs without
        /// explicit colors.
        /// </summary>
        private readonly Color _defaultSeparatorColor = new Color(1f, 1f, 1f, 30f / 255f);

        public override void Enable()
        {
            SetImageStates(true);
        }

        public override void Disable()
        {
            SetImageStates(false);
        }

        private void SetImageStates(bool state)
        {
            foreach (var item in _bubbles)
            {
                item.enabled = state;
            }

            foreach (var item in _separator)
            {
                item.enabled = state;
            }

            _background.enabled = state;
        }

        public override void Paint(Color backgroundColor, Color separatorColor)
        {
            _background.color = backgroundColor;

            foreach (var item in _separator)
            {
                item.color = separatorColor;
            }
        }
        
        public override void Paint()
        {
            _background.color = GetRandomColor();

            foreach (var item in _separator)
            {
                item.color = _defaultSeparatorColor;
            }
        }
    }
}
