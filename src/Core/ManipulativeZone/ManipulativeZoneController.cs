/*
 * Singleton entry point of the manipulative zone. Awake wires the widget factory, selector, tools,
 * options, canvas, trash and resetter together once, and the public methods then open and close
 * the zone and give access to widgets, tools and options. Open and Close set animator triggers and
 * raise their start events at once, while the canvas's deselect clicks are re-raised through this
 * controller's own DeselectZoneClicked.
 */
using System.Collections.Generic;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using Core.ManipulativeZone.Canvas;
using Core.ManipulativeZone.Configuration;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Modules.Selector.Adapters;
using Core.ManipulativeZone.Resetter;
using Core.ManipulativeZone.Selector;
using Core.ManipulativeZone.Tools;
using Core.ManipulativeZone.Trash;
using Core.UI;
using UnityEngine;

namespace Core.ManipulativeZone
{
    public class ManipulativeZoneController : MonoBehaviour
    {
        /// <summary>
        /// Identifies each widget kind that the factory and the selector work with.
        /// </summary>
        public enum WidgetTypes
        {
            Base10,
            VerticalOperations,
            NumericLine,
            Calculator,
            RandomNumberGenerator,
            AreaMultiplication,
            Geoboard,
            Abacus,
            NumericGrid,
            Painter,
            CityBuilder
        }
        
        /// <summary>
        /// Set by the first instance to wake; any later instance destroys itself.
        /// </summary>
        public static ManipulativeZoneController Instance { get; private set; }

        public Definitions.General.VoidDelegate OpenStarted;
        public Definitions.General.VoidDelegate Opened;
        public Definitions.General.VoidDelegate CloseStarted;
        public Definitions.General.VoidDelegate Closed;
        public Definitions.General.VoidDelegate DeselectZoneClicked;
        
        /// <summary>
        /// These must match trigger parameter names in the Animator; SetAnimatorHashes hashes them
        /// once.
        /// </summary>
        private const string OPEN_MANIPULATIVE_ZONE_TRIGGER_NAME = "open";
        private const string CLOSE_MANIPULATIVE_ZONE_TRIGGER_NAME = "close";

        [Header("Configuration files")]
        [SerializeField] private CourseWidgetsConfigurations _courseWidgetsConfigurations;

        [Header("Serialized fields")]
        [SerializeField] private WidgetSelectorController _widgetSelectorController;
        [SerializeField] private ToolController _toolController;
        [SerializeField] private OptionsController _optionsController;
        [SerializeField] private Canvas.CanvasController _canvasController;
        [SerializeField] private WidgetFactory _widgetFactory;
        [SerializeField] private TrashController _trashController;
        [SerializeField] private WidgetResetter _widgetResetter;
        [SerializeField] private Animator _animator;

        [SerializeField] private bool _exitSceneOnExit;

        private int _openManipulativeZoneTriggerHash;
        private int _closeManipulativeZoneTriggerHash;
        
        private AdapterController _adapterController;

        #region Lifecycle methods

        private void Awake()
        {
            // Destroy only takes effect at the end of the frame, so return at once to keep the
            // duplicate from replacing Instance and initializing.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            
            Initialize();
        }

        #endregion

        #region API methods

        /// <summary>
        /// Applies one activity's configuration to both the widget selector and the options panel,
        /// so both reflect the same widget availability.
        /// </summary>
        public void SetActivityWidgetsConfiguration(ActivityWidgetsConfiguration configuration)
        {
            _widgetSelectorController.SetWidgetAvailability(configuration);
            _optionsController.SetWidgetAvailability(configuration);
        }

        public void Open()
        {
            OpenStarted?.Invoke();
            
            _canvasController.ActivateCanvas();
            
            _animator.SetTrigger(_openManipulativeZoneTriggerHash);
        }
        
        public void Close()
        {
            // With _exitSceneOnExit set, returns after showing the disconnect panel, so
            // CloseStarted, the close trigger and Closed never happen.
            if (_exitSceneOnExit)
            {
                ActivityUI.Instance.DisconnectPanelGO.SetActive(true);
                return;
            }
            
            CloseStarted?.Invoke();
            
            _animator.SetTrigger(_closeManipulativeZoneTriggerHash);
        }

        public void SelectWidget(WidgetTypes widgetType)
        {
            _widgetSelectorController.SelectWidget(widgetType);
        }

        public IWidget GetWidget(WidgetTypes widgetTypes)
        {
            return _widgetFactory.GetWidget(widgetTypes);
        }

        /// <summary>
        /// The cast throws InvalidCastException when the factory returns a widget of another type.
        /// </summary>
        public T GetWidget<T>(WidgetTypes widgetTypes) where T : IWidget
        {
            return (T)_widgetFactory.GetWidget(widgetTypes);
        }

        /// <summary>
        /// Returns the tool controller's live list, not a copy, so it changes whenever tools are
        /// destroyed or issued.
        /// </summary>
        public List<ITool> GetCurrentTools()
        {
            return _toolController.ToolInstances;
        }

        public List<IOption> GetCommonOptions()
        {
            return _optionsController.CommonOptionInstances;
        }

        public void ClearAllWidgets()
        {
            _widgetResetter.ResetAll();
        }

        public void SetResetButtonInteractable(bool isInteractable)
        {
            _widgetResetter.SetResetButtonInteractable(isInteractable);
        }

        #endregion

        #region UI Callbacks

        /// <summary>
        /// Opened is raised only here; Open itself raises OpenStarted, so listeners waiting for the
        /// zone to be fully open depend on this callback.
        /// </summary>
        public void OnOpenAnimationFinished()
        {
            Opened?.Invoke();
        }
        
        /// <summary>
        /// Closed is likewise raised only here, never by Close.
        /// </summary>
        public void OnCloseAnimationFinished()
        {
            Closed?.Invoke();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The factory and the selector are initialized before the components that receive them;
        /// the tool and trash controllers subscribe to the selector's WidgetSelected during their
        /// Initialize calls.
        /// </summary>
        private void Initialize()
        {
            SetAnimatorHashes();

            _widgetFactory.Initialize(_canvasController);
            _widgetSelectorController.Initialize(_widgetFactory, _courseWidgetsConfigurations);
            
            _adapterController = new AdapterController(_widgetSelectorController);
            
            _toolController.Initialize(_widgetSelectorController);
            // ActivityUI.Instance must already be set when this Awake runs.
            _canvasController.Initialize(_widgetSelectorController, _widgetFactory, _toolController, ActivityUI.Instance, _widgetResetter);
            _optionsController.Initialize(_widgetSelectorController, _widgetFactory, _canvasController, _toolController);
            _trashController.Initialize(_widgetSelectorController);
            _widgetResetter.Initialize(_widgetFactory, _canvasController, _optionsController, _toolController);
            
            SetEventListenersMirroring();
        }

        /// <summary>
        /// Hashing once avoids converting the trigger names on every Open or Close.
        /// </summary>
        private void SetAnimatorHashes()
        {
            _openManipulativeZoneTriggerHash =
                Animator.StringToHash(OPEN_MANIPULATIVE_ZONE_TRIGGER_NAME);
            _closeManipulativeZoneTriggerHash =
                Animator.StringToHash(CLOSE_MANIPULATIVE_ZONE_TRIGGER_NAME);
        }

        private void SetEventListenersMirroring()
        {
            // The lambda reads DeselectZoneClicked when the canvas raises its event, so listeners
            // added after Initialize are still reached.
            _canvasController.DeselectZoneClicked += () => { DeselectZoneClicked?.Invoke(); };
        }

        #endregion
    }
}
