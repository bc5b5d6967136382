/*
 * Gets the capacity-category sprites from the ActivityUI's sprite library and picks the first one
 * whose capacity is under 0.1. It then loads that sprite asynchronously into the Image field, or
 * logs an error if no sprite matches. OnSpriteLoaded is the callback for the load.
 */
using System.Collections.Generic;
using Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CategorizedSprite.Example
{
    public class CategorizedSpriteExample : MonoBehaviour
    {
        [SerializeField]
        private ActivityUI _activityUi;
        [SerializeField]
        private Image _image;

        public void LoadExampleCategorySprite()
        {
            List<CategorizedSprite> capacitySprites = _activityUi.SpriteLibrary.GetSpritesByCategory<Categories.CapacitySpriteCategory>();
            CategorizedSprite categorizedSprite = MySpriteSearchCriteria(capacitySprites);
            if (categorizedSprite != null)
            { 
               // The Image changes only when the load calls OnSpriteLoaded, not at this point.
               categorizedSprite.LoadAsync(OnSpriteLoaded);
            } else
            {
                Debug.LogError("Could not find a sprite with the specified conditions");
            }
        }

        /// <summary>
        /// Returns the first sprite, in list order, that has any capacity category below 0.1. For
        /// example, a capacity of 0.05 matches but 0.1 does not. An empty list or no match gives
        /// null.
        /// </summary>
        private CategorizedSprite MySpriteSearchCriteria(List<CategorizedSprite> categorizedSprites)
        {
            foreach (var category in categorizedSprites)
            {
                foreach (var spriteCategory in category.Categories)
                {
                    // Categories of other types fail the cast and are skipped.
                    if (spriteCategory as Categories.CapacitySpriteCategory is { } capacitySpriteCategory)
                    {
                        if (capacitySpriteCategory.Capacity < 0.1f)
                        {
                            return category;
                        }
                    }
                }
            }

            return null;
        }

        private void OnSpriteLoaded(Sprite sprite)
        {
            _image.sprite = sprite;
        }
    }
}
