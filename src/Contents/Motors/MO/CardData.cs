/*
 * A thin view over a CardController. Every property reads from or writes to the card or its
 * content handler, so no copy of card data is kept here. The Text and Sprite setters also activate
 * the matching content object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MO
{
    [System.Serializable]
    public class CardData
    {
        private CardController _card;

        public CardData(CardController card)
        {
            _card = card;
        }

        public float Weight
        {
            get => _card.Weight;
            set => _card.Weight = value;
        }
        
        public string Text { set => _card.CardContentHandler.SetText(value); }
        public Sprite Sprite { set => _card.CardContentHandler.SetImage(value); }
        
        /// <summary>
        /// This only sets the flag. Unlike CardController.Block, it leaves dragging and sort order
        /// unchanged.
        /// </summary>
        public bool IsBlocked { set => _card.IsBlocked = value; }
        public bool PreserveAspect { set => _card.CardContentHandler.Image.preserveAspect = value; }

        /// <summary>
        /// Returns the content container, not the card's root transform.
        /// </summary>
        public Transform Transform => _card.CardContentHandler.Container;
        public Transform InteriorContainer => _card.CardContentHandler.InteriorContainer;

        public TextMeshProUGUI TextMesh => _card.CardContentHandler.Text;
        public RectTransform SpriteRectTransform => _card.CardContentHandler.ImageRectTransform;
    }
}
