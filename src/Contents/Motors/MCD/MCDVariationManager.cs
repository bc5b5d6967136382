/*
 * Holds one block per variation id and forwards every round operation to the block chosen for the
 * current round. Init must run first: it stores the dependencies and builds all blocks, each with
 * its own variation asset taken from the scriptable dependencies. InitializeVariation then picks
 * the block keyed by the motor controller's CurrentVariation and passes it the dependencies.
 * SetVariationState, GenerateVariation and the other forwarding members dereference that block, so
 * they need InitializeVariation to have run.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;

namespace Contents.Motors.MCD
{
    public class MCDVariationManager
    {
        //Variations Container
        private Dictionary<int, MCDVariationBlock> _variations;

        private MCDVariationBlock _currentVariation;

        //BASIC OPERATIONS
        //---------------------------------------------------------//
        //Variation general operations 
        private MCDDependencies _dependencies;
        private MCDScriptableDependencies _scriptableDependencies;

        public InterfaceConfiguration ConfigureInterface() => _currentVariation.ConfigureInterface();

        public StepsConfiguration ConfigureSteps() => _currentVariation.ConfigureSteps();

        public void GenerateVariation() => _currentVariation.LoadStatement();

        public void Tutorial() => _currentVariation.Tutorial();

        public StatementText SetStatementText() => _currentVariation.SetStatementText();
        public void HelpAction(int currentStep, bool isLastStep) => _currentVariation.HelpAction(currentStep, isLastStep);

        /// <summary>
        /// Null-conditional, so calling it before any variation is chosen does nothing.
        /// </summary>
        public void ResetStatement() => _currentVariation?.ResetStatement();
          
        public void Init(MCDDependencies dependencies, MCDScriptableDependencies scriptableDependencies)
        {
            _dependencies = dependencies;
            _scriptableDependencies = scriptableDependencies;

            //Dependencies are fill and then the instance is pass
          _variations = new Dictionary<int, MCDVariationBlock>()
            {
                    //TAG BLOCK VARIATIONS
                    { 753, new B18SingleTagVariations(_scriptableDependencies.Variation753)},
                    { 754, new B18SingleTagVariations(_scriptableDependencies.Variation754)},
                    { 755, new B18SingleTagVariations(_scriptableDependencies.Variation755)},
                    { 756, new B18OppositesTagVariations(_scriptableDependencies.Variation756)},
                    { 757, new B18OppositesTagVariations(_scriptableDependencies.Variation757)},
                    { 758, new B18SingleTagVariations(_scriptableDependencies.Variation758)},
                    { 759, new B18MultipleTagVariations(_scriptableDependencies.Variation759)},
                    { 760, new B18MultipleTagVariations(_scriptableDependencies.Variation760)},
                    { 761, new B18MultipleTagVariations(_scriptableDependencies.Variation761)},
                    { 765, new B18MultipleTagVariations(_scriptableDependencies.Variation765)},

                    //CARD TAG BLOCK VARIATIONS
                    { 766, new B18SingleExtraTagVariations(_scriptableDependencies.Variation766) },
                    { 767, new B18SingleExtraTagVariations(_scriptableDependencies.Variation767) },
                    { 768, new B18MultipleExtraTagVariations(_scriptableDependencies.Variation768) },
                    { 769, new B18MultipleExtraTagVariations(_scriptableDependencies.Variation769) },
                    { 770, new B18MultipleExtraTagVariations(_scriptableDependencies.Variation770) },
                    { 771, new B18MultipleExtraTagVariations(_scriptableDependencies.Variation771) },

                    

                };
        }

        /// <summary>
        /// Hands the state to the current block; loading that block needs this state to create its
        /// tags and cards.
        /// </summary>
        public void SetVariationState(MCDState state)
        {
            _currentVariation.SetVariationState(state);
        }

        public MCDController.VariationType GetCurrentVariationType() => _currentVariation.GetCurrentVariationType();

        public void InitializeVariation()
        {
            // An id with no entry makes the dictionary indexer throw KeyNotFoundException.
            _currentVariation = _variations[_dependencies.MotorController.CurrentVariation];

            _currentVariation.InitializeVariation(_dependencies, _scriptableDependencies);
        }
        
        /// <summary>
        /// Returns every registered id as a string, in the dictionary's enumeration order.
        /// </summary>
        public List<string> GetDevtoolVariationIds()
        {
            List<string> currentKeys = new List<string>();
            foreach (KeyValuePair<int, MCDVariationBlock> variationKeyValue in _variations)
            {
                currentKeys.Add(variationKeyValue.Key.ToString());
            }

            return currentKeys;
        }
    }
}
