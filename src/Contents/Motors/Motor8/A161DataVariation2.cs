/*
 * Builds one random block-2 statement: a target number in the variation's range and the number of
 * letter draggables to offer.
 */
using Utils;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A161DataVariation2
    {
        public int Answer { get; private set; }
        public int NumberDraggables { get; private set; }
        
        private const int MAXIMUM_DIGITS = 7;
        private const int BASE_DRAGGABLES = 3;
        
        public A161DataVariation2(int variation, int[] rangeAnswer)
        {
            // Range excludes its upper bound, so for 656 the answer falls in 1..19. Any number
            // whose Roman form, as produced by ConvertToRoman, is longer than seven letters is
            // redrawn.
            do
            {
                Answer = Random.Range(rangeAnswer[0], rangeAnswer[1]);
            } 
            while (Answer.ConvertToRoman().Length > MAXIMUM_DIGITS);
            
            // The counts grow with the variation: 656 gives 3, 657 gives 5, 658 gives 6 and 659 or
            // higher gives 7.
            NumberDraggables = BASE_DRAGGABLES;
            if (variation >= 657)
            {
                NumberDraggables += 2;
            }
            if (variation >= 658)
            {
                NumberDraggables += 1;
            }
            if (variation >= 659)
            {
                NumberDraggables += 1;
            }
        }
    }
}
