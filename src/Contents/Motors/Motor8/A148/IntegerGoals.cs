/*
 * Turns a row of goal slots, each taking one dragged digit, into a multi-digit integer. Init hides
 * leading slots so that only the rightmost ones take part, ReadNum sums their digits by place
 * value, and IsEmpty and IsFull inspect only the active slots. ResetWrongBalls compares each
 * filled slot with the digit at the same place in a set of accepted answers, sending wrong digits
 * back and locking right ones. ResetIntegerGoal undoes Init by showing every slot and the comma
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Tools;

namespace Contents.Motors.Motor8.A148
{
    public class IntegerGoals : MonoBehaviour
    {
        [SerializeField] private GameObject _comma;
        [SerializeField] private GoalCase[] _goals;

        /// <summary>
        /// Hides the first _goals.Length - numOfActiveGoals slots, so the active ones are the
        /// rightmost. With 3 slots and numOfActiveGoals 2, slot 0 is hidden and slots 1 and 2 are
        /// returned; a zero or negative difference hides nothing. The comma is hidden for the last
        /// integer.
        /// </summary>
        public List<GoalCase> Init(int numOfActiveGoals, bool isLastOne)
        {
            var activeGoalsList = new List<GoalCase>(_goals);
            
            for (var i = 0; i < _goals.Length - numOfActiveGoals; i++)
            {
                _goals[i].gameObject.SetActive(false);
                activeGoalsList.Remove(_goals[i]);
            }

            if (isLastOne) _comma.SetActive(false);
            
            return activeGoalsList;
        }
        
        /// <summary>
        /// Every active slot must hold a DraggCaseText whose text parses as an int. Place value
        /// comes from the slot's position in the full array, so hidden leading slots add nothing:
        /// with 3 slots, slot 0 hidden and digits 4 and 7, the result is 4*10 + 7*1 = 47.
        /// </summary>
        public int ReadNum()
        {
            var number = 0;
            for (var i = 0; i < _goals.Length; i++)
            {
                if (_goals[i].gameObject.activeSelf)
                {
                    var placeValue = (int)Mathf.Pow(10, _goals.Length - 1 - i);
                    var figure = int.Parse(((DraggCaseText)_goals[i].ObjectFilling).Text.text);
                    number += placeValue * figure;
                }
            }
            return number;
        }

        public void ResetIntegerGoal()
        {
            foreach(var goal in _goals)
            {
                goal.gameObject.SetActive(true);
            }
            _comma.SetActive(true);
        }

        /// <summary>
        /// Filled slots whose digit matches no response at that place are sent back, and matching
        /// ones are locked. If slot 0 matches and slot 1 is filled, slot 1 is sent back and the
        /// method returns without checking the later slots.
        /// </summary>
        public void ResetWrongBalls(int[] responses)
        {
            for (int i = 0; i < _goals.Length; i++)
            {
                if(_goals[i].ObjectFilling != null)
                {
                    if(!isCorrectGoal(responses, i))
                    {
                        _goals[i].ObjectFilling.ResetCase();
                    }
                    else
                    {
                        _goals[i].ObjectFilling.IsLocked = true;
                        _goals[i].IsGoalLocked = true;
                        if(i == 0 && _goals[1].ObjectFilling != null)
                        {
                            _goals[1].ObjectFilling.ResetCase();
                            return;
                        }   
                    }
                }
            }
        }
        /// <summary>
        /// A slot counts as right when any response has the same digit at that slot's place. For
        /// example, slot 1 of 3 with responses {47, 97} accepts 4 or 9.
        /// </summary>
        private bool isCorrectGoal(int[] responses, int goalNumber)
        {
            bool isCorrect = false;
            for(int i = 0; i < responses.Length; i++)
            {
                isCorrect = (GetFigureOnInt(responses[i], (_goals.Length -1 - goalNumber)) == int.Parse(((DraggCaseText)_goals[goalNumber].ObjectFilling).Text.text)) || isCorrect;
            }
            return isCorrect;
        }

        /// <summary>
        /// Digit at power-of-ten position pos, counted from the units: GetFigureOnInt(472, 1) is
        /// (472 / 10) % 10 = 7.
        /// </summary>
        public int GetFigureOnInt(int number, int pos)
        {
            return (number / (int)Mathf.Pow(10, pos)) % 10;
        }
        
        public int NumberGoals()
        {
            int numGoals = 0;
            foreach(var goal in _goals)
            {
                if(goal.gameObject.activeSelf)
                    numGoals++;
            }
            return numGoals;
        }

        /// <summary>
        /// With no active slots, both IsEmpty and IsFull return true.
        /// </summary>
        public bool IsEmpty()
        {
            bool emptyGoal = true;
            foreach(var goal in _goals)
            {
                if(goal.gameObject.activeSelf)
                    emptyGoal = emptyGoal && (goal.ObjectFilling == null);
            }
            return emptyGoal;
        }

        public bool IsFull()
        {
            bool fullGoal = true;
            foreach(var goal in _goals)
            {
                if(goal.gameObject.activeSelf)
                    fullGoal = fullGoal && (goal.ObjectFilling != null);
            }
            return fullGoal;
        }

        public GoalCase GetGoal(int index)
        {
            return _goals[index];
        }

        public void EmptyGoals()
        {
            foreach(var goal in _goals)
            {
                if(goal.gameObject.activeSelf && goal.ObjectFilling != null)
                {
                    goal.ObjectFilling.ResetCase();
                }
            }
        }

        public void FixGoals()
        {
            foreach(var goal in _goals)
            {
                if(goal.gameObject.activeSelf && goal.ObjectFilling != null)
                {
                    goal.ObjectFilling.IsLocked = true;
                    goal.IsGoalLocked = true;
                }
            }
        }
    }
}
