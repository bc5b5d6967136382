/*
 * Contract for a rotation animation of Geopla shapes that raises OnRotationAnimationEnd when it
 * finishes.
 */
using System.Collections.Generic;
using Contents.Tools;
using UnityEngine;
using static Definitions.General;

namespace Contents.Widgets.Geopla.Others
{
    public interface IShapeRotators
    {
        event VoidDelegate OnRotationAnimationEnd;
        /// <summary>
        /// The lines parameter defaults to null, so a caller can rotate a shape without passing any
        /// dashed lines.
        /// </summary>
        void Rotate(GPGeoplaController geoplaController, Transform rotationObject, Vector2 rotationParent, float angle, List<DashedLineController> lines = null);
    }
}
