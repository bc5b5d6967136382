/*
 * Abstract, empty base type that all categories share. CategorizedSprite holds categories as this
 * type through SerializeReference, so each subclass keeps its own fields when saved.
 */
using System;

namespace CategorizedSprite.Categories
{
    [Serializable]
    public abstract class SpriteCategory
    {
    }
}
