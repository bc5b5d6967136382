/*
 * Builds the widget selector from course configurations and hands out widgets on request.
 * Initialize must be called first: it caches the animator trigger hashes, registers each distinct
 * course on the single serialized course panel, and then applies an activity widget configuration
 * to that panel. SelectWidget asks the factory for a widget and raises PreWidgetSelected and then
 * WidgetSelected with that same instance. OpenPanel and ClosePanel fire animator triggers and then
 * notify listeners through their delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.ManipulativeZone.Configuration;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Trash;
using static Definitions.General;
using UnityEngine;
using UnityEngine.Events;

namespace Core.ManipulativeZone.Selector
{
    public class WidgetSelectorController : MonoBehaviour
    {
        /// <summary>
        /// Names of animator trigger parameters; they are hashed once in SetAnimatorHashes and must
        /// match the triggers defined on the animator.
        /// </summary>
        const string OPEN_PANEL_TRIGGER_NAME = "open";
		const string CLOSE_PANEL_TRIGGER_NAME = "close";
		
		public delegate void WidgetSelectedDelegate(ManipulativeZoneController.WidgetTypes widgetType, IWidget widget);
		public event WidgetSelectedDelegate PreWidgetSelected;
		public event WidgetSelectedDelegate WidgetSelected;
		public VoidDelegate OpenPanelClicked;
		public VoidDelegate ClosePanelClicked;
		
		[Header("Serialized references")]
		[SerializeField] Transform _courseWidgetsParent;
        [SerializeField] CoursePanelController _coursePanelController;
        [SerializeField] Animator _animator;

        /// <summary>
        /// Keyed by course type so repeated configurations can be rejected. Every value is the same
        /// serialized _coursePanelController, so iterating the dictionary reaches that one panel
        /// once per registered course.
        /// </summary>
        Dictionary<Course, CoursePanelController> _courseWidgetsInstances;
		int _openPanelTriggerHash;
		int _closePanelTriggerHash;
        WidgetFactory _factory;
        CourseWidgetsConfigurations _courseWidgetsConfigurations;
        ActivityWidgetsConfiguration _activityWidgetsConfiguration;

        TrashController _trashController;
        public void Initialize(WidgetFactory factory, CourseWidgetsConfigurations courseWidgetsConfigurations)
        {
            _factory = factory;
            _courseWidgetsConfigurations = courseWidgetsConfigurations;

            SetAnimatorHashes();
            InitializeCourses();

            // On a first call the field is still null, because SetWidgetAvailability needs the
            // dictionary created just above, so a default configuration is used. A repeated
            // Initialize reapplies the last configuration instead.
            ActivityWidgetsConfiguration widgetsConfiguration = _activityWidgetsConfiguration ?? new ActivityWidgetsConfiguration();
            SetWidgetAvailability(widgetsConfiguration);
        }

        public void SetWidgetAvailability(ActivityWidgetsConfiguration activityWidgetsConfiguration)
        {
            _activityWidgetsConfiguration = activityWidgetsConfiguration;

            foreach (KeyValuePair<Course, CoursePanelController> kvp in _courseWidgetsInstances)
            {
                kvp.Value.SetWidgetAvailability(activityWidgetsConfiguration);
            }
        }
        
        /// <summary>
        /// Both events receive the same widget object, and subscribers to PreWidgetSelected run
        /// before those of WidgetSelected.
        /// </summary>
        public void SelectWidget(ManipulativeZoneController.WidgetTypes widgetType)
		{
			IWidget widget = _factory.GetWidget(widgetType);
			PreWidgetSelected?.Invoke(widgetType, widget);
			WidgetSelected?.Invoke(widgetType, widget);
		}

		IEnumerator WaitAFrame(Action callback)
		{
			yield return new WaitForSeconds(3);
			callback?.Invoke();
		}
		
		public void OpenPanel()
		{
			_animator.SetTrigger(_openPanelTriggerHash);
			OpenPanelClicked?.Invoke();
		}

		public void ClosePanel()
		{
			_animator.SetTrigger(_closePanelTriggerHash);
			ClosePanelClicked?.Invoke();
		}

		public void Deselect()
		{
		}
		
		void InitializeCourses()
		{
            _courseWidgetsInstances = new Dictionary<Course, CoursePanelController>();

            // Example: configurations for courses A, B, A register A and B, log an error for the
            // second A, and call AddCourse twice.
            foreach(CourseWidgetsConfiguration courseWidgetsConfiguration in _courseWidgetsConfigurations.ReorderableCourseWidgetsConfiguration)
            {
                if(_courseWidgetsInstances.ContainsKey(courseWidgetsConfiguration.CourseType))
                {
                    Debug.LogError($"Repeated course configuration for course {courseWidgetsConfiguration.CourseType}, ignoring course");
                    continue;
                }

                _courseWidgetsInstances.Add(courseWidgetsConfiguration.CourseType, _coursePanelController);
                _coursePanelController.AddCourse(this, courseWidgetsConfiguration, _factory);
            }
            
            // With an educational plan assigned, the course display and its movement button are
            // turned off. Without one, the panel shows the course at index 0.
            if (AccountData.User.educationalPlan != null)
            {
            	_coursePanelController.SetShowingCourseActive(false);
            	_coursePanelController.SetMovementButtonActive(false);
            }
            else
            {
            	_coursePanelController.SetShowingCourse(0);
            }
		}
		
		void SetAnimatorHashes()
		{
			_openPanelTriggerHash = Animator.StringToHash(OPEN_PANEL_TRIGGER_NAME);
			_closePanelTriggerHash = Animator.StringToHash(CLOSE_PANEL_TRIGGER_NAME);
		}

    }
}
