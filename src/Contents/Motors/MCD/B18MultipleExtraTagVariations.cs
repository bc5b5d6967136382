/*
 * Builds a round in which each of three tag groups (colors, shapes, sizes) may place tags on the
 * left and right sets, then deals cards that fit the left set, the right set or neither.
 * LoadStatement runs SetCardTypeMode once per group. That call filters the variation's
 * TagPositions to the group, assigns Left or Right positions and instantiates the tags into _tags.
 * Only after all groups are placed are blank cards created, and PutInfoOnCards fills them from the
 * pools the base class derives from _tags. Positions are written onto the ScriptableObject's
 * shared TagPosition objects, so the base ResetStatement must clear them before the next load.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class B18MultipleExtraTagVariations: B18ParentTagVariations
    {
        /// <summary>
        /// Each group is processed on its own, so one group contributes at most one Left and one
        /// Right tag.
        /// </summary>
        readonly MCDController.TagsType[] _colorTags = new[] { MCDController.TagsType.Red, MCDController.TagsType.Blue, MCDController.TagsType.Yellow };
        readonly MCDController.TagsType[] _shapeTags = new[] { MCDController.TagsType.Triangle, MCDController.TagsType.Square, MCDController.TagsType.Circle };
        readonly MCDController.TagsType[] _sizeTags = new[] { MCDController.TagsType.Big, MCDController.TagsType.Small };

        public B18MultipleExtraTagVariations(MCDVariationScriptableObject scriptableObject) : base(scriptableObject)
        {
        }

        public override void LoadStatement()
        {
            SetCardTypeMode(_colorTags);
            SetCardTypeMode(_shapeTags);
            SetCardTypeMode(_sizeTags);

            // Cards are created only after every group has added to _tags, because the option
            // pools read in PutInfoOnCards are built from _tags.
            _cards = _variationState.InstantiateBlankCards(_variationScriptable.NumberOfCards);
            PutInfoOnCards();
        }

        /// <summary>
        /// Used when the group holds a repeated tag: one random entry goes Left and indices are
        /// redrawn until a different entry goes Right, which needs at least two entries, as a
        /// repeat guarantees. The whole group, including entries still Global, is then passed to
        /// InstantiateTags and appended to _tags.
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
        /// Used when the group has no repeats: a single random entry is placed Left or Right with
        /// about even odds, so the other side gets nothing from this group.
        /// </summary>
        private void SetIndividualTag(System.Collections.Generic.List<MCDVariationScriptableObject.TagPosition> tagPositions)
        {
            int tagIndex = Random.Range(0, tagPositions.Count);

            tagPositions[tagIndex].SetPosition(Random.value > .5f ? MCDSet.SetPosition.Left : MCDSet.SetPosition.Right);
            _tags.AddRange(_variationState.InstantiateTags(_variationScriptable.TagBlock, tagPositions.ToArray()));
        }

        /// <summary>
        /// Returns true as soon as two distinct indices hold the same tag value. Example: [Red,
        /// Blue, Red] returns true at i=0, j=2.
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
        /// Collects, in TagPositions order, the entries whose tag is in tagsTypes; they are the
        /// same objects as in the asset, so SetPosition on them changes the asset data.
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
        /// Unity's int Random.Range excludes the max. Example with NumberOfCards 6 and four options
        /// per side: leftCount is 1..3 (say 2), rightCount is Range(1, min(4, 4)) so 1..3 (say 3),
        /// and the remaining 6-3-2=1 card comes from the impossible pool. The exclusive bounds keep
        /// each side's count under its pool size and leave at least one card for the impossible
        /// pool.
        /// </summary>
        private void PutInfoOnCards()
        {
            var leftOptions = GetPossibleOptions(MCDSet.SetPosition.Left);
            var rightOptions = GetPossibleOptions(MCDSet.SetPosition.Right);
            var imposibleOptions = GetImpossibleOptions();

            System.Collections.Generic.List<int> leftUsedCards = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> rightUsedCards = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> impossibleUsedCards = new System.Collections.Generic.List<int>();

            int leftCount = UnityEngine.Random.Range(1, Mathf.Min(leftOptions.Count, _variationScriptable.NumberOfCards - 1));
            int rightCount = UnityEngine.Random.Range(1, Mathf.Min(rightOptions.Count, _variationScriptable.NumberOfCards - leftCount));
            int imposibleOptionsCount = _variationScriptable.NumberOfCards - rightCount - leftCount;

            SetCards(leftCount, leftOptions, leftUsedCards);
            SetCards(rightCount, rightOptions, rightUsedCards);
            SetCards(imposibleOptionsCount, imposibleOptions, impossibleUsedCards);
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
