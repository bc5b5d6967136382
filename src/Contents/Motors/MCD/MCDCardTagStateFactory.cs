/*
 * Factory that builds an MCDCardTagState from the controller, card prefab, sets and parent
 * transform it is given, returned as MCDState.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDCardTagStateFactory: IMCDStateFactory
    {
        public MCDState Generate(MCDController controller, MCDCard cardPrefab, MCDSet[] sets, Transform answerParent)
        {
            return new MCDCardTagState(controller, cardPrefab, sets, answerParent);
        }
    }
}
