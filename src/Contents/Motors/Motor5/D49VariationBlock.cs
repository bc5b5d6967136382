/*
 * Builds a five-box statement of distinct multiples of 15, from 15 to 360, written as text in
 * descending order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor5
{
    public class D49VariationBlock : M5VariationBlock
    {
        protected override Motor5Controller.Statement GenerateVariation(string variationId)
        {
            Motor5Controller.Statement block = new Motor5Controller.Statement ();

            block._boxes = new Motor5Controller.SortingBox[5];

            int minimum = 360;
            int variable = 15;
            int numberOfPosibilities = minimum / variable;
            int random;

            List<int> generatedNumbers = new List<int>();

            for (int i = 0; i < block._boxes.Length; i++)
            {            
                // numberOfPosibilities is 24, and Range(1, 25) gives 1 to 24, so the values run
                // 15, 30 and so on up to 360.
                random = UnityEngine.Random.Range(1, numberOfPosibilities + 1) * variable;
                

                // Draws again until the value is not yet in the list, so all five boxes differ.
                while (generatedNumbers.Contains(random))
                {
                    random = UnityEngine.Random.Range(1, numberOfPosibilities + 1) * variable;
        
                }
                
                generatedNumbers.Add(random);
            }

            // Sort followed by Reverse leaves the list largest first, and that is the order
            // written into the boxes.
            generatedNumbers.Sort();
            generatedNumbers.Reverse();
            
            for(int i = 0; i < generatedNumbers.Count; i++)
            {
                var generatedNumber = generatedNumbers[i];

                block._boxes[i]._text = generatedNumber.ToString();
            }
            
            Dependencies.MotorController.SetStatementText("S3337");
            return block;
        }
    }
}
