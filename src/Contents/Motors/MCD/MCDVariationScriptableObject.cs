/*
 * Asset describing one variation: its type, tag and sprite blocks, card pool, tag entries and card
 * count.
 */
using System;
using UnityEngine;

namespace Contents.Motors.MCD
{
    [CreateAssetMenu(fileName = "MCDVariation", menuName = "ScriptableObjects/MCD/MCDVariation", order = 1)]

    public class MCDVariationScriptableObject : ScriptableObject
    {
        /// <summary>
        /// A class, so lists built from TagPositions share these objects, and setting positions at
        /// runtime changes the asset's own data.
        /// </summary>
        [Serializable]
        public class TagPosition
        {
            public MCDController.TagsType tag;
            /// <summary>
            /// Global means no visible tag on a set; other values are used as indices into the
            /// state's sets array.
            /// </summary>
            public MCDSet.SetPosition setPosition;

            public void SetPosition(MCDSet.SetPosition position)
            {
                setPosition = position;
            }
        }

        public MCDController.VariationType VariationType;
        public MCDTagScriptableObject TagBlock;
        public MCDSpriteBlockScriptableObject SpriteBlock;
        public MCDBlockOptions CardsConfiguration;
        public TagPosition[]  TagPositions;
        public int NumberOfCards;
    }
}
