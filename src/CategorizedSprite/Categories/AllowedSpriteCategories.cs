/*
 * Registers the sprite category classes by an enum key, so a category can be picked as a plain
 * value and turned into its class. The enum gives each category a fixed integer, and the
 * constructor fills a dictionary that pairs every enum member except All with the class of the
 * same name. Adding a category takes three steps: a new class, a new enum member, and a matching
 * Add call. The dictionary is built once per instance and is only read after that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CategorizedSprite.Categories
{
    public class AllowedSpriteCategories
    {
        /// <summary>
        /// Assigned once in the constructor, so the field cannot point to another dictionary later.
        /// The dictionary itself can still be changed by any caller. Lookups use the enum member as
        /// the key.
        /// </summary>
        public readonly Dictionary<SpriteCategoryType, Type> AVAILABLE_CATEGORIES;

        /// <summary>
        /// Every member has an explicit value, so the next category should take the next free
        /// integer (26) rather than renumber existing ones.
        /// </summary>
        public enum SpriteCategoryType
        {
            //Keep this in order
            
            Example = 0,
            GeometricShape2D = 1,
            ShapeObject2D = 2,
            Color = 3,
            Series = 4,
            QuotidianObject = 5,
            Animal = 6,
            Fruit = 7,
            Vegetable = 8,
            Food = 9,
            Drink = 10,
            GeometricAnimated = 11,
            Size = 12,
            Length = 13,
            Width = 14,
            Height = 15,
            Depth = 16,
            Mass = 17,
            Volume = 18,
            Capacity = 19,
            Vehicle = 20,
            Plant = 21,
            GeometricShape3D = 22,
            ShapeObject3D = 23,
            CookedFood = 24,
            House = 25,
            
            /// <summary>
            /// All has no entry in AVAILABLE_CATEGORIES, so looking it up there finds no class.
            /// </summary>
            All = int.MaxValue
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so adding the same enum member twice fails at
        /// construction rather than silently replacing the first class.
        /// </summary>
        public AllowedSpriteCategories()
        {
            Dictionary<SpriteCategoryType, Type> categories = new Dictionary<SpriteCategoryType, Type>();
            
            //Add new sprite categories here
            
            //Keep this in order

            categories.Add(SpriteCategoryType.Example, typeof(ExampleSpriteCategory));
            categories.Add(SpriteCategoryType.GeometricShape2D, typeof(GeometricShape2DSpriteCategory));
            categories.Add(SpriteCategoryType.ShapeObject2D, typeof(ShapeObject2DSpriteCategory));
            categories.Add(SpriteCategoryType.Color, typeof(ColorSpriteCategory));
            categories.Add(SpriteCategoryType.Series, typeof(SeriesSpriteCategory));
            
            categories.Add(SpriteCategoryType.QuotidianObject, typeof(QuotidianObjectSpriteCategory));
            categories.Add(SpriteCategoryType.Animal, typeof(AnimalSpriteCategory));
            categories.Add(SpriteCategoryType.Fruit, typeof(FruitSpriteCategory));
            categories.Add(SpriteCategoryType.Vegetable, typeof(VegetableSpriteCategory));
            categories.Add(SpriteCategoryType.Food, typeof(FoodSpriteCategory));
            categories.Add(SpriteCategoryType.Drink, typeof(DrinkSpriteCategory));
            
            categories.Add(SpriteCategoryType.GeometricAnimated, typeof(GeometricAnimatedSpriteCategory));

            categories.Add(SpriteCategoryType.Size, typeof(SizeSpriteCategory));
            categories.Add(SpriteCategoryType.Length, typeof(LengthSpriteCategory));
            categories.Add(SpriteCategoryType.Width, typeof(WidthSpriteCategory));
            categories.Add(SpriteCategoryType.Height, typeof(HeightSpriteCategory));
            categories.Add(SpriteCategoryType.Depth, typeof(DepthSpriteCategory));
            categories.Add(SpriteCategoryType.Mass, typeof(MassSpriteCategory));
            categories.Add(SpriteCategoryType.Volume, typeof(VolumeSpriteCategory));
            categories.Add(SpriteCategoryType.Capacity, typeof(CapacitySpriteCategory));
            
            categories.Add(SpriteCategoryType.Vehicle, typeof(VehicleSpriteCategory));
            categories.Add(SpriteCategoryType.Plant, typeof(PlantSpriteCategory));
            categories.Add(SpriteCategoryType.GeometricShape3D, typeof(GeometricShape3DSpriteCategory));
            categories.Add(SpriteCategoryType.ShapeObject3D, typeof(ShapeObject3DSpriteCategory));
            categories.Add(SpriteCategoryType.CookedFood, typeof(CookedFoodSpriteCategory));
            categories.Add(SpriteCategoryType.House, typeof(HouseSpriteCategory));
            
            // Published only after every entry is added, so the field is never seen half filled.
            this.AVAILABLE_CATEGORIES = categories;
        }
    }
}
