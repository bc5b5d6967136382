/*
 * Category carrying one inspector-set float, read through the Length property.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class LengthSpriteCategory : SpriteCategory
    {
        [SerializeField] private float _length;

        public float Length => _length;
    }
}
