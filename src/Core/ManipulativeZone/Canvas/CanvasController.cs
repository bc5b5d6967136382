/*
 * Controls which of three canvases (single-widget, multi-widget, 3D) is visible, places widgets
 * under the right one, and plays the side-panel animations. Initialize must run first. It
 * subscribes to the selector, the tool controller and the resetter, builds the three CanvasModel
 * instances, makes the multi-widget canvas current and caches the animator trigger hashes. When
 * the selector raises PreWidgetSelected, the widget type is mapped to a canvas through the
 * factory's configuration, and that canvas becomes current. Every widget selected so far is then
 * shown or hidden according to that canvas's DisablesWidgetsOnSelect flag. DeactivateAllCanvas
 * clears the current canvas, and ActivateCanvas() later restores the multi canvas.
 */
using System.Collections.Generic;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Resetter;
using Core.ManipulativeZone.Selector;
using Core.ManipulativeZone.Tools;
using Core.UI;
using static Definitions.General;
using UnityEngine;

namespace Core.ManipulativeZone.Canvas
{
    public class CanvasController : MonoBehaviour
    {
        #region Delegates 

        /// <summary>
        /// Subscribers receive the model that has just become current, after the previous one was
        /// deactivated.
        /// </summary>
        public delegate void ActiveCanvasChangedDelegate(CanvasModel canvasModel);

        #endregion
        
        #region Public Events

        /// <summary>
        /// This is a public field rather than an event, so outside code can also assign or invoke
        /// it directly.
        /// </summary>
        public VoidDelegate DeselectZoneClicked;
        public event ActiveCanvasChangedDelegate ActiveCanvasChanged;

        #endregion
        
        #region Enums

        /// <summary>
        /// GetCanvasModelForWidget reads this value from a widget's configuration to pick the
        /// canvas model.
        /// </summary>
        public enum WidgetCanvasTypes
        {
            SingleWidget,
            MultiWidget,
            Widget3D,
        }

        #endregion
        
        #region Private Constants

        /// <summary>
        /// These strings must match the trigger parameters of the Animator controller; they are
        /// hashed once in SetAnimatorHashes.
        /// </summary>
        private const string RETRACT_LEFT_SIDE_TRIGGER_NAME = "ContractLeft";
        private const string RETRACT_RIGHT_SIDE_TRIGGER_NAME = "ContractRight";
        private const string EXPAND_LEFT_SIDE_TRIGGER_NAME = "ExpandLeft";
        private const string EXPAND_RIGHT_SIDE_TRIGGER_NAME = "ExpandRight";

        #endregion
        
        #region Serialized Fields

        [SerializeField] private GameObject _singleWidgetCanvas;
        [SerializeField] private GameObject _multiWidgetCanvas;
        [SerializeField] private Animator _animator;

        #endregion
        
        #region Private Properties

        private WidgetSelectorController _widgetSelectorController;
        private CanvasModel _singleCanvasModel;
        private CanvasModel _multiCanvasModel;
        private CanvasModel _3dCanvasModel;
        /// <summary>
        /// The canvas that is visible now; it is null before Initialize and after
        /// DeactivateAllCanvas.
        /// </summary>
        private CanvasModel _currentCanvasModel;
        private WidgetFactory _widgetFactory;
        /// <summary>
        /// Holds every widget passed to OnPreWidgetSelected, with no duplicates and across all
        /// canvases; this class only ever adds to it.
        /// </summary>
        private List<IWidget> _selectedWidgets;
        private ToolController _toolController;
        private WidgetResetter _widgetResetter;
        private int _retractLeftSideTriggerHash;
        private int _retractRightSideTriggerHash;
        private int _expandLeftSideTriggerHash;
        private int _expandRightSideTriggerHash;
        /// <summary>
        /// Set only when the resetter popup hid a 3D canvas that was active, so closing the popup
        /// restores the canvas only in that case.
        /// </summary>
        private bool _is3dCanvasDisabledByResetter;
        
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Must be called once before any other member; activityUI is used only to supply the
        /// parent object of the 3D canvas.
        /// </summary>
        public void Initialize(WidgetSelectorController widgetSelectorController, WidgetFactory widgetFactory, ToolController toolController, ActivityUI activityUI, WidgetResetter widgetResetter)
        {
            _toolController = toolController;
            _widgetFactory = widgetFactory;
            _widgetSelectorController = widgetSelectorController;
            _widgetResetter = widgetResetter;

            _widgetSelectorController.PreWidgetSelected += OnPreWidgetSelected;
            _toolController.OpenPanelClicked += OnToolOpenPanelClicked;
            _toolController.ClosePanelClicked += OnToolClosePanelClicked;
            _widgetSelectorController.OpenPanelClicked += OnSelectorOpenPanelClicked;
            _widgetSelectorController.ClosePanelClicked += OnSelectorClosePanelClicked;
            _widgetResetter.Opened += OnWidgetResetterOpened;
            _widgetResetter.Closed += OnWidgetResetterClosed;
            // The flags are (disablesWidgetsOnSelect, allowsCommonWidgets). The single canvas
            // shows one widget and accepts common widgets, the multi canvas keeps all widgets
            // shown and accepts them, and the 3D canvas shows one widget and refuses them.
            _singleCanvasModel = new CanvasModel(_singleWidgetCanvas, true, true);
            _multiCanvasModel = new CanvasModel(_multiWidgetCanvas, false, true);
            _3dCanvasModel = new CanvasModel(activityUI.Widgets3DParent, true, false);
            _selectedWidgets = new List<IWidget>();
            
            // _currentCanvasModel is still null here, so this counts as a change and raises
            // ActiveCanvasChanged; handlers subscribed after Initialize miss it.
            ActivateCanvas(_multiCanvasModel);
            SetAnimatorHashes();
        }

        /// <summary>
        /// Hides the 3D canvas while the reset popup is open, and records that it did so.
        /// </summary>
        private void OnWidgetResetterOpened()
        {
            if (_3dCanvasModel.IsActive)
            {
                _3dCanvasModel.Deactivate();
                _is3dCanvasDisabledByResetter = true;
            }
        }
        
        /// <summary>
        /// Reactivates only what the resetter hid; a 3D canvas that was already inactive when the
        /// popup opened stays inactive.
        /// </summary>
        private void OnWidgetResetterClosed()
        {
            if (_is3dCanvasDisabledByResetter)
            {
                _3dCanvasModel.Activate();
                _is3dCanvasDisabledByResetter = false;
            }
        }

        /// <summary>
        /// Does nothing while any canvas is current; after DeactivateAllCanvas it brings back the
        /// multi canvas.
        /// </summary>
        public void ActivateCanvas()
        {
            if (_currentCanvasModel == null)
            {
                ActivateCanvas(_multiCanvasModel);
            }
        }

        /// <summary>
        /// Resolves the canvas in this order. An unknown configuration logs an error and falls back
        /// to the single canvas. A configuration with a common option keeps the current canvas.
        /// Otherwise CanvasType is mapped directly, so Widget3D with no common option returns the
        /// 3D model.
        /// </summary>
        public CanvasModel GetCanvasModelForWidget(ManipulativeZoneController.WidgetTypes widgetType)
        {
            WidgetConfiguration widgetConfiguration = _widgetFactory.GetWidgetConfiguration(widgetType);

            if (widgetConfiguration == null)
            {
                Debug.LogError("Unknown widget: " + widgetType);
                return _singleCanvasModel;
            }

            if (widgetConfiguration.HasAtLeastACommonOption())
            {
                // Returns whatever canvas is current, which is null after DeactivateAllCanvas.
                return _currentCanvasModel;
            }
            
            switch (widgetConfiguration.CanvasType)
            {
                case WidgetCanvasTypes.SingleWidget:
                    return _singleCanvasModel;
                case WidgetCanvasTypes.MultiWidget:
                    return _multiCanvasModel;
                case WidgetCanvasTypes.Widget3D:
                    return _3dCanvasModel;
                default:
                    Debug.LogError("Unknown canvas type: " + widgetConfiguration.CanvasType);
                    return _singleCanvasModel;
            }
        }

        public void OnDeselectZoneClicked()
        {
            // Does nothing when no handler is attached.
            DeselectZoneClicked?.Invoke();
        }

        /// <summary>
        /// Reparents only onto canvases that allow common widgets, which are the single and multi
        /// canvases, so on the 3D canvas the call has no effect. Passing false keeps the widget's
        /// local position, rotation and scale.
        /// </summary>
        public void SetWidgetOnCanvasModel(IWidget commonWidget, CanvasModel canvasModel)
        {
            if (canvasModel.AllowsCommonWidgets)
            {
                commonWidget.RootGameObject.transform.SetParent(canvasModel.WidgetsParent, false);
            }
        }

        /// <summary>
        /// The null-conditional calls let this run before Initialize. Clearing the current model
        /// means the next activation is always treated as a change. This method does not raise
        /// ActiveCanvasChanged.
        /// </summary>
        public void DeactivateAllCanvas()
        {
            _multiCanvasModel?.Deactivate();
            _singleCanvasModel?.Deactivate();
            _3dCanvasModel?.Deactivate();
            _currentCanvasModel = null;
        }

        #endregion

        #region Unity Callbacks
        
        /// <summary>
        /// Removes the same seven handlers that Initialize added, so publishers that live longer do
        /// not call into a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            _widgetSelectorController.PreWidgetSelected -= OnPreWidgetSelected;
            _toolController.OpenPanelClicked -= OnToolOpenPanelClicked;
            _toolController.ClosePanelClicked -= OnToolClosePanelClicked;
            _widgetSelectorController.OpenPanelClicked -= OnSelectorOpenPanelClicked;
            _widgetSelectorController.ClosePanelClicked -= OnSelectorClosePanelClicked;
            _widgetResetter.Opened -= OnWidgetResetterOpened;
            _widgetResetter.Closed -= OnWidgetResetterClosed;
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Does nothing when the model is already current, so selecting several widgets on the same
        /// canvas raises ActiveCanvasChanged only once.
        /// </summary>
        private void ActivateCanvas(CanvasModel newCanvasModel)
        {
            if (newCanvasModel != _currentCanvasModel)
            {
                _currentCanvasModel?.Deactivate();
                newCanvasModel.Activate();

                _currentCanvasModel = newCanvasModel;
                ActiveCanvasChanged?.Invoke(_currentCanvasModel);
            }
        }

        /// <summary>
        /// Example: Base10 and Calculator have both been selected before, and Calculator is
        /// selected again. On the single or 3D canvas only Calculator stays active; on the multi
        /// canvas both are active. Because the list spans all canvases, widgets on other canvases
        /// are toggled too.
        /// </summary>
        private void OnPreWidgetSelected(ManipulativeZoneController.WidgetTypes widgetType, IWidget selectedWidget)
        {
            CanvasModel newCanvasModel = GetCanvasModelForWidget(widgetType);
            ActivateCanvas(newCanvasModel);

            // The scale from the widget's configuration is reapplied on every selection, which
            // overrides any scale set since.
            selectedWidget.RootGameObject.transform.localScale = selectedWidget.WidgetConfiguration.CustomScale;

            if (!_selectedWidgets.Contains(selectedWidget))
            {
                _selectedWidgets.Add(selectedWidget);
            }

            if (newCanvasModel.DisablesWidgetsOnSelect)
            {
                foreach (var widget in _selectedWidgets)
                {
                    bool isSelected = widget == selectedWidget;
                    widget.RootGameObject.SetActive(isSelected);
                }
            }
            else
            {
                foreach (var widget in _selectedWidgets)
                {
                    widget.RootGameObject.SetActive(true);
                }
            }
        }
        
        /// <summary>
        /// Cached hashes let SetTrigger skip hashing the strings on every call.
        /// </summary>
        private void SetAnimatorHashes()
        {
            _expandLeftSideTriggerHash = Animator.StringToHash(EXPAND_LEFT_SIDE_TRIGGER_NAME);
            _expandRightSideTriggerHash = Animator.StringToHash(EXPAND_RIGHT_SIDE_TRIGGER_NAME);
            _retractLeftSideTriggerHash = Animator.StringToHash(RETRACT_LEFT_SIDE_TRIGGER_NAME);
            _retractRightSideTriggerHash = Animator.StringToHash(RETRACT_RIGHT_SIDE_TRIGGER_NAME);
        }
        
        /// <summary>
        /// The selector panel handlers fire the right-side triggers (retract on open, expand on
        /// close), and the tool panel handlers below do the same for the left side.
        /// </summary>
        private void OnSelectorOpenPanelClicked()
        {
            _animator.SetTrigger(_retractRightSideTriggerHash);
        }
        
        private void OnSelectorClosePanelClicked()
        {
            _animator.SetTrigger(_expandRightSideTriggerHash);
        }

        private void OnToolOpenPanelClicked()
        {
            _animator.SetTrigger(_retractLeftSideTriggerHash);
        }
        
        private void OnToolClosePanelClicked()
        {
            _animator.SetTrigger(_expandLeftSideTriggerHash);
        }
        
        #endregion
    }
}
