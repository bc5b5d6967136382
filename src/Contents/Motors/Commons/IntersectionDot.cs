/*
 * Places dots where two circles of the same radius cross. InitializeIntersectionDot creates a dot
 * object from a prefab at a centre point. UpdateIntersectionDots computes the two crossing points
 * of circles around centerA and centerB, then shows, hides and moves two given transforms to
 * match. All points are computed in grid units and multiplied by conversionRate only when they are
 * written to localPosition.
 */
using UnityEngine;

namespace Contents.Motors.Commons
{
    public class IntersectionDot : MonoBehaviour
    {
        private Vector2 _centerDot;
        private float _radius;

        private RectTransform _dotTransform;
        private GameObject _dotGameObject;
        
        public RectTransform DotTransform => _dotTransform;
        public Vector2 CenterDot => _centerDot;

        public GameObject DotGameObject => _dotGameObject;

        public IntersectionDot InitializeIntersectionDot(Vector2 originDotPosition, GameObject intersectionDot, RectTransform intersectionDotParent,
            float conversionRate = 1.0f)
        {
            // The dot is a clone of the intersectionDot prefab under the given parent, and it is
            // made active.
            _dotTransform = Extensions.InstantiateAndGet<RectTransform>(intersectionDot, intersectionDotParent);
            _dotGameObject = _dotTransform.gameObject;
            _dotGameObject.SetActive(true);

            // Example: origin (2, 1) with rate 65 gives local (130, 65, 0), while _centerDot keeps
            // the unscaled (2, 1).
            _dotTransform.localPosition =
                new Vector3(originDotPosition.x, originDotPosition.y, 0)* conversionRate;

            _centerDot = originDotPosition;
            
            // Returns itself so the call can be chained.
            return this;
        }

        /// <summary>
        /// Both circles share one radius, so the crossings are symmetric about the line joining the
        /// centres.
        /// </summary>
        private (Vector2 result1, Vector2 result2) CalculateCircleIntersectionPoint(Vector2 centerA, Vector2 centerB, float radius)
        {
            float distance = Mathf.Abs(Vector2.Distance(centerA, centerB));

            Vector2 result;

            (Vector2 result1, Vector2 result2) results;

            // Centres on one vertical line take their own path: both crossings then share the
            // midpoint's y and differ only in x.
            if (centerA.x == centerB.x)
            {
                float lowerCenterYValue = centerA.y < centerB.y ? centerA.y : centerB.y;
                // Adding half the distance to the lower centre gives the midpoint's y; centres (0,
                // 0) and (0, 2) give y = 1.
                result.y = lowerCenterYValue + distance / 2.0f;

                //x² -2*x*xC +xC² + (yI -yC)²
                float a = 1;
                float b = -2 * centerA.x;
                // Solves (x - xA)² + (y - yA)² = r² for x at that y. With the centres above and r
                // = 2, c = 0 + 1 - 4 = -3, so x² - 3 = 0 and x = ±1.73.
                float c = (centerA.x * centerA.x) + ((result.y - centerA.y) * (result.y - centerA.y)) - radius * radius;
                
                var finalResult = Utils.UtilFunctions.SecondGradeEquation(a, b, c);

                result.x = finalResult.result1;
                results.result1 = result;
                
                result.x = finalResult.result2;
                results.result2 = result;
            }
            else
            {
                // The crossings sit on the perpendicular bisector, half a chord from the midpoint
                // (NaN when the circles do not meet); seen from the left centre, the first is the
                // upper one.
                Vector2 leftToRight = centerA.x < centerB.x ? centerB - centerA : centerA - centerB;
                // Example: centres (0, 0) and (2, 0) with radius 2 give distance 2. The
                // perpendicular of (2, 0), scaled to unit length, is (0, 1); times sqrt(4 - 1) =
                // 1.73, the points are (1, 1.73) and (1, -1.73). Circles that just touch give a
                // zero half chord, so both points land on the midpoint.
                Vector2 halfChord = Vector2.Perpendicular(leftToRight) / distance *
                                    Mathf.Sqrt(radius * radius - distance * distance / 4.0f);
                results.result1 = (centerA + centerB) / 2.0f + halfChord;
                results.result2 = (centerA + centerB) / 2.0f - halfChord;
            }
            
            return results;
        }

        public void UpdateIntersectionDots(float radius, Vector2 centerA, Vector2 centerB,
            System.Collections.Generic.List<RectTransform> intersectionDotstTransforms, float conversionRate)
        {
            var results = CalculateCircleIntersectionPoint(centerA, centerB, radius);

            // A NaN first point means there is no crossing, so both dots are hidden and neither
            // moves. The list must hold at least two transforms.
            if (float.IsNaN(results.result1.x) || float.IsNaN(results.result1.y))
            {
                intersectionDotstTransforms[0].gameObject.SetActive(false);
                intersectionDotstTransforms[1].gameObject.SetActive(false);
                return;
            }
            else
            {
                intersectionDotstTransforms[0].gameObject.SetActive(true);

                
                intersectionDotstTransforms[0].localPosition =
                    new Vector3(results.result1.x, results.result1.y, 0) * conversionRate;
            }
            
            // If only the second point is NaN, the first dot stays shown and only the second is
            // hidden.
            if (float.IsNaN(results.result2.x) || float.IsNaN(results.result2.y))
            {
                intersectionDotstTransforms[1].gameObject.SetActive(false);
                return;
            }
            else
            {
                intersectionDotstTransforms[1].gameObject.SetActive(true);
                
                
                intersectionDotstTransforms[1].localPosition =
                    new Vector3(results.result2.x, results.result2.y, 0) * conversionRate;
            }
        }
    }
}
