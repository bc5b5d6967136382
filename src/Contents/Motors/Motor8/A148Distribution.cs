/*
 * Lays out the A148 panel for one statement and corrects the player's integer entries.
 * SetStatement resets the panel and gives each used hole one answer digit in order. It hides the
 * unused holes and, for short answers, the second grid, then shows one random draggable per
 * parameter number. CheckCorrectIntegerGoals unlocks every draggable, then either resets wrong
 * balls against the stored response or empties goals whose number breaks the prime rule or
 * repeats.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.Commons;
using Contents.Motors.Motor8.A148;
using Contents.Tools;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Utils;

namespace Contents.Motors.Motor8
{
    public class A148Distribution : M8GoalsDistribution
    {
        private const int MAX_INTEGER_GOALS_PER_LINE = 4;
        
        [SerializeField]
        private IntegerGoals[] _integerGoals;

        [SerializeField]
        private HorizontalLayoutGroup[] _grids;

        public IntegerGoals[] IntegerGoals { get => _integerGoals; }
        public HorizontalLayoutGroup[] Grids { get => _grids; }

        public A148ParametersHandler Parameters { get; } = new A148ParametersHandler();

        public List<GoalCase> SetStatement(int variation, int statement)
        {
            ResetDistribution();

            VariationParams param = Parameters.GetParameters(variation, statement);

            var goals = new List<GoalCase>();
            var characterIterator = 0;
            // characterIterator advances only on used holes, so the count of used holes must equal
            // AnswerDigits.Length; the last used hole is told it ends the digits.
            for (int i = 0; i < _integerGoals.Length; i++)
            {
                if (HoleShouldHide(i, param.AnswerDigits.Length))
                {
                    var isEndOfDigits = param.AnswerDigits.Length == (characterIterator+1);
                    goals.AddRange(_integerGoals[i].Init(param.AnswerDigits[characterIterator], isEndOfDigits));
                    characterIterator++;
                }
                else
                {
                    _integerGoals[i].gameObject.SetActive(false);
                }
            }

            if (param.AnswerDigits.Length < MAX_INTEGER_GOALS_PER_LINE)
            {
                _grids[1].gameObject.SetActive(false);
            }

            // Retries until it hits a hidden draggable, so at least Numbers.Length draggables must
            // exist or the loop never ends.
            var j = 0;
            while (j < param.Numbers.Length)
            {
                var index = Random.Range(0, Draggables.Count);
                if (Draggables[index].gameObject.activeSelf)
                {
                    continue;
                }

                Draggables[index].gameObject.SetActive(true);
                Draggables[index].Text.text = UtilFunctions.NumberToString(param.Numbers[j]);
                j++;
            }

            return goals;
        }

        /// <summary>
        /// Returns true for holes that get a digit, four holes per line. With fewer than four
        /// digits the first holes are used; otherwise the first line takes the larger half. For 5
        /// digits left is 3, so holes 0 to 2 and holes 4 and 5 are used.
        /// </summary>
        private bool HoleShouldHide(int hole, int totalHoles)
        {
            if (totalHoles < MAX_INTEGER_GOALS_PER_LINE)
                return hole < totalHoles;
            var left = totalHoles - (totalHoles/2);
            return hole%MAX_INTEGER_GOALS_PER_LINE < (hole <= MAX_INTEGER_GOALS_PER_LINE ? left : totalHoles - left);
        }

        private void ResetDistribution()
        {
            foreach (var d in Draggables)
            {
                d.gameObject.SetActive(false);
                d.IsLocked = false;
            }

            foreach (var i in _integerGoals)
            {
                i.gameObject.SetActive(true);
                i.ResetIntegerGoal();
            }

            foreach (var g in _grids)
            {
                g.gameObject.SetActive(true);
            }
        }

        public void CheckCorrectIntegerGoals(int variationId, int statementId)
        {
            foreach (var d in Draggables)
            {
                d.IsLocked = false;
            }

            if (variationId == (int) BlockId.A148_1)
            {
                foreach (var goal in _integerGoals)
                {
                    if (!goal.gameObject.activeSelf)
                        continue;
                    // The A148_1 parameters are cast to VariationParams636 to read the correct
                    // response; parameters of another type make the cast throw.
                    goal.ResetWrongBalls(((VariationParams636) Parameters.GetParameters((int)BlockId.A148_1, statementId)).CorrectResponse);
                }
            }
            else
            {
                // A full, active goal is kept if its number's primality matches the mode and the
                // number is new; otherwise it is emptied. With IsPrime and goals 7, 9, 7, only the
                // first 7 stays.
                var rightNumbers = new List<int>();
                foreach (var goal in _integerGoals)
                {
                    if (!goal.gameObject.activeSelf || !goal.IsFull())
                        continue;
                    var isPrime = Parameters.GetParameters(variationId, statementId).CorrectionMode ==
                                  A148VariationBlock.CorrectionMode.IsPrime;
                    var contains = rightNumbers.Contains(goal.ReadNum());
                    if (UtilFunctions.IsPrimeNumber(goal.ReadNum()) == isPrime && !contains)
                        rightNumbers.Add(goal.ReadNum());
                    else
                        goal.EmptyGoals();
                }
            }
        }
    }
}
