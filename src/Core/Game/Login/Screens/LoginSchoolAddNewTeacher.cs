/*
 * Relays additions from the teachers list. While the component is enabled, its button opens the
 * list screen, and the screen's OnTeachersAdded is re-raised as OnNewTeachersAdded with this
 * component as the sender, so classroom screens can rebuild their rows and then unsubscribe from
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class LoginSchoolAddNewTeacher : MonoBehaviour
    {
        [SerializeField] private Button _addNewTeacherButton;
        [SerializeField] private LoginSchoolTeachersListScreen _teachersList;
        public event Action<LoginSchoolAddNewTeacher> OnNewTeachersAdded;

        private void OnEnable()
        {
            _addNewTeacherButton.onClick.AddListener(ShowTeachersList);
            _teachersList.OnTeachersAdded += UpdateClassList;
        }

        private void UpdateClassList()
        {
            OnNewTeachersAdded?.Invoke(this);
        }

        private void ShowTeachersList()
        {
            _teachersList.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            _addNewTeacherButton.onClick.RemoveListener(ShowTeachersList);
            _teachersList.OnTeachersAdded -= UpdateClassList;
        }
    }
} //namespace Core.Game.Login.Screens
