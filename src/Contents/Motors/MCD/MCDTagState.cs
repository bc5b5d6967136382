/*
 * State for tag variations: cards are blocked right after creation, tags get listeners and are
 * also added to every set, and help comes from an MCDTagHelpFactory built during InitState.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDTagState : MCDState
    {
        public MCDTagState(MCDController controller, MCDCard cardPrefab, MCDSet[] sets, Transform answerParent)
            : base(controller,cardPrefab, sets, answerParent)
        {
        }
        
        public override List<MCDCard> InstantiateBlankCards(int cards)
        {
            List<MCDCard> cardList = base.InstantiateBlankCards(cards);

            for (int i = 0; i < cardList.Count; i++)
            {
                cardList[i].BlockCard();
            }

            return cardList;
        }

        public override List<MCDVariationScriptableObject.TagPosition> InstantiateTags(MCDTagScriptableObject tagBlock,
            MCDVariationScriptableObject.TagPosition[] tags)
        {
            // The base call shows the positioned tags first; listeners are then added, and only
            // after that are the global tags created on every set.
            List<MCDVariationScriptableObject.TagPosition> localPosition = base.InstantiateTags(tagBlock, tags);

            AddListenerToTags();
            InstantiateGlobalTags(tagBlock, tags);
            
            return localPosition;
        }

        private void AddListenerToTags()
        {
            for (int i = 0; i < _sets.Length; i++)
            {
                _sets[i].AddListenerToTags();
            }
        }

        /// <summary>
        /// Ignores the step and last-step flags and always runs the first-step help.
        /// </summary>
        public override void HelpAction(int currentStep, bool isLastStep)
        {
            _helpController.FirstStepHelp();
        }

        /// <summary>
        /// Runs after GenerateHelpFactory in InitState, since it uses _helpFactory. It passes the
        /// _cardList instance itself, which InstantiateBlankCards clears and refills in place.
        /// </summary>
        protected override void GenerateHelpController()
        {
            _helpController = _helpFactory.Generate(_controller, _cardList, _sets);
        }
        protected override void GenerateHelpFactory()
        {
            _helpFactory = new MCDTagHelpFactory();
        }
    }
}
