/*
 * Rotates a shape over 1.5 seconds by running a coroutine on the shape itself. A copy of
 * rotationObject serves as a temporary pivot placed at rotationParent, and the shape and any given
 * lines are parented to it. The pivot's z angle is eased toward the target each frame. The shape
 * is then returned to its old parent before OnRotationAnimationEnd fires.
 */
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Others;
using Contents.Tools;
using Definitions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.Geopla.Shape
{
    public class AnimatedRotator : IShapeRotators
    {
        public event General.VoidDelegate OnRotationAnimationEnd;

        private readonly GPShape _shape;

        //Takes 1.5 seconds to rotate
        private const float ANIMATION_TIME = 1.5f;

        public AnimatedRotator(GPShape shape)
        {
            _shape = shape;
        }

        /// <summary>
        /// Returns at once and the rotation finishes frames later, so callers wait for
        /// OnRotationAnimationEnd.
        /// </summary>
        public void Rotate(GPGeoplaController geoplaController, Transform rotationObject, Vector2 rotationParent, float angle, List<DashedLineController> lines = null)
        {
            _shape.StartCoroutine(AnimateRotation(geoplaController, rotationObject, rotationParent, angle, lines));
        }

        private IEnumerator AnimateRotation(GPGeoplaController geoplaController, Transform rotationObject, Vector2 rotationParent, float angle, List<DashedLineController> lines = null)
        {
            _shape.IsRotated = true;
            Transform previousParent = _shape.transform.parent;

            RectTransform tmpParent = GameObject.Instantiate(rotationObject.gameObject, rotationObject.parent).GetComponent<RectTransform>();
            tmpParent.gameObject.SetActive(true);

            // Here rotationParent is a world position, whereas InstantRotator reads it as grid
            // coordinates.
            tmpParent.position = new Vector3(rotationParent.x, rotationParent.y, tmpParent.position.z);

            _shape.transform.SetParent(tmpParent);
            if(lines != null)
            {
                for(int i = 0; i < lines.Count; i++)
                {
                    lines[i].transform.SetParent(tmpParent);
                }
            }

            float initialAngle = tmpParent.eulerAngles.z;
            float time = 0f;
            while (time < ANIMATION_TIME)
            {
                // angle is the pivot's absolute target z, not an offset. t is taken before time
                // grows, so the first frame shows the start angle. For example, going from 0 to
                // 90, the pivot sits at 45 at 0.75 s. Lerp works on raw eulerAngles values, so it
                // does not take the shorter way round.
                float currentAngle = Mathf.Lerp(initialAngle, angle, time / ANIMATION_TIME);
                time += Time.deltaTime;

                Vector3 rotation = tmpParent.eulerAngles;
                rotation = new Vector3(rotation.x, rotation.y, currentAngle);
                tmpParent.eulerAngles = rotation;
                yield return null;

            }
            // Sets the exact target, since t on the last animated frame stays below 1.
            Vector3 finalRotation = tmpParent.eulerAngles;
            finalRotation = new Vector3(finalRotation.x, finalRotation.y, angle);
            tmpParent.eulerAngles = finalRotation;
            _shape.transform.SetParent(previousParent);
            OnRotationAnimationEnd?.Invoke();
        }

    }
}
