/*
 * Wraps one UI image so callers can swap its sprite, resize it and show or hide its object. It can
 * also hold one extra prefab clone inside itself, which Reset destroys.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    public class DisplayImage : MonoBehaviour
    {
        [SerializeField] 
        private GameObject _imageObject;
        [SerializeField] 
        private Image _image;
        [SerializeField]
        private RectTransform _imageRectTransform;

        private GameObject _instantiatedObject;

        public Sprite Sprite
        {
            get => _image.sprite;
            set => _image.sprite = value;
        }
        
        public Vector2 SizeDelta
        {
            get => _imageRectTransform.sizeDelta;
            set => _imageRectTransform.sizeDelta = value;
        }
        
        public void SetImageObjectActive(bool status)
        {
            _imageObject.SetActive(status);
        }

        public void InstantiateInside(GameObject objectToInstantiate)
        {
            // Only the latest clone is kept in _instantiatedObject, and it is scaled to 1.3 times
            // its normal size.
            _instantiatedObject = Instantiate(objectToInstantiate, transform);
            _instantiatedObject.transform.localScale = 1.3f * Vector3.one;
        }

        public void Reset()
        {
            // Destroys the clone made by the most recent InstantiateInside call.
            Destroy(_instantiatedObject);
        }
    }
}
