/*
 * Shared base for the B18 tag variations. It fixes a one-step, one-help setup with a single
 * statement text id, stores the dependencies, delegates checking and help to the assigned
 * MCDState, and deals card data. Subclasses implement LoadStatement and call SetCards once per
 * pool. ResetStatement undoes the positions they wrote to the asset and then resets the state.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public abstract class B18ParentTagVariations : MCDVariationBlock
    {
        private const int STEPS = 1;
        private const int HELPS = 1;
        private const string TEXT_ID = "S5387";

        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);
        private readonly StatementText _statementText = new StatementText(TEXT_ID);
        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);

        protected B18ParentTagVariations(MCDVariationScriptableObject scriptableObject) : base(scriptableObject)
        {
        }
        public override InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;
        public override StepsConfiguration ConfigureSteps() => _stepsConfiguration;
        public override StatementText SetStatementText() => _statementText;

        /// <summary>
        /// Only stores the dependencies; no cards or tags exist until LoadStatement runs.
        /// </summary>
        public override void InitializeVariation(MCDDependencies dependencies,
            MCDScriptableDependencies scriptableDependencies)
        {
            _dependencies = dependencies;
            _scriptableDependencies = scriptableDependencies;
        }
        
        /// <summary>
        /// Loading writes Left and Right straight onto the ScriptableObject entries, so every entry
        /// is set back to Global here; a stale position would otherwise show up in the next round's
        /// tags and pools.
        /// </summary>
        public override void ResetStatement()
        {
            for (int i = 0; i < _variationScriptable.TagPositions.Length; i++)
            {
                _variationScriptable.TagPositions[i].setPosition = MCDSet.SetPosition.Global;
            }

            _variationState.ResetState();
        }
        public override void HelpAction(int currentStep, bool isLastStep)
        {
            _variationState.HelpAction(currentStep, isLastStep);
        }
        public override bool IsInputOk() => _variationState.IsInputOk();

        /// <summary>
        /// Uses _cards and the state's Sets, so it must run after LoadStatement has created the
        /// cards.
        /// </summary>
        public override void Tutorial()
        {
            _tutorialController = new MCDTutorialController(_cards, _dependencies.TutorialHandController,
                _variationState.Sets, _dependencies.MotorController);
            _tutorialController.StartDragTutorial();
        }

        /// <summary>
        /// Deals totalCards entries from cardsList without repeats: usedCards holds pool indices
        /// already dealt, and each draw is retried until it hits a new one, so totalCards must not
        /// exceed cardsList.Count. Each chosen entry goes onto a random card from GetRandomCard,
        /// together with the CanBePlaced flag set when the pool was built.
        /// </summary>
        protected void SetCards(int totalCards, List<MCDCardScriptable> cardsList, List<int> usedCards)
        {
            for (int i = 0; i < totalCards; i++)
            {
                int rand;
                do
                {
                    rand = UnityEngine.Random.Range(0, cardsList.Count);
                } while (usedCards.Contains(rand));

                MCDCardScriptable card = cardsList[rand];
                _cards[GetRandomCard()].SetCardInfo(card.Sprite, card.SmallSprite, card.Color, card.Tags, card.CanBePlaced);
                usedCards.Add(rand);
            }
        }
    }
}
