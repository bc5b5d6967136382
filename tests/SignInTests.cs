/*
 * Exercises the sign-in, registration, school-code and teacher-management screens on scenes built
 * by reflection, against a back end whose data is reset before each test. The constructor clears
 * shared static state and queued requests. LoginScene, Build and Fill then assemble a controller
 * and its screens while inactive, fill serialized references left empty, and activate the objects
 * so that Awake sees a complete object graph. Each test drives a screen by calling its methods or
 * invoking button events, and waits with Runtime.RunUntil for a navigation, a flag or a scene
 * change. It then checks the accounts, tickets, mails and school codes the back end recorded,
 * along with the stored preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Game.Data;
using Core.Game.GameRequests;
using Core.Game.Login;
using Core.Game.Login.Screens;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Sign-in, registration, users, home and the requests behind them, run on the Unity and back-end stand-ins.</summary>
public partial class SignInTests : SceneTest
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this constructor runs before every test. It
    /// resets what the tests share: the runtime, the back-end data, the request token and queue,
    /// the account, the sent mails, the stored credentials and the screens' static fields.
    /// </summary>
    public SignInTests()
    {
        // Requests an earlier test left in flight finish first, so they reach neither this test's data nor its objects.
        try { Runtime.RunUntil(() => false, 0); } catch (Exception) { }
        Runtime.Reset();
        Backend.Server.EnsureStarted();
        // ResetData restores the back-end records the tests look up, so accounts, codes and
        // teachers added by one test are gone in the next.
        Backend.Server.ResetData();
        // With an empty token, requests act for no account until a test sets one with NewToken.
        RequestsController.Token = string.Empty;
        // Requests an earlier test left queued would hold back this test's.
        var queue = typeof(RequestsController).GetField("_requestsQueue", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // The queue is a private static field, so it is reached by reflection, and its Clear
        // method is looked up on its runtime type and invoked.
        queue.GetType().GetMethod("Clear").Invoke(queue, null);
        AccountData.Reboot();
        // AccountData is rebooted and its entity nulled. The wrong-answer test relies on that null
        // to show that no sign-in happened.
        AccountData.AccountEntity = null;
        Backend.SignInData.Current.SentMails.Clear();
        // The stored username, password and login option are deleted, because several tests assert
        // what a sign-in wrote to them.
        Utils.EncryptedPlayerPrefs.DeleteKey("username");
        Utils.EncryptedPlayerPrefs.DeleteKey("password");
        Utils.EncryptedPlayerPrefs.DeleteKey("loginOption");
        // These statics carry values from one screen to the next, such as the username handed to
        // the sign-in screen and the social result handed to registration. A leftover value would
        // steer a later test's flow.
        LoginHouseScreenLogin.InitialUsername = string.Empty;
        LoginHouseScreenLogin.EmailAutoLogin = false;
        LoginHouseScreenLogin.AlreadyLoggedInMessage = default;
        LoginHouseScreenRegister.AlreadyLoggedInMessage = default;
        // SelectedUser goes back to -1. The family test sets a user id here before building its
        // scene.
        LoginHouseScreenSchoolCode.SelectedUser = -1;
        // As at the app's start, the texts are loaded before any screen shows.
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(new Core.TranslationModule.Entities.TextTranslatorEntity[0], new Core.TranslationModule.Entities.TextTranslatorComposedEntity[0]);
    }

    // ---- helpers: objects as a scene would hold them ----

    private static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
    {
        { typeof(TMP_Text), typeof(TextMeshProUGUI) },
        { typeof(Graphic), typeof(Image) },
        { typeof(MaskableGraphic), typeof(Image) },
    };

    /// <summary>
    /// A component on a new object, its serialized references filled with new objects (depth
    /// levels deep) unless set by before; Awake runs once everything is in place.
    /// </summary>
    private static T Build<T>(Action<T> before = null, Transform parent = null, int depth = 4) where T : Component
    {
        // The object starts inactive so that Unity delays the component's Awake until
        // SetActive(true), after before and Fill have set its fields.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        var component = go.AddComponent<T>();
        // before runs first, and Fill skips fields that already hold a value, so whatever before
        // sets is kept.
        before?.Invoke(component);
        Fill(component, go.transform, depth);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// Build for a type known only at run time, used by Fill for nested references. It always has a
    /// parent and takes no before callback.
    /// </summary>
    private static Component BuildOf(Type type, Transform parent, int depth)
    {
        var go = new GameObject(type.Name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        var component = go.AddComponent(type);
        Fill(component, go.transform, depth);
        go.SetActive(true);
        return component;
    }

    /// <summary>Objects of the scene being built: a reference of their type is set to them rather than to a new one.</summary>
    private static readonly List<Component> Existing = new List<Component>();

    /// <summary>
    /// Gives a component the references a scene file would supply, so code reading them finds
    /// objects rather than null. depth bounds the recursion: a screen filled at 4 builds a
    /// component field at 3, that component's own component fields at 2, and so on. At 0, component
    /// fields stay null unless a scene object in Existing fits.
    /// </summary>
    private static void Fill(object target, Transform parent, int depth)
    {
        // The walk climbs from the runtime type through its base classes and stops before
        // MonoBehaviour. DeclaredOnly takes each level's own fields, which is how private
        // serialized fields of base classes are reached, since GetFields on a derived type does
        // not return them.
        for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields Unity would serialize are filled: public ones and those marked
                // SerializeField. All other private state is left to the component.
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                var value = field.GetValue(target);
                // Fields that already hold a value are skipped, so values set by before or
                // configure survive. For Unity objects, the overloaded != also counts a destroyed
                // object as empty.
                if (value is UnityEngine.Object obj ? obj != null : value != null) continue;
                var fieldType = field.FieldType;
                // A GameObject field gets a new, empty child object of parent, named after the
                // field.
                if (fieldType == typeof(GameObject))
                {
                    var child = new GameObject(field.Name);
                    child.transform.SetParent(parent, false);
                    field.SetValue(target, child);
                }
                else if (Existing.FirstOrDefault(e => fieldType.IsInstanceOfType(e) && e != target) is Component existing)
                {
                    // A scene object of the field's type, other than the target itself, is shared
                    // instead of building a copy. A screen's field of the controller's type points
                    // to the controller being built. A field of a screen type gets the first other
                    // match in Existing, which holds the controller and then the screens in the
                    // order given.
                    field.SetValue(target, existing);
                }
                else if (fieldType == typeof(TMP_InputField))
                {
                    // Input fields are built with their frame and placeholder, whatever depth is
                    // left.
                    field.SetValue(target, Input((Component)target));
                }
                else if (typeof(Component).IsAssignableFrom(fieldType) && depth > 0)
                {
                    // AddComponent needs a concrete type, so Concrete maps the abstract text and
                    // graphic types to one. A field of an abstract type without a mapping stays
                    // null.
                    var concrete = Concrete.TryGetValue(fieldType, out var c) ? c : fieldType;
                    if (!concrete.IsAbstract) field.SetValue(target, BuildOf(concrete, parent, depth - 1));
                }
                else if (fieldType.IsArray)
                {
                    // Arrays become empty arrays rather than null, so loops over them find no
                    // items. LoginScene later replaces the controller's screen array.
                    field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                }
                else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // A List<T> field gets a new empty list. Strings, numbers, structs and other
                    // field types are not touched.
                    field.SetValue(target, Activator.CreateInstance(fieldType));
                }
            }
        }
    }

    /// <summary>The login scene: the controller with the given screens (the first is where it starts).</summary>
    private static LoginController LoginScene(params (LoginController.LoginScreens id, Type type)[] screens) => LoginScene(null, screens);

    /// <summary>configure sets a screen's fields before the rest are filled.</summary>
    private static LoginController LoginScene(Action<Component> configure, params (LoginController.LoginScreens id, Type type)[] screens) =>
        LoginScene(typeof(LoginController), configure, screens);

    /// <summary>
    /// Builds the controller and its screens under one inactive root, fills them and then activates
    /// the root. The first entry in screens is the screen the controller starts on.
    /// </summary>
    private static LoginController LoginScene(Type controllerType, Action<Component> configure, params (LoginController.LoginScreens id, Type type)[] screens)
    {
        // The start screen is set as a static on LoginController and, for a LoginManagerParameter
        // controller, also in its own _initialScreen field.
        LoginController.InitScreen = screens[0].id;
        // Existing is emptied so that no object from an earlier scene is shared into this one.
        Existing.Clear();
        var controllerObject = new GameObject("Login");
        controllerObject.SetActive(false);
        var controller = (LoginController)controllerObject.AddComponent(controllerType);
        if (controller is LoginManagerParameter) Set(controller, "_initialScreen", screens[0].id);
        // The controller enters Existing first, so screens with a field of its type get this
        // controller.
        Existing.Add(controller);
        var data = new List<LoginController.ScreenData>();
        foreach (var (id, type) in screens)
        {
            // Each screen gets its own inactive child object with a RectTransform and a Canvas
            // before its screen component is added.
            var go = new GameObject(type.Name);
            go.SetActive(false);
            go.transform.SetParent(controllerObject.transform, false);
            go.AddComponent<RectTransform>();
            go.AddComponent<Canvas>();
            var screen = (LoginScreenController)go.AddComponent(type);
            // All screens enter Existing before any is filled, so a screen can reference one
            // listed after it.
            Existing.Add(screen);
            data.Add(new LoginController.ScreenData { screenId = id, screenController = screen });
        }
        foreach (var screen in data.Select(d => d.screenController))
        {
            // configure runs just before each screen's Fill, so its values are kept and it can
            // hand-build parts that Fill would leave empty or too shallow.
            configure?.Invoke(screen);
            Fill(screen, screen.transform, 4);
        }
        // The controller is filled after its screens. Fill gives its screen array an empty array,
        // which the next line replaces with the screens and their ids.
        Fill(controller, controllerObject.transform, 4);
        Set(controller, "_screensData", data.ToArray());
        // Activating the root runs the controller's Awake with everything in place.
        controllerObject.SetActive(true);
        // Existing is cleared again, so later Build calls in the test get new objects rather than
        // this scene's.
        Existing.Clear();
        // Two frames run so that the controller's first frames have passed before the test starts
        // driving it.
        Runtime.RunFrames(2);
        return controller;
    }

    /// <summary>An input field as the screens hold one: inside a framed image, with a placeholder text.</summary>
    private static TMP_InputField Input(Component owner)
    {
        // The field sits under a Frame object with an Image, itself under owner, and gets a
        // TextMeshProUGUI placeholder. The contact test reads that placeholder's colour.
        var frame = new GameObject("Frame");
        frame.transform.SetParent(owner.transform, false);
        frame.AddComponent<Image>();
        var input = new GameObject("Input");
        input.transform.SetParent(frame.transform, false);
        var field = input.AddComponent<TMP_InputField>();
        var placeholder = new GameObject("Placeholder");
        placeholder.transform.SetParent(input.transform, false);
        field.placeholder = placeholder.AddComponent<TextMeshProUGUI>();
        return field;
    }

    /// <summary>
    /// Inactive children are searched too, since LoginScene creates every screen inactive. First
    /// throws if the scene has no screen of type T.
    /// </summary>
    private static T Screen<T>(LoginController controller) where T : LoginScreenController =>
        controller.GetComponentsInChildren<T>(true).First();

    /// <summary>
    /// Tests tell which scene a sign-in loaded by the active scene's name.
    /// </summary>
    private static bool SceneIs(string name) => SceneManager.GetActiveScene().name == name;

    // ---- jobs ----

    [Fact]
    public void Home_account_signs_in_with_email_and_password()
    {
        var login = LoginScene((LoginController.LoginScreens.house_account_login, typeof(LoginHouseScreenLogin)),
            (LoginController.LoginScreens.house_account_login_password, typeof(LoginHouseScreenLoginPassword)));
        var screen = Screen<LoginHouseScreenLogin>(login);
        Get<TMP_InputField>(screen, "_usernameInput").text = "family@example.com";

        // The argument is the password, and the username comes from the input field set above.
        screen.LoginWithEmail("home1234");

        // No animation plays, so the panel's clip-end event is raised by hand, and the scene check
        // follows that call.
        var transition = Get<Contents.UI.Others.TransitionPanelController>(screen, "_transitionPanel");
        Assert.True(Runtime.RunUntil(() => screen.IsLogged, 30));
        transition.OnAnimationEnd(); // the event at the end of the panel's clip
        Assert.True(SceneIs("AppStartLoadingAllera"));
        Assert.Equal("family@example.com", AccountData.AccountEntity.email);
        // A successful sign-in leaves a request token.
        Assert.False(string.IsNullOrEmpty(RequestsController.Token));
    }

    [Fact]
    public void Coming_back_to_the_intro_lets_the_user_choose_the_mode_again()
    {
        // The stored login mode is deleted so that no mode from an earlier test is remembered.
        Utils.EncryptedPlayerPrefs.DeleteKey("LoginMode");
        var login = LoginScene((LoginController.LoginScreens.menu, typeof(LoginHouseScreenIntro)),
            (LoginController.LoginScreens.house_home, typeof(LoginScreenController)));
        var intro = Screen<LoginHouseScreenIntro>(login);
        intro.GoHome();
        Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.house_home && !login.IsTransitioning, 30));

        login.Back();
        Assert.True(Runtime.RunUntil(() => !login.IsTransitioning, 30));
        Runtime.RunFrames(2);
        // Back from home returns to the menu, shows the intro's face object again and resets the
        // branch to none.
        Assert.Equal(LoginController.LoginScreens.menu, login.Navigation.Last().screenId);
        Assert.True(Get<GameObject>(intro, "_face").activeSelf);
        Assert.Equal(LoginController.LoginBranch.none, login.CurrentBranch);
    }

    /// <summary>Answers the parental gate as a grown-up would: works out the multiplication shown.</summary>
    private static void AnswerParentalGate(ParentalPanelController gate, bool right = true)
    {
        // The question text is split into two numbers around " x ". For 7 x 8 the answer is 56, or
        // 57 when right is false, which is never the product.
        var parts = Get<TextMeshProUGUI>(gate, "_questionText").text.Split(" x ");
        int answer = int.Parse(parts[0]) * int.Parse(parts[1]) + (right ? 0 : 1);
        Get<TMP_InputField>(gate, "_answerInput").text = answer.ToString();
        gate.Submit();
    }

    /// <summary>
    /// The house sign-in, its password screen and the course screen, which a social account unknown
    /// to the server reaches.
    /// </summary>
    private static LoginController HouseLogin() => LoginScene(
        (LoginController.LoginScreens.house_account_login, typeof(LoginHouseScreenLogin)),
        (LoginController.LoginScreens.house_account_login_password, typeof(LoginHouseScreenLoginPassword)),
        (LoginController.LoginScreens.house_course, typeof(LoginScreenController)));

    [Fact]
    public void Google_account_signs_in_after_the_parental_gate()
    {
        // An account with Google as its login option is added so that the social sign-in finds it
        // on the server.
        Backend.Server.Data.Accounts.Add(new Backend.Account
        {
            id = 7, name = "Laia", email = "google.user@example.com", password = "", loginOption = "Google", isSet = true,
            profile = new Backend.Profile { id = 2, name = "Home" }, language = new Backend.LanguageEntity { id = 1, acronym = "es" },
        });
        var login = HouseLogin();
        var screen = Screen<LoginHouseScreenLogin>(login);
        var gate = Get<ParentalPanelController>(screen, "_parentalPanel");

        // The social sign-in first opens the parental gate, and nothing signs in until the gate is
        // answered.
        screen.LoginWithGoogle();
        Assert.True(gate.IsShown);
        AnswerParentalGate(gate);

        Assert.True(Runtime.RunUntil(() => screen.IsLogged, 30));
        Assert.False(gate.IsShown);
        Assert.Equal("google.user@example.com", AccountData.AccountEntity.email);
        // The provider used is stored in the encrypted preferences.
        Assert.Equal("Google", Utils.EncryptedPlayerPrefs.GetString("loginOption"));
    }

    [Fact]
    public void The_social_sign_in_tapped_last_starts_once_its_gate_is_passed_after_a_wrong_answer()
    {
        var login = HouseLogin();
        var screen = Screen<LoginHouseScreenLogin>(login);
        var gate = Get<ParentalPanelController>(screen, "_parentalPanel");

        // Facebook is tapped, the gate is closed with Back, and then Apple is tapped. The wrong
        // answer keeps the gate open, and the right one runs Apple, the last choice.
        screen.LoginWithFacebook();
        gate.Back(); // a change of mind
        screen.LoginWithApple();
        AnswerParentalGate(gate, right: false);
        AnswerParentalGate(gate);

        Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.house_course, 30));
        // The result handed to registration carries Apple's email, which shows which sign-in ran.
        Assert.Equal("apple.user@example.com", LoginHouseScreenRegister.AlreadyLoggedInMessage.Email);
    }

    [Fact]
    public void A_wrong_parental_answer_starts_no_social_sign_in()
    {
        var login = HouseLogin();
        var screen = Screen<LoginHouseScreenLogin>(login);
        var gate = Get<ParentalPanelController>(screen, "_parentalPanel");

        screen.LoginWithFacebook();
        AnswerParentalGate(gate, right: false);
        // Ten frames give a sign-in time to start, had the wrong answer started one.
        Runtime.RunFrames(10);

        Assert.True(gate.IsShown);
        Assert.False(screen.IsLogging);
        Assert.Null(AccountData.AccountEntity);
    }

    [Fact]
    public void A_social_account_unknown_to_the_server_goes_on_to_registration()
    {
        var login = HouseLogin();
        var screen = Screen<LoginHouseScreenLogin>(login);
        var gate = Get<ParentalPanelController>(screen, "_parentalPanel");

        // The server has no account for Apple's email, so the sign-in hands its result to
        // registration and moves to the course screen.
        screen.LoginWithApple();
        AnswerParentalGate(gate);

        Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.house_course, 30));
        var handedOver = LoginHouseScreenRegister.AlreadyLoggedInMessage;
        Assert.True(handedOver.IsSuccessful);
        Assert.Equal("apple.user@example.com", handedOver.Email);
        Assert.Equal(SocialNetworkAuthentication.SocialNetworkAuthenticationController.SocialNetworkProviderType.Apple, handedOver.SocialNetworkProvider);
    }

    [Fact]
    public void A_social_account_unknown_to_the_server_is_registered_and_offered_the_free_try()
    {
        // As the sign-in screen hands it over (see above), the register screen then slides in after the loading one.
        LoginHouseScreenRegister.AlreadyLoggedInMessage = new SocialNetworkAuthentication.SocialNetworkLoginResultMessage(true, "", "apple.user@example.com", "apple-token",
            SocialNetworkAuthentication.SocialNetworkAuthenticationController.SocialNetworkProviderType.Apple);
        // The loading screen comes first, then the register screen, which uses the message set
        // above to create the account on the server.
        var login = LoginScene((LoginController.LoginScreens.house_generatingLicence, typeof(LoginScreenLoading)),
            (LoginController.LoginScreens.house_register, typeof(LoginHouseScreenRegister)),
            (LoginController.LoginScreens.house_b2c_free_try, typeof(LoginScreenController)));

        Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.house_register, 30));
        // The back end answers while the register screen still slides in.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { lock (Backend.Server.Data) return Backend.Server.Data.FindAccount("apple.user@example.com") != null; }, 10000));
        // The SpinWait above runs on the test thread and locks the server data while searching it.
        // When the account appears, the register screen is still transitioning.
        Assert.True(login.IsTransitioning);

        // The free-try screen follows after the transition, and both the server account and the
        // stored preference record Apple.
        Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.house_b2c_free_try, 30));
        Assert.Equal("Apple", Backend.Server.Data.FindAccount("apple.user@example.com").loginOption);
        Assert.Equal("Apple", Utils.EncryptedPlayerPrefs.GetString("loginOption"));
    }

    [Fact]
    public void Wrong_password_of_a_home_account_mails_a_recovery_and_asks_again()
    {
        var login = HouseLogin();
        var screen = Screen<LoginHouseScreenLogin>(login);
        Get<TMP_InputField>(screen, "_usernameInput").text = "family@example.com";

        // A wrong password moves to the password screen, and the server mails a recovery to the
        // account's address.
        screen.LoginWithEmail("wrong");

        Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.house_account_login_password, 30));
        Assert.True(Runtime.RunUntil(() => Backend.SignInData.Current.SentMails.Contains(("family@example.com", "password recovery")), 30));
        Assert.False(screen.IsLogged);
    }

    [Fact]
    public void School_account_signs_in_and_a_home_account_is_refused_there()
    {
        var login = LoginScene((LoginController.LoginScreens.school_account_login, typeof(LoginSchoolScreenLogin)),
            (LoginController.LoginScreens.school_loginSuccesfull, typeof(LoginScreenController)));
        var screen = Screen<LoginSchoolScreenLogin>(login);
        var user = Get<TMP_InputField>(screen, "_usernameInput");
        var password = Get<TMP_InputField>(screen, "_passwordInput");

        // A home account's credentials are tried first. The error panel is hidden beforehand, so
        // its showing afterwards comes from this attempt.
        user.text = "family@example.com";
        password.text = "home1234";
        Get<GameObject>(screen, "_errorPanel").SetActive(false);
        screen.Login();
        Assert.True(Runtime.RunUntil(() => !Get<bool>(screen, "_isLogging"), 30));
        Assert.True(Get<GameObject>(screen, "_errorPanel").activeSelf);
        Assert.False(Get<bool>(screen, "_isLogged"));

        // The school account then signs in, and after the panel's clip-end event the Home scene
        // loads, not the loading scene that home accounts reach.
        user.text = "school@example.com";
        password.text = "school1234";
        screen.Login();
        Assert.True(Runtime.RunUntil(() => Get<bool>(screen, "_isLogged"), 30));
        Get<Contents.UI.Others.TransitionPanelController>(screen, "_transitionPanel").OnAnimationEnd();
        Assert.True(SceneIs("Home"));
        Assert.Equal("school@example.com", AccountData.AccountEntity.email);
    }

    [Fact]
    public void Home_account_is_registered_with_its_child()
    {
        var login = LoginScene((LoginController.LoginScreens.house_register, typeof(LoginHouseScreenRegister)),
            (LoginController.LoginScreens.house_b2c_free_try, typeof(LoginScreenController)));
        var screen = Screen<LoginHouseScreenRegister>(login);
        // The child's name and surname go into the house inputs that registration reads.
        var child = login.HouseInformation.CurrentInputs;
        child.name = "Nil";
        child.surname = "Roca";
        Get<TMP_InputField>(screen, "_email").text = "new.family@example.com";

        screen.CreateAccountWithEmail();

        Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.house_b2c_free_try, 30));
        var account = Backend.Server.Data.FindAccount("new.family@example.com");
        Assert.Equal("Nil", account.users.Single().name);
        // The password is generated: six characters long, stored locally and equal to the server's
        // copy. The token now belongs to the new account.
        Assert.Equal(6, Utils.EncryptedPlayerPrefs.GetString("password").Length);
        Assert.Equal(account.password, Utils.EncryptedPlayerPrefs.GetString("password"));
        Assert.Equal(Backend.Server.Data.AccountOfToken(RequestsController.Token), account);
    }

    [Fact]
    public void Registering_a_taken_email_goes_to_its_sign_in()
    {
        var login = LoginScene((LoginController.LoginScreens.house_register, typeof(LoginHouseScreenRegister)),
            (LoginController.LoginScreens.house_account_login, typeof(LoginHouseScreenLogin)),
            (LoginController.LoginScreens.house_account_login_password, typeof(LoginHouseScreenLoginPassword)));
        var screen = Screen<LoginHouseScreenRegister>(login);
        int accounts = Backend.Server.Data.Accounts.Count;
        Get<TMP_InputField>(screen, "_email").text = "family@example.com";

        screen.CreateAccountWithEmail();

        // Any entry of the navigation may match, not only the last one, so the check still holds
        // if a screen is pushed after the sign-in screen.
        Assert.True(Runtime.RunUntil(() => login.Navigation.Any(n => n.screenId == LoginController.LoginScreens.house_account_login), 30));
        // The taken email is handed to the sign-in screen, and no account is added.
        Assert.Equal("family@example.com", LoginHouseScreenLogin.InitialUsername);
        Assert.Equal(accounts, Backend.Server.Data.Accounts.Count);
    }

    [Fact]
    public void Password_recovery_mails_a_known_address_only()
    {
        var login = LoginScene((LoginController.LoginScreens.school_loginRecoveryEmail, typeof(EmailRecoveryController)));
        var screen = Screen<EmailRecoveryController>(login);

        // An unknown address ends the request without a mail.
        screen.EmailField.text = "nobody@example.com";
        screen.RequestRemember();
        Assert.True(Runtime.RunUntil(() => !Get<bool>(screen, "_sendingRequest"), 30));
        Assert.Empty(Backend.SignInData.Current.SentMails);

        screen.EmailField.text = "family@example.com";
        screen.RequestRemember();
        Assert.True(Runtime.RunUntil(() => Backend.SignInData.Current.SentMails.Count == 1, 30));
        Assert.Equal(("family@example.com", "password recovery"), Backend.SignInData.Current.SentMails[0]);
        // After the mail is sent, the request flag is awaited so that the next call is not turned
        // away as still sending.
        Assert.True(Runtime.RunUntil(() => !Get<bool>(screen, "_sendingRequest"), 30));
        // Within the cooldown a second request sends nothing.
        screen.RequestRemember();
        // Thirty frames give the repeated request time to send a mail if it were going to.
        Runtime.RunFrames(30);
        Assert.Single(Backend.SignInData.Current.SentMails);
    }

    [Fact]
    public void Tab_on_a_screen_with_no_field_to_select_does_not_freeze_it()
    {
        // configure adds an input that cannot be interacted with, so the screen has a field but
        // none that can be selected.
        var login = LoginScene(screen => Input(screen).interactable = false, (LoginController.LoginScreens.house_name, typeof(LoginScreenController)));
        var screen = Screen<LoginScreenController>(login);
        // Tab is held through the input's key set and removed in finally so that later tests see
        // no key down.
        UnityEngine.Input.KeysHeld.Add(KeyCode.Tab);
        try
        {
            // The frame runs apart, so that a frozen one fails the test rather than hangs it.
            var update = typeof(LoginScreenController).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
            // Update is private, so it is invoked by reflection on a pool thread. Wait returns
            // false after ten seconds if the call never returns, which fails the test.
            Assert.True(System.Threading.Tasks.Task.Run(() => update.Invoke(screen, null)).Wait(TimeSpan.FromSeconds(10)));
        }
        finally
        {
            UnityEngine.Input.KeysHeld.Remove(KeyCode.Tab);
        }
    }

    /// <summary>The school-code screen with its six boxes.</summary>
    private static void SchoolCodeBoxes(Component screen)
    {
        // configure is called for every screen, but only the two school-code screen types get
        // boxes.
        if (!(screen is SchoolCodeScreenController || screen is LoginHouseScreenSchoolCode)) return;
        var boxes = new GameObject("Boxes");
        boxes.transform.SetParent(screen.transform, false);
        // The boxes object is inactive while its six inputs are set, so the controller's Awake
        // sees them on activation.
        boxes.SetActive(false);
        var code = boxes.AddComponent<MultipleInputsController>();
        Set(code, "_inputs", Enumerable.Range(0, 6).Select(i => Input(code)).ToArray());
        boxes.SetActive(true);
        Set(screen, "_schoolCode", code);
    }

    private static void Type(MultipleInputsController boxes, string code)
    {
        // Each character goes into the box with the same index. The codes used here all have six
        // characters, one per box.
        for (int i = 0; i < code.Length; i++) boxes.AttachedInputs[i].text = code[i].ToString();
    }

    [Fact]
    public void Pupil_signs_in_with_a_school_code()
    {
        var login = LoginScene(typeof(LoginManagerParameter), SchoolCodeBoxes,
            (LoginController.LoginScreens.allera_schoolCode, typeof(SchoolCodeScreenController)),
            (LoginController.LoginScreens.allera_verify_user, typeof(Core.Game.Login.Allera.Screens.PageVerificationScreen)));
        var screen = Screen<SchoolCodeScreenController>(login);
        var boxes = Get<MultipleInputsController>(screen, "_schoolCode");
        try
        {
            // An unknown code is refused: after the request and two more seconds, the invalid text
            // shows and the boxes are emptied.
            Type(boxes, "NOPE00");
            Assert.True(Runtime.RunUntil(() => !Get<bool>(screen, "_sendingRequest"), 30));
            Runtime.RunSeconds(2);
            Assert.True(Get<GameObject>(screen, "_invalidCodeText").activeSelf);
            Assert.Equal("", boxes.InnerText);

            // A code that has an email signs its pupil in straight away, loads the loading scene
            // and stores the code as the password.
            Type(boxes, "XYZ789");
            Assert.True(Runtime.RunUntil(() => SceneIs("AppStartLoadingAllera"), 30));
            Assert.Equal("XYZ789", Utils.EncryptedPlayerPrefs.GetString("password"));
            Assert.Equal("marc", AlleraLoginData.LastUser.username);
            Assert.True(AlleraLoginData.SchoolCodeOption);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(login.gameObject);
        }
    }

    [Fact]
    public void A_school_code_without_email_asks_who_the_pupil_is()
    {
        var login = LoginScene(typeof(LoginManagerParameter), SchoolCodeBoxes,
            (LoginController.LoginScreens.allera_schoolCode, typeof(SchoolCodeScreenController)),
            (LoginController.LoginScreens.allera_verify_user, typeof(Core.Game.Login.Allera.Screens.PageVerificationScreen)));
        try
        {
            // ABC123 has no email, so the flow asks who the pupil is and shows the student's name
            // instead of loading a scene.
            Type(Get<MultipleInputsController>(Screen<SchoolCodeScreenController>(login), "_schoolCode"), "ABC123");
            Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.allera_verify_user, 30));
            var verify = Screen<Core.Game.Login.Allera.Screens.PageVerificationScreen>(login);
            Assert.Equal("Joan", Get<TextMeshProUGUI>(verify, "_studentName").text);
            Assert.False(SceneIs("AppStartLoadingAllera"));
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(login.gameObject);
        }
    }

    [Fact]
    public void A_pupil_links_an_email_to_a_school_code()
    {
        var login = LoginScene(typeof(LoginManagerParameter), SchoolCodeBoxes,
            (LoginController.LoginScreens.allera_schoolCode, typeof(SchoolCodeScreenController)),
            (LoginController.LoginScreens.allera_verify_user, typeof(Core.Game.Login.Allera.Screens.PageVerificationScreen)),
            (LoginController.LoginScreens.allera_assign_schoolCode_to_email, typeof(Core.Game.Login.Allera.Screens.LinkAssociationScreen)));
        try
        {
            new GameObject("SoundManager").AddComponent<SoundManager>(); // the buttons' click sound
            Type(Get<MultipleInputsController>(Screen<SchoolCodeScreenController>(login), "_schoolCode"), "ABC123");
            Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.allera_verify_user && !login.IsTransitioning, 30));
            // Submitting the verification moves on to linking an email to the code.
            Get<Contents.UI.UtilsUI.JalleViaButton>(Screen<Core.Game.Login.Allera.Screens.PageVerificationScreen>(login), "_submitButton").AttachedButton.onClick.Invoke();
            Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.allera_assign_schoolCode_to_email, 30));

            var link = Screen<Core.Game.Login.Allera.Screens.LinkAssociationScreen>(login);
            var send = Get<Contents.UI.UtilsUI.JalleViaButton>(link, "_sendButton");
            var email = Get<TMP_InputField>(link, "_emailInput");
            // The send button is enabled only for a text that looks like an email.
            email.text = "not an email";
            Assert.False(send.Interactable);
            email.text = "joan.parent@example.com";
            Assert.True(send.Interactable);
            send.AttachedButton.onClick.Invoke();

            // Sending links the email to the code on the back end, stores the code as the password
            // and remembers the email as the assigned one.
            Assert.True(Runtime.RunUntil(() => SceneIs("AppStartLoadingAllera"), 30));
            Assert.Equal("joan.parent@example.com", (string)Backend.SignInData.Current.SchoolCodes[0]["email"]);
            Assert.Equal("ABC123", Utils.EncryptedPlayerPrefs.GetString("password"));
            Assert.Equal("joan.parent@example.com", AlleraLoginData.AssignedSchoolCodeEmail);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(login.gameObject);
        }
    }

    [Fact]
    public void A_child_s_school_code_is_read_with_its_school_and_an_unknown_one_refused()
    {
        var login = LoginScene(SchoolCodeBoxes, (LoginController.LoginScreens.house_schoolCode, typeof(LoginHouseScreenSchoolCode)),
            (LoginController.LoginScreens.birthday, typeof(LoginScreenController)));
        var screen = Screen<LoginHouseScreenSchoolCode>(login);
        var boxes = Get<MultipleInputsController>(screen, "_schoolCode");
        var goOn = Get<Contents.UI.UtilsUI.JalleViaButton>(screen, "_continueButton");

        // An unknown code shows the invalid text after one second and empties the boxes.
        Type(boxes, "NOPE00");
        Assert.True(Runtime.RunUntil(() => !Get<bool>(screen, "_sendingRequest"), 30));
        Runtime.RunSeconds(1);
        Assert.True(Get<GameObject>(screen, "_invalidCodeText").activeSelf);
        Assert.Equal("", boxes.InnerText);

        Type(boxes, "ABC123");
        // A known code enables Continue and fills in the code's school name.
        Assert.True(Runtime.RunUntil(() => goOn.Interactable, 30));
        Assert.Equal("Escola Nova", Get<TextMeshProUGUI>(screen, "_schoolField").text);
        screen.Continue();
        Assert.True(Runtime.RunUntil(() => login.Navigation.Last().screenId == LoginController.LoginScreens.birthday, 30));
        // Continue records the code in the house inputs and moves on to the birthday screen.
        Assert.Equal("ABC123", login.HouseInformation.CurrentInputs.schoolCode);
    }

    [Fact]
    public void A_family_s_child_takes_a_school_code_that_is_no_other_family_s()
    {
        var family = Backend.Server.Data.FindAccount("family@example.com");
        // A token for the family account makes the requests act for that family.
        RequestsController.Token = Backend.Server.Data.NewToken(family);
        LoginHouseScreenSchoolCode.SelectedUser = 11; // Ana, as her settings leave it
        var login = LoginScene(SchoolCodeBoxes, (LoginController.LoginScreens.house_schoolCode, typeof(LoginHouseScreenSchoolCode)));
        var screen = Screen<LoginHouseScreenSchoolCode>(login);
        var boxes = Get<MultipleInputsController>(screen, "_schoolCode");

        Type(boxes, "XYZ789"); // linked to another family's e-mail
        // A code linked to another family's email is refused with an error message, the boxes are
        // emptied and the child stays unlinked.
        Assert.True(Runtime.RunUntil(() => login.MessagePanel.CurrentType == Utils.MessagePanelScreen.MessageType.error, 30));
        Assert.Equal("", boxes.InnerText);
        Assert.False(family.users[0].schoolLinked);

        Type(boxes, "ABC123");
        Assert.True(Runtime.RunUntil(() => Get<bool>(screen, "_isValid"), 30));
        // The clip-end event is raised by hand. Afterwards the child is linked, and the code
        // carries the family's email.
        Get<Contents.UI.Others.TransitionPanelController>(screen, "_transitionPanel").OnAnimationEnd();
        Assert.True(SceneIs("AppStartLoadingAllera"));
        Assert.True(family.users[0].schoolLinked);
        Assert.Equal("family@example.com", (string)Backend.SignInData.Current.SchoolCodes[0]["email"]);
    }

    [Fact]
    public void School_creates_a_teacher()
    {
        LoginScene((LoginController.LoginScreens.school_settings, typeof(LoginScreenController)));
        // The school's token is set after the scene is built, so the teacher request acts for the
        // school account.
        RequestsController.Token = Backend.Server.Data.NewToken(Backend.Server.Data.FindAccount("school@example.com"));
        var form = Build<CreateNewTeacherScreen>();
        Core.Game.Entities.UserManagement.Teacher created = null;
        form.OnTeacherCreated += teacher => created = teacher;
        var accept = Get<Button>(form, "_acceptButton");

        Get<TMP_InputField>(form, "_nameInput").text = "Rosa";
        Get<TMP_InputField>(form, "_surnameInput").text = "Mas";
        // While the email is still empty, accept is disabled, and filling the email enables it.
        Assert.False(accept.interactable);
        Get<TMP_InputField>(form, "_emailInput").text = "rosa@example.com";
        Assert.True(accept.interactable);
        accept.onClick.Invoke();

        // The created teacher arrives through OnTeacherCreated with an id assigned by the server,
        // and the form hides itself.
        Assert.True(Runtime.RunUntil(() => created != null, 30));
        Assert.True(created.id > 0);
        Assert.Equal("Rosa", created.name);
        Assert.False(form.gameObject.activeSelf);
        Assert.Equal("rosa@example.com", (string)Backend.SignInData.Current.Teachers.Single()["email"]);
    }

    [Fact]
    public void School_edits_a_teacher_and_deletes_one_without_classrooms_only()
    {
        AccountData.SchoolInformation = new LoginSchoolInformation(); // as a school's sign-in leaves it
        var login = LoginScene((LoginController.LoginScreens.school_settings, typeof(LoginScreenController)));
        RequestsController.Token = Backend.Server.Data.NewToken(Backend.Server.Data.FindAccount("school@example.com"));
        // The back end holds the teacher with no classrooms, while the local copy lists classroom
        // 3, so the refusal below rests on the local list.
        Backend.SignInData.Current.Teachers.Add(Newtonsoft.Json.Linq.JObject.FromObject(new { id = 50, name = "Rosa", surname = "Mas", email = "rosa@example.com", classrooms = new int[0] }));
        var teacher = new Core.Game.Entities.UserManagement.Teacher { id = 50, name = "Rosa", surname = "Mas", email = "rosa@example.com", classrooms = new[] { 3 } };
        login.SchoolInformation.Teachers = new[] { teacher };
        // The classroom being edited lists the same teacher by id 50, so the edit has to reach
        // that copy too.
        var classroom = new GameObject("Classroom").AddComponent<Core.Game.Login.Others.AbstractClassRoomContainer>();
        classroom.AttachedClassroom = new Core.Game.Entities.UserManagement.Classroom { id = 3, teachers = new[] { new Core.Game.Entities.UserManagement.Teacher { id = 50, name = "Rosa" } } };
        login.SchoolInformation.EditingClassroom = classroom;
        var row = Build<SelectTeacherRow>();
        row.SetTeacher(teacher);

        // Edit opens the popup with the teacher's current name already filled in.
        Get<Button>(row, "_editButton").onClick.Invoke();
        var edit = Get<LoginSchoolEditTeacherPopup>(row, "_loginSchoolEditTeacherPopup");
        Assert.Equal("Rosa", Get<TMP_InputField>(edit, "_name").text);
        Get<TMP_InputField>(edit, "_name").text = "Roser";
        Get<Button>(edit, "_acceptButton").onClick.Invoke();
        // Accept sends the new name. The row then shows surname, comma, name, and the classroom's
        // copy is renamed.
        Assert.True(Runtime.RunUntil(() => (string)Backend.SignInData.Current.Teachers.Single()["name"] == "Roser", 30));
        Assert.Equal("Mas, Roser", Get<TMP_Text>(row, "_teacherNameText").text);
        Assert.Equal("Roser", classroom.AttachedClassroom.teachers[0].name);

        // A teacher with classrooms can't be deleted: an error is shown and nothing is sent.
        Get<Button>(row, "_deleteButton").onClick.Invoke();
        // The refusal shows at once in the message panel, and ten frames later the back end still
        // has the teacher.
        Assert.True(login.MessagePanel.IsShown);
        Assert.Equal(Utils.MessagePanelScreen.MessageType.error, login.MessagePanel.CurrentType);
        Runtime.RunFrames(10);
        Assert.Single(Backend.SignInData.Current.Teachers);

        // Once the classroom has another teacher, this one can go.
        teacher.classrooms = new int[0];
        // Classrooms are cleared both locally and on the back end before the second delete.
        Backend.SignInData.Current.Teachers[0]["classrooms"] = new Newtonsoft.Json.Linq.JArray();
        Get<Button>(row, "_deleteButton").onClick.Invoke();
        Get<Button>(Get<ConfirmDeleteTeacherPopup>(row, "_confirmDeleteTeacherPopup"), "_confirmDeleteButton").onClick.Invoke();
        // Confirming removes the teacher from the local list at once, while the back end is
        // updated later.
        Assert.Empty(login.SchoolInformation.Teachers);
        Assert.True(Runtime.RunUntil(() => Backend.SignInData.Current.Teachers.Count == 0, 30));

        // A delete cancelled, on this row or another sharing the popup, is not carried out by a later confirm.
        var popup = Get<ConfirmDeleteTeacherPopup>(row, "_confirmDeleteTeacherPopup");
        // Two more teachers share one confirm popup, passed to their rows through Build's before
        // callback. A cancel on the first row, then a cancel and a confirm on the second, must
        // delete only the second teacher.
        var pere = new Core.Game.Entities.UserManagement.Teacher { id = 51, name = "Pere", surname = "Vila", classrooms = new int[0] };
        var anna = new Core.Game.Entities.UserManagement.Teacher { id = 52, name = "Anna", surname = "Puig", classrooms = new int[0] };
        foreach (var t in new[] { pere, anna }) Backend.SignInData.Current.Teachers.Add(Newtonsoft.Json.Linq.JObject.FromObject(new { t.id, t.name, t.surname, classrooms = new int[0] }));
        login.SchoolInformation.Teachers = new[] { pere, anna };
        var pereRow = Build<SelectTeacherRow>(r => Set(r, "_confirmDeleteTeacherPopup", popup));
        var annaRow = Build<SelectTeacherRow>(r => Set(r, "_confirmDeleteTeacherPopup", popup));
        pereRow.SetTeacher(pere);
        annaRow.SetTeacher(anna);
        int deleted = 0;
        annaRow.OnTeacherDeleted += () => deleted++;
        Get<Button>(pereRow, "_deleteButton").onClick.Invoke();
        Get<Button>(popup, "_cancelDeleteButton").onClick.Invoke();
        Get<Button>(annaRow, "_deleteButton").onClick.Invoke();
        Get<Button>(popup, "_cancelDeleteButton").onClick.Invoke();
        Get<Button>(annaRow, "_deleteButton").onClick.Invoke();
        Get<Button>(popup, "_confirmDeleteButton").onClick.Invoke();
        // OnTeacherDeleted fires once, for the second row, and the first teacher is left both
        // locally and on the back end.
        Assert.Equal(1, deleted);
        Assert.Equal(new[] { pere }, login.SchoolInformation.Teachers);
        Assert.True(Runtime.RunUntil(() => Backend.SignInData.Current.Teachers.Count == 1, 30));
        // Ten more frames let any further delete request arrive before the remaining id is
        // checked.
        Runtime.RunFrames(10);
        Assert.Equal(51, (int)Backend.SignInData.Current.Teachers.Single()["id"]);
    }
}
