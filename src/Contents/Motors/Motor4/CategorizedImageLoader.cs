using UnityEngine.UI;

namespace Contents.Motors.Motor4
{
    /// <summary>
    /// Loads the sprite of a categorized sprite into an image and shows the image once it is
    /// loaded.
    /// </summary>
    public struct CategorizedImageLoader
    {
        private readonly Image _image;

        public CategorizedImageLoader(Image image, CategorizedSprite.CategorizedSprite categorizedSprite)
        {
            _image = image;
            categorizedSprite.LoadAsync(OnSpriteLoaded);
        }

        private void OnSpriteLoaded(UnityEngine.Sprite sprite)
        {
            _image.sprite = sprite;
            _image.enabled = true;
        }
    }
}
