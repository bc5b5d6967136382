/*
 * Immutable bundle of the four configurations that describe one statement. The controller builds a
 * new one from the variations manager for each statement it loads.
 */
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MSU
{
    public class MSUStatement
    {
        public ButtonsConfiguration ButtonsConfiguration { get; }
        public StepsConfiguration StepsConfiguration { get; }

        public BackgroundConfiguration BackgroundConfiguration { get; }

        public InterfaceConfiguration InterfaceConfiguration { get; }

        /// <summary>
        /// The values are stored as given; nothing here checks for null.
        /// </summary>
        public MSUStatement(InterfaceConfiguration interfaceConfiguration, ButtonsConfiguration buttonsConfiguration,
            StepsConfiguration stepsConfiguration, BackgroundConfiguration backgroundConfiguration)
        {
            InterfaceConfiguration = interfaceConfiguration;
            ButtonsConfiguration = buttonsConfiguration;
            StepsConfiguration = stepsConfiguration;
            BackgroundConfiguration = backgroundConfiguration;
        }
    }
}
