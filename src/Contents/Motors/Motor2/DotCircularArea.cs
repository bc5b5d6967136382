/*
 * Animates a circular area growing to a target radius by scaling its RectTransform, with an eased
 * interpolation over a given time. One variant also repositions two intersection dots each frame
 * as the circle grows, passing them the current radius, both dots' centres and a conversion rate.
 * Both variants run as coroutines on this component and snap to the final scale when they end.
 */
using Contents.Motors.Commons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Contents.Motors.Motor2
{
    public class DotCircularArea : MonoBehaviour
    {
        [SerializeField] private RectTransform _areaTransform;
        private float _radius;
        public RectTransform AreaTransform => _areaTransform;
        public void StartGrowAnimation(float radius, float time)
        {
            StartCoroutine(GrowAnimation(radius, time));
        }
        public void StartGrowAnimationWithDots(float radius, float time, IntersectionDot intersectionDotA, IntersectionDot intersectionDotB, float conversionRate)
        {
            StartCoroutine(GrowAnimation(radius, time, intersectionDotA, intersectionDotB, conversionRate));
        }
        private IEnumerator GrowAnimation(float radius, float time)
        {
            // The scale is initialSize times the radius, where initialSize is the x scale when the
            // animation starts. The loop stops when the target radius is reached or the time runs
            // out, and it is skipped entirely when time is 0 or the target is not above the start,
            // so there is no division by zero.
            float initialRadius = _radius, temporalRadius = _radius, accumulatedTime = 0f, initialSize = _areaTransform.localScale.x;
            while (temporalRadius < radius && accumulatedTime < time)
            {
                temporalRadius = Mathf.Lerp(initialRadius, radius, Mathf.SmoothStep(0f, 1f, accumulatedTime / time));
                SetRadiusSize(temporalRadius, initialSize);
                yield return null;
                accumulatedTime += Time.deltaTime;
                // Clamping to time makes the final iteration evaluate the easing at exactly 1,
                // which gives the target radius.
                accumulatedTime = accumulatedTime > time ? time : accumulatedTime;
            }
            SetRadiusSize(radius, initialSize);
        }
        private IEnumerator GrowAnimation(float radius, float time, IntersectionDot intersectionDotA, IntersectionDot intersectionDotB, float conversionRate)
        {
            float initialRadius = _radius, temporalRadius = _radius, accumulatedTime = 0f, initialSize = _areaTransform.localScale.x;
            List<RectTransform> intersectionDotsTransforms = new List<RectTransform>() { intersectionDotA.DotTransform, intersectionDotB.DotTransform };
            while (temporalRadius < radius && accumulatedTime < time)
            {
                temporalRadius = Mathf.Lerp(initialRadius, radius, Mathf.SmoothStep(0f, 1f, accumulatedTime / time));
                SetRadiusSize(temporalRadius, initialSize);
                // The dot update runs only inside the loop, so it gets the radius of the last
                // animated frame rather than the final snapped one.
                intersectionDotA.UpdateIntersectionDots(temporalRadius, intersectionDotA.CenterDot, intersectionDotB.CenterDot, intersectionDotsTransforms,
                    conversionRate);
                yield return null;
                accumulatedTime += Time.deltaTime;
                accumulatedTime = accumulatedTime > time ? time : accumulatedTime;
            }
            SetRadiusSize(radius, initialSize);
        }
        private void SetRadiusSize(float radius, float initialSize)
        {
            // With an initial scale of 1 and a radius of 2, the area is scaled to 2 on every axis.
            _areaTransform.localScale = Vector3.one * initialSize * radius;
        }
    }
}
