/*
 * Creates a state from the controller, a card prefab, the sets and a parent transform for answers.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public interface IMCDStateFactory
    {
        MCDState Generate(MCDController controller, MCDCard cardPrefab, MCDSet[] sets, Transform answerParent);
    }
}
