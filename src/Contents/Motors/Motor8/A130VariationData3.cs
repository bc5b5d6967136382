/*
 * Fills the inherited draggable and goal lists for variations 644 and 645 from fixed tables
 * instead of random values. The variation and statement select one digit row and its matching
 * answer, and then every goal index distributionsInfo holds for that variation is appended.
 */
using System.Collections.Generic;

namespace Contents.Motors.Motor8
{
    public class A130VariationData3 : A130VariationData
    {
        /// <summary>
        /// Keyed by variation, then indexed by statement; rows differ in length (the first 644 row
        /// has four digits, the others five), so the draggable count depends on the statement.
        /// </summary>
        public static readonly Dictionary<int, List<List<int>>> PREDEF_DRAGGABLES = new Dictionary<int, List<List<int>>>()
        {
            [644] = new List<List<int>>() //Num_Multiplicaccions_Tascó_Fàcil
            {
                new List<int> {2, 6, 4, 3},
                new List<int> {2, 9, 6, 3},
                new List<int> {3, 8, 6, 4, 7},
                new List<int> {1, 6, 3, 2, 5},
                new List<int> {1, 8, 4, 2, 5}
            },
            [645] = new List<List<int>>() //Num_Multiplicacions_Tascó_Difícil
            {
                new List<int> {1, 2, 0, 4, 5},
                new List<int> {2, 1, 6, 8, 4},
                new List<int> {2, 1, 8, 9, 4},
                new List<int> {3, 1, 4, 6, 7},
                new List<int> {2, 1, 4, 7, 4}
            }
        };

        /// <summary>
        /// Each answer sits at the same statement index as its draggable row, so both tables must
        /// keep equal lengths per variation.
        /// </summary>
        public static readonly Dictionary<int, List<int>> PREDEF_ANSWERS = new Dictionary<int, List<int>>()
        {
            [644] = new List<int>() //Num_Multiplicaccions_Tascó_Fàcil
            {
                12, 18, 24, 6, 8
            },
            [645] = new List<int>() //Num_Multiplicacions_Tascó_Difícil
            {
                20, 32, 36, 42, 28
            }
        };

        public int _resultMultiplication;

        public A130VariationData3(int variation, int statement, Dictionary<int, DistribuitonInfo> distributionsInfo)
        {
            // A variation other than 644 or 645 throws KeyNotFoundException, and a statement
            // outside 0 to 4 throws ArgumentOutOfRangeException.
            for (var i = 0; i < PREDEF_DRAGGABLES[variation][statement].Count; i++)
            {
                Draggables.Add(PREDEF_DRAGGABLES[variation][statement][i]);
            }

            _resultMultiplication = PREDEF_ANSWERS[variation][statement];

            // Goal count comes from distributionsInfo, not the tables, so it need not match the
            // number of draggables.
            int goalSize = distributionsInfo[variation].GoalIndexes.Count;
            for (var i = 0; i < goalSize; i++)
            {
                DraggablesPredefinedGoal.Add(distributionsInfo[variation].GoalIndexes[i]);
            }
        }
    }
}
