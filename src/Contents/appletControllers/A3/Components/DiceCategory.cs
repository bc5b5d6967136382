/*
 * Holds fixed dice settings: face values from 2 to 6, dice counts from 3 to 9, and a slot layout
 * for each count.
 */
using System.Collections.Generic;

namespace Contents.AppletControllers.A3.Components
{
    public class DiceCategory
    {
        /// <summary>
        /// Each key from 3 to 9 maps to exactly that many distinct indices in 0 to 8; a count
        /// outside that range has no entry, and the indexer throws.
        /// </summary>
        public readonly Dictionary<int, int[]> DICE_DISTRIBUTIONS = new Dictionary<int, int[]>
        {
            {3, new[] {0, 4, 8}},
                     
            {4, new[] {0, 2, 6, 8}},
                      
            {5, new[] {0, 2, 4, 6, 8}},
                      
            {6, new[] {0, 1, 2, 6, 7, 8}},
                    
            {7, new[] {0, 1, 2, 4, 6, 7, 8}},
                      
            {8, new[] {0, 1, 2, 3, 4, 6, 7, 8}},
                    
            {9, new[] {0, 1, 2, 3, 4, 5, 6, 7, 8}}
        };
        public readonly int MIN_DICE_FACE = 2;
        public readonly int MAX_DICE_FACE = 6;
        public readonly int MIN_DICES = 3;
        public readonly int MAX_DICES = 9;
    }
}
