/*
 * Pushes a StepsConfiguration into the Applet given at construction. It calls the hyper-step
 * method for hyper-step configurations and otherwise calls the separate step and help composition
 * methods.
 */
using Core.Contents;

namespace Contents.Motors.Shared
{
    /// <summary>
    /// Handler que usa la configuración de los Pasos y Ayudas
    /// </summary>
    public class StepsHandler
    {
        private Applet _applet;

        public StepsHandler(Applet applet)
        {
            _applet = applet;
        }

        public void ApplyStepsConfiguration(StepsConfiguration configuration)
        {
            if (configuration.IsHyperStepConfiguration)
            {
                _applet.ChangeHyperStepsComposition(configuration.TotalHyperSteps, configuration.HyperSteps,configuration.HyperStepHelps);
            }
            else
            {
                // Only Steps and Helps are read here, since the hyper-step properties are 0 or
                // null in this mode.
                _applet.ChangeStepComposition(configuration.Steps);
                _applet.ChangeHelpsComposition(configuration.Helps);
            }
        }
    }
}
