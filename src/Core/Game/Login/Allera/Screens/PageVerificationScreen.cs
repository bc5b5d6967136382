/*
 * Shows the student's name, school and grade from the AlleraLoginDataModel passed in, so the user
 * can confirm the match before linking an email. Submit forwards the same model unchanged to the
 * screen that assigns the code to an email. The not-me button only activates the verification
 * message screen. Button listeners are added on enable and removed on disable, which keeps them
 * from stacking when the screen is shown again.
 */
using Contents.UI.UtilsUI;
using Core.Game.Login.AlleraLogin.DataModel;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

namespace Core.Game.Login.Allera.Screens
{
    public class PageVerificationScreen : LoginScreenControllerParameter<AlleraLoginDataModel>
    {
        private const string HEADER_TEXT_ID = "S2022";
        private const string NAME_TEXT_ID = "S4567";
        private const string SCHOOL_TEXT_ID = "S4568";
        private const string GRADE_TEXT_ID = "S4569";
        private const string SUBMIT_BUTTON_TEXT_ID = "S1979";
        private const string NOT_ME_BUTTON_TEXT_ID = "S4570";
        [SerializeField] private TextMeshProUGUI _headerText;
        [SerializeField] private TextMeshProUGUI _nameText;
        [SerializeField] private TextMeshProUGUI _schoolText;
        [SerializeField] private TextMeshProUGUI _gradeText;
        [SerializeField] private TextMeshProUGUI _submitText;
        [SerializeField] private TextMeshProUGUI _notMeText;
        [SerializeField] private TextMeshProUGUI _studentName;
        [SerializeField] private TextMeshProUGUI _schoolName;
        [SerializeField] private TextMeshProUGUI _gradeName;

        [SerializeField] private JalleViaButton _submitButton;
        [SerializeField] private JalleViaButton _notMeButton;
        [SerializeField] private VerificationMessageScreen _verificationMessageScreen;


        private void OnEnable()
        {
            SetTexts();
            _submitButton.AttachedButton.onClick.AddListener(Submit);
            _notMeButton.AttachedButton.onClick.AddListener(VerifyInfo);
        }

        private void SetTexts()
        {
            _nameText.SetText(TextTranslator.GetCurrentLanguageValue(key: NAME_TEXT_ID));
            _schoolText.SetText(TextTranslator.GetCurrentLanguageValue(key: SCHOOL_TEXT_ID));
            _gradeText.SetText(TextTranslator.GetCurrentLanguageValue(key: GRADE_TEXT_ID));
            _submitText.SetText(TextTranslator.GetCurrentLanguageValue(key: SUBMIT_BUTTON_TEXT_ID));
            _notMeText.SetText(TextTranslator.GetCurrentLanguageValue(key: NOT_ME_BUTTON_TEXT_ID));

            // The screen parameter must already be set when the screen is enabled; the school
            // label takes the account's name, not a field of the user.
            _studentName.SetText(_screenParameter.user.name);
            _schoolName.SetText(_screenParameter.account.name);
            
            // The grade shown is the translation of the course's translation key, so
            // user.educationalPlan.course must be present for this line to run.
            var courseText = TextTranslator.GetCurrentLanguageValue(key: _screenParameter.user.educationalPlan.course.translation);

            _gradeName.SetText(courseText);
        }

        private void Submit()
        {
            // Passing _screenParameter on keeps code, user and account available to the next step,
            // which reads the code and user when linking the email.
            GoToScreen(LoginController.LoginScreens.allera_assign_schoolCode_to_email, _screenParameter);
        }

        private void VerifyInfo()
        {
            _verificationMessageScreen.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            _submitButton.AttachedButton.onClick.RemoveListener(Submit);
            _notMeButton.AttachedButton.onClick.RemoveListener(VerifyInfo);
        }
    }
}
