/*
 * Places one pair of opposite tags, one on each set, and deals cards that fit one side or the
 * other. TagPositions is treated as two halves in which entry i and entry i + half are opposites.
 * With six entries, half is 3, the left index is drawn from 0..2 and the right index is that plus
 * 3. All entries then go to InstantiateTags and replace _tags, and PutInfoOnCards splits
 * NumberOfCards between the two pools.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class B18OppositesTagVariations: B18ParentTagVariations
    {
        public B18OppositesTagVariations(MCDVariationScriptableObject scriptableObject) : base(scriptableObject)
        {
        }
        public override void LoadStatement()
        {
            // Integer division: with an odd length such as 7, half is 3, indices reach at most 5,
            // and the last entry is never chosen.
            var tagsLenght = _variationScriptable.TagPositions.Length / 2;

            int leftTagIndex = UnityEngine.Random.Range(0, tagsLenght);
            _variationScriptable.TagPositions[leftTagIndex].setPosition = MCDSet.SetPosition.Left;

            int rightTagIndex = leftTagIndex + tagsLenght;
            _variationScriptable.TagPositions[rightTagIndex].setPosition = MCDSet.SetPosition.Right;

            _tags = _variationState.InstantiateTags(_variationScriptable.TagBlock, _variationScriptable.TagPositions);

            _cards = _variationState.InstantiateBlankCards(_variationScriptable.NumberOfCards);

            PutInfoOnCards();
        }

        private void PutInfoOnCards()
        {
            var leftOptions = GetPossibleOptions(MCDSet.SetPosition.Left);
            var rightOptions = GetPossibleOptions(MCDSet.SetPosition.Right);

            System.Collections.Generic.List<int> leftUsedCards = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> rightUsedCards = new System.Collections.Generic.List<int>();

            // leftCount is 1..NumberOfCards-1 because the max is exclusive, so both sides get at
            // least one card.
            int leftCount = UnityEngine.Random.Range(1, _variationScriptable.NumberOfCards);
            int rightCount = _variationScriptable.NumberOfCards - leftCount;

            SetCards(leftCount, leftOptions, leftUsedCards);
            SetCards(rightCount, rightOptions, rightUsedCards);
        }
    }
}
