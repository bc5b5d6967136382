/*
 * Creates at most one widget instance per type from a serialized list of type and prefab pairs,
 * caching each instance on first request. Widget configurations are read straight from the prefab
 * assets, without creating anything. Initialize must run before GetWidget, because the cache is
 * created there. When creating a widget, the factory asks CanvasController for the parent
 * transform, and CanvasController in turn asks the factory for configurations, so each holds a
 * reference to the other.
 */
using System.Collections.Generic;
using Core.ManipulativeZone.Canvas;
using UnityEngine;

namespace Core.ManipulativeZone.Factory
{
    public class WidgetFactory : MonoBehaviour
    {
        #region Serialized Fields

        /// <summary>
        /// List.Find returns the first match, so when a type is listed twice the first pair wins.
        /// </summary>
        [SerializeField] private List<WidgetTypeAndPrefab> _widgetPrefabs;

        #endregion

        #region Private Properties

        private CanvasController _canvasController;

        /// <summary>
        /// The cache holds one live instance per type; it is filled only by GetWidget.
        /// </summary>
        private Dictionary<ManipulativeZoneController.WidgetTypes, IWidget> _instantiatedWidgets;

        #endregion

        #region Public Methods

        public void Initialize(CanvasController canvasController)
        {
            _canvasController = canvasController;
            _instantiatedWidgets = new Dictionary<ManipulativeZoneController.WidgetTypes, IWidget>();
        }
        
        /// <summary>
        /// The first call for a type creates and caches the instance, and later calls return that
        /// same object.
        /// </summary>
        public IWidget GetWidget(ManipulativeZoneController.WidgetTypes widgetType)
        {
            IWidget instance;
            
            if (_instantiatedWidgets.ContainsKey(widgetType))
            {
                instance = _instantiatedWidgets[widgetType];
            }
            else
            {
                instance = InstantiateWidget(widgetType);
                _instantiatedWidgets[widgetType] = instance;
            }

            return instance;
        }

        /// <summary>
        /// Reads the configuration from the prefab asset via GetComponentInChildren; a missing pair
        /// is logged by FindWidgetTypeAndPrefab.
        /// </summary>
        public WidgetConfiguration GetWidgetConfiguration(ManipulativeZoneController.WidgetTypes widgetType)
        {
            GameObject prefab = FindWidgetTypeAndPrefab(widgetType).Prefab;
            WidgetConfiguration widgetConfigurationFromPrefab = GetIWidgetFromGO(prefab).WidgetConfiguration;
            return widgetConfigurationFromPrefab;
        }

        /// <summary>
        /// Produces one entry per enum value, in enum order; null configurations are logged but
        /// still added, so the count always equals the number of enum values.
        /// </summary>
        public List<WidgetConfiguration> GetAllWidgetConfigurations()
        {
            List<WidgetConfiguration> widgetConfigurations = new List<WidgetConfiguration>();
            
            foreach (ManipulativeZoneController.WidgetTypes widgetType in Extensions.EnumValues<ManipulativeZoneController.WidgetTypes>())
            {
                WidgetConfiguration config = GetWidgetConfiguration(widgetType);
                if (config == null)
                {
                    Debug.LogError("Widget prefab missing configuration file reference");
                }
                widgetConfigurations.Add(config);
            }

            return widgetConfigurations;
        }

        public IEnumerable<IWidget> GetAllInstantiatedWidgets()
        {
            // Dictionary.Values is a live view, so widgets created later show up in an enumeration
            // that has not started yet.
            return _instantiatedWidgets.Values;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The parent is chosen when the widget is created. A widget with a common option is placed
        /// under whichever canvas is current at that moment.
        /// </summary>
        private IWidget InstantiateWidget(ManipulativeZoneController.WidgetTypes widgetType)
        {
            Transform woodPanel = _canvasController.GetCanvasModelForWidget(widgetType).WidgetsParent;
            GameObject widgetAsset = FindWidgetTypeAndPrefab(widgetType).Prefab;
            GameObject instantiatedPrefab = Instantiate(widgetAsset, woodPanel, false);

            return GetIWidgetFromGO(instantiatedPrefab);
        }

        private WidgetTypeAndPrefab FindWidgetTypeAndPrefab(ManipulativeZoneController.WidgetTypes widgetType)
        {
            var widgetTypeAndPrefab = _widgetPrefabs.Find(x => x.WidgetType == widgetType);
            
            if (widgetTypeAndPrefab == null)
            {
                Debug.LogError("WidgetFactory - widget prefab not serialized for widget type :" + widgetType);
            }

            return widgetTypeAndPrefab;
        }
        
        /// <summary>
        /// Returns the first IWidget found on the object or its children.
        /// </summary>
        private IWidget GetIWidgetFromGO(GameObject prefab)
        {
            return prefab.GetComponentInChildren<IWidget>();
        }

        #endregion
        
        /// <summary>
        /// Serializable so that Unity can store and edit the pairs in the _widgetPrefabs list.
        /// </summary>
        [System.Serializable]
        private class WidgetTypeAndPrefab
        {
            #region Serialized Fields

            [SerializeField] private ManipulativeZoneController.WidgetTypes _widgetType;
            [SerializeField] private GameObject _prefab;

            #endregion

            #region Public Properties

            public ManipulativeZoneController.WidgetTypes WidgetType => _widgetType;
            public GameObject Prefab => _prefab;

            #endregion
        }
    }
}
