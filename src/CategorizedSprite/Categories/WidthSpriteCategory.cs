/*
 * Category carrying one inspector-set float, read through the Width property.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class WidthSpriteCategory : SpriteCategory
    {
        [SerializeField] private float _width;

        public float Width => _width;
    }
}
