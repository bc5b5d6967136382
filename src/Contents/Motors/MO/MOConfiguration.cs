/*
 * Immutable bundle of the interface, steps and background settings for one statement. MOController
 * rebuilds it from the variations manager and then applies each part.
 */
using Contents.Motors.Shared;

namespace Contents.Motors.MO
{
    public class MOConfiguration
    {
        public StepsConfiguration StepsConfiguration { get; }
        public BackgroundConfiguration BackgroundConfiguration { get; }
        public InterfaceConfiguration InterfaceConfiguration { get; }

        public MOConfiguration(InterfaceConfiguration interfaceConfiguration, StepsConfiguration stepsConfiguration,
            BackgroundConfiguration backgroundConfiguration)
        {
            InterfaceConfiguration = interfaceConfiguration;
            StepsConfiguration = stepsConfiguration;
            BackgroundConfiguration = backgroundConfiguration;
        }
    }
}
