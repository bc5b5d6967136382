/*
 * Builds one course group: a header with the translated course name and license count, and
 * classroom tiles created from templates under a shared parent. Regular tiles are kept in
 * ClassroomsContainer; the add-new tile created by AddNewEmptyClassroom is not tracked there.
 */
using System.Collections.Generic;
using Core.Game.Entities.UserManagement;
using Core.TranslationModule.Components;
using Definitions;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Others
{
    public class CourseContainer : MonoBehaviour
    {
        [SerializeField] private ClassroomContainer _classroomTemplate;
        [SerializeField] private TextMeshProUGUI _courseField;
        [SerializeField] private EmptyClassroomContainer _addNewClassroomTemplate;
        [SerializeField] private Transform _courseContainerTransform;
        private List<ClassroomContainer> _classroomsContainer = new List<ClassroomContainer>();
        public List<ClassroomContainer> ClassroomsContainer => _classroomsContainer;
        
        public void AddClassroom(Classroom classroom)
        {
            ClassroomContainer newClassroom = Instantiate(_classroomTemplate, _courseContainerTransform);
            // The tile is activated before its classroom is assigned, so its OnEnable sees no
            // classroom and the setter does the drawing.
            newClassroom.gameObject.SetActive(true);
            newClassroom.AttachedClassroom = classroom;
            _classroomsContainer.Add(newClassroom);
        }

        public void AddNewEmptyClassroom(string course, int licenses)
        {
            EmptyClassroomContainer newEmptyCLassroom = Instantiate(_addNewClassroomTemplate, _courseContainerTransform);
            // Here the classroom is assigned before activation; the empty tile's redraw is the
            // base no-op either way.
            newEmptyCLassroom.AttachedClassroom = new Classroom() {course = course};
            newEmptyCLassroom.gameObject.SetActive(true);
        }

        public void SetCourseHeader(string courseKey, int licenses)
        {
            string courseTranslation, litsText;
            try
            {
                courseTranslation = TextTranslator.GetCurrentLanguageValue(courseKey, 0, out _, false);
                litsText = TextTranslator.GetCurrentLanguageValue("S5601", 0, out _, false);
                // With licenses = 3 the header becomes the course translation, then " - 3 ", then
                // the second translation.
                _courseField.text = courseTranslation + " - " + licenses.ToString() + " " + litsText;
            }
            catch
            {
                // Any exception from translation leaves the header text unchanged and only logs.
                Debug.LogError("No translation setted for course with key " + courseKey);
            }
        }
    }
}
