/*
 * Category carrying one inspector-set float, read through the Height property.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class HeightSpriteCategory : SpriteCategory
    {
        [SerializeField] private float _height;
            
        public float Height => _height;
    }
}
