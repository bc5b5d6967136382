/*
 * Places two tags on distinct, randomly chosen positions, one marked Left and one marked Right,
 * and instantiates them with blank cards through the shared variation state. It then splits the
 * card count at random between the two sides and fills each side's cards from that side's options.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.MCD;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class B18SingleTagVariations : B18ParentTagVariations
    {
        public B18SingleTagVariations(MCDVariationScriptableObject scriptableObject) : base(scriptableObject)
        {
        }

        public override void LoadStatement()
        {
            // The Left slot is drawn first. The loop below keeps redrawing until it gets a
            // different index, so Left and Right never share a position.
            int pickRightOrLeft = UnityEngine.Random.Range(0, _variationScriptable.TagPositions.Length);
            _variationScriptable.TagPositions[pickRightOrLeft].setPosition = MCDSet.SetPosition.Left;
            int pickTheOtherSide = 0;
            do
            {
                pickTheOtherSide = UnityEngine.Random.Range(0, _variationScriptable.TagPositions.Length);
            } while (pickRightOrLeft == pickTheOtherSide);

            _variationScriptable.TagPositions[pickTheOtherSide].setPosition = MCDSet.SetPosition.Right;
            _tags = _variationState.InstantiateTags(_variationScriptable.TagBlock, _variationScriptable.TagPositions);

            _cards = _variationState.InstantiateBlankCards(_variationScriptable.NumberOfCards);
            PutInfoOnCards();
        }
        
        private void PutInfoOnCards()
        {
            List<MCDCardScriptable> cardLeftOptions = GetPossibleOptions(MCDSet.SetPosition.Left);
            List<MCDCardScriptable> cardRightOptions = GetPossibleOptions(MCDSet.SetPosition.Right);

            List<int> cardLeftHistory = new List<int>();
            List<int> cardRightHistory = new List<int>();

            // Random.Range with int arguments excludes the upper bound, so Left gets between 1 and
            // NumberOfCards−1 cards and Right gets the rest. For example, with 4 cards Left gets 1
            // to 3 and Right gets 3 to 1, so each side has at least one card when there are two or
            // more.
            int totalLeftCards = UnityEngine.Random.Range(1, _variationScriptable.NumberOfCards);
            int totalRightCards = _variationScriptable.NumberOfCards - totalLeftCards;

            SetCards(totalLeftCards, cardLeftOptions, cardLeftHistory);
            SetCards(totalRightCards, cardRightOptions, cardRightHistory);
        }

    }
}
