/*
 * Base for MRN variation blocks. Subclasses provide each statement's settings and the puzzle
 * logic. This class stores the dependencies and signals the controller. OnVariationInit reports
 * that the block is ready. Help and OnIncorrectResult raise OnAnimatedActionFinish, and Solve
 * raises OnVariationSolved. The same event instances are reused on every raise.
 */
using Contents.Motors.Shared;
using UnityEngine.Events;

namespace Contents.Motors.MRN
{
    public abstract class MRNVariationBlock
    {
        private readonly OnAnimatedActionFinish _onAnimatedActionFinish = new OnAnimatedActionFinish();

        private readonly OnVariationSolved _onVariationSolved = new OnVariationSolved();
        private UnityAction _onVariationLoadedCallback;

        /// <summary>
        /// Set by InitializeVariation, so it is null before that call.
        /// </summary>
        protected MRNDependencies Dependencies { get; private set; }
        
        protected MRNController MotorController => Dependencies.MotorController;
        public int Variation => Dependencies.MotorController.CurrentVariation;

        public abstract InterfaceConfiguration ConfigureInterface();
        public abstract BackgroundConfiguration ConfigureBackground();
        public abstract MRNInputHandler.InputType ConfigureInput();
        public abstract StepsConfiguration ConfigureSteps();
        public abstract StatementText SetStatementText();

        public void InitializeVariation(MRNDependencies dependencies, UnityAction onVariationLoadedCallback)
        {
            // The callback is stored before OnVariationInit runs, because the base implementation
            // invokes it.
            _onVariationLoadedCallback = onVariationLoadedCallback;
            Dependencies = dependencies;
            OnVariationInit();
        }

        /// <summary>
        /// Overrides must call this base method, or the controller never loads the first statement.
        /// </summary>
        protected virtual void OnVariationInit()
        {            
            _onVariationLoadedCallback.Invoke();
        }
        
        public abstract void OnInputConfigured(MRNInput input);
        public abstract void Generate();
        public abstract bool IsInputCorrect();
        
        /// <summary>
        /// Overrides that animate should call this base method once the animation ends, because the
        /// controller keeps the UI locked until this finish event.
        /// </summary>
        public virtual void OnIncorrectResult()
        {
            TriggerFinishAnimatedEvent();
        }

        public virtual void Help(bool calledByHelper)
        {
            TriggerFinishAnimatedEvent();
        }

        public virtual void Solve()
        {
            Core.EventManager.EventManager.TriggerEvent(_onVariationSolved);
        }

        private void TriggerFinishAnimatedEvent()
        {
            Core.EventManager.EventManager.TriggerEvent(_onAnimatedActionFinish);
        }

        public abstract void Reset();
    }
}
