/*
 * Builds a picture-sequence ordering exercise from the prefab arrays in B29Puzzles. Each card gets
 * the prefab at its own index in the current sequence, and that index is also its Weight.
 * Sequences are used in turn: OnVariationInit picks a random start, and each GenerateCards call
 * advances by one, so every sequence appears once before any repeats. Variation 810 blocks the
 * first card; 811 blocks none.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class B29VariationBlock : MOVariationBlock
    {
        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);
        
        private const int STEPS = 2;
        private const int HELPS = 2;
        private const string TEXT_ID = "S5432";

        private readonly StatementText _statementText = new StatementText(TEXT_ID);
        
        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
        
        private readonly Dictionary<int, int> _numberCardsByVariation = new Dictionary<int, int>()
        {
            {810, 3},
            {811, 3},
        };
        
        private Dictionary<int, Action<List<CardData>>> _blockActionsByVariation;
        /// <summary>
        /// One prefab array per sequence. Each array needs at least as many prefabs as there are
        /// cards.
        /// </summary>
        List<GameObject[]> _spritesForSequences;
        /// <summary>
        /// Index of the sequence that the next GenerateCards call uses.
        /// </summary>
        private int _lastRandom;

        protected override void OnVariationInit()
        {
            _spritesForSequences = Resources.B29Puzzles.Initialize();
            
            _blockActionsByVariation = new Dictionary<int, Action<List<CardData>>>()
            {
                {810, BlockFirst}
            };

            _lastRandom = UnityEngine.Random.Range(0, _spritesForSequences.Count);
        }

        public override MOStatement GenerateStatement()
        {
            return new MOStatement(_numberCardsByVariation[VariationNumber], MOCorrector.OrderType.SMALL_TO_BIG, true);
        }

        public override void GenerateCards(List<CardData> cards)
        {
            int numberCards = cards.Count;
            for (int i = 0; i < numberCards; i++)
            {
                // Instantiated as a child of the card's transform, so the prefab moves with the
                // card.
                UnityEngine.Object.Instantiate(_spritesForSequences[_lastRandom][i], cards[i].Transform);
                cards[i].Weight = i;
            }

            if (_blockActionsByVariation.ContainsKey(VariationNumber))
            {
                _blockActionsByVariation[VariationNumber].Invoke(cards);
            }
            
            // Wraps around: with 3 sequences and a start of 2, successive rounds use 2, 0, 1, 2
            // and so on.
            _lastRandom = (_lastRandom + 1) % _spritesForSequences.Count;
        }
        
        public override void GenerateTitle(TitleBoxHandler title) {
            title.SetTitleBoxStatus(false);
        }

        private void BlockFirst(List<CardData> cards)
        {
            cards[0].IsBlocked = true;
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
