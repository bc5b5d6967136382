/*
 * Factory that builds an MCDCardState from the controller, card prefab, sets and parent transform,
 * returned as MCDState.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDCardStateFactory: IMCDStateFactory
    {
        public MCDState Generate(MCDController controller, MCDCard cardPrefab, MCDSet[] sets, Transform answerParent)
        {
            return new MCDCardState(controller, cardPrefab, sets, answerParent);
        }
    }
}
