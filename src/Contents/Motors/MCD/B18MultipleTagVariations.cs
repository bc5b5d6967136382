/*
 * Builds a round in which the color, shape and size tag groups each place tags on the left and
 * right sets, and every dealt card fits one of the two sides. LoadStatement runs SetCardTypeMode
 * for each group in turn. That call filters TagPositions to the group, sets Left or Right on the
 * shared TagPosition objects and appends the group to _tags. Blank cards are created afterwards,
 * and PutInfoOnCards splits all of them between the left and right pools computed from _tags, with
 * no card that fits neither side.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class B18MultipleTagVariations: B18ParentTagVariations
    {
        /// <summary>
        /// Each group is placed independently, so one group yields at most one Left and one Right
        /// tag.
        /// </summary>
        readonly MCDController.TagsType[] _colorTags = new[] { MCDController.TagsType.Red, MCDController.TagsType.Blue, MCDController.TagsType.Yellow };
        readonly MCDController.TagsType[] _shapeTags = new[] { MCDController.TagsType.Triangle, MCDController.TagsType.Square, MCDController.TagsType.Circle };
        readonly MCDController.TagsType[] _sizeTags = new[] { MCDController.TagsType.Big, MCDController.TagsType.Small };

        public B18MultipleTagVariations(MCDVariationScriptableObject scriptableObject) : base(scriptableObject)
        {
        }

        public override void LoadStatement()
        {
            SetCardTypeMode(_colorTags);
            SetCardTypeMode(_shapeTags);
            SetCardTypeMode(_sizeTags);

            // Must follow the three SetCardTypeMode calls, because the pools in PutInfoOnCards
            // come from the tags placed there.
            _cards = _variationState.InstantiateBlankCards(_variationScriptable.NumberOfCards);
            PutInfoOnCards();
        }

        /// <summary>
        /// For a group containing a repeated tag: one random entry becomes Left, then indices are
        /// redrawn until a different one becomes Right. All entries of the group, Global ones
        /// included, go through InstantiateTags, which shows only the non-Global ones on sets.
        /// </summary>
        private void SetDoubleTagPositions(System.Collections.Generic.List<MCDVariationScriptableObject.TagPosition> tagPositions)
        {
            int firstTag = Random.Range(0, tagPositions.Count);
            tagPositions[firstTag].SetPosition(MCDSet.SetPosition.Left);

            int secondTag = 0;
            do
            {
                secondTag = Random.Range(0, tagPositions.Count);
            } while (firstTag == secondTag);
            tagPositions[secondTag].SetPosition(MCDSet.SetPosition.Right);

            _tags.AddRange(_variationState.InstantiateTags(_variationScriptable.TagBlock, tagPositions.ToArray()));
        }

        /// <summary>
        /// For a group with no repeats, one random entry is placed on a random side, so that group
        /// adds a tag to only one set.
        /// </summary>
        private void SetIndividualTag(System.Collections.Generic.List<MCDVariationScriptableObject.TagPosition> tagPositions)
        {
            int tagIndex = Random.Range(0, tagPositions.Count);

            tagPositions[tagIndex].SetPosition(Random.value > .5f ? MCDSet.SetPosition.Left : MCDSet.SetPosition.Right);
            _tags.AddRange(_variationState.InstantiateTags(_variationScriptable.TagBlock, tagPositions.ToArray()));
        }

        /// <summary>
        /// Scans pairs of distinct indices and stops at the first equal tag. Example: [Big, Small]
        /// gives false, and [Big, Big] gives true at i=0, j=1.
        /// </summary>
        private bool HasRepeatedTag(System.Collections.Generic.List<MCDVariationScriptableObject.TagPosition> tagPositions)
        {
            for (int i = 0; i < tagPositions.Count - 1; i++)
            {
                for (int j = 0; j < tagPositions.Count; j++)
                {
                    if (i != j)
                    {
                        if (tagPositions[i].tag == tagPositions[j].tag)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps asset entries whose tag appears in tagsTypes, in asset order; the returned list
        /// shares those TagPosition objects with the asset.
        /// </summary>
        private System.Collections.Generic.List<MCDVariationScriptableObject.TagPosition> SeparateTags(MCDController.TagsType[] tagsTypes)
        {
            System.Collections.Generic.List<MCDVariationScriptableObject.TagPosition> localPosition = new System.Collections.Generic.List<MCDVariationScriptableObject.TagPosition>();

            for (int i = 0; i < _variationScriptable.TagPositions.Length; i++)
            {
                for (int j = 0; j < tagsTypes.Length; j++)
                {
                    if (_variationScriptable.TagPositions[i].tag == tagsTypes[j])
                    {
                        localPosition.Add(_variationScriptable.TagPositions[i]);
                    }
                }
            }

            return localPosition;
        }

        /// <summary>
        /// The smaller pool draws its count first so that count stays within its size, and the
        /// other side takes the rest. Example: NumberOfCards 6 with 5 left and 3 right options
        /// gives rightCount = Range(1, min(4, 6)), so 1..3 with the exclusive max, and leftCount =
        /// 6 minus that, so 3..5. Each side gets at least one card.
        /// </summary>
        private void PutInfoOnCards()
        {
            var leftOptions = GetPossibleOptions(MCDSet.SetPosition.Left);
            var rightOptions = GetPossibleOptions(MCDSet.SetPosition.Right);
            System.Collections.Generic.List<int> leftUsedCards = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> rightUsedCards = new System.Collections.Generic.List<int>();
            int leftCount;
            int rightCount;
            if (leftOptions.Count >= rightOptions.Count)
            {
                rightCount = UnityEngine.Random.Range(1, Mathf.Min(rightOptions.Count + 1, _variationScriptable.NumberOfCards));
                leftCount = _variationScriptable.NumberOfCards - rightCount;
            }
            else
            {
                // Here the left pool is the smaller one, so the left count is drawn.
                leftCount = UnityEngine.Random.Range(1, Mathf.Min(leftOptions.Count + 1, _variationScriptable.NumberOfCards));
                rightCount = _variationScriptable.NumberOfCards - leftCount;
            }
            SetCards(leftCount, leftOptions, leftUsedCards);
            SetCards(rightCount, rightOptions, rightUsedCards);
        }

        /// <summary>
        /// A repeated tag leads to a two-sided placement, a non-empty group without repeats to a
        /// one-sided placement, and an empty group adds nothing to _tags.
        /// </summary>
        private void SetCardTypeMode(MCDController.TagsType[] tagsTypes)
        {
            var tagPositions = SeparateTags(tagsTypes);
            var hasRepeatedTags = HasRepeatedTag(tagPositions);

            if (hasRepeatedTags)
            {
                SetDoubleTagPositions(tagPositions);
            }
            else if(!hasRepeatedTags && tagPositions.Count > 0 )
            {
                SetIndividualTag(tagPositions);
            }
        }
    }
}
