/*
 * Gives every card the same font size: the smallest one any card currently has. The work runs as a
 * coroutine on the holder and starts one frame later. It reads each card's TextMeshPro font size
 * and then turns auto-sizing off, so the shared size stays fixed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class CardsDeckTextSizer
    {
        private MonoBehaviour _coroutineHolder;

        /// <summary>
        /// Deck stored at call time and read when the coroutine resumes; a second call before then
        /// replaces it for both runs.
        /// </summary>
        private List<CardController> _cards;

        public CardsDeckTextSizer(MonoBehaviour coroutineHolder)
        {
            _coroutineHolder = coroutineHolder;
        }

        public void SetMaxTextSizeForAllCards(List<CardController> cards)
        {
            _cards = cards;
            _coroutineHolder.StartCoroutine(SetMaxTextSizeForAllCardsCoroutine());
        }
        
        private IEnumerator SetMaxTextSizeForAllCardsCoroutine()
        {
            yield return null;
            
            var numberCards = _cards.Count;
            var minFont = GetMinFontSizeFromCards(numberCards);
            ApplyMinFontToCards(numberCards, minFont);
        }

        private float GetMinFontSizeFromCards(int numberCards)
        {
            var minFont = float.MaxValue;
            for (int i = 0; i < numberCards; i++)
            {
                if (minFont > _cards[i].CardContentHandler.Text.fontSize)
                    minFont = _cards[i].CardContentHandler.Text.fontSize;
            }

            return minFont;
        }

        private void ApplyMinFontToCards(int numberCards, float minFont)
        {
            for (int i = 0; i < numberCards; i++)
            {
                _cards[i].CardContentHandler.Text.enableAutoSizing = false;
                _cards[i].CardContentHandler.Text.fontSize = minFont;
            }
        }
    }
}
