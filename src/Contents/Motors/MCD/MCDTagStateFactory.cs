/*
 * Factory that builds an MCDTagState from the controller, card prefab, sets and parent transform,
 * returned as MCDState.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDTagStateFactory: IMCDStateFactory

    {
        public MCDState Generate(MCDController controller, MCDCard cardPrefab, MCDSet[] sets, Transform answerParent)
        {
            return new MCDTagState(controller, cardPrefab,  sets, answerParent);
        }
    }
}
