/*
 * Tracks a combo as a level plus a step from 0 to 3. Adding past step 3 rolls over to the next
 * level, and stepping below 0 rolls back to the previous level. The level is kept between 0 and
 * the maximum passed to the constructor.
 */
namespace Core.UI.Components
{
    public class ComboLevelHandler
    {
        private const int MAX_LEVEL_STEPS = 4;
        public const float MAX_FILL_AMOUNT = 1f;

        public int CurrentLevel { get; private set; }
        public int CurrentStep { get; private set; }
        /// <summary>
        /// Fraction of the bar to show: step 2 gives 2/4 = 0.5. Step 4, which is set only when the
        /// top level is capped, gives a full 1.
        /// </summary>
        public float CurrentStepFillAmount => CurrentStep / ((float)MAX_LEVEL_STEPS);

        private readonly int _maxLevel;

        public ComboLevelHandler(int maxLevel)
        {
            _maxLevel = maxLevel;
            CurrentStep = 0;
        }

        /// <summary>
        /// Stores the values as given with no range check, so restored data must already be within
        /// range.
        /// </summary>
        public void ForceInitialLevel(int level, int step)
        {
            CurrentLevel = level;
            CurrentStep = step;
        }

        /// <summary>
        /// A helper call lowers the combo by one step, so level 1 step 0 becomes level 0 step 3.
        /// Any other call sets the step to 0 and drops a whole level.
        /// </summary>
        public void Reduce(bool calledByHelper)
        {
            if (calledByHelper)
            {
                CurrentStep--;
                HandleCurrentStep();
            }
            else
            {
                CurrentStep = 0;
                ReduceLevel();
            }
        }

        public void Add()
        {
            CurrentStep++;
            HandleCurrentStep();
        }

        private void HandleCurrentStep()
        {
            if (CurrentStep > MAX_LEVEL_STEPS - 1)
            {
                CurrentStep = 0;
                AddLevel();
            }
            else if (CurrentStep < 0)
            {
                CurrentStep = MAX_LEVEL_STEPS - 1;
                ReduceLevel();
            }
        }

        private void ReduceLevel()
        {
            CurrentLevel--;
            OnLevelChanged();
        }

        private void AddLevel()
        {
            CurrentLevel++;
            OnLevelChanged();
        }

        private void OnLevelChanged()
        {
            // Capping at the top sets step 4, so the bar reads full. A further Add overflows to
            // step 0, raises the level and lands here again. Going below level 0 resets to level 0
            // step 0.
            if (CurrentLevel > _maxLevel)
            {
                CurrentLevel = _maxLevel;
                CurrentStep = 4;
            }
            else if (CurrentLevel < 0)
            {
                CurrentLevel = 0;
                CurrentStep = 0;
            }
        }
    }
}
