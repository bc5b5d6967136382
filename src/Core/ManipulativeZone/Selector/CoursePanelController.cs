/*
 * Shows the courses as a horizontal carousel, with one CourseWidgetsPanel per course placed 190
 * units apart. AddCourse creates the panels in call order, so a panel's list index is its slot in
 * the carousel. SetShowingCourse jumps straight to a course. NextCourse and PreviousCourse slide
 * the parent over 0.5 seconds in a coroutine and allow one slide at a time. _currentCourse is the
 * shared index; CheckValidMovement advances it before the slide, and the title is updated when the
 * slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Selector;
using Core.ManipulativeZone.Configuration;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Selector;
using Core.TranslationModule.Components;
using static Definitions.General;
using UnityEngine;
using UnityEngine.UI;

namespace Core.ManipulativeZone.Selector
{
    public class CoursePanelController : MonoBehaviour
    {
        /// <summary>
        /// Raised at the start and at the end of each slide started by NextCourse or
        /// PreviousCourse.
        /// </summary>
        public event VoidDelegate OnAnimationStart;

        public event VoidDelegate OnAnimationEnd;
        
        [SerializeField] private TextTranslator _title;
        [SerializeField] private Transform _courseWidgetsPanelParent;
        [SerializeField] private CourseWidgetsPanel _courseWidgetsPanelPrefab;
        [SerializeField] private Button[] _movementButtons;

        private List<CourseWidgetsPanel> _courseWidgetsPanels;

        /// <summary>
        /// Length of one slide, in seconds.
        /// </summary>
        const float animationTime = 0.5f;
        private enum MovementType
        {
            Next,
            Previous
        }

        /// <summary>
        /// This is an index into _courseWidgetsPanels, not a course value.
        /// </summary>
        private int _currentCourse;

        private Coroutine _currentCoroutine;

        /// <summary>
        /// Picks the first panel whose course intValue matches; if none matches, _currentCourse
        /// stays as it was. It then sets the title and snaps x to -190 times the index, so index 2
        /// gives -380. AddCourse must have run first, because the list is created there.
        /// </summary>
        public void SetShowingCourse(int intValue)
        {
            for (int i = 0; i < _courseWidgetsPanels.Count; i++)
            {
                if (_courseWidgetsPanels[i].CourseWidgetsConfiguration.CourseType.intValue == intValue)
                {
                    _currentCourse = i;
                    break;
                }
            }
            
            _title.SetImmediate(_courseWidgetsPanels[_currentCourse].CourseWidgetsConfiguration.CourseType.translation);

            Vector3 courseWidgetsPanelParentLocalPosition = _courseWidgetsPanelParent.localPosition;
            courseWidgetsPanelParentLocalPosition = new Vector3(-190.0f * _currentCourse, courseWidgetsPanelParentLocalPosition.y, courseWidgetsPanelParentLocalPosition.z);

            _courseWidgetsPanelParent.localPosition = courseWidgetsPanelParentLocalPosition; 

        }

        public void SetShowingCourseActive(bool isActive)
        {
            _title.gameObject.SetActive(isActive);
        }
        
        public void AddCourse(WidgetSelectorController widgetSelectorController, CourseWidgetsConfiguration courseWidgetConfiguration, WidgetFactory factory)
        {
            // The list is created lazily here, so the members that read _courseWidgetsPanels
            // depend on at least one AddCourse call.
            if (_courseWidgetsPanels == null)
            {
                _courseWidgetsPanels = new List<CourseWidgetsPanel>();
            }
            
            var panel = _courseWidgetsPanelPrefab.gameObject.InstantiateAndGet<CourseWidgetsPanel>(_courseWidgetsPanelParent);
            _courseWidgetsPanels.Add(panel);

            panel.Initialize(this, widgetSelectorController, courseWidgetConfiguration, factory);
        }

        public void SetWidgetAvailability(ActivityWidgetsConfiguration activityWidgetsConfiguration)
        {
            // Passes the activity's allowed widget map on to every course panel.
            foreach (var courseWidgetPanel in _courseWidgetsPanels)
            {
                courseWidgetPanel.SetAvailability(activityWidgetsConfiguration);
            }
        }
        
        public void NextCourse()
        {
            // CheckValidMovement has already moved _currentCourse when it returns true.
            if (!CheckValidMovement(MovementType.Next))
                return;
            
            _currentCoroutine = StartCoroutine(CourseMoveCoroutine(MovementType.Next));
        }

        public void PreviousCourse()
        {
            if (!CheckValidMovement(MovementType.Previous))
                return;
            
            _currentCoroutine = StartCoroutine(CourseMoveCoroutine(MovementType.Previous));
        }
        
        public void SetMovementButtonActive(bool isActive)
        {
            for (int i = 0; i < _movementButtons.Length; i++) 
            {
                _movementButtons[i].gameObject.SetActive(isActive);
            }
        }
        
        private void DisableWidget(ManipulativeZoneController.WidgetTypes widgetType)
        {
            Debug.Log("not implemented");
        }

        /// <summary>
        /// Interpolates x from the current position to 190 units left (Next) or right (Previous),
        /// using elapsed deltaTime. Example: starting at -190, Next ends at -380. The last loop
        /// step stops short of t = 1, so the final assignment snaps x to the exact target.
        /// </summary>
        private IEnumerator CourseMoveCoroutine(MovementType movementType)
        {
            
            OnAnimationStart?.Invoke();
            
            Vector3 courseWidgetsPanelParentLocalPosition = _courseWidgetsPanelParent.localPosition;
            float initialPosition = courseWidgetsPanelParentLocalPosition.x;

            float finalPosition = 0;

            switch (movementType) {
                case MovementType.Next:
                    finalPosition = initialPosition - 190.0f;
                break;
                
                case MovementType.Previous:
                    finalPosition = initialPosition + 190.0f;
                break;
            }

            float time = 0f;

            while (time < animationTime)
            {
                float newPositionX = Mathf.Lerp(initialPosition, finalPosition, time / animationTime);
                
                courseWidgetsPanelParentLocalPosition = new Vector3(newPositionX, courseWidgetsPanelParentLocalPosition.y, courseWidgetsPanelParentLocalPosition.z);
                _courseWidgetsPanelParent.localPosition = courseWidgetsPanelParentLocalPosition;
                time += Time.deltaTime;
                yield return null;
            }

            courseWidgetsPanelParentLocalPosition = new Vector3(finalPosition, courseWidgetsPanelParentLocalPosition.y, courseWidgetsPanelParentLocalPosition.z);
            _courseWidgetsPanelParent.localPosition = courseWidgetsPanelParentLocalPosition;

            // Cleared before OnAnimationEnd fires, so a handler of that event can already start
            // another slide.
            _currentCoroutine = null;

            _title.SetImmediate(_courseWidgetsPanels[_currentCourse].CourseWidgetsConfiguration.CourseType.translation);
            
            OnAnimationEnd?.Invoke();
        }

        /// <summary>
        /// Besides validating, this updates _currentCourse and undoes the step when it goes out of
        /// range. Example: with 3 panels at index 2, Next gives 3, which is greater than 2, so the
        /// index returns to 2 and the result is false. It also returns false while a slide is
        /// running.
        /// </summary>
        private bool CheckValidMovement(MovementType movementType)
        {
            if (_currentCoroutine != null)
                return false;

            switch (movementType)
            {
                case MovementType.Next:
                    _currentCourse++;
                    if (_currentCourse > _courseWidgetsPanels.Count - 1)
                    {
                        _currentCourse--;
                        return false;
                    }
                    break;

                case MovementType.Previous:
                    _currentCourse--;
                    if (_currentCourse < 0)
                    {
                        _currentCourse++;
                        return false;
                    }
                    break;
            }
            
            return true;
        } 
    }
}
