/*
 * Places exactly two distinct tags from the whole TagPositions array, one Left and one Right, and
 * deals cards that fit the left set, the right set or neither. The positions are written on the
 * asset entries and instantiated into _tags. PutInfoOnCards then draws three pool sizes that add
 * up to NumberOfCards.
 */
using Contents.Motors.Shared;

namespace Contents.Motors.MCD
{
    public class B18SingleExtraTagVariations: B18ParentTagVariations
    {
        public B18SingleExtraTagVariations(MCDVariationScriptableObject scriptableObject) : base(scriptableObject)
        {
        }

        public override void LoadStatement()
        {
            // The redraw loop below ends only if there are at least two entries.
            int firstTag = UnityEngine.Random.Range(0, _variationScriptable.TagPositions.Length);
            _variationScriptable.TagPositions[firstTag].setPosition = MCDSet.SetPosition.Left;

            int secondTag = 0;
            do
            {
                secondTag = UnityEngine.Random.Range(0, _variationScriptable.TagPositions.Length);

            } while (firstTag == secondTag);
            _variationScriptable.TagPositions[secondTag].setPosition = MCDSet.SetPosition.Right;

            _tags = _variationState.InstantiateTags(_variationScriptable.TagBlock, _variationScriptable.TagPositions);

            _cards = _variationState.InstantiateBlankCards(_variationScriptable.NumberOfCards);

            PutInfoOnCards();
        }

        private void PutInfoOnCards()
        {
            var leftOptions = GetPossibleOptions(MCDSet.SetPosition.Left);
            var rightOptions = GetPossibleOptions(MCDSet.SetPosition.Right);
            var imposibleOptions = GetImpossibleOptions();

            System.Collections.Generic.List<int> leftUsedCards = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> rightUsedCards = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> impossibleUsedCards = new System.Collections.Generic.List<int>();

            // The exclusive max keeps leftCount at 1..N-2. Example with N 6: leftCount is 1..4,
            // say 3, and rightCount is Range(1, 3), so 1..2, say 2. The impossible pool then gets
            // 6-2-3=1, and it always gets at least one card.
            int leftCount = UnityEngine.Random.Range(1, _variationScriptable.NumberOfCards - 1);
            int rightCount = UnityEngine.Random.Range(1, _variationScriptable.NumberOfCards - leftCount);
            int imposibleOptionsCount = _variationScriptable.NumberOfCards - rightCount - leftCount;

            SetCards(leftCount, leftOptions, leftUsedCards);
            SetCards(rightCount, rightOptions, rightUsedCards);
            SetCards(imposibleOptionsCount, imposibleOptions, impossibleUsedCards);
        }
    }
}
