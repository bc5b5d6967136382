/*
 * Serializable pairing of a sprite with the direction it points; D70VariationBlock uses that
 * direction to rotate, pivot and stretch it.
 */
using System;
using UnityEngine;

namespace Contents.Motors.MSU.D70
{
    [Serializable]
    public class OrientedSprite
    {
        public enum Orientation
        {
            Up,
            Down,
            Left,
            Right
        }

        [SerializeField] private Orientation _orientation;
        [SerializeField] private Sprite _sprite;

        public Orientation SpriteOrientation => _orientation;
        public Sprite Sprite => _sprite;
    }
}
