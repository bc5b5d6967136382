/*
 * Checks that the school name, telephone and country fields are filled. When all three are, it
 * sends a school-without-credentials help ticket with those values plus the contact's job, name
 * and email from the login inputs.
 */
using Core.Game.Login;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoginSchoolContact2Screen : Core.Game.Login.LoginScreenController
{
    #region Private Variables

    [SerializeField] private TMPro.TMP_InputField _schoolName;
    [SerializeField] private TMPro.TMP_InputField _schoolTelephoneNumber;
    [SerializeField] private TMPro.TMP_InputField _country;
    [SerializeField] private LoginHelpMessagePanel _ticketSender;

    #endregion Private Variables

    public override void SetInputs()
    {
        base.SetInputs();
        // All three checks run, so every empty field is marked, not just the first; any single
        // empty field sets preforms to false and blocks sending.
        var preforms = true;
        if (_schoolName.text == string.Empty)
            EmptyField(_schoolName, out preforms);
        if (_schoolTelephoneNumber.text == string.Empty)
            EmptyField(_schoolTelephoneNumber, out preforms);
        if (_country.text == string.Empty)
            EmptyField(_country, out preforms);

        if (preforms)
        {
            SetSchoolWithoutCredentialsHelp();
        }
    }

    public void SetSchoolWithoutCredentialsHelp()
    {
        LoginInstance.SchoolInformation.CurrentInputs.currentHelpType = Core.Game.Login.LoginController.HelpTypes.schoolWithoutCredentials;
        // The help type is set first because SendHelpRequest and its response callback choose
        // their behaviour from it; null contact details are sent as empty strings.
        _ticketSender.SendHelpRequest(school: _schoolName.text, job: LoginInstance.SchoolInformation.CurrentInputs.contactJob ?? string.Empty, name: LoginInstance.SchoolInformation.CurrentInputs.contactName ?? string.Empty,
            email: LoginInstance.SchoolInformation.CurrentInputs.email ?? string.Empty, tlf: _schoolTelephoneNumber.text, country: _country.text);
    }

    private void EmptyField(TMPro.TMP_InputField field, out bool send)
    {
        // Fades the field's parent background from white to WrongColor and tints the placeholder
        // text; the field's parent must have an Image component.
        LerpColor(Color.white, WrongColor, field.transform.parent.GetComponent<Image>());
        field.placeholder.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = WrongColor;
        send = false;
    }
}
