/*
 * Immutable pair holding the interface and steps configuration for one statement. MCDController
 * builds a new one for each statement and applies the two parts separately.
 */
using UnityEngine;
using Contents.Motors.Shared;

namespace Contents.Motors.MCD
{
    public class MCDStatement
    {
        public StepsConfiguration StepsConfiguration { get; }
        public InterfaceConfiguration InterfaceConfiguration { get; }
        public MCDStatement(InterfaceConfiguration interfaceConfiguration,StepsConfiguration stepsConfiguration)

        {
            InterfaceConfiguration = interfaceConfiguration;
            StepsConfiguration = stepsConfiguration;
        }
    }
}
