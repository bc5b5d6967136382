/*
 * Builds the ideal layout for strategy help, splitting a multiplication into place-value
 * rectangles. Each operand is split into hundreds, tens and units. Each pairing of a width part
 * from operator1 with a height part from operator2 gives one block, nine in all. The blocks are
 * laid out in three bands with operator2's hundreds on top and placed edge to edge using inclusive
 * start and end cells. Blocks with a zero side are left out, so the list holds at most nine
 * definitions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMHelpStrategyGenerator
    {
        /// <summary>
        /// 23×14 parses to [0,2,3] and [0,1,4], leaving four blocks: (0,0)-(19,9), (20,0)-(22,9),
        /// (0,10)-(19,13) and (20,10)-(22,13).
        /// </summary>
        public List<AMGridDefinition> GeneratePerfectSequence(AreaMultiplication_Applet.Operation operation)
        {
            List<AMGridDefinition> returnList = new List<AMGridDefinition>();
            
            List<int> intParameters1 = Utils.UtilFunctions.GetIntAsList(operation.operator1);
            List<int> intParameters2 = Utils.UtilFunctions.GetIntAsList(operation.operator2);

            List<int> operator1Ints = GetParsedIntList(intParameters1);
            List<int> operator2Ints = GetParsedIntList(intParameters2);

            List<Vector2> gridDefinitions = new List<Vector2>(9);
            gridDefinitions.Add(new Vector2(100 * operator1Ints[0], 100 * operator2Ints[0]));
            gridDefinitions.Add(new Vector2(10 * operator1Ints[1], 100 * operator2Ints[0]));
            gridDefinitions.Add(new Vector2(operator1Ints[2], 100 * operator2Ints[0]));
            gridDefinitions.Add(new Vector2(100 * operator1Ints[0], 10 * operator2Ints[1]));
            gridDefinitions.Add(new Vector2(10 * operator1Ints[1], 10 * operator2Ints[1]));
            gridDefinitions.Add(new Vector2(operator1Ints[2], 10 * operator2Ints[1]));
            gridDefinitions.Add(new Vector2(100 * operator1Ints[0], operator2Ints[2]));
            gridDefinitions.Add(new Vector2(10 * operator1Ints[1], operator2Ints[2]));
            gridDefinitions.Add(new Vector2(operator1Ints[2], operator2Ints[2]));

            // End cell is start plus size minus 1. Row offsets come from [2].y and [5].y, the
            // heights of the hundreds and tens bands, so positions stay right even when a zero
            // digit skips a block.
            if (gridDefinitions[0].x > 0 && gridDefinitions[0].y > 0)  returnList.Add(new AMGridDefinition(Vector2.zero, new Vector2(gridDefinitions[0].x - 1, gridDefinitions[0].y - 1)));
            if (gridDefinitions[1].x > 0 && gridDefinitions[1].y > 0)  returnList.Add(new AMGridDefinition(new Vector2(gridDefinitions[0].x, 0), new Vector2(gridDefinitions[0].x + gridDefinitions[1].x - 1, gridDefinitions[1].y - 1)));
            if (gridDefinitions[2].x > 0 && gridDefinitions[2].y > 0)  returnList.Add(new AMGridDefinition(new Vector2(gridDefinitions[0].x + gridDefinitions[1].x, 0), new Vector2(gridDefinitions[0].x + gridDefinitions[1].x + gridDefinitions[2].x - 1, gridDefinitions[2].y - 1)));
            
            if (gridDefinitions[3].x > 0 && gridDefinitions[3].y > 0)  returnList.Add(new AMGridDefinition(new Vector2(0, gridDefinitions[2].y), new Vector2(gridDefinitions[3].x - 1, gridDefinitions[2].y + gridDefinitions[3].y - 1)));
            if (gridDefinitions[4].x > 0 && gridDefinitions[4].y > 0)  returnList.Add(new AMGridDefinition(new Vector2(gridDefinitions[3].x, gridDefinitions[2].y), new Vector2(gridDefinitions[3].x + gridDefinitions[4].x - 1, gridDefinitions[2].y + gridDefinitions[4].y - 1)));
            if (gridDefinitions[5].x > 0 && gridDefinitions[5].y > 0)  returnList.Add(new AMGridDefinition(new Vector2(gridDefinitions[3].x + gridDefinitions[4].x, gridDefinitions[2].y), new Vector2(gridDefinitions[3].x + gridDefinitions[4].x + gridDefinitions[5].x - 1, gridDefinitions[2].y + gridDefinitions[5].y - 1)));
            
            if (gridDefinitions[6].x > 0 && gridDefinitions[6].y > 0)  returnList.Add(new AMGridDefinition(new Vector2(0, gridDefinitions[2].y + gridDefinitions[5].y), new Vector2(gridDefinitions[6].x - 1, gridDefinitions[2].y + gridDefinitions[5].y + gridDefinitions[6].y - 1)));
            if (gridDefinitions[7].x > 0 && gridDefinitions[7].y > 0)  returnList.Add(new AMGridDefinition(new Vector2(gridDefinitions[6].x, gridDefinitions[2].y + gridDefinitions[5].y), new Vector2(gridDefinitions[6].x + gridDefinitions[7].x - 1, gridDefinitions[2].y + gridDefinitions[5].y + gridDefinitions[7].y - 1)));
            if (gridDefinitions[8].x > 0 && gridDefinitions[8].y > 0)  returnList.Add(new AMGridDefinition(new Vector2(gridDefinitions[6].x + gridDefinitions[7].x, gridDefinitions[2].y + gridDefinitions[5].y), new Vector2(gridDefinitions[6].x + gridDefinitions[7].x + gridDefinitions[8].x - 1, gridDefinitions[2].y + gridDefinitions[5].y + gridDefinitions[8].y - 1)));
            
            return returnList;
        }

        /// <summary>
        /// Right-aligns digits into hundreds, tens, units: [2,3] gives [0,2,3] and [7] gives
        /// [0,0,7]; with more than three digits only the first three are used, and at least one
        /// digit is needed.
        /// </summary>
        private List<int> GetParsedIntList(List<int> operationInts)
        {
            List<int> parsedTextParameters = new List<int>(3) {0, 0, 0};
            int parseIndex = 0;
            if (operationInts.Count >= 3)
            {
                parsedTextParameters[0] = operationInts[parseIndex];
                parseIndex++;
            }
            if (operationInts.Count >= 2)
            {
                parsedTextParameters[1] = operationInts[parseIndex];
                parseIndex++;
            }

            parsedTextParameters[2] = operationInts[parseIndex];
            return parsedTextParameters;
        }
    }
}
