/*
 * Builds a size-ordering exercise: every card shows the same sprite from D69Sprites at a different
 * scale, and the cards are ordered by that scale. GenerateCards picks a sprite index that avoids
 * recent picks and reads card 0's rect as the reference size. It then sets each card's sprite,
 * Weight and shrunken rect through SetCardsDataByOrderType and SetCardsData. The scale factor
 * doubles as the Weight, so order is judged by size. The title, statement text and statement all
 * follow the variation's order type.
 */
using System.Collections.Generic;
using UnityEngine;

using Contents.Motors.Shared;

namespace Contents.Motors.MO
{
    public class D69VariationBlock : MOVariationBlock
    {
        /// <summary>
        /// Card count, order type, and whether the first card is blocked, for one variation.
        /// </summary>
        private struct A179Statement {
            private int _numberCards;
            private MOCorrector.OrderType _orderType;
            private bool _block;

            public A179Statement(int numberCards, MOCorrector.OrderType orderType, bool block = false) {
                _numberCards = numberCards;
                _orderType = orderType;
                _block = block;
            }

            public int NumberCards => _numberCards;
            public MOCorrector.OrderType OrderType => _orderType;
            public bool Block => _block;
        }

        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);

        private const int STEPS = 2;
        private const int HELPS = 2;
        
        private const string SMALL_TO_BIG_ID = "S5450";
        private const string BIG_TO_SMALL_ID = "S5451";

        private readonly StatementText _smallToBigStatementText = new StatementText(SMALL_TO_BIG_ID);
        private readonly StatementText _bigToSmallStatementText = new StatementText(BIG_TO_SMALL_ID);

        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
        
        private readonly Dictionary<int, A179Statement> _statementsByVariation = new Dictionary<int, A179Statement>()
        {
            {726, new A179Statement(3, MOCorrector.OrderType.SMALL_TO_BIG, true)},
            {727, new A179Statement(3, MOCorrector.OrderType.SMALL_TO_BIG)},
            {728, new A179Statement(3, MOCorrector.OrderType.BIG_TO_SMALL)},
        };

        /// <summary>
        /// Sprite indexes already used in the current cycle. The top of the stack is the most
        /// recent pick.
        /// </summary>
        private Stack<int> _lastRandoms = new Stack<int>();
        
        protected override void OnVariationInit()
        {
        }

        public override MOStatement GenerateStatement()
        {
            return new MOStatement(_statementsByVariation[VariationNumber].NumberCards,
                _statementsByVariation[VariationNumber].OrderType, true);
        }

        public override void GenerateCards(List<CardData> cards)
        {
            int numberCards = cards.Count;
            int randomSpriteNumber = GetUnrepetitiveRandom(0, Resources.D69Sprites.Sprites.Length);
            float sizeRelation = 1f / numberCards;
            // Read before any resizing, because SetCardsData shrinks card 0's rect first. Every
            // card is scaled from this same reference, which assumes all cards share card 0's
            // size.
            Vector2 originalSizeDelta = cards[0].SpriteRectTransform.rect.size;
            SetCardsDataByOrderType(cards, numberCards, randomSpriteNumber, sizeRelation, originalSizeDelta,
                _statementsByVariation[VariationNumber].OrderType);
            // Blocks index 0, the first card in either order, only when the variation's flag is
            // set (726 only).
            SetBlockedCard(cards, 0);
        }

        private int GetUnrepetitiveRandom(int min, int max)
        {
            int random;
            // On the first call any index is accepted, since there is nothing to avoid yet.
            if (_lastRandoms.Count == 0)
            {
                random = Random.Range(min, max);
                _lastRandoms.Push(random);
                return random;
            }
            
            // Peeked before the possible clear, so the value just used still cannot repeat when a
            // new cycle starts.
            int lastRandom = _lastRandoms.Peek();

            // Compares against max alone, which equals the number of possible values only because
            // min is 0 here. With 3 sprites the picks might be 1, 0, 2; the history is then full
            // and is cleared, and the next pick must be 0 or 1.
            if (_lastRandoms.Count == max)
            {
                _lastRandoms.Clear();
            }
            
            do
            {
                // After the first call this needs at least two possible values, because the draw
                // must differ from the last pick or the loop cannot end.
                random = Random.Range(min, max);
            } while (random == lastRandom || _lastRandoms.Contains(random));
            
            _lastRandoms.Push(random);

            return random;
        }
        
        private void SetCardsDataByOrderType(List<CardData> cards, int numberCards, int randomSpriteNumber, float sizeRelation,
            Vector2 originalSizeDelta, MOCorrector.OrderType orderType)
        {
            // Any other order type leaves the cards untouched.
            if (orderType == MOCorrector.OrderType.SMALL_TO_BIG)
            {
                for (int i = 0; i < numberCards; i++)
                {
                    // Scales grow with the index: with 3 cards they are 1/3 - 0.1, 2/3 - 0.1 and 1
                    // - 0.1, about 0.233, 0.567 and 0.9.
                    float sizeDelta = sizeRelation * (i + 1) - 0.1f;
                    SetCardsData(cards, randomSpriteNumber, sizeDelta, originalSizeDelta, i);
                }
            }
            else if (orderType == MOCorrector.OrderType.BIG_TO_SMALL)
            {
                for (int i = 0; i < numberCards; i++)
                {
                    // Scales shrink with the index: with 3 cards they are about 0.9, 0.567 and
                    // 0.233, the same values reversed.
                    float sizeDelta = 1f - (sizeRelation * i) - 0.1f;
                    SetCardsData(cards, randomSpriteNumber, sizeDelta, originalSizeDelta, i);
                }
            }
        }

        private void SetCardsData(List<CardData> cards, int randomSpriteNumber, float sizeDelta,
            Vector2 originalSizeDelta, int i)
        {
            // The scale is the Weight, so ordering by weight is ordering by drawn size.
            cards[i].Weight = sizeDelta;
            cards[i].Sprite = Resources.D69Sprites.Sprites[randomSpriteNumber];
            // Keeps the sprite's proportions, because only one side of the rect is resized.
            cards[i].PreserveAspect = true;
            SetSpriteRectSize(cards[i].SpriteRectTransform, originalSizeDelta, sizeDelta);
        }
        
        private static void SetSpriteRectSize(RectTransform rectTransform, Vector2 originalSizeDelta,float sizeDelta)
        {
            // Shrinks only the reference rect's shorter side, or the vertical side on a tie. For a
            // 200 by 300 rect at scale 0.9, the width becomes 180 and the height stays as it was.
            if (originalSizeDelta.x < originalSizeDelta.y)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, originalSizeDelta.x * sizeDelta);
            }
            else
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, originalSizeDelta.y * sizeDelta);
            }
        }
        
        private void SetBlockedCard(List<CardData> cards, int blockedCardNumber)
        {
            if (!_statementsByVariation[VariationNumber].Block)
            {
                return;
            }
            
            cards[blockedCardNumber].IsBlocked = true;
        }

        public override void GenerateTitle(TitleBoxHandler title) {
            // Picks the title prefab that matches the order type and instantiates it under the
            // title box's container.
            GameObject titleOrder = _statementsByVariation[VariationNumber].OrderType == MOCorrector.OrderType.SMALL_TO_BIG
                ? Resources.SmallToBigTitle : Resources.BigToSmallTitle;
            Object.Instantiate(titleOrder, title.Container);
        }

        public override void Help(bool isCalledByhelper) {
        }

        public override InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;

        public override BackgroundConfiguration ConfigureBackground() => _backgroundConfiguration;

        public override StepsConfiguration ConfigureSteps() => _stepsConfiguration;

        public override StatementText SetStatementText() {
            return _statementsByVariation[VariationNumber].OrderType == MOCorrector.OrderType.SMALL_TO_BIG 
                ? _smallToBigStatementText : _bigToSmallStatementText;
        }

        public override void Reset() {
        }
    }
}
