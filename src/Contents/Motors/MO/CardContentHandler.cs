/*
 * Holds the serialized references for a card's visuals and exposes them to CardController and
 * CardData. SetText and SetImage each activate their own object before assigning content, so a
 * card can show text, an image or both. Neither method hides the other object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MO
{
    public class CardContentHandler : MonoBehaviour
    {
        [SerializeField] private Transform _container;
        [SerializeField] private Transform _interiorContainer;
        [SerializeField] private GameObject _imageObject;
        [SerializeField] private GameObject _textObject;
        [SerializeField] private Image _image;
        [SerializeField] private RectTransform _imageRectTransform;
        [SerializeField] private TextMeshProUGUI _text;
        /// <summary>
        /// CardController wraps this canvas in a CardCanvasHandler to control the card's draw
        /// order.
        /// </summary>
        [SerializeField] private Canvas _canvas;
        /// <summary>
        /// CardColorHandler animates this effect's FeedbackImages and OriginalColors.
        /// </summary>
        [SerializeField] private Tools.ColorFeedbackEffect _colorFeedbackEffect;

        public Transform Container => _container;
        public Transform InteriorContainer => _interiorContainer;

        public Canvas Canvas => _canvas;
        public Tools.ColorFeedbackEffect ColorFeedbackEffect => _colorFeedbackEffect;

        public TextMeshProUGUI Text => _text;
        public Image Image => _image;
        public RectTransform ImageRectTransform => _imageRectTransform;

        /// <summary>
        /// Activating first means assigning text also reveals a text object that starts inactive.
        /// </summary>
        public void SetText(string text)
        {
            SetTextStatus(true);
            _text.text = text;
        }

        private void SetTextStatus(bool status)
        {
            _textObject.SetActive(status);
        }

        /// <summary>
        /// Like SetText, this turns the image object on before assigning, so the sprite becomes
        /// visible.
        /// </summary>
        public void SetImage(Sprite sprite)
        {
            SetImageStatus(true);
            _image.sprite = sprite;
        }

        private void SetImageStatus(bool status)
        {
            _imageObject.SetActive(status);
        }
    }
}
