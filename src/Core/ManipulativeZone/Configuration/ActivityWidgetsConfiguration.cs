/*
 * Builds a map from each widget type to whether the current activity may use it. The parameterless
 * constructor allows every enum value. The other constructor copies the availability of each type
 * from the WidgetsInputs flags, one flag per type, through a switch.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Core.ManipulativeZone.Configuration
{
    public class ActivityWidgetsConfiguration
    {
        public Dictionary<ManipulativeZoneController.WidgetTypes, bool> AllowedWidgets { get; private set; }
        
        public ActivityWidgetsConfiguration()
        {
            AllowedWidgets = new Dictionary<ManipulativeZoneController.WidgetTypes, bool>();

            foreach (ManipulativeZoneController.WidgetTypes widgetType in Enum.GetValues(typeof(ManipulativeZoneController.WidgetTypes)))
            {
                AllowedWidgets[widgetType] = true;
            }
        }

        /// <summary>
        /// Creates a fresh dictionary, so the Add calls during conversion start from an empty map.
        /// </summary>
        public ActivityWidgetsConfiguration(UIWidgetsComponent.WidgetsInputs _widgetsInputs)
        {
            AllowedWidgets = new Dictionary<ManipulativeZoneController.WidgetTypes, bool>();

            ConvertWidgetInputsToConfiguration(_widgetsInputs);
        }

        private void ConvertWidgetInputsToConfiguration(UIWidgetsComponent.WidgetsInputs widgetsInputs)
        {
            // Each enumerated type gets exactly one entry, even when the switch does not handle
            // it.
            foreach (ManipulativeZoneController.WidgetTypes widgetType in Extensions.EnumValues<ManipulativeZoneController.WidgetTypes>())
            {
                // Types that the switch below does not handle keep this false value, and an error
                // is logged.
                bool widgetAvailability = false;
                
                switch (widgetType)
                {
                    case ManipulativeZoneController.WidgetTypes.Base10:
                        widgetAvailability = widgetsInputs.Base10;
                        break;
                    case ManipulativeZoneController.WidgetTypes.VerticalOperations:
                        widgetAvailability = widgetsInputs.OperacionsVerticals;
                        break;
                    case ManipulativeZoneController.WidgetTypes.NumericLine:
                        widgetAvailability = widgetsInputs.LiniaNumerica;
                        break;
                    case ManipulativeZoneController.WidgetTypes.Calculator:
                        widgetAvailability = widgetsInputs.Calculator;
                        break;
                    case ManipulativeZoneController.WidgetTypes.RandomNumberGenerator:
                        widgetAvailability = widgetsInputs.RandomNumberGenerator;
                        break;
                    case ManipulativeZoneController.WidgetTypes.AreaMultiplication:
                        widgetAvailability = widgetsInputs.AreaMultiplication;
                        break;
                    case ManipulativeZoneController.WidgetTypes.Geoboard:
                        widgetAvailability = widgetsInputs.Geopla;
                        break;
                    case ManipulativeZoneController.WidgetTypes.Abacus:
                        widgetAvailability = widgetsInputs.Abacus;
                        break;
                    case ManipulativeZoneController.WidgetTypes.NumericGrid:
                        widgetAvailability = widgetsInputs.NumericGrid;
                        break;
                    case ManipulativeZoneController.WidgetTypes.Painter:
                        // Painter is the only inverted mapping: it is available unless
                        // DisableColorPens is true. For example, DisableColorPens set to false
                        // gives Painter true.
                        widgetAvailability = !widgetsInputs.DisableColorPens;
                        break;
                    case ManipulativeZoneController.WidgetTypes.CityBuilder:
                        widgetAvailability = widgetsInputs.CityBuilder;
                        break;
                    default:
                        Debug.LogError("Unhandled widget type at manipulative zone configuration!!");
                        break;
                }

                // Add throws if the same type is yielded twice; the parameterless constructor uses
                // the indexer, which overwrites instead.
                AllowedWidgets.Add(widgetType, widgetAvailability);
            }
        }
    }
}
