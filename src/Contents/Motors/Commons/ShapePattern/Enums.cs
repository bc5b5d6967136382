/*
 * Enumerations that configure shape pattern exercises: extra options, which element is hidden, the
 * varied attribute, odd or even pattern, and the sprite set.
 */
using System;
using UnityEngine;

namespace Contents.Motors.Commons.ShapePattern
{
    public enum ExtraOptionType
    {
        Downgrade,
        AddColor,
        AddSize, 
        AddColorSize, 
        SwitchColor, 
        SwitchSize,
        None
    }

    public enum ShapePatternHiddenType
    {
        Last,
        Random
    }

    public enum ShapePatternOption
    {
        Shape,
        Color,
        Size
    }

    public enum ShapePatternType
    {
        /// <summary>
        /// Odd and Even start at 1, so a field left at the default zero matches neither of them.
        /// </summary>
        Odd = 1,
        Even = 2
    }

    public enum SpriteType
    {
        QuotidianObjects,
        Animals,
        GeometricShapes,
        Fruits
    }
}
