/*
 * Category that classes a sprite as Big, Medium or Small through one inspector-set enum.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class SizeSpriteCategory : SpriteCategory
    {
        public enum SizeAmount
        {
            Big,
            Medium,
            Small
        }
        
        /// <summary>
        /// Stored as the enum's integer, so reordering SizeAmount changes saved values.
        /// </summary>
        [SerializeField] private SizeAmount _size;
        
        public SizeAmount Size => _size;
    }
}
