/*
 * ScriptableObject asset holding the list of categorized sprites. It filters them by category type
 * and then loads a chosen set in one batch. GetSpritesByCategory first picks the sprites carrying
 * a category of type T, and an optional SpriteSearchCriteria narrows that list further.
 * LoadSprites starts every load and reports once, when all of the sprites have arrived.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CategorizedSprite.Categories;

namespace CategorizedSprite
{
    public class CategorizedSpriteLibrary : ScriptableObject
    {
        [SerializeField] private List<CategorizedSprite> _categorizedSprites = new List<CategorizedSprite>();

        public List<CategorizedSprite> GetSpritesByCategory<T>() where T : SpriteCategory
        {
            // A sprite matches when any of its categories is a T or a subclass of T. For example,
            // T = SpriteCategory matches every sprite that has at least one category.
            var listOfSpritesByCategory = _categorizedSprites.FindAll(x =>
                x.Categories.Find(y => y is T) != null);

            // An empty result is logged as an error but is still returned as an empty list, never
            // null.
            if (listOfSpritesByCategory.Count == 0)
            {
                Debug.LogError("Could not find any sprite with the specified category: " + typeof(T));
            }

            return listOfSpritesByCategory;
        }

        public List<CategorizedSprite> GetSpritesByCategory<T>(SpriteSearchCriteria searchCriteria) where T : SpriteCategory
        {
            // The criteria sees only the sprites already filtered by category, and its own result
            // list is what the caller gets.
            return searchCriteria.ExecuteSearchCriteria(GetSpritesByCategory<T>());
        }

        public void LoadSprites(List<CategorizedSprite> categorizedSprites, Action<List<Sprite>> onLoadCallback)
        {
            // Shared by every load callback below; sprites go in as their loads finish, not in
            // input order.
            var sprites = new List<Sprite>();
            foreach (var categorizedSprite in categorizedSprites)
            {
                categorizedSprite.LoadAsync((sprite) =>
                    {
                        sprites.Add(sprite);
                        // The batch callback fires once, on the last arrival. For example, with
                        // three inputs it fires on the third sprite and receives all three. An
                        // empty input starts no load, so onLoadCallback is never called.
                        if (sprites.Count == categorizedSprites.Count && sprites.Count > 0)
                        {
                            onLoadCallback?.Invoke(sprites);
                        }
                    }
                );
            }
        }
    }
}
