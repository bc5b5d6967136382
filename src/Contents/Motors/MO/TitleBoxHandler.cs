/*
 * Controls the title box above the cards. It shows a text or sprite title and holds the container
 * where variation blocks instantiate title prefabs. Reset hides the text and image and removes the
 * instantiated prefabs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Contents.Motors.MO
{
    public class TitleBoxHandler : MonoBehaviour
    {
        [SerializeField] private GameObject _gameObject;
        
        [SerializeField] private TextMeshProUGUI _titleText;
        [SerializeField] private GameObject _textObject;

        [SerializeField] private Image _titleImage;
        [SerializeField] private GameObject _imageObject;

        [SerializeField] private Transform _container;
        [SerializeField] private RectTransform _rectTransform;
        
        public Transform Container => _container;

        public void SetTitleBoxStatus(bool status)
        {
            _gameObject.SetActive(status);
        }

        public void SetText(string text)
        {
            _titleText.text = text;
            // Setting the text also shows the text object; only Reset hides it again.
            SetTitleTextStatus(true);
        }

        private void SetTitleTextStatus(bool status)
        {
            _textObject.SetActive(status);
        }

        public void SetSprite(Sprite sprite)
        {
            _titleImage.sprite = sprite;
            SetImageStatus(true);
        }

        private void SetImageStatus(bool status)
        {
            _imageObject.SetActive(status);
        }

        public void RebuildTitle()
        {
            // Forces layout now so a new title's size applies within the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransform);
        }

        private void DestroyContainerChilds()
        {
            // Destroy is deferred to the end of the frame, so the children stay present and
            // enumerable during this loop and for the rest of the frame.
            foreach (Transform child in _container)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Hides the text and image and removes the instantiated prefabs but leaves the box itself
        /// active; SetTitleBoxStatus controls that.
        /// </summary>
        public void Reset()
        {
            SetTitleTextStatus(false);
            SetImageStatus(false);
            DestroyContainerChilds();
        }
    }
}
