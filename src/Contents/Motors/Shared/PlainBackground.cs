/*
 * Background with only the base image: enabling, disabling and painting all act on that one Image.
 * The separator color passed to Paint has nothing to apply to, so it is not read.
 */
using System;
using UnityEngine;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Composición de fondo plana
    /// </summary>
    [Serializable]
    public class PlainBackground : BackgroundType
    {
        public override void Enable()
        {
            _background.enabled=true;
        }

        public override void Paint(Color backgroundColor, Color separatorColor)
        {
            _background.color = backgroundColor;
        }

        public override void Paint()
        {
            _background.color = GetRandomColor();
        }

        public override void Disable()
        {
            _background.enabled = false;
        }
    }
}
