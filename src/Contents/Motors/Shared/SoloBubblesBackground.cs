/*
 * Background of a base image plus bubble images with no separators. Enable and Disable flip the
 * enabled flag on the base and on each bubble, while both Paint overloads set only the base color
 * and leave the bubbles as they are.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Composición de fondo plano con burbujas
    /// </summary>
    [Serializable]
    public class SoloBubblesBackground : BackgroundType
    {
        /// <summary>
        /// Every slot must hold an Image, because SetImageStates dereferences each entry.
        /// </summary>
        [SerializeField] private Image[] _bubbles=new Image[5];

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

            _background.enabled = state;
        }

        public override void Paint(Color backgroundColor, Color separatorColor)
        {
            _background.color = GetRandomColor();
        }

        public override void Paint()
        {
            _background.color = GetRandomColor();
        }
    }
}
