/*
 * Unity component that shows one sprite with a tint, a positional offset and a rotation, and
 * exposes a serialized stain sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MSU
{
    public class B22Display : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private Image _image;
        
        [SerializeField]
        private Transform _rotationTransform;
        
        [SerializeField]
        private Sprite _stainSprite;

        public Sprite StainSprite
        {
            get
            {
                return _stainSprite;
            }
        }

        #endregion

        /// <summary>
        /// Rotation is absolute: the transform is reset to identity, then turned by rotation
        /// degrees about Z, so repeated calls do not accumulate.
        /// </summary>
        public void SetDisplay(Sprite sprite, Color color, float rotation, Vector2 shiftPosition)
        {
            _image.sprite = sprite;
            _image.color = color;
            _image.rectTransform.localPosition = shiftPosition;
            
            _rotationTransform.transform.rotation = Quaternion.identity;
            
            _rotationTransform.transform.Rotate(new Vector3(0, 0, rotation));
        }
    }
}
