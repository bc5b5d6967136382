/*
 * Implements the rule where figures are traced one after another in list order, and the statement
 * ends only when the last one is done. On finish every figure is hidden without its own animation,
 * and the statement-level animation object, if there is one, is instantiated under the given
 * parent.
 */
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace
{
    public class CompositionStatement : MTStatementType
    {
        private bool _shouldStatementFinish;

        public override void HandleFinishedFigure(MTFigure figure)
        {
            // Example with three figures: finishing index 0 disables it and enables index 1, while
            // finishing index 2 only sets the finish flag and leaves the figures as they are.
            var index = _statementFigures.IndexOf(figure);
            if (index == _statementFigures.Count - 1)
            {
                _shouldStatementFinish = true;
                return;
            }
            _statementFigures[index].IsFigureEnabled = false;
            _statementFigures[index + 1].IsFigureEnabled = true;
            _shouldStatementFinish = false;
        }
        public override void EnableFiguresAtStart()
        {
            _statementFigures[0].IsFigureEnabled = true;
            for (var i = 1; i < _statementFigures.Count; i++)
            {
                _statementFigures[i].IsFigureEnabled = false;
            }
        }

        public override float GetAnimationLengthWaitTime()
        {
            if (!_animationComponents.IsNull)
                return _animationComponents.AnimationLength;
            return 0F;
        }

        public override void FinishStatement(MTFigure receivedFigure, Transform instantiationParent)
        {
            foreach (var figure in _statementFigures)
            {
                figure.Finish(false);
            }
            
            if (_animationComponents.IsNull) return;
            Object.Instantiate(_animationComponents.AnimationObject, instantiationParent);
        }

        public override bool ShouldStatementFinish()
        {
            return _shouldStatementFinish;
        }

        /// <summary>
        /// Returning false makes every figure traceable, whatever its Incorrect type.
        /// </summary>
        public override bool ShouldCorrectionBeTakenIntoAccount()
        {
            return false;
        }
    }
}
