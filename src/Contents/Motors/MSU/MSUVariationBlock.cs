/*
 * Describes how many buttons a variation uses and what shape they have, and defines the base
 * contract that each variation block implements. InitializeVariation stores the dependencies and
 * the loaded callback before calling the OnVariationInit hook. The default hook invokes the
 * callback at once; overrides do their setup and then call the base to signal readiness. The
 * abstract members are the configuration, generation, statement, help and reset steps that the
 * manager forwards to.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using UnityEngine.Events;

namespace Contents.Motors.MSU
{
    public class ButtonsConfiguration
    {
        public MSUButtonHandler.ButtonType ButtonType { get; }
        public int TotalButtons { get; }

        public ButtonsConfiguration(MSUButtonHandler.ButtonType buttonType, int totalButtons)
        {
            ButtonType = buttonType;
            TotalButtons = totalButtons;
        }

        /// <summary>
        /// Square buttons, as many as given.
        /// </summary>
        public ButtonsConfiguration(int length) : this(MSUButtonHandler.ButtonType.Squared, length)
        {
        }
    }
    
    public abstract class MSUVariationBlock
    {
        /// <summary>
        /// Null until InitializeVariation runs, so the accessors below depend on that call coming
        /// first.
        /// </summary>
        protected MSUDependencies Dependencies { get; private set; }

        protected MSUController MotorController => Dependencies.MotorController;
        protected MSUHelpController HelpController => Dependencies.MotorController.HelpController;
        
        /// <summary>
        /// Reads the controller's current variation on each access, not a value stored in this
        /// block.
        /// </summary>
        public int Variation => Dependencies.MotorController.CurrentVariation;

        private UnityAction _onVariationLoadedCallback;
        
        public void InitializeVariation(MSUDependencies dependencies, UnityAction onVariationLoadedCallback)
        {
            // Both are stored before OnVariationInit, because the hook reads Dependencies and the
            // base hook invokes the callback.
            _onVariationLoadedCallback = onVariationLoadedCallback;
            Dependencies = dependencies;
            OnVariationInit();
        }

        /// <summary>
        /// An override that does not call this base never invokes the loaded callback.
        /// </summary>
        protected virtual void OnVariationInit() => _onVariationLoadedCallback.Invoke();

        public abstract InterfaceConfiguration ConfigureInterface();
        public abstract ButtonsConfiguration ConfigureButtons();
        public abstract BackgroundConfiguration ConfigureBackground();
        public abstract StepsConfiguration ConfigureSteps();
        
        /// <summary>
        /// Fills the given buttons for a new round and returns the correct button's index
        /// (A173VariationBlock returns the index into its button list).
        /// </summary>
        public abstract int Generate(List<MSUButton> buttons);
        
        public abstract StatementText SetStatementText();

        public abstract void Help(bool calledByHelper);
        public abstract void ButtonsHelp(bool calledByHelper);
        public abstract void Reset();
    }
}
