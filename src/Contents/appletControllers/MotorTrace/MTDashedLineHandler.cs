/*
 * Makes the curved line renderers compute and draw their dashed lines. It briefly enables every
 * line point, renderer and dashed-line parent and asks the renderers to calculate their points.
 * After 0.2 seconds it turns the calculation, points and renderers off again. The dashed-line
 * parents stay active afterwards until SetStateDashedLines hides them.
 */
using System.Collections;
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace
{
    public class MTDashedLineHandler : MonoBehaviour
    {
        /// <summary>
        /// Despite its name, this waits 0.2 seconds rather than until the end of the frame.
        /// </summary>
        private readonly WaitForSeconds _waitForEndOfFrame = new WaitForSeconds(0.2f);
        [SerializeField] private Transform[] _dashedLinesParents;
        [SerializeField] private CurvedLineRenderer[] _curvedLineRenderers;
        [SerializeField] private CurvedLinePoint[] _curvedLinePoints;

        public void Initialize()
        {
            ResizeAndRepaintLines();
        }

        // This must be called because there was no other way of forcing the CurvedLineRenderer class to resize and
        // repaint all squares
        private void ResizeAndRepaintLines()
        {
            ActivateAllElements();
            CalculatePointsOnCurvedLineRenderers(true);
            StartCoroutine(DeactivateElementsCoroutine());
        }

        private void ActivateAllElements()
        {
            SetStateForAllLinePoints(true);
            SetStateCurveLineRenderers(true);
            SetStateDashedLines(true);
        }

        private void CalculatePointsOnCurvedLineRenderers(bool state)
        {
            foreach (var renderer in _curvedLineRenderers)
            {
                renderer.ForceRuneTimePointsCalculus(state);
            }
        }

        private IEnumerator DeactivateElementsCoroutine()
        {
            // The delay gives the renderers time with calculation enabled before it is switched
            // off.
            yield return _waitForEndOfFrame;
            
            CalculatePointsOnCurvedLineRenderers(false);
            DeactivateAllElements();
        }

        private void DeactivateAllElements()
        {
            // The dashed-line parents are left active here.
            SetStateForAllLinePoints(false);
            SetStateCurveLineRenderers(false);
        }
        
        private void SetStateForAllLinePoints(bool state)
        {
            foreach (var point in _curvedLinePoints)
            {
                point.enabled = state;
            }
        }

        private void SetStateCurveLineRenderers(bool state)
        {
            foreach (var renderer in _curvedLineRenderers)
            {
                renderer.enabled = state;
            }
        }
        
        /// <summary>
        /// MTFigure.Finish calls this with false to hide the lines.
        /// </summary>
        public void SetStateDashedLines(bool state)
        {
            foreach (var parent in _dashedLinesParents)
            {
                parent.gameObject.SetActive(state);
            }
        }
    }
}
