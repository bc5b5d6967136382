using UnityEngine;

namespace Contents.Motors.Commons.Series.ColorShapeSeriesGenerator
{
    /// <summary>
    /// Series of pictures that change in shape (sprite) and colour.
    /// </summary>
    public class ColorShapeSeriesGenerator
    {
        /// <summary>
        /// One step of the series: the sprite to show (null keeps the prefab's) and its colour.
        /// </summary>
        public struct ColorShape
        {
            public ColorShape(Sprite sprite, Color32 color)
            {
                Sprite = sprite;
                Color = color;
            }

            public Sprite Sprite { get; }
            public Color32 Color { get; }
        }

        public class ColorShapeSeriesParameters : SeriesParameters<ColorShape>
        {
            public ColorShapeSeriesParameters(int totalImages, ColorShape[] colorShapes, Transform parent, bool differentObjects = false, int totalObjectsToUse = 1)
                : base(totalImages, colorShapes, parent, differentObjects, totalObjectsToUse)
            {
            }
        }
    }
}
