/*
 * Builds one selector button for each widget configuration that is marked available in the
 * selector, placing widgets the course does not disable first, and keeps those buttons in a list
 * that later calls walk through. Initialize connects the panel to the course panel's animation
 * events: the start of an animation turns buttons and wheel scrolling off, and its end turns them
 * back on. It also connects to the zone's Opened event, which scrolls the list back to the top.
 * SetAvailability passes an activity's widget configuration to every button, and OnDestroy
 * detaches all three handlers.
 */
using Core.ManipulativeZone;
using Core.ManipulativeZone.Configuration;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Selector;
using Definitions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CleanProject.Scripts.Core.ManipulativeZone.Modules.Selector
{
    public class CourseWidgetsPanel : MonoBehaviour
    {
        public CourseWidgetsConfiguration CourseWidgetsConfiguration => _courseWidgetConfiguration;

        [SerializeField] private Transform _widgetButtonsParent;
        [SerializeField] private WidgetButton _widgetButtonPrefab;
        [SerializeField] private ScrollRect _scrollRect;

        private List<WidgetButton> _widgetButtonInstances;
        private WidgetFactory _factory;
        private CourseWidgetsConfiguration _courseWidgetConfiguration;
        private CoursePanelController _coursePanelController;

        /// <summary>
        /// Must run before SetAvailability or OnDestroy, because it creates the button list and
        /// stores the controller those methods use.
        /// </summary>
        public void Initialize(CoursePanelController coursePanelController, WidgetSelectorController widgetSelectorController,
            CourseWidgetsConfiguration courseWidgetConfiguration, WidgetFactory factory)
        {
            _coursePanelController = coursePanelController;
            _courseWidgetConfiguration = courseWidgetConfiguration;
            _widgetButtonInstances = new List<WidgetButton>();

            var widgetConfigurations = factory.GetAllWidgetConfigurations();
            // The comparer reads _courseWidgetConfiguration, so the assignment above has to come
            // first. Since false sorts before true, widgets not in DisabledWidgets come first;
            // List.Sort is not stable, so the order inside each group may change.
            widgetConfigurations.Sort(OrderByCourseAvailability);
            foreach (var widgetConfiguration in widgetConfigurations)
            {
                // Configurations hidden from the selector get no button; the remaining buttons are
                // created in sorted order.
                if(widgetConfiguration.IsAvailableInSelector == false)
                    continue;
                
                var widgetButtonInstance = _widgetButtonPrefab.gameObject.InstantiateAndGet<WidgetButton>(_widgetButtonsParent);
                _widgetButtonInstances.Add(widgetButtonInstance);
                
                widgetButtonInstance.Initialize(widgetSelectorController, courseWidgetConfiguration, widgetConfiguration);
            }

            _coursePanelController.OnAnimationStart += SetWidgetsInteractabilityFalse;
            _coursePanelController.OnAnimationEnd += SetWidgetsInteractabilityTrue;
            // This subscription is removed in OnDestroy, like the two animation handlers
            // above.
            ManipulativeZoneController.Instance.Opened += SnapScroll;
        }

        /// <summary>
        /// Relies on Initialize having created _widgetButtonInstances.
        /// </summary>
        public void SetAvailability(ActivityWidgetsConfiguration activityWidgetsConfiguration)
        {
            foreach (var widgetButton in _widgetButtonInstances)
            {
                widgetButton.SetAvailability(activityWidgetsConfiguration);
            }
        }

        protected void OnDestroy()
        {
            _coursePanelController.OnAnimationStart -= SetWidgetsInteractabilityFalse;
            _coursePanelController.OnAnimationEnd -= SetWidgetsInteractabilityTrue;
            ManipulativeZoneController.Instance.Opened -= SnapScroll;
        }
        
        /// <summary>
        /// Example: if x is disabled and y is not, true.CompareTo(false) returns 1, so x goes after
        /// y; two widgets with the same status compare as 0.
        /// </summary>
        private int OrderByCourseAvailability(WidgetConfiguration x, WidgetConfiguration y)
        {
            return _courseWidgetConfiguration.DisabledWidgets.Contains(x.WidgetType)
                .CompareTo(_courseWidgetConfiguration.DisabledWidgets.Contains(y.WidgetType));
        }

        private void SetWidgetsInteractabilityFalse()
        {
            SetAllButtonInteractability(false);
            
            // Zero sensitivity stops scroll-wheel input while the animation plays.
            _scrollRect.scrollSensitivity = 0.0f;
        }

        private void SetWidgetsInteractabilityTrue()
        {
            SetAllButtonInteractability(true);
            
            // Restores a fixed 45 rather than the earlier value, so any other sensitivity set on
            // the ScrollRect is replaced after the first animation.
            _scrollRect.scrollSensitivity = 45;
        }

        private void SetAllButtonInteractability(bool interactability)
        {
            for (int i = 0; i < _widgetButtonInstances.Count; i++)
            {
                _widgetButtonInstances[i].SetInteractable(interactability);
            }
        }

        private void SnapScroll()
        {
            // In a vertical ScrollRect, 1 is the top of the content.
            _scrollRect.verticalNormalizedPosition = 1.0f;
        }
    }
}
