/*
 * Collects a birth date through three dropdowns. Start fills each dropdown with a translated
 * placeholder at index 0, followed by days 1 to 31, twelve translated month names and the years
 * 2000 to 2020. Every frame the submit button is enabled only when no dropdown sits on its
 * placeholder. OnEnable resets all three dropdowns to their placeholders and shows the scroll
 * lists. Go stores the date as month/day/year in the house inputs, hides the scrolls and moves to
 * a screen that depends on HaveSchoolCode.
 */
using System.Collections.Generic;
using Contents.UI.UtilsUI;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Screens
{
    
    public class LoginHouseScreenBirthday02 : LoginScreenController
    {
        [SerializeField] private TMP_Dropdown _dayDropdown;
        [SerializeField] private TMP_Dropdown _monthDropdown;
        [SerializeField] private TMP_Dropdown _yearDropdown;
        [SerializeField] private GameObject _dayScroll;
        [SerializeField] private GameObject _scrollsParent;
        [SerializeField] private GameObject _monthScroll;
        [SerializeField] private JalleViaButton _submitButton;
        [SerializeField] private GameObject _yearScroll;

        /// <summary>
        /// Translation keys for the month names, in calendar order. Because the placeholder takes
        /// index 0, dropdown value n corresponds to month n.
        /// </summary>
        private List<string> _monthsData = new List<string>()
        {
            "S1727", "S1728", "S1729", "S1730", "S1731", "S1732", "S1733", "S1734", "S1735", "S1736", "S1737", "S1738"
        };
    
        public override void SetInputs()
        {
            // Month and day use the dropdown index directly, which equals the number because of
            // the placeholder, while the year uses the option text. For example, month 3, day 15
            // and option "2005" give "3/15/2005".
            string birthday = (string.Concat(new object[]
            {
                _monthDropdown.value,
                "/",
                _dayDropdown.value,
                "/",
                _yearDropdown.options[_yearDropdown.value].text
            }));
            Debug.Log("Date: " + birthday);
            LoginInstance.HouseInformation.CurrentInputs.birthDate = birthday;
            // Called after the date is stored, so the base step sees the new value.
            base.SetInputs();
        }
    
        public void Go()
        {
            SetInputs();
            if (LoginInstance != null)
            {
                _scrollsParent.SetActive(false);
                // With a school code the screen goes to screen index 5; without one it goes to the
                // house_name screen.
                if (LoginInstance.HaveSchoolCode)
                {
                    GoToScreen(5);
                }
                else
                {
                    GoToScreen(LoginController.LoginScreens.house_name);
                }
            }
        }
    
        public override bool AreInputsValid()
        {
            ErrorMessageType result = new ErrorMessageType(ErrorTypeEnum.None, null);
            // Fails when the item text of any dropdown is empty, and records the S2043 error in
            // ErrorMessage.
            if (string.IsNullOrEmpty(_dayDropdown.itemText.text)
                || string.IsNullOrEmpty(_monthDropdown.itemText.text)
                || string.IsNullOrEmpty(_yearDropdown.itemText.text))
            {
                result._errorType = ErrorTypeEnum.Error;
                result._message = "S2043";
                ErrorMessage = result;
                return false;
            }

            return true;
        }
    
    
        private void Awake()
        {
            base.Awake();
        }
    
        private void Start()
        {
            var days = new List<string>();
            var months = new List<string>();
            var years = new List<string>();
        
            _dayDropdown.ClearOptions();

            days.Add(TextTranslator.GetCurrentLanguageValue("S1712", 0, out _, false));
            // Offers 1 to 31 whatever month is chosen; the day list does not depend on the month.
            for (int i = 1; i < 32; i++)
            {
                days.Add(i.ToString());
            }
        
            _dayDropdown.AddOptions(days);

            _monthDropdown.ClearOptions();


            months.Add(TextTranslator.GetCurrentLanguageValue("S1716", 0, out _, false));
            for (int i = 0; i < _monthsData.Count; i++)
            {
                months.Add(TextTranslator.GetCurrentLanguageValue(_monthsData[i], 0, out _, false));
            }
        
            _monthDropdown.AddOptions(months);
        
            _yearDropdown.ClearOptions();

            years.Add(TextTranslator.GetCurrentLanguageValue("S1718", 0, out _, false));
            // 21 entries, covering the years 2000 to 2020.
            for (int i = 0; i < 21; i++)
            {
                years.Add((2000 + i).ToString());
            }
        
            _yearDropdown.AddOptions(years);
        }
    
        private void Update()
        {
            // Re-checked every frame, so the button follows each dropdown change.
            _submitButton.Interactable = _monthDropdown.value != 0 && _dayDropdown.value != 0 && _yearDropdown.value != 0;
        }

        private void OnEnable()
        {
            _scrollsParent.SetActive(true);
            // Every showing starts from the placeholders, which also locks the submit button.
            _dayDropdown.value = 0;
            _monthDropdown.value = 0;
            _yearDropdown.value = 0;
        }
    }
}
