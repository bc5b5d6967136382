/*
 * Category carrying one inspector-set float, read through the getter-only Capacity property.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class CapacitySpriteCategory : SpriteCategory
    {
        [SerializeField] private float _capacity;

        public float Capacity => _capacity;
    }
}
