/*
 * Builds one course block in a list. AddClassroom clones a template classroom entry under the
 * course container and keeps it in ClassroomsContainer. SetCourseHeader writes the translated
 * course name followed by a license count line.
 */
using Core.Game.Entities.UserManagement;
using Core.TranslationModule.Components;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Others
{
    public class StudentCourseContainer : MonoBehaviour
    {
        public List<ClassroomContainer> ClassroomsContainer => _classroomsContainer;

        [SerializeField] private ClassroomContainer _classroomTemplate;
        [SerializeField] private TextMeshProUGUI _courseField;
        [SerializeField] private Transform _courseContainerTransform;
        [SerializeField] private string _licensesCountKey;

        private List<ClassroomContainer> _classroomsContainer = new List<ClassroomContainer>();

        private const string LICENSES_IN_USE_KEY = "S5600";

        public void AddClassroom(Classroom classroom)
        {
            ClassroomContainer classroomContainer = Instantiate(_classroomTemplate, _courseContainerTransform);
            // The clone is activated explicitly because it keeps the template's active state.
            classroomContainer.gameObject.SetActive(true);
            classroomContainer.AttachedClassroom = classroom;
            _classroomsContainer.Add(classroomContainer);
        }

        public void SetCourseHeader(string courseKey, int availableLicenses, int licensesByCourse)
        {
            try
            {
                string licensesInUseText =
                    TextTranslator.GetCurrentLanguageValue(key: LICENSES_IN_USE_KEY, out bool success);
                var courseName = TextTranslator.GetCurrentLanguageValue(key: courseKey, out success);
                var licensesInUseNumber = availableLicenses.ToString();
                var licensesByCourseNumber = licensesByCourse.ToString();
                var licensesCourseNumbers =
                    TextTranslator.GetCurrentLanguageValue(_licensesCountKey, out success);
                // The translation of _licensesCountKey must be a format string taking
                // availableLicenses as {0} and licensesByCourse as {1}. With a format "{0}/{1}",
                // the values 30 and 25 give "30/25", which is then bolded because 30 >= 25.
                var licensesText = string.Format(licensesCourseNumbers,
                    licensesInUseNumber,
                    licensesByCourseNumber);
                licensesText = availableLicenses >= licensesByCourse ? "<b>" + licensesText + "</b>" : licensesText;
                _courseField.text = courseName + " - " + licensesInUseText + " " + licensesText;
            }
            catch
            {
                // Any exception, such as a FormatException from a mismatched format string, lands
                // here; the error is logged and the header keeps its previous text.
                Debug.LogError("No translation setted for course with key " + courseKey);
            }
        }
    }
}
