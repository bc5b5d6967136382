/*
 * Implements the rule where finishing any one figure ends the statement. All figures start
 * enabled, and the finished figure plays its own animation while every other figure is destroyed.
 */
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace
{
    public class CombinationStatement : MTStatementType
    {
        private float _animationLength;
        
        public override void HandleFinishedFigure(MTFigure figure)
        {
            figure.Finish();
        }

        public override void EnableFiguresAtStart()
        {
            foreach (var figure in _statementFigures)
            {
                figure.IsFigureEnabled = true;
            }
        }

        public override float GetAnimationLengthWaitTime()
        {
            return _animationLength;
        }

        public override void FinishStatement(MTFigure receivedFigure, Transform instantiationTransform)
        {
            foreach (var figure in _statementFigures)
            {
                if (figure != receivedFigure)
                    Object.Destroy(figure.GameObject);
            }
            // The wait reported afterwards is the kept figure's animation length, or 0 if it has
            // no animation object.
            _animationLength = receivedFigure.AnimationLength;
        }

        public override bool ShouldStatementFinish()
        {
            return true;
        }

        /// <summary>
        /// Returning true makes the controller give figures marked Incorrect the failing trace
        /// callback.
        /// </summary>
        public override bool ShouldCorrectionBeTakenIntoAccount()
        {
            return true;
        }
    }
}
