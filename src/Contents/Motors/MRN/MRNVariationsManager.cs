/*
 * Maps numeric variation ids to variation block instances and forwards each controller call to the
 * block chosen by InitializeVariation. Each id has its own instance, so ids that share a block
 * type do not share state. No forwarding call other than ResetVariation checks for null, so
 * InitializeVariation must run before them.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using UnityEngine.Events;

namespace Contents.Motors.MRN
{
    public class MRNVariationsManager
    {
        private MRNVariationBlock _currentVariation;
        private readonly MRNDependencies _dependencies;

        private readonly Dictionary<int, MRNVariationBlock> _variations = new Dictionary<int, MRNVariationBlock>()
        {
            { 470, new A100VariationBlock() },
            { 480, new A100VariationBlock() },
            { 481, new A100VariationBlock() },
            { 662, new A159_1VariationBlock() },
            { 663, new A159_1VariationBlock() },
            { 719, new A100VariationBlock() },
        };

        public MRNVariationsManager(MRNDependencies dependencies)
        {
            _dependencies = dependencies;
        }

        public void InitializeVariation(UnityAction onVariationLoadedCallback)
        {
            // CurrentVariation must be one of the keys listed above, or the lookup throws
            // KeyNotFoundException.
            _currentVariation = _variations[_dependencies.MotorController.CurrentVariation];
            _currentVariation.InitializeVariation(_dependencies, onVariationLoadedCallback);
        }

        public InterfaceConfiguration ConfigureInterface()
        {
            return _currentVariation.ConfigureInterface();
        }

        public BackgroundConfiguration ConfigureBackground()
        {
            return _currentVariation.ConfigureBackground();
        }

        public MRNInputHandler.InputType ConfigureInput()
        {
            return _currentVariation.ConfigureInput();
        }

        public StepsConfiguration ConfigureSteps()
        {
            return _currentVariation.ConfigureSteps();
        }

        public StatementText SetStatementText()
        {
            return _currentVariation.SetStatementText();
        }

        public void OnInputConfigured(MRNInput input)
        {
            _currentVariation.OnInputConfigured(input);
        }

        public void GenerateVariation()
        {   
            _currentVariation.Generate();
        }

        public bool IsInputCorrect()
        {
            return _currentVariation.IsInputCorrect();
        }

        public void Help(bool calledByHelper)
        {
            _currentVariation.Help(calledByHelper);
        }

        public void Solve()
        {
            _currentVariation.Solve();
        }

        /// <summary>
        /// Only the incorrect handler is called. The controller calls EvaluateInput only after
        /// IsInputCorrect returned false.
        /// </summary>
        public void EvaluateInput()
        {
            _currentVariation.OnIncorrectResult();
        }
        
        public void ResetVariation()
        {
            // The null check makes this a no-op if it is called before a block has been chosen.
            _currentVariation?.Reset();
        }
        
        /// <summary>
        /// The keys are returned as strings in dictionary order, and the controller later parses
        /// the chosen one back with int.Parse.
        /// </summary>
        public List<string> GetDevtoolVariationIds()
        {
            List<string> variationIds = new List<string>();

            foreach (var variation in _variations)
            {
                variationIds.Add(variation.Key.ToString());
            }

            return variationIds;
        }
    }
}
