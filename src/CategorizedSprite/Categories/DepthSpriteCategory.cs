/*
 * Category carrying one inspector-set float, read through the Depth property.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class DepthSpriteCategory : SpriteCategory
    {
        [SerializeField] private float _depth;

        public float Depth => _depth;
    }
}
