/*
 * Category carrying one inspector-set float, read through the Mass property.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class MassSpriteCategory : SpriteCategory
    {
        [SerializeField] private float _mass;

        public float Mass => _mass;
    }
}
