/*
 * Category carrying one inspector-set float, read through the Volume property.
 */
using System;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class VolumeSpriteCategory : SpriteCategory
    {
        [SerializeField] private float _volume;
                    
        public float Volume => _volume;
    }
}
