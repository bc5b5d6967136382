/*
 * Selects what a random sprite varies: everything, only the shape, or only the palette.
 */
using UnityEngine;

namespace Contents.Motors.Commons.RandomSpriteGenerator
{
    public enum RandomizeType
    {
        All,
        Shape,
        Palette
    }
}
