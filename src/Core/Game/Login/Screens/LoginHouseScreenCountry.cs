/*
 * Lets the player pick a country and enter a postal code whose number of input fields depends on
 * that country. A fixed table maps each country name to a count. Awake copies the table's keys
 * into the dropdown as option texts and sizes the postal code control for the first option, and
 * every later selection change resizes it. Validation and sizing both read the selected option
 * text back as a key into the same table, so the dropdown must only hold options that Awake
 * created. SetInputs then writes the country and postal code into the house information and moves
 * on to the have-code screen.
 */
using System.Collections.Generic;
using Utils;

using TMPro;
using UnityEngine;

using MyBox;
using NaughtyAttributes;

using static Core.Others.RequestPaths;

namespace Core.Game.Login.Screens
{
    /// <summary>
    /// Login house - country
    /// </summary>
    public class LoginHouseScreenCountry : LoginScreenController
    {
        /// <summary>
        /// Maps each country name to a postal code length. The value is passed to SetMaxInputLength
        /// and is also how many of the postal code's attached inputs AreInputsValid requires to be
        /// filled, so it must not exceed the number of attached inputs. A value of 0, as for
        /// Angola, means no field is checked and any postal code passes. Keys become the dropdown
        /// texts verbatim and must stay unique, since a repeated key makes the collection
        /// initializer throw when the screen is created.
        /// </summary>
        Dictionary<string, int> _countriesInfo = new Dictionary<string, int>
        {
            {"Spain", 5},
            {"United States", 5},
            {"China", 6},
            {"United Kingdom", 5},
            {"Colombia", 6},
            {"Mexico", 5},
            {"Peru", 5},
            {"Albania", 4},
            {"Algeria", 5},
            {"Andorra", 3},
            {"Angola", 0},
            {"Antigua and Barbuda", 0},
            {"Argentina", 4},
            {"Armenia", 4},
            {"Australia", 4},
            {"Austria", 4},
            {"Azerbaijan", 4},
            {"Bahamas", 0},
            {"Bahrain", 3},
            {"Bangladesh", 4},
            {"Barbados", 5},
            {"Belarus", 6},
            {"Belgium", 4},
            {"Belize", 0},
            {"Benin", 0},
            {"Bhutan", 5},
            {"Bolivia", 0},
            {"Bosnia and Herzegovina", 5},
            {"Botswana", 0},
            {"Brazil", 5},
            {"Brunei Darussalam", 4},
            {"Bulgaria", 4},
            {"Burkina Faso", 0},
            {"Burundi", 0},
            {"Cape Verde", 4},
            {"Cambodia", 5},
            {"Cameroon", 0},
            {"Canada", 6},
            {"Central African Republic", 0},
            {"Chad", 0},
            {"Chile", 7},
            {"Comoros", 0},
            {"Congo (Brazzaville)", 0},
            {"Costa Rica", 5},
            {"Côte d'Ivoire", 0},
            {"Croatia", 5},
            {"Cuba", 5},
            {"Cyprus", 4},
            {"Czech Republic", 5},
            {"Democratic People's Republic of Korea", 5},
            {"Democratic Republic of the Congo", 0},
            {"Denmark", 4},
            {"Djibouti", 0},
            {"Dominica", 0},
            {"Dominican Republic", 5},
            {"Ecuador", 6},
            {"Egypt", 5},
            {"El Salvador", 4},
            {"Equatorial Guinea", 0},
            {"Eritrea", 0},
            {"Estonia", 5},
            {"Eswatini", 0},
            {"Ethiopia", 4},
            {"Fiji", 0},
            {"Finland", 5},
            {"France", 5},
            {"Gabon", 0},
            {"Republic of The Gambia", 0},
            {"Georgia", 4},
            {"Germany", 5},
            {"Ghana", 0},
            {"Greece", 5},
            {"Grenada", 0},
            {"Guatemala", 2},
            {"Guinea", 3},
            {"Guinea-Bissau", 4},
            {"Guyana", 0},
            {"Haiti", 4},
            {"Honduras", 6},
            {"Hungary", 4},
            {"Iceland", 3},
            {"India", 6},
            {"Indonesia", 5},
            {"Iran", 10},
            {"Iraq", 5},
            {"Ireland", 0},
            {"Israel", 7},
            {"Italy", 5},
            {"Jamaica", 2},
            {"Japan", 7},
            {"Jordan", 5},
            {"Kazakhstan", 6},
            {"Kenya", 5},
            {"Kiribati", 0},
            {"Kuwait", 5},
            {"Kyrgyzstan", 6},
            {"Laos", 5},
            {"Latvia", 4},
            {"Lebanon", 5},
            {"Lesotho", 3},
            {"Liberia", 4},
            {"Libya", 0},
            {"Liechtenstein", 4},
            {"Lithuania", 5},
            {"Luxembourg", 4},
            {"Madagascar", 3},
            {"Malawi", 0},
            {"Malaysia", 5},
            {"Maldives", 5},
            {"Mali", 0},
            {"Malta", 7},
            {"Marshall Islands", 5},
            {"Mauritania", 0},
            {"Mauritius", 5},
            {"Micronesia", 5},
            {"Monaco", 2},
            {"Mongolia", 5},
            {"Montenegro", 5},
            {"Morocco", 5},
            {"Mozambique", 4},
            {"Myanmar", 5},
            {"Namibia", 0},
            {"Nauru", 0},
            {"Nepal", 5},
            {"Netherlands", 0},
            {"New Zealand", 4},
            {"Nicaragua", 5},
            {"Niger", 4},
            {"Nigeria", 6},
            {"North Macedonia", 5},
            {"Norway", 4},
            {"Oman", 3},
            {"Pakistan", 5},
            {"Palau", 5},
            {"Panama", 4},
            {"Papua New Guinea", 3},
            {"Paraguay", 4},
            {"Philippines", 4},
            {"Poland", 5},
            {"Portugal", 4},
            {"Qatar", 0},
            {"Korea", 0},
            {"Moldova", 4},
            {"Romania", 6},
            {"Russian Federation", 6},
            {"Rwanda", 0},
            {"Saint Kitts and Nevis", 0},
            {"Saint Lucia", 5},
            {"Saint Vincent and the Grenadines", 4},
            {"Samoa", 4},
            {"San Marino", 1},
            {"São Tomé and Príncipe", 0},
            {"Saudi Arabia", 5},
            {"Senegal", 5},
            {"Serbia", 5},
            {"Seychelles", 0},
            {"Sierra Leone", 0},
            {"Singapore", 2},
            {"Slovakia", 5},
            {"Slovenia", 4},
            {"Solomon Islands", 0},
            {"Somalia", 7},
            {"South Africa", 4},
            {"South Sudan", 0},
            {"Sri Lanka", 5},
            {"Sudan", 5},
            {"Suriname", 0},
            {"Sweden", 5},
            {"Switzerland", 4},
            {"Syrian Arab Republic", 0},
            {"Tajikistan", 6},
            {"Thailand", 5},
            {"Timor-Leste", 0},
            {"Togo", 0},
            {"Tonga", 0},
            {"Trinidad and Tobago", 0},
            {"Tunisia", 4},
            {"Turkey", 5},
            {"Turkmenistan", 6},
            {"Tuvalu", 0},
            {"Uganda", 0},
            {"Ukraine", 5},
            {"United Arab Emirates", 0},
            {"Tanzania", 0},
            {"United States of America", 5},
            {"Uruguay", 5},
            {"Uzbekistan", 6},
            {"Vanuatu", 0},
            {"Venezuela", 4},
            {"Vietnam", 6},
            {"Yemen", 0},
            {"Zambia", 5},
            {"Zimbabwe", 0},
        };

        /// <summary>
        /// Postal code entry split over several inputs; its AttachedInputs are checked one by one,
        /// and its InnerText is what gets stored.
        /// </summary>
        [SerializeField] MultipleInputsController _postalCode;
        /// <summary>
        /// Filled in Awake, which discards any options set up in the editor.
        /// </summary>
        [SerializeField] TMP_Dropdown _countriesDropDown;

        /// <summary>
        /// Looks up the required count for the selected country and checks that many inputs
        /// starting from the first, stopping at the first empty one. For Andorra (3), inputs 0, 1
        /// and 2 are checked; if input 1 is empty the loop ends there and the screen is invalid. A
        /// selected text missing from the table throws KeyNotFoundException instead of returning
        /// false.
        /// </summary>
        public override bool AreInputsValid()
        {
            string selectedCountry = _countriesDropDown.options[_countriesDropDown.value].text;
            int postalCodeCount = _countriesInfo[selectedCountry];

            bool isValid = true;

            for (int i = 0;i < postalCodeCount && isValid;i++)
                isValid = _postalCode.AttachedInputs[i].text != string.Empty;

            // The initializer overrides the constructor arguments: a valid result gets no error
            // and an empty message, an invalid one a visible error with the code S2201.
            ErrorMessage = new(ErrorTypeEnum.None, null)
            {
                _errorType = isValid ? ErrorTypeEnum.None : ErrorTypeEnum.Visible,
                _message = isValid ? string.Empty : "S2201",
            };

            return isValid;
        }


        /// <summary>
        /// Stores the selected country text and the postal code's InnerText, then navigates to the
        /// have-code screen; it does not run AreInputsValid itself and does nothing without a login
        /// instance.
        /// </summary>
        public override void SetInputs()
        {
            if (LoginInstance != null)
            {
                LoginInstance.HouseInformation.CurrentInputs.country = _countriesDropDown.options[_countriesDropDown.value].text;
                LoginInstance.HouseInformation.CurrentInputs.postalCode = _postalCode.InnerText;
                LoginInstance.GoToScreen(LoginController.LoginScreens.house_haveCode);
            }
        }

        private void Awake()
        {
            base.Awake();
            // Options are rebuilt from the table so every text is a valid key for later lookups.
            _countriesDropDown.options.Clear();
            foreach (var country in _countriesInfo.Keys)
            {
                _countriesDropDown.options.Add(new()
                {
                    image = null,
                    text = country,
                });
            }
            // Updates the caption to match the new option list, since the options were changed
            // directly.
            _countriesDropDown.RefreshShownValue();

            // Sizes the postal code for option 0 now, because the value-changed listener is only
            // added below and does not fire for the initial selection.
            UpdatePostalCodeLength(0);

            _countriesDropDown.onValueChanged.AddListener((int option) =>
            {
                UpdatePostalCodeLength(option);
            });
        }

        /// <summary>
        /// Turns a dropdown index into its country text and applies that country's length; an index
        /// whose text is Chile sets a maximum of 7, one whose text is Monaco sets 2.
        /// </summary>
        private void UpdatePostalCodeLength(int option)
        {
            var country = _countriesDropDown.options[option].text;
            _postalCode.SetMaxInputLength(_countriesInfo[country]);
        }
    }
}
