/*
 * Base for the per-statement rules that MTController calls: enabling figures at start, reacting to
 * a finished figure, deciding when the round ends, closing it and reporting how long to wait.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace
{
    public abstract class MTStatementType
    {
        protected List<MTFigure> _statementFigures = new List<MTFigure>();
        private readonly MonoBehaviour _monoBehaviour;
        protected MTFigure.AnimationComponents _animationComponents;
        
        public abstract void HandleFinishedFigure(MTFigure figure);
        public abstract void EnableFiguresAtStart();
        public abstract float GetAnimationLengthWaitTime();
        public abstract void FinishStatement(MTFigure figure, Transform instantiationTransform);
        public abstract bool ShouldStatementFinish();
        public abstract bool ShouldCorrectionBeTakenIntoAccount();

        public void UpdateStatementValues(List<MTFigure> newStatementFigures , MTFigure.AnimationComponents animationComponents)
        {
            // Stores the caller's list reference rather than a copy, so later changes to that list
            // are seen here.
            _statementFigures = newStatementFigures;
            _animationComponents = animationComponents;
        }
    }
}
