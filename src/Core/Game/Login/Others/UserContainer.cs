/*
 * Displays a user's name and number on a card whose panel and name color come from the course. Set
 * assigns user, course and number together and redraws once. The AttachedUser setter also redraws,
 * and OnEnable redraws so that changes made while the card was inactive appear.
 */
using Core.Game.Entities.UserManagement;
using Core.TranslationModule.Components;
using Definitions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Others
{
    public class UserContainer : MonoBehaviour
    {
        public int Course => _course;
        public int UserNumber => _userNumber;

        public User AttachedUser
        {
            get => _attachedUser;
            set
            {
                _attachedUser = value;
                UpdateFrontEnd();
            }
        }
        public Image TopPanelImage => _topPanel;
        
        [SerializeField] private TextMeshProUGUI _userName;
        [SerializeField] private TextMeshProUGUI _userNumberField;
        [SerializeField] private Image _topPanel;
        
        private User _attachedUser;
        private int _userNumber;
        private int _course;
        private bool _isSet = false;

        public void Set(User user, int course, int number)
        {
            _attachedUser = user;
            _course = course;
            _userNumber = number;

            UpdateFrontEnd();
        }

        public void UpdateFrontEnd()
        {
            // Skips drawing entirely when either text field is unassigned.
            if(_userNumberField == null || _userName == null)
            {
                return;
            }

            _userNumberField.text = _userNumber.ToString();

            // Without a user the card shows a translated placeholder and the non-set course color.
            // In both branches the name text takes the panel's color.
            if (_attachedUser != null)
            {
                _userName.text = _attachedUser.name + " " + _attachedUser.surname;
                _topPanel.color = Colors.GetCourseColor(_course);
                _userName.color = _topPanel.color;
            }
            else
            {
                _userName.text = TextTranslator.GetCurrentLanguageValue(key: "S2039");
                _topPanel.color = Colors.COURSE_NON_SET_COLOR;
                _userName.color = _topPanel.color;
            }
        }

        private void OnEnable()
        {
            UpdateFrontEnd();
        }
    }
}
