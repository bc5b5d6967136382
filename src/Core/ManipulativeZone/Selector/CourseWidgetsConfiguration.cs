/*
 * Serializable pairing of a course with the list of widget types disabled for it;
 * CoursePanelController reads CourseType.intValue and its translation.
 */
using System.Collections.Generic;
using Core.Game.Entities.UserManagement;
using UnityEngine;

namespace Core.ManipulativeZone.Selector
{
    [System.Serializable]
    public class CourseWidgetsConfiguration
    {
        [SerializeField] private Course _courseType;
        [SerializeField] private List<ManipulativeZoneController.WidgetTypes> _disabledWidgets;

        public Course CourseType => _courseType;
        public List<ManipulativeZoneController.WidgetTypes> DisabledWidgets => _disabledWidgets;
    }
}
