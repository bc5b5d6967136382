/*
 * Rotates a shape by angle in a single call. It pivots around a grid point through a temporary
 * copy of rotationObject, which is destroyed afterwards.
 */
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Others;
using Contents.Tools;
using Definitions;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.Geopla.Shape
{
    public class InstantRotator : IShapeRotators
    {
        public event General.VoidDelegate OnRotationAnimationEnd;

        private readonly GPShape _shape;
        
        public InstantRotator(GPShape shape)
        {
            _shape = shape;
        }

        public void Rotate(GPGeoplaController geoplaController, Transform rotationObject, Vector2 rotationParent, float angle, List<DashedLineController> lines = null)
        {
            _shape.IsRotated = true;
            Transform previousParent = _shape.transform.parent;

            RectTransform tmpParent = GameObject.Instantiate(rotationObject.gameObject, rotationObject.parent).GetComponent<RectTransform>();
            tmpParent.gameObject.SetActive(true);

            // Turns the grid coordinates in rotationParent into a flat index: x=2, y=3 with
            // PointBounds.x=5 gives (int)(10)+3 = 13.
            var rotationPosition = geoplaController.Grid.PointPositions[(int)(rotationParent.x * geoplaController.Grid.PointBounds.x) + (int)rotationParent.y];
            tmpParent.position = new Vector3(rotationPosition.x, rotationPosition.y, tmpParent.position.z);

            _shape.transform.SetParent(tmpParent);
            // Rotate adds to the current angle, unlike AnimatedRotator, which sets an absolute
            // angle.
            tmpParent.Rotate(0f, 0f, angle);
            // SetParent keeps the world pose, so the shape stays rotated after leaving the pivot.
            _shape.transform.SetParent(previousParent);

            GameObject.Destroy(tmpParent.gameObject);
        }
    }
}
