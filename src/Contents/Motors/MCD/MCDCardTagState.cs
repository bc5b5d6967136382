/*
 * Card-and-tag variation state. It places repeated tags the same way as the base state, then also
 * builds the global tag choices. Its help comes from MCDCardTagHelpFactory and always gives
 * first-step help.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDCardTagState : MCDState
    {
        public MCDCardTagState(MCDController controller, MCDCard cardPrefab, MCDSet[] sets, Transform answerParent) : base(controller, cardPrefab, sets, answerParent)
        {
        }

        public override List<MCDVariationScriptableObject.TagPosition> InstantiateTags(MCDTagScriptableObject tagBlock, MCDVariationScriptableObject.TagPosition[] tags)
        {
            // The base result is kept and returned after the global tags are added, so callers get
            // the same repeated-tag list the base class gives.
            List<MCDVariationScriptableObject.TagPosition> repeatedTags = base.InstantiateTags(tagBlock, tags);
            InstantiateGlobalTags(tagBlock, tags);
            return repeatedTags;
        }

        /// <summary>
        /// Both currentStep and isLastStep are ignored, so every help request gives the same
        /// first-step help.
        /// </summary>
        public override void HelpAction(int currentStep, bool isLastStep)
        {
            _helpController.FirstStepHelp();
        }

        protected override void GenerateHelpController()
        {
            _helpController = _helpFactory.Generate(_controller, _cardList, _sets);
        }

        protected override void GenerateHelpFactory()
        {
            _helpFactory = new MCDCardTagHelpFactory();
        }
    }
}
