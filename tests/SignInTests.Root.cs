/*
 * Drives the login controller through the free-try purchase, the two-screen school contact form,
 * the help panel, adding a second school code and the back button's colour. Each test runs on a
 * scene that LoginScene builds with only the screens its path needs. A test starts a navigation
 * with a call or a button's onClick, waits through Runtime until Shown reports the target screen,
 * and then checks what the back end recorded, the stored preferences or the active scene. The
 * platform and the assigned school-code email outlive a test, so they are put back in finally
 * blocks.
 */
using System.Linq;
using Core.Game.Data;
using Core.Game.Login;
using Core.Game.Login.Screens;
using Core.IAP;
using Core.IAP.Components.UI;
using Core.TranslationModule.Dictionaries;
using Core.TranslationModule.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The login screens at the root of src/: the free try, the school contact, the help ticket, adding a school code, the back button.</summary>
public partial class SignInTests
{
    /// <summary>
    /// True once the newest entry of the navigation stack is id and no transition is running, so
    /// the screen has been pushed and has also finished arriving. Tests wait on this before
    /// pressing anything on the new screen.
    /// </summary>
    private static bool Shown(LoginController login, LoginController.LoginScreens id) =>
        login.Navigation.Last().screenId == id && !login.IsTransitioning;

    /// <summary>
    /// Runs on Android with Spanish texts and the store prepared by StoreTests.UseStore. A declined
    /// purchase must lead to the payment error screen and leave the product locked, while the free
    /// option leads to the timers without a purchase.
    /// </summary>
    [Fact]
    public void Free_try_a_declined_purchase_leads_to_the_payment_error_and_the_free_option_to_the_timers()
    {
        StoreTests.UseStore();
        // The platform is a static that outlives the test, so the finally block below sets it back
        // to LinuxPlayer.
        Application.platform = RuntimePlatform.Android;
        LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
        // The text registered under S_PRODUCT is the same string as the buy button's product id,
        // and the button is given S_PRODUCT as its translation id.
        TextTranslationDictionary.TextTranslations["S_PRODUCT"] = new TextTranslatorEntity { id = "S_PRODUCT", castTraduction = "Jallevia_subscription" };
        Button buy = null;
        // The configure callback runs on each screen before Fill, so the fields it sets are kept
        // and Fill only supplies the references still empty.
        var login = LoginScene(screen =>
            {
                if (screen is LoginHouseTimers)
                {
                    // The timers screen gets a TimerInputController with seven day toggles and its
                    // dropdown container on the screen itself. Fill then supplies the controller's
                    // remaining references before the screen is pointed at it.
                    var timers = screen.GetComponent<Core.Game.Login.Others.TimerInputController>();
                    Set(timers, "_days", Enumerable.Range(0, 7).Select(_ => Build<Core.Game.Login.Others.DayInputCheck>(parent: screen.transform)).ToArray());
                    Set(timers, "_dropdownListContainer", screen.transform);
                    Fill(timers, screen.transform, 4);
                    Set(screen, "_timerInputController", timers);
                }
                if (!(screen is LoginScreenB2CFreeTry)) return;
                // The buy object stays inactive while its Button and purchase component are set
                // up. Unity runs the purchase component's Awake only on activation, so at that
                // point its product id, button and translation id are already in place.
                var go = new GameObject("Buy");
                go.SetActive(false);
                go.transform.SetParent(screen.transform, false);
                buy = go.AddComponent<Button>();
                var iap = go.AddComponent<JalleviaIAPButton>();
                Set(iap, "_productId", "Jallevia_subscription");
                Set(iap, "_button", buy);
                Set(iap, "_textTranslationId", "S_PRODUCT");
                go.SetActive(true);
                Set(screen, "_iapButton", iap);
            },
            (LoginController.LoginScreens.house_register, typeof(LoginScreenController)),
            (LoginController.LoginScreens.house_b2c_free_try, typeof(LoginScreenB2CFreeTry)),
            (LoginController.LoginScreens.house_b2c_payment_error, typeof(LoginScreenController)),
            (LoginController.LoginScreens.house_b2c_timers, typeof(LoginHouseTimers)));
        try
        {
            login.GoToScreen(LoginController.LoginScreens.house_b2c_free_try);
            // Every wait in these tests passes 30 as the limit to RunUntil, and Assert.True fails
            // the test if the condition is not reached within it.
            Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.house_b2c_free_try), 30));
            var offer = Screen<LoginScreenB2CFreeTry>(login);
            // On the free-try screen, both the controller's back button and the screen's help
            // button are hidden.
            Assert.False(login.BackButton.gameObject.activeSelf);
            Assert.False(Get<GameObject>(offer, "_helpButton").activeSelf);
            Runtime.RunFrames(1);
            Assert.True(buy.interactable);

            buy.onClick.Invoke(); // the store stand-in declines: nothing paid it
            Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.house_b2c_payment_error), 30));
            // The declined purchase leaves the subscription product locked in the store manager.
            Assert.False(JalleviaStoreManager.Instance.JALLEVIA_PRODUCTS.GetProduct("Jallevia_subscription").IsUnlocked);

            // Back returns from the payment error to the same offer screen, whose free button then
            // leads to the timers.
            login.Back();
            Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.house_b2c_free_try), 30));
            Get<Button>(offer, "_freeButton").onClick.Invoke();
            Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.house_b2c_timers), 30));
            // The next scene has not loaded while the timers screen waits for input, and the skip
            // button loads it at once: the assertion follows the click with no wait.
            Assert.False(SceneIs("AppStartLoadingAllera")); // the timers wait for a choice
            Get<Button>(Screen<LoginHouseTimers>(login), "_skipButton").onClick.Invoke();
            Assert.True(SceneIs("AppStartLoadingAllera"));
        }
        finally
        {
            // Restores the platform the other tests run under, even when an assertion above fails.
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    /// <summary>
    /// The ticket is sent only once all six fields across both screens hold text: the first screen
    /// takes name, email and job, and the second takes the school's name, country and phone.
    /// </summary>
    [Fact]
    public void A_school_without_credentials_sends_its_contact_as_a_help_ticket_once_all_fields_hold_text()
    {
        var login = LoginScene((LoginController.LoginScreens.school_contactAlleraSchool, typeof(LoginSchoolContactScreen)),
            (LoginController.LoginScreens.school_contactAlleraPersonal, typeof(LoginSchoolContact2Screen)),
            (LoginController.LoginScreens.menu, typeof(LoginScreenController)));
        var contact = Screen<LoginSchoolContactScreen>(login);
        Get<TMP_InputField>(contact, "_nameField").text = "Anna Puig";
        Get<TMP_InputField>(contact, "_emailField").text = "anna@escola.example.com";
        Get<TMP_InputField>(contact, "_jobField").text = "directora";
        // With its three fields filled, SetInputs on the first screen moves on to the second.
        contact.SetInputs();
        Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.school_contactAlleraPersonal), 30));

        var form = Screen<LoginSchoolContact2Screen>(login);
        var phone = Get<TMP_InputField>(form, "_schoolTelephoneNumber");
        Get<TMP_InputField>(form, "_schoolName").text = "Escola del Riu";
        Get<TMP_InputField>(form, "_country").text = "Andorra";
        // With the phone empty, SetInputs stays on the form, paints the phone's placeholder in
        // WrongColor and sends no ticket. Ten frames give any request time to reach the back end
        // before that is checked.
        form.SetInputs();
        Runtime.RunFrames(10);
        // WrongColor is cast to Color so that it compares with the placeholder's colour value.
        Assert.Equal((Color)form.WrongColor, phone.placeholder.color);
        Assert.Empty(Backend.HelpRoutes.Tickets);

        // Once the phone holds text, SetInputs sends exactly one ticket and returns to the menu
        // with a valid message.
        phone.text = "+376 800 100";
        form.SetInputs();
        Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.menu), 30));
        var ticket = Assert.Single(Backend.HelpRoutes.Tickets);
        Assert.Equal("schoolWithoutCredentials", (string)ticket["subject"]);
        // The description carries the values typed on both screens, not only those of the second.
        foreach (var text in new[] { "Escola del Riu", "directora", "Anna Puig", "anna@escola.example.com", "+376 800 100", "Andorra" })
            Assert.Contains(text, (string)ticket["description"]);
        Assert.Equal(Utils.MessagePanelScreen.MessageType.valid, login.MessagePanel.CurrentType);
    }

    /// <summary>
    /// A generic ticket names the screen the user is on, here the first screen of the scene. A
    /// contact ticket sent without the contact details is refused and reported as an error.
    /// </summary>
    [Fact]
    public void The_help_panel_sends_a_ticket_naming_the_page_and_one_without_text_is_refused()
    {
        var login = LoginScene((LoginController.LoginScreens.school_classes, typeof(LoginScreenController)),
            (LoginController.LoginScreens.menu, typeof(LoginScreenController)));
        var panel = Build<LoginHelpMessagePanel>();
        // After SetStdHelp, the ticket the panel sends comes out with the generic subject.
        login.SetStdHelp();
        panel.SendHelpRequest();
        // The panel deactivates its own object once the request has gone out.
        Assert.True(Runtime.RunUntil(() => !panel.gameObject.activeSelf, 30));
        var ticket = Assert.Single(Backend.HelpRoutes.Tickets);
        Assert.Equal("generic", (string)ticket["subject"]);
        // The description ends with the current screen's id.
        Assert.EndsWith("school_classes", (string)ticket["description"]);
        Assert.Equal(Utils.MessagePanelScreen.MessageType.valid, login.MessagePanel.CurrentType);

        // The contact ticket asked for without its details carries no text: the back end refuses it.
        var contactPanel = Build<LoginHelpMessagePanel>();
        // The help type is switched to the contact kind without filling any contact inputs, so
        // this ticket carries no text.
        login.SchoolInformation.CurrentInputs.currentHelpType = LoginController.HelpTypes.schoolWithoutCredentials;
        contactPanel.SendHelpRequest();
        // The refused request still leads to the menu, but the ticket count stays at one and the
        // message panel shows an error.
        Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.menu), 30));
        Assert.Single(Backend.HelpRoutes.Tickets);
        Assert.Equal(Utils.MessagePanelScreen.MessageType.error, login.MessagePanel.CurrentType);
    }

    /// <summary>
    /// Signed in with an assigned email, the pupil can add a code that has no email yet, and that
    /// code then takes the assigned email. A code already linked to another email is refused and
    /// keeps its own.
    /// </summary>
    [Fact]
    public void A_signed_in_pupil_adds_a_school_code_without_email_but_not_one_of_another_email()
    {
        // The assigned email is static, so the finally block resets it to empty and destroys the
        // login objects.
        AlleraLoginData.AssignedSchoolCodeEmail = "family@example.com";
        var login = LoginScene(typeof(LoginManagerParameter), SchoolCodeBoxes,
            (LoginController.LoginScreens.allera_add_other_school_code, typeof(AddSchoolCodeScreenController)));
        var screen = Screen<AddSchoolCodeScreenController>(login);
        var boxes = Get<MultipleInputsController>(screen, "_schoolCode");
        try
        {
            Type(boxes, "XYZ789"); // linked to parent@example.com
            // Once the request ends, two more seconds pass before the invalid-code text is
            // checked.
            Assert.True(Runtime.RunUntil(() => !Get<bool>(screen, "_sendingRequest"), 30));
            Runtime.RunSeconds(2);
            Assert.True(Get<GameObject>(screen, "_invalidCodeText").activeSelf);
            // The refused code's back-end entry, the second in the list, keeps the email it was
            // already linked to.
            Assert.Equal("parent@example.com", (string)Backend.SignInData.Current.SchoolCodes[1]["email"]);

            Type(boxes, "ABC123"); // no email yet
            Assert.True(Runtime.RunUntil(() => SceneIs("AppStartLoadingAllera"), 30));
            // The accepted code now carries the assigned email, it is stored as the password, and
            // its user becomes the last user.
            Assert.Equal("family@example.com", (string)Backend.SignInData.Current.SchoolCodes[0]["email"]);
            Assert.Equal("ABC123", Utils.EncryptedPlayerPrefs.GetString("password"));
            Assert.Equal("joan", AlleraLoginData.LastUser.username);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(login.gameObject);
            AlleraLoginData.AssignedSchoolCodeEmail = string.Empty;
        }
    }

    /// <summary>
    /// Picking the home path on the main menu leaves the back button white, and picking the school
    /// path tints it with the colour asserted at the end.
    /// </summary>
    [Fact]
    public void The_back_button_takes_the_colour_of_the_path_chosen_on_the_main_menu()
    {
        var login = LoginScene(typeof(LoginManagerParameter), SchoolCodeBoxes,
            (LoginController.LoginScreens.allera_home, typeof(Core.Game.Login.Allera.Screens.MainMenuScreen)),
            (LoginController.LoginScreens.allera_schoolCode, typeof(SchoolCodeScreenController)),
            (LoginController.LoginScreens.school_account_login, typeof(LoginScreenController)));
        try
        {
            // The back button object is given an Image, whose colour is read after each path, and
            // a LoginBackButton.
            var back = login.BackButton.gameObject;
            var image = back.AddComponent<Image>();
            back.AddComponent<LoginBackButton>();
            var menu = Screen<Core.Game.Login.Allera.Screens.MainMenuScreen>(login);

            Get<Button>(menu, "_homeButton").onClick.Invoke();
            Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.allera_schoolCode), 30));
            Runtime.RunFrames(1);
            Assert.Equal(Color.white, image.color);

            login.Back();
            // Back leads to the main menu. Only the end of the transition is awaited, because the
            // menu's buttons are pressed next.
            Assert.True(Runtime.RunUntil(() => !login.IsTransitioning, 30));
            Get<Button>(menu, "_schoolButton").onClick.Invoke();
            Assert.True(Runtime.RunUntil(() => Shown(login, LoginController.LoginScreens.school_account_login), 30));
            Runtime.RunFrames(1);
            // Both sides are compared as Color32, so the check is on whole 0–255 channels instead
            // of float values.
            Assert.Equal(new Color32(24, 198, 172, 255), (Color32)image.color);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(login.gameObject);
        }
    }
}
