/*
 * Category with no fields: finding it in a sprite's category list is the whole tag.
 */
using System;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public class GeometricShape2DSpriteCategory : SpriteCategory
    {
    }
}
