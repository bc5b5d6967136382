/*
 * Chooses the variation block for the controller's current variation id and forwards each
 * configuration, generation, statement, help and reset call to it. The table maps each id to its
 * own block instance, so ids that share a block type still keep separate state.
 * InitializeVariation must run before the other forwarding calls, because they dereference the
 * selected block. ResetVariation is the exception: it does nothing when no block has been selected
 * yet.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using UnityEngine.Events;

namespace Contents.Motors.MSU
{
    public class MSUVariationsManager
    {
        private readonly MSUDependencies _dependencies;

        /// <summary>
        /// Blocks are built along with the manager, one per id. Several ids use the same class,
        /// each with its own instance.
        /// </summary>
        private readonly Dictionary<int, MSUVariationBlock> _variations = new Dictionary<int, MSUVariationBlock>
        {
            { 695, new D66VariationBlock() },
            { 696, new D66VariationBlock() },
            { 667, new B20VariationBlock() },
            { 668, new B20VariationBlock() },
            { 669, new B20VariationBlock() },
            { 671, new B20VariationBlock() },
            { 672, new B25VariationBlock() },
            { 673, new B25VariationBlock() },
            { 674, new B25VariationBlock() },
            { 675, new B25VariationBlock() },
            { 676, new B25VariationBlock() },
            { 677, new B25VariationBlock() },
            { 678, new B25VariationBlock() },
            { 679, new B25VariationBlock() },
            { 680, new B25VariationBlock() },
            { 681, new B25VariationBlock() },
            { 682, new B25VariationBlock() },
            { 683, new B25VariationBlock() },
            { 684, new B25VariationBlock() },
            { 685, new B25VariationBlock() },
            { 686, new B25VariationBlock() },
            { 687, new B25VariationBlock() },
            { 688, new B25VariationBlock() },
            { 689, new B22VariationBlock() },
            { 713, new B19VariationBlock() },
            { 714, new B19VariationBlock() },
            { 715, new B19VariationBlock() },
            { 716, new B19VariationBlock() },
            { 720, new B26VariationBlock() },
            { 721, new B26VariationBlock() },
            { 722, new B26VariationBlock() },
            { 723, new B26VariationBlock() },
            { 724, new B26VariationBlock() },
            { 725, new B26VariationBlock() },
            { 729, new A173VariationBlock() },
            { 730, new A173VariationBlock() },
            { 731, new A173VariationBlock() },
            { 732, new A173VariationBlock() },
            { 733, new A173VariationBlock() },
            { 734, new A173VariationBlock() },
            { 735, new A173VariationBlock() },
            { 736, new A173VariationBlock() },
            { 737, new A173VariationBlock() },
            { 738, new A173VariationBlock() },
            { 739, new A173VariationBlock() },
            { 740, new D70VariationBlock() },
            { 741, new D70VariationBlock() },
            { 742, new D70VariationBlock() },
            { 774, new B27VariationBlock() },
            { 775, new B27VariationBlock() },
            { 794, new D70VariationBlock() }
        };

        private MSUVariationBlock _currentVariation;

        public MSUVariationsManager(MSUDependencies dependencies) => _dependencies = dependencies;

        public void InitializeVariation(UnityAction onVariationLoadedCallback)
        {
            // An id absent from the table throws KeyNotFoundException before any block is
            // initialized.
            _currentVariation = _variations[_dependencies.MotorController.CurrentVariation];
            // The block, not the manager, invokes onVariationLoadedCallback once its own setup is
            // done.
            _currentVariation.InitializeVariation(_dependencies, onVariationLoadedCallback);
        }

        public InterfaceConfiguration ConfigureInterface() => _currentVariation.ConfigureInterface();
        
        public ButtonsConfiguration ConfigureButtons() => _currentVariation.ConfigureButtons();

        public StepsConfiguration ConfigureSteps() => _currentVariation.ConfigureSteps();

        public BackgroundConfiguration ConfigureBackground() => _currentVariation.ConfigureBackground();

        /// <summary>
        /// Returns whatever index the block's Generate produces for the correct button.
        /// </summary>
        public int GenerateVariation(List<MSUButton> buttons) => _currentVariation.Generate(buttons);
        
        public StatementText SetStatementText() => _currentVariation.SetStatementText();

        public void Help(bool calledByHelper) => _currentVariation.Help(calledByHelper);
        
        public void ButtonsHelp(bool calledByHelper) => _currentVariation.ButtonsHelp(calledByHelper);

        /// <summary>
        /// The null-conditional lets a reset before any InitializeVariation pass without effect.
        /// </summary>
        public void ResetVariation() => _currentVariation?.Reset();
        
        /// <summary>
        /// Lists every registered id as a string, in the dictionary's enumeration order, whether or
        /// not that id is current.
        /// </summary>
        public List<string> GetDevtoolVariationIds()
        {
            var ids = new List<string>();
            foreach (var kvp in _variations) 
                ids.Add(kvp.Key.ToString());
            return ids;
        }
    }
}
