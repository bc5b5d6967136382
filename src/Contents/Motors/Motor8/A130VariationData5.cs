/*
 * Builds a random remainder exercise whose divisor depends on the statement: 2 below statement 2,
 * 5 below 5, 10 below 9. _residu is the target remainder, and the first draggable is chosen to
 * leave that remainder when divided by _divisor.
 */
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A130VariationData5 : A130VariationData
    {
        public int _divisor;
        public int _residu;
        public int _numGoals = 2;
        private int _numDrags;

        public A130VariationData5(int variation, int statement, System.Collections.Generic.Dictionary<int, DistribuitonInfo> distributionsInfo)
        {
            if (statement < 2)
            {
                _divisor = 2;
                _residu = Random.Range(0, 2);
                if (_residu == 0)
                {
                    // Parity sets the remainder by 2: the first digit matches _residu, the second
                    // has the opposite parity, e.g. _residu 1 gives odd then even.
                    Draggables.Add(Random.Range(0, 5) * 2);
                    Draggables.Add(Random.Range(0, 5) * 2 + 1);
                }
                else
                {
                    Draggables.Add(Random.Range(0, 5) * 2 + 1);
                    Draggables.Add(Random.Range(0, 5) * 2);  
                }
                Draggables.Add(Random.Range(0, 10));
            }
            else if (statement < 5)
            {
                _divisor = 5;
                _residu = Random.Range(0, 5);
                // Range(3, 5) gives 3 or 4 draggables in total, counting the one added first.
                _numDrags = Random.Range(3, 5);
                // Both _residu and _residu + 5 leave remainder _residu by 5, e.g. 3 or 8.
                Draggables.Add(_residu + (Random.value > .5f ? 0 : 5));
                while (Draggables.Count < _numDrags)
                {
                    Draggables.Add(Random.Range(0, 10));
                }
            }
            else if (statement < 9)
            {
                _divisor = 10;
                _residu = Random.Range(0, 10);
                _numDrags = Random.Range(3, 5);
                Draggables.Add(_residu);
                while (Draggables.Count < _numDrags)
                {
                    Draggables.Add(Random.Range(0, 10));
                }
                // Only the divisor-10 case uses 2 or 3 goals; the others keep 2.
                _numGoals = Random.Range(2, 4);
            }

            // Goals are added in reverse, e.g. _numGoals 3 adds GoalIndexes[2], [1], [0].
            // Statement 9 or above adds no draggables yet still takes 2 goals.
            for (int i = 0; i < _numGoals; i++)
            {
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[_numGoals - i - 1]);
            }
        }
    }
}
