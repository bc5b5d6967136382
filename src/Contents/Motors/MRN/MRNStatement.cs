/*
 * Immutable snapshot of one statement's settings. The controller builds it from the current
 * variation block and reads it to apply each setting and to tell hyper-step variations apart.
 */
using Contents.Motors.Shared;

namespace Contents.Motors.MRN
{
    public class MRNStatement
    {
        public StepsConfiguration StepsConfiguration { get; }
        public BackgroundConfiguration BackgroundConfiguration { get; }
        public InterfaceConfiguration InterfaceConfiguration { get; }
        
        public MRNInputHandler.InputType InputType { get; }

        public MRNStatement(InterfaceConfiguration interfaceConfiguration,
            StepsConfiguration stepsConfiguration, BackgroundConfiguration backgroundConfiguration, MRNInputHandler.InputType inputType)
        {
            InterfaceConfiguration = interfaceConfiguration;
            StepsConfiguration = stepsConfiguration;
            BackgroundConfiguration = backgroundConfiguration;
            InputType = inputType;
        }
    }
}
