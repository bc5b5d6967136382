/*
 * Maps each widget type to an adapter and runs it whenever the selector raises WidgetSelected.
 * Most types get the do-nothing DefaultAdapter; CityBuilder gets its own adapter. The handler is
 * attached in the constructor, so creating the controller is enough to start adapting widgets.
 */
using System.Collections.Generic;
using Core.ManipulativeZone.Selector;

namespace Core.ManipulativeZone.Modules.Selector.Adapters
{
    public class AdapterController
    {
        #region Private Properties
                
        private WidgetSelectorController _widgetSelectorController;
        private readonly Dictionary<ManipulativeZoneController.WidgetTypes, IAdaptable> _adapters;

        #endregion
        
        #region Contructors

        public AdapterController(WidgetSelectorController widgetSelectorController)
        {
            // Every widget type needs an entry here. A type missing from the map makes the indexer
            // in AdaptWidget throw KeyNotFoundException, because the ?. operator only guards
            // against null values.
            _adapters = new Dictionary<ManipulativeZoneController.WidgetTypes, IAdaptable>()
            {
                {ManipulativeZoneController.WidgetTypes.Abacus,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.Base10,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.Calculator,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.Geoboard,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.Painter,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.AreaMultiplication,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.CityBuilder,new CityBuilderAdapter()},
                {ManipulativeZoneController.WidgetTypes.NumericGrid,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.NumericLine,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.VerticalOperations,new DefaultAdapter()},
                {ManipulativeZoneController.WidgetTypes.RandomNumberGenerator,new DefaultAdapter()},
            };
            
            _widgetSelectorController = widgetSelectorController;
            // This handler is attached to WidgetSelected, not to PreWidgetSelected, which is the
            // event CanvasController uses for canvas switching.
            _widgetSelectorController.WidgetSelected += AdaptWidget;
        }

        #endregion

        #region Private Methods
        
        private void AdaptWidget(ManipulativeZoneController.WidgetTypes widgetType, IWidget widget)
        {
            _adapters[widgetType]?.Adapt(widget);
        }

        #endregion
    }
}
