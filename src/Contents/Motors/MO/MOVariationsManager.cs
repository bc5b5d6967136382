/*
 * Maps each variation id to its own MOVariationBlock and forwards every game request to the block
 * chosen for the controller's current variation. InitializeVariation must run before the
 * forwarding methods; until then _currentVariation is null, and only ResetVariation tolerates
 * that. Blocks are created once with the manager, so any state a block keeps, such as A178's
 * alternating parity, lives per id and survives re-initialisation of the same id.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using Core.UI.TutorialHand;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class MOVariationsManager
    {
        // PRIVATE VARIABLES
        private MOVariationBlock _currentVariation;
        /// <summary>
        /// Ids of the same family still get separate instances, and each block reads
        /// VariationNumber to pick its data; a new A178 id therefore also needs an entry in that
        /// block's statement table.
        /// </summary>
        private readonly Dictionary<int, MOVariationBlock> _variations = new Dictionary<int, MOVariationBlock>

        {
            {(int)VariationId.B24_REFERENCE1, new B24VariationBlock()},
            {(int)VariationId.B24_REFERENCE2, new B24VariationBlock()},
            {(int)VariationId.B24_REFERENCE3, new B24VariationBlock()},
            {(int)VariationId.D69_REFERENCE1, new D69VariationBlock()},
            {(int)VariationId.D69_REFERENCE2, new D69VariationBlock()},
            {(int)VariationId.D69_REFERENCE3, new D69VariationBlock()},
            {(int)VariationId.B28_REFERENCE1, new B28VariationBlock()},
            {(int)VariationId.B28_REFERENCE2, new B28VariationBlock()},
            {(int)VariationId.B28_REFERENCE3, new B28VariationBlock()},
            {(int)VariationId.B28_REFERENCE4, new B28VariationBlock()},
            {(int)VariationId.A178_VARIATION_A, new A178VariationBlock()},
            {(int)VariationId.A178_VARIATION_B, new A178VariationBlock()},
            {(int)VariationId.A178_VARIATION_C, new A178VariationBlock()},
            {(int)VariationId.A178_VARIATION_D, new A178VariationBlock()},
            {(int)VariationId.A178_VARIATION_E, new A178VariationBlock()},
            {(int)VariationId.A178_VARIATION_F, new A178VariationBlock()},
            {(int)VariationId.A178_VARIATION_G, new A178VariationBlock()},
            {(int)VariationId.A178_VARIATION_H, new A178VariationBlock()},
            {(int)VariationId.A178_VARIATION_A_MIRROR, new A178VariationBlock()},
            {(int)VariationId.B29_VARIATION_A, new B29VariationBlock()},
            {(int)VariationId.B29_VARIATION_B, new B29VariationBlock()},
            {(int)VariationId.A179_VARIATION_A, new A179VariationBlock()},
            {(int)VariationId.A179_VARIATION_B, new A179VariationBlock()},
            {(int)VariationId.A179_VARIATION_C, new A179VariationBlock()},
            {(int)VariationId.A179_VARIATION_D, new A179VariationBlock()},
            {(int)VariationId.A179_VARIATION_E, new A179VariationBlock()},
            {(int)VariationId.A179_VARIATION_F, new A179VariationBlock()},
            {(int)VariationId.A179_VARIATION_G, new A179VariationBlock()},
            {(int)VariationId.A179_VARIATION_H, new A179VariationBlock()},
            {(int)VariationId.A179_VARIATION_I, new A179VariationBlock()}
        };
        private readonly MOController _controller;

        public MOVariationsManager(MOController controller)
        {
            _controller = controller;
        }

        public void InitializeVariation()
        {
            // Throws KeyNotFoundException when the current id has no entry; the lookup runs on
            // every call, so changing CurrentVariation and calling again switches blocks.
            _currentVariation = _variations[_controller.CurrentVariation];
            // Runs the block's own setup, such as loading sprite components, each time the
            // variation is initialised.
            _currentVariation.InitializeVariation(_controller);
        }

        public InterfaceConfiguration ConfigureInterface()
        {
            return _currentVariation.ConfigureInterface();
        }

        public StepsConfiguration ConfigureSteps()
        {
            return _currentVariation.ConfigureSteps();
        }

        public BackgroundConfiguration ConfigureBackground()
        {
            return _currentVariation.ConfigureBackground();
        }

        public MOStatement GenerateStatement()
        {
            return _currentVariation.GenerateStatement();
        }

        public void GenerateCards(List<CardData> cards)
        {
            _currentVariation.GenerateCards(cards);
        }

        public void GenerateTitle(TitleBoxHandler title)
        {
            _currentVariation.GenerateTitle(title);
        }

        public StatementText SetStatementText()
        {
            return _currentVariation.SetStatementText();
        }

        public void Help(bool isCalledByHelper)
        {
            _currentVariation.Help(isCalledByHelper);
        }

        public void ResetVariation()
        {
            // Null-conditional, so a reset before any variation was initialised does nothing.
            _currentVariation?.Reset();
        }
        
        /// <summary>
        /// Returns every registered id as a decimal string, in the dictionary's enumeration order.
        /// </summary>
        public List<string> GetDevtoolVariationIds()
        {
            List<string> variationIds = new List<string>();
            foreach (KeyValuePair<int,MOVariationBlock> keyValueVariation in this._variations)
            {
                variationIds.Add(keyValueVariation.Key.ToString());
            }
            return variationIds;
        }
    }
}
