/*
 * Picks three distinct digits from 2 to 9, sorts them ascending or, when _isQuestionBigger is
 * true, descending, and derives a fourth value from the first two.
 */
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A130VariationData6 : A130VariationData
    {
        private const int NUMBER_RANDOM_DRAGGABLES = 3;

        public bool _isQuestionBigger;

        public A130VariationData6(int variation, System.Collections.Generic.Dictionary<int, DistribuitonInfo> distributionsInfo)
        {
            _isQuestionBigger = (Random.value > .5f);
            System.Collections.Generic.List<int> intsFullList = new System.Collections.Generic.List<int>{2, 3, 4, 5, 6, 7, 8, 9};
            int index;
            for (int i = 0; i < NUMBER_RANDOM_DRAGGABLES; i++)
            {
                index = Random.Range(0, intsFullList.Count);
                Draggables.Add(intsFullList[index]);
                // Removing the picked digit keeps the three draggables distinct.
                intsFullList.RemoveAt(index);
            }
            Draggables.Sort();
            if (_isQuestionBigger == true)
            {
                Draggables.Reverse();
            }
            // Multiplication runs before the integer division, and the flag then shifts the
            // result, e.g. 3, 5, 8 gives 15 / 10 = 1, plus 1 = 2; 8, 5, 3 gives 40 / 10 = 4, minus
            // 1 = 3.
            Draggables.Add(Draggables[0] * Draggables[1] / 10);
            Draggables[3] += _isQuestionBigger ? -1 : 1;
            for (int i = 0; i < 2; i++)
            {
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[i]);
            }
            // Slots 3 and 2 are swapped: the third draggable targets GoalIndexes[3], the fourth
            // GoalIndexes[2].
            DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[3]);
            DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[2]);
        }
    }
}
