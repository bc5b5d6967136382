/*
 * Category carrying one ColorTag chosen in the inspector and read back through ColorType.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class ColorSpriteCategory : SpriteCategory
    {

        public enum ColorTag
        {
            White,
            Black,
            Gray,
            Brown,
            Red,
            Yellow,
            Blue,
            Orange,
            Green,
            Violet,
            Customizable
        }
        
        /// <summary>
        /// Unity stores an enum field as its integer value, so inserting or reordering ColorTag
        /// members changes the tag that saved assets load as.
        /// </summary>
        [SerializeField] private ColorTag _colorType;
        
        public ColorTag ColorType => _colorType;
    }
}
