/*
 * Per-state behaviour for the MCD motor: creating blank cards and tags, reacting to the current
 * help step, resetting the state and checking whether the input is acceptable.
 */
using System.Collections.Generic;

namespace Contents.Motors.MCD
{
    public interface IMCDState
    {
        List<MCDCard> InstantiateBlankCards(int numberOfCards);
        List<MCDVariationScriptableObject.TagPosition> InstantiateTags(MCDTagScriptableObject tagBlock, MCDVariationScriptableObject.TagPosition[] tags);
        void HelpAction(int currentStep, bool isLatStep);
        void ResetState();
        bool IsInputOk();
    }
}
