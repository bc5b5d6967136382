/*
 * Sizes and lays out the row that holds the answer cards: it shrinks the row height as the card
 * count grows, and lets callers toggle and force-rebuild its horizontal layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MO
{
    public class AnswerBoxHandler : MonoBehaviour
    {
        private const float HEIGHT_HIGH_CARDS = 300;
        private const float HEIGHT_MEDIUM_CARDS = 400;
        private const float HEIGHT_LOW_CARDS = 500;
        [SerializeField] private Transform _cardsContainer;
        [SerializeField] private RectTransform _cardsRectTransform;
        [SerializeField] private HorizontalLayoutGroup _horizontalLayoutGroup;

        public Transform CardsContainer => _cardsContainer;
        public RectTransform CardsRectTransform => _cardsRectTransform;

        /// <summary>
        /// Only the height changes and the width is kept: three or fewer cards get 500, exactly
        /// four get 400, and five or more get 300.
        /// </summary>
        public void SetHeight(int numberCards)
        {
            Vector2 oldSize = _cardsRectTransform.sizeDelta;
            
            if(numberCards <= 3) _cardsRectTransform.sizeDelta = new Vector2(oldSize.x, HEIGHT_LOW_CARDS);
            else if(numberCards == 4) _cardsRectTransform.sizeDelta = new Vector2(oldSize.x, HEIGHT_MEDIUM_CARDS);
            else _cardsRectTransform.sizeDelta = new Vector2(oldSize.x, HEIGHT_HIGH_CARDS);
        }

        public void ForceRebuildLayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_cardsRectTransform);
        }

        public void Reset()
        {
            // The layout group is re-enabled first so that the immediate rebuild places the cards
            // within this frame instead of at the next layout pass.
            SetHorizontalLayoutStatus(true);
            ForceRebuildLayout();
        }

        public void SetHorizontalLayoutStatus(bool status)
        {
            _horizontalLayoutGroup.enabled = status;
        }
    }
}
