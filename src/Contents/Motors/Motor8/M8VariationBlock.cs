/*
 * Base for every Motor 8 variation. InitVariation runs once per block: it stores the dependencies,
 * lets the subclass assign Balls and Goals, and wires ball and tutorial events. Each round
 * GenerateVariation resets the statement and asks the subclass for new content. IsResulOK locks
 * the balls before the subclass check, and Help resets misplaced balls and locks filled goals.
 * Ball selection keeps the submit button in step with goal filling.
 */
using System.Collections.Generic;
using Contents.Tools;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public abstract class M8VariationBlock
    {
        protected abstract void SetVariation();
        protected abstract void InitVariation();
        protected abstract bool IsValidResult();

        protected M8Dependencies Dependencies { get; private set; }
        public int VariationId { get; private set; }
        public List<DraggCaseText> Balls { get; set; }
        public List<GoalCase> Goals { get; set; }
        
        protected List<int> _rndOriginPositions = new List<int>();
        protected bool IsAllGoalsFilledToSubmit { get; set; } = true;
        
        public virtual void InitVariation(int variationId, M8Dependencies dependencies)
        {
            Dependencies = dependencies;
            VariationId = variationId;
            
            // Balls must be non-null once the subclass returns, since the loop below subscribes to
            // each ball.
            InitVariation();

            foreach (var ball in Balls)

            {
                ball.OnCaseDeselected += Ball_OnCaseDeselected;
                // Selection and deselection share one handler, so picking up and dropping both
                // refresh submit and play the click.
                ball.OnCaseSelected += Ball_OnCaseDeselected;
            }

            // The tutorial is shared, and every call adds another handler that is never removed
            // here.
            dependencies.Resources.Tutorial.OnGoalReached += (GameObject g) =>
            {
                var draggCase = g.GetComponent<DraggCaseText>();
                draggCase.SendToGoal(draggCase.PredefinedGoalCase);
                LockBalls(false);
                // At step 0 the ball is only placed and unlocked; from step 1 on filled goals are
                // locked and submit is re-evaluated.
                if (dependencies.MotorController.CurrentStep <= 0)
                    return;
                FixCorrectBalls();
                Ball_OnCaseDeselected(Balls[0]);
            };
        }

        public void GenerateVariation()
        {
            ResetStatement();
            SetVariation();
        }

        public virtual bool IsResulOK()
        {
            LockBalls(true);
            return IsValidResult();
        }

        public virtual void Help(bool calledByHelper)
        {
            var motorController = Dependencies.MotorController;
            var areBallsMoved = !ResetWrongBalls();
            FixCorrectBalls();
            if (!areBallsMoved && !motorController.SubmitButton.IsLocked)
                motorController.SubmitButton.Lock();
        }

        public virtual void ResetStatement()
        {
            // A non-empty list remains from the previous round; its first ball and the last goal
            // are reactivated.
            if (_rndOriginPositions.Count > 0)
            {
                Balls[_rndOriginPositions[0]].gameObject.SetActive(true);
                Goals[Goals.Count - 1].gameObject.SetActive(true);
            }

            foreach (var b in Balls)
            {
                b.ResetCase();
                b.PredefinedGoalCase = null;
            }

            foreach (var g in Goals)
            {
                g.ResetGoal();
            }

            // Rebuilt as 0..Balls.Count-1 so subclasses can draw shuffled ball positions from it.
            _rndOriginPositions = new List<int>();

            for (int i = 0; i < Balls.Count; i++)
            {
                _rndOriginPositions.Add(i);
            }

            if (!Dependencies.MotorController.SubmitButton.IsLocked)
                Dependencies.MotorController.SubmitButton.Lock();
        }

        /// <summary>
        /// Resets each ball that is unplaced or off its linked goal, and returns true if any such
        /// ball still differs from its linked goal afterwards.
        /// </summary>
        protected bool ResetWrongBalls()
        {
            var ballsMoved = false;
            foreach (var ball in Balls)
            {
                if (ball.CurrentGoalCase != ball.PredefinedGoalCase || ball.CurrentGoalCase == null)
                {
                    ball.ResetCase();
                    if (ball.CurrentGoalCase != ball.PredefinedGoalCase)
                    {
                        ballsMoved = true;
                    }
                }
            }

            return ballsMoved;
        }

        /// <summary>
        /// Locks every filled goal and its ball without checking correctness; Help calls it after
        /// ResetWrongBalls.
        /// </summary>
        protected void FixCorrectBalls()
        {
            foreach (var g in Goals)
            {
                if(g.ObjectFilling)
                {
                    g.ObjectFilling.IsLocked = true;
                    g.IsGoalLocked = true;
                }
            }
        }

        protected void LockBalls(bool state)
        {
            for (var i = 0; i < Balls.Count; i++)
            {
                Balls[i].IsLocked = state;
            }
        }

        private void Ball_OnCaseDeselected(DraggCase g)
        {
            var motorController = Dependencies.MotorController;

            var id = true;
            // Hidden goals are ignored, so submit unlocks only when every active goal is filled:
            // with three active goals and two filled, it stays locked.
            if (IsAllGoalsFilledToSubmit)
            {
                foreach (var goal in Goals)
                {
                    if (goal.ObjectFilling != null || !goal.gameObject.activeSelf)
                        continue;
                    id = false;
                    break;
                }

                if (id && motorController.SubmitButton.IsLocked)
                    motorController.SubmitButton.Unlock();
                else if (!id && !motorController.SubmitButton.IsLocked)
                    motorController.SubmitButton.Lock();
            }
            else if (motorController.SubmitButton.IsLocked)
            {
                motorController.SubmitButton.Unlock();
            }

            SoundManager.Instance.PlaySoundEffect(Dependencies.Resources.ClacSound);
        }
    }
}
