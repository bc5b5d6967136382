/*
 * Bundles the scene references for one draggable card: the transform that moves, the container it
 * returns to, the image that carries its sprites, and the number text. FormerlySerializedAs lets
 * data saved under the listed names load into these fields.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;

namespace Contents.AppletControllers.A6
{
    [Serializable]
    public class Card
    {
        [FormerlySerializedAs("cardGameObject")] [SerializeField] private GameObject _cardGameObject;
        [FormerlySerializedAs("cardTransform")] [SerializeField] private Transform _cardTransform;
        [FormerlySerializedAs("cardContainer")] [SerializeField] private Transform _cardContainer;
        [FormerlySerializedAs("cardImage")] [SerializeField] private Image _cardImage;
        [FormerlySerializedAs("cardText")] [SerializeField] private TextMeshProUGUI _cardText;

        public GameObject CardGameObject => _cardGameObject;
        public Transform CardTransform => _cardTransform;
        public Transform CardContainer => _cardContainer;
        public Image CardImage => _cardImage;
        public TextMeshProUGUI CardText => _cardText;

        /// <summary>
        /// Two cards match only when all five references match. Passing null throws.
        /// </summary>
        public bool CompareTo(Card cardToCompare)
        {
            return CardGameObject == cardToCompare.CardGameObject &&
                   CardContainer == cardToCompare.CardContainer &&
                   CardImage == cardToCompare.CardImage &&
                   CardText == cardToCompare.CardText &&
                   CardTransform == cardToCompare.CardTransform;
        }
    }
}
