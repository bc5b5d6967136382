/*
 * Holds a sprite, tint and scale multiplier for a pattern and applies them to a UI Image: it
 * centres the image and sizes it at 175 units times the multiplier, and it assigns the sprite when
 * the asynchronous load calls back. Equality compares the sprite by reference, the colour exactly
 * and the size approximately.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.ShapePattern
{
    public class PatternImageParameters
    {
        private const float IMAGE_SIZE = 175f;

        public CategorizedSprite.CategorizedSprite CategorizedSprite { get; }

        public Color Color { get; }
        public float Size { get; }

        /// <summary>
        /// Set by the latest ApplyParameters call, so a load that completes after a later call
        /// writes to the newer Image.
        /// </summary>
        private Image _associatedImage;

        public PatternImageParameters(CategorizedSprite.CategorizedSprite categorizedSprite, Color color, float size = 1f)
        {
            CategorizedSprite = categorizedSprite;
            Color = color;
            Size = size;
        }
        
        public void ApplyParameters(Image image)
        {
            // Set before LoadAsync because its callback reads this field.
            _associatedImage = image;
            
            image.color = Color;
            CategorizedSprite.LoadAsync(OnSpriteLoaded);
            
            image.preserveAspect = true;
            var rectTransform = image.rectTransform;
            rectTransform.anchorMax = Vector2.one * 0.5f;
            rectTransform.anchorMin = Vector2.one * 0.5f;
            // With both anchors at the centre, sizeDelta is the full size; Size 2 gives 350 by
            // 350.
            rectTransform.sizeDelta = Vector2.one * IMAGE_SIZE * Size;
        }
        
        public static bool operator ==(PatternImageParameters pattern1, PatternImageParameters pattern2)
        {
            if (ReferenceEquals(pattern1, pattern2)) return true;
            if (ReferenceEquals(pattern1, null) || ReferenceEquals(pattern2, null)) return false;
            // Casting to object forces a reference comparison, so any == overload on
            // CategorizedSprite is ignored.
            return (object)pattern1.CategorizedSprite == (object)pattern2.CategorizedSprite &&
                   pattern1.Color == pattern2.Color &&
                   Mathf.Approximately(pattern1.Size, pattern2.Size);
        }

        public static bool operator !=(PatternImageParameters pattern1, PatternImageParameters pattern2) => !(pattern1 == pattern2);

        private void OnSpriteLoaded(Sprite sprite)
        {
            _associatedImage.sprite = sprite;
        }
    }
}
