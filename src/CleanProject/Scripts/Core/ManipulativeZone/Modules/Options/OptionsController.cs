/*
 * Creates, tracks and destroys the option buttons for the manipulative zone's widgets. Initialize
 * must run first: it stores the collaborators, creates the instance lists, subscribes to widget
 * selection and canvas changes, and builds the common options once. Common options belong to
 * hidden widget instances created here and stay for the object's lifetime, with
 * SetWidgetAvailability enabling each by the activity's allowed widgets. Custom options are
 * rebuilt on every widget selection, after the previous set is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Canvas;
using Core.ManipulativeZone.Configuration;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Selector;
using Core.ManipulativeZone.Tools;

namespace CleanProject.Scripts.Core.ManipulativeZone.Modules.Options
{
    public class OptionsController : MonoBehaviour
    {
        [SerializeField] private Transform _commonOptionsParent;
        [SerializeField] private Transform _customOptionsParent;

        /// <summary>
        /// Rebuilt for each selected widget and emptied by DestroyCurrentCustomOptions.
        /// </summary>
        private List<IOption> _customOptionInstances;
        /// <summary>
        /// Built once in Initialize; this class never destroys these options, and only their
        /// interactability changes afterwards.
        /// </summary>
        private List<IOption> _commonOptionInstances;

        private WidgetSelectorController _widgetSelectorController;
        private CanvasController _canvasController;
        private WidgetFactory _widgetFactory;

        /// <summary>
        /// Hidden widget instances behind the common options, one per Common group, kept so each
        /// can be moved onto a new active canvas.
        /// </summary>
        private List<global::Core.ManipulativeZone.IWidget> _instantiatedCommonWidgets;
        private ToolController _toolController;
        
        public List<global::Core.ManipulativeZone.IWidget> InstantiatedCommonWidgets => _instantiatedCommonWidgets;
        public List<IOption> CommonOptionInstances => _commonOptionInstances;

        public void Initialize(
            WidgetSelectorController widgetSelectorController,
            WidgetFactory widgetFactory,
            CanvasController canvasController,
            ToolController toolController)
        {
            _widgetFactory = widgetFactory;
            _widgetSelectorController = widgetSelectorController;
            _canvasController = canvasController;
            _toolController = toolController;

            _customOptionInstances = new List<IOption>();
            _commonOptionInstances = new List<IOption>();

            _instantiatedCommonWidgets = new List<global::Core.ManipulativeZone.IWidget>();

            // Paired with the unsubscribes in OnDestroy.
            _widgetSelectorController.WidgetSelected += OnWidgetSelected;
            _canvasController.ActiveCanvasChanged += OnActiveCanvasChanged;

            InstantiateCommonOptions(_widgetFactory);
        }

        /// <summary>
        /// Compares groups by reference. Example: toggles A and B in group G and C in group H;
        /// turning A on switches off B only.
        /// </summary>
        public void UnhighlightAllTogglesInGroupExcept(BaseToggleOption clickedToggle)
        {
            foreach (var option in _customOptionInstances)
            {
                BaseToggleOption toggle = option as BaseToggleOption;
                if (toggle != null)
                {
                    if (toggle.ToggleGroup == clickedToggle.ToggleGroup && toggle != clickedToggle)
                    {
                        toggle.SetToggle(false);
                    }
                }
            }
        }

        public void SetWidgetAvailability(ActivityWidgetsConfiguration configuration)
        {
            foreach (var option in _commonOptionInstances)
            {
                bool isWidgetAllowed;
                // A widget type missing from AllowedWidgets leaves isWidgetAllowed false, so its
                // option is disabled.
                configuration.AllowedWidgets.TryGetValue(option.Widget.WidgetConfiguration.WidgetType, out isWidgetAllowed);
                option.SetInteractable(isWidgetAllowed);
            }
        }
        
        public void DestroyCurrentCustomOptions()
        {
            // Runs backwards because DestroyOption removes each entry from this same list; a
            // forward loop would skip every other entry as indices shift.
            for (int i = _customOptionInstances.Count - 1; i >= 0; i--)
            {
                IOption option = _customOptionInstances[i];
                DestroyOption(option);
            }
        }

        /// <summary>
        /// Reads the controllers stored by Initialize, so it relies on Initialize having run.
        /// </summary>
        private void OnDestroy()
        {
            _widgetSelectorController.WidgetSelected -= OnWidgetSelected;
            _canvasController.ActiveCanvasChanged -= OnActiveCanvasChanged;
        }
        
        private void OnWidgetSelected(ManipulativeZoneController.WidgetTypes widgetType, global::Core.ManipulativeZone.IWidget widget)
        {
            // Old custom options go even when the new widget offers none, so a widget not
            // available in the selector leaves the custom area empty.
            DestroyCurrentCustomOptions();

            if (widget.WidgetConfiguration.IsAvailableInSelector)
            {
                InstantiateOptions(widget);
            }
        }

        private void OnActiveCanvasChanged(CanvasModel canvasModel)
        {
            foreach (var instantiatedCommonWidget in _instantiatedCommonWidgets)
            {
                // Each hidden common widget is passed to SetWidgetOnCanvasModel with the new
                // model.
                _canvasController.SetWidgetOnCanvasModel(instantiatedCommonWidget, canvasModel);
            }
        }

        private void InstantiateOptions(global::Core.ManipulativeZone.IWidget widget)
        {
            foreach (OptionGroup optionGroup in 
                     widget.WidgetConfiguration.OptionGroups)
            {
                InstantiateOptionGroup(widget, optionGroup);
            }
        }
        
        private void InstantiateOptionGroup(global::Core.ManipulativeZone.IWidget widget, OptionGroup optionGroup)
        {
            foreach (BaseOption optionPrefab in optionGroup.Options)
            {
                InstantiateOption(widget, optionPrefab, optionGroup);
            }
        }

        private void InstantiateOption(global::Core.ManipulativeZone.IWidget widget, BaseOption optionPrefab, OptionGroup optionGroup)
        {
            // For an unhandled option type, GetTargetParent logs an error and returns null.
            Transform targetParent = GetTargetParent(optionGroup.OptionType);

            // The prefab's root object is cloned rather than the option component, so the whole
            // button hierarchy is copied. worldPositionStays false keeps the prefab's local layout
            // under the new parent.
            GameObject instantiatedOptionObject = Instantiate(optionPrefab.RootGameObject, targetParent, false);
            // The IOption may sit on the root or any child of it.
            IOption optionInstance = instantiatedOptionObject.GetComponentInChildren<IOption>();

            // Any type other than Custom goes to the common list.
            List<IOption> targetInstanceList = optionGroup.OptionType == OptionGroup.OptionTypes.Custom ? 
                _customOptionInstances : _commonOptionInstances;
            targetInstanceList.Add(optionInstance);
            
            // The prefab is passed so a toggle can compare itself with its group's default prefab.
            optionInstance.Init(this, widget, optionGroup, optionPrefab, _toolController);
        }

        private Transform GetTargetParent(OptionGroup.OptionTypes optionType)
        {
            Transform targetParent;
            switch (optionType)
            {
                case OptionGroup.OptionTypes.Custom:
                    targetParent = _customOptionsParent;
                    break;
                case OptionGroup.OptionTypes.Common:
                    targetParent = _commonOptionsParent;
                    break;
                default:
                    Debug.LogError("Unhandled option type: " + optionType);
                    return null;
            }

            return targetParent;
        }

        /// <summary>
        /// One widget instance is created per Common group, so a configuration with two Common
        /// groups gets two widgets, and each widget builds only the Common group it was created for.
        /// </summary>
        private void InstantiateCommonOptions(WidgetFactory widgetFactory)
        {
            foreach (WidgetConfiguration widgetConfiguration in widgetFactory.GetAllWidgetConfigurations())
            {
                foreach (OptionGroup optionGroup in widgetConfiguration.OptionGroups)
                {
                    if (optionGroup.OptionType == OptionGroup.OptionTypes.Common)
                    {
                        // A fresh widget is fetched by type for each Common group. It is hidden at
                        // once and then only backs these options and follows canvas changes.
                        var widget = widgetFactory.GetWidget(widgetConfiguration.WidgetType);
                        _instantiatedCommonWidgets.Add(widget);
                        widget.RootGameObject.SetActive(false);
                        InstantiateOptionGroup(widget, optionGroup);
                    }
                }
            }
        }
        
        private void DestroyOption(IOption optionInstance)
        {
            // The caller does not say which list holds the option, so it is removed from both;
            // removing an absent item does nothing.
            _customOptionInstances.Remove(optionInstance);
            _commonOptionInstances.Remove(optionInstance);
            // Unity destroys the object at the end of the frame, but the option is already out of
            // both lists, so group exclusivity no longer sees it.
            Destroy(optionInstance.RootGameObject);
        }
    }
}
