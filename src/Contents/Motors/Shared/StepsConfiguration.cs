/*
 * Immutable description of how an applet counts progress: either plain steps with a help count, or
 * hyper steps with per-entry arrays. Each constructor fills only its own mode's properties and
 * sets CompositionType, so the other mode's properties stay at 0 or null.
 */
namespace Contents.Motors.Shared
{
    /// <summary>
    /// Handler que facilita la configuración de Pasos y Ayudas
    /// </summary>
    public class StepsConfiguration
    {
        public enum StepsCompositionType
        {
            Steps,
            HyperSteps
        }
        
        public int Steps { get; }
        public int Helps { get; }

        public int TotalHyperSteps { get; }
        public int[] HyperStepHelps { get; }
        public int[] HyperSteps { get; }

        public StepsCompositionType CompositionType { get; }

        /// <summary>
        /// StepsHandler branches on this to decide which group of properties to read.
        /// </summary>
        public bool IsHyperStepConfiguration => CompositionType == StepsCompositionType.HyperSteps;


        public StepsConfiguration(int totalHyperSteps, int[] hyperSteps, int[] hyperStepHelps)
        {
            TotalHyperSteps = totalHyperSteps;
            HyperSteps = hyperSteps;
            HyperStepHelps = hyperStepHelps;

            CompositionType = StepsCompositionType.HyperSteps;
        }

        public StepsConfiguration(int steps, int helps)
        {
            Steps = steps;
            Helps = helps;

            CompositionType = StepsCompositionType.Steps;
        }
    }
}
