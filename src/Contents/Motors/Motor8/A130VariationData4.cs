/*
 * Generates a random two-factor exercise for variation 646 or 647 and pairs each generated value
 * with a goal slot. Every Draggables.Add is followed by the goal index for that value, looked up
 * through the slot constants, so both lists grow in step; any other variation leaves both lists
 * untouched.
 */
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A130VariationData4 : A130VariationData
    {
        /// <summary>
        /// Positions inside GoalIndexes for each role; the result is split into a tens slot and a
        /// units slot.
        /// </summary>
        private const int FACTOR_1_GOAL = 2;
        private const int FACTOR_2_GOAL = 3;
        private const int REMINDER_GOAL = 4;
        private const int RESULT_TENS_GOAL = 0;
        private const int RESULT_UNITS_GOAL = 1;

        public A130VariationData4(int variation, System.Collections.Generic.Dictionary<int, DistribuitonInfo> distributionsInfo)
        {
            if (variation == 647)
            {
                Draggables.Add(Random.Range(2, 10));
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[FACTOR_2_GOAL]);
                // A small first factor gets a second factor of at least 5, e.g. 2 with 5 gives 10.
                if (Draggables[0] <= 3)
                {
                    Draggables.Add(Random.Range(5, 10));
                }
                else
                {
                    Draggables.Add(Random.Range(2, 10));
                }
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[FACTOR_1_GOAL]);
                // Random.Range with int bounds excludes the maximum, so the remainder runs from 0
                // to Draggables[0] minus 1 and stays below that factor.
                Draggables.Add(Random.Range(0, Draggables[0]));
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[REMINDER_GOAL]);
                // At most 9 × 9 + 8 = 89, so units and tens cover the whole number; e.g. 3 × 7 + 2
                // = 23 gives units 3, then tens 2.
                int dividend = Draggables[0] * Draggables[1] + Draggables[2];
                Draggables.Add(dividend % 10);
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[RESULT_UNITS_GOAL]);
                Draggables.Add(dividend / 10);
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[RESULT_TENS_GOAL]);
            }
            else if (variation == 646)
            {
                Draggables.Add(Random.Range(2, 10));
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[FACTOR_1_GOAL]);
                Draggables.Add(Random.Range(2, 10));
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[FACTOR_2_GOAL]);
                int product = Draggables[0] * Draggables[1];
                Draggables.Add(product % 10);
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[RESULT_UNITS_GOAL]);
                Draggables.Add(product / 10);
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[RESULT_TENS_GOAL]);
            }
        }
    }
}
