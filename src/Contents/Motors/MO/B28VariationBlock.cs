/*
 * Builds a picture-puzzle ordering exercise: the cards are the pieces of one puzzle set, ordered
 * from the first piece to the last. OnVariationInit prepares the shared B28Puzzles asset. It also
 * maps two variations to a blocking rule: 781 blocks the first card and 783 blocks a random one,
 * while 782 and 784 block none. GenerateCards takes a set with as many pieces as there are cards
 * and then applies the variation's rule.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class B28VariationBlock : MOVariationBlock
    {
        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);

        private const int STEPS = 2;
        private const int HELPS = 2;
        private const string TEXT_ID = "S5433";

        private readonly StatementText _statementText = new StatementText(TEXT_ID);
        
        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
        
        private readonly Dictionary<int, int> _numberCardsByVariation = new Dictionary<int, int>()
        {
            {781, 3},
            {782, 3},
            {783, 5},
            {784, 5}
        };
        
        /// <summary>
        /// Built in OnVariationInit rather than at the declaration, because its values are instance
        /// methods, which a field initializer cannot reference.
        /// </summary>
        private Dictionary<int, Action<List<CardData>>> _blockActionsByVariation;

        protected override void OnVariationInit()
        {
            // Groups the asset's sets so that GetPuzzleSprites can look them up by piece count.
            Resources.B28Puzzles.Initialize();
            
            _blockActionsByVariation = new Dictionary<int, Action<List<CardData>>>()
            {
                {781, BlockFirst},
                {783, BlockRandom}
            };
        }

        public override MOStatement GenerateStatement()
        {
            return new MOStatement(_numberCardsByVariation[VariationNumber], MOCorrector.OrderType.SMALL_TO_BIG, true);
        }

        public override void GenerateCards(List<CardData> cards)
        {
            int numberCards = cards.Count;
            // Null when no set has exactly numberCards pieces, in which case the loop below
            // throws.
            Sprite[] puzzleSprites = Resources.B28Puzzles.GetPuzzleSprites(numberCards);

            for (int i = 0; i < numberCards; i++)
            {
                cards[i].Sprite = puzzleSprites[i];
                // Weight is the piece's position in its set, which matches the fixed SMALL_TO_BIG
                // order of the statement.
                cards[i].Weight = i;
            }

            // Runs after the weights are set. Variations missing from the map leave every card
            // unblocked.
            if (_blockActionsByVariation.ContainsKey(VariationNumber))
            {
                _blockActionsByVariation[VariationNumber].Invoke(cards);
            }
        }
        
        public override void GenerateTitle(TitleBoxHandler title) {
            title.SetTitleBoxStatus(false);
        }

        private void BlockFirst(List<CardData> cards)
        {
            cards[0].IsBlocked = true;
        }

        private void BlockRandom(List<CardData> cards)
        {
            // Written as UnityEngine.Random because System is also imported, which would make a
            // bare Random ambiguous.
            int randomCard = UnityEngine.Random.Range(0, cards.Count);
            cards[randomCard].IsBlocked = true;
        }

        public override void Help(bool isCalledByHelper) {
        }

        public override InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;

        public override BackgroundConfiguration ConfigureBackground() => _backgroundConfiguration;

        public override StepsConfiguration ConfigureSteps() => _stepsConfiguration;

        public override StatementText SetStatementText() => _statementText;

        public override void Reset() {
        }
    }
}
