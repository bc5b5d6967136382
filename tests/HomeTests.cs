/*
 * Drives home-side screens against a back end whose accounts, users and sign-in data the tests
 * read and change directly. Helpers put a back-end token and the child's gems and coins into
 * AccountData, and build controllers with their private fields filled by reflection. The tests
 * then press buttons, call screen methods and step frames through Runtime until the requests
 * answer. The fair tests cover group locks, buying with gems, the premium popup and the message
 * for too few gems. Others cover the school home and a pupil's password, an infantil session
 * through the applet selector, the tour, and adding and renaming a child. Static state a test
 * changes, such as the subscription, the fair session or the language, is restored in finally
 * blocks.
 */
using System;
using System.Linq;
using Core.Game.Data;
using Core.Game.Fair;
using Core.Game.Fair.Home;
using Core.Game.GameRequests;
using Core.Game.Login;
using Core.Game.Login.Screens;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Home, sessions, the tour and the fair: the same scene helpers and back-end set-up as sign-in.</summary>
public partial class SignInTests
{
    /// <summary>Signs in a child of the home account on the back end, as the user choice leaves it.</summary>
    private static Backend.User SignInChild(int index = 0)
    {
        var account = Backend.Server.Data.FindAccount("family@example.com");
        var child = account.users[index];
        // The token is made for this account and child, so the client's requests act as that
        // child.
        RequestsController.Token = Backend.Server.Data.NewToken(account, child);
        // The client's gems and coins are copied from the back-end child, so both sides start with
        // the same balance.
        AccountData.User.gems = child.gems;
        AccountData.User.coins = child.coins;
        return child;
    }

    /// <summary>A serialized array of a private struct type, the fields of each element set by fields(i).</summary>
    private static Array Structs(Type owner, string typeName, int count, Func<int, (string field, object value)[]> fields = null)
    {
        // With only NonPublic, GetNestedType finds a non-public nested type only. A public one
        // would come back null, and CreateInstance would throw.
        var type = owner.GetNestedType(typeName, System.Reflection.BindingFlags.NonPublic);
        var array = Array.CreateInstance(type, count);
        for (int i = 0; i < count; i++)
        {
            // Activator returns the struct boxed, so SetValue changes the boxed copy, which
            // array.SetValue then stores. Setting the fields on an unboxed local copy would be
            // lost.
            var element = Activator.CreateInstance(type);
            // Without a fields function, the empty array leaves every element at its default
            // values.
            foreach (var (field, value) in fields?.Invoke(i) ?? new (string, object)[0])
            {
                type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(element, value);
            }
            array.SetValue(element, i);
        }
        return array;
    }

    /// <summary>The fair's home with its group and pack prefabs (kept inactive, as prefab assets are).</summary>
    private static FairHomeController FairHome()
    {
        // A SoundManager is created before any fair object is built.
        new GameObject("SoundManager").AddComponent<SoundManager>();
        var groupPrefab = Build<FairPackGroupButton>();
        groupPrefab.gameObject.SetActive(false);
        var packObject = new GameObject("FairPackButton");
        // The object is deactivated before AddComponent, so the button's Awake does not run on
        // this template while Fill and the Set calls are still giving it its children, sprites and
        // lock parameters.
        packObject.SetActive(false);
        var packPrefab = packObject.AddComponent<FairPackButton>();
        Fill(packPrefab, packObject.transform, 2);
        Set(packPrefab, "_gemSprites", new Sprite[2]);
        // Both the sprite array and the LockStatusParameters array hold two elements, and the
        // parameters are left at their defaults.
        Set(packPrefab, "_lockStatusParameters", Structs(typeof(FairPackButton), "LockStatusParameters", 2));
        var fairHome = Build<FairHomeController>(home =>
        {
            Set(home, "_fairPackGroupButtonPrefab", groupPrefab);
            Set(home, "_fairPackButtonPrefab", packPrefab);
            // The four FairActivity elements get textId values made from a fixed prefix and the
            // indexes 0 to 3.
            Set(home, "_fairActivities", Structs(typeof(FairHomeController), "FairActivity", 4, i => new[] { ("textId", (object)("S380" + i)) }));
        });
        // Closed until opened, as the scene holds them.
        Get<GameObject>(Get<FairBuyPanel>(fairHome, "_buyPanel"), "_panel").SetActive(false);
        Get<Core.Premium.Popup.PremiumPopupController>(fairHome, "_premiumPopupController").gameObject.SetActive(false);
        return fairHome;
    }

    /// <summary>
    /// The true argument also searches inactive children, and buttons whose PackGroupId is 0 are
    /// left out.
    /// </summary>
    private static FairPackGroupButton[] GroupButtons(FairHomeController home) =>
        home.GetComponentsInChildren<FairPackGroupButton>(true).Where(b => b.PackGroupId != 0).ToArray();

    [Fact]
    public void Fair_shows_its_groups_and_a_paid_account_buys_a_locked_one_with_gems()
    {
        var child = SignInChild();
        // A subscription built with true lets the account buy. The free-account test passes false
        // and is offered premium instead.
        AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Subscription(true, null);
        // FairSession is static, so it is switched off again in finally.
        FairSession.IsFairSessionActive = true;
        try
        {
            var home = FairHome();
            // The groups arrive by request, so frames are stepped until two appear, with 30 as the
            // limit.
            Assert.True(Runtime.RunUntil(() => GroupButtons(home).Length == 2, 30));
            var groups = GroupButtons(home);
            // The first group is open and the second is locked.
            Assert.False(Get<GameObject>(groups[0], "_lockedImage").activeSelf);
            Assert.True(Get<GameObject>(groups[1], "_lockedImage").activeSelf);

            // Pressing the locked group opens the buy panel, which shows a cost of 5.
            Get<Button>(groups[1], "_button").onClick.Invoke();
            var buyPanel = Get<FairBuyPanel>(home, "_buyPanel");
            Assert.True(Get<GameObject>(buyPanel, "_panel").activeSelf);
            Assert.Equal("5", Get<TextMeshProUGUI>(buyPanel, "_costText").text);
            Get<Button>(buyPanel, "_buyButton").onClick.Invoke();

            // The panel closes once the purchase request has completed.
            Assert.True(Runtime.RunUntil(() => !Get<GameObject>(buyPanel, "_panel").activeSelf, 30));
            // The starting balance of 10, as the free-account test shows, minus the cost of 5
            // leaves 5. It is checked on the back-end child, in AccountData and in the home's gem
            // text.
            Assert.Equal(5, child.gems);
            Assert.Equal(5, AccountData.User.gems);
            Assert.Equal("5", Get<TextMeshProUGUI>(home, "_gemsText").text);
            Assert.False(Get<GameObject>(GroupButtons(home)[1], "_lockedImage").activeSelf);
        }
        finally
        {
            AccountData.Subscription = null;
            FairSession.IsFairSessionActive = false;
        }
    }

    [Fact]
    public void A_free_account_is_offered_premium_instead_of_a_paid_fair_group()
    {
        SignInChild();
        AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Subscription(false, null);
        try
        {
            var home = FairHome();
            Assert.True(Runtime.RunUntil(() => GroupButtons(home).Length == 2, 30));
            var premium = Get<Core.Premium.Popup.PremiumPopupController>(home, "_premiumPopupController");

            // With a false subscription, pressing the locked group opens the premium popup, and
            // the buy panel stays shut.
            Get<Button>(GroupButtons(home)[1], "_button").onClick.Invoke();

            Assert.True(premium.gameObject.activeSelf);
            Assert.False(Get<GameObject>(Get<FairBuyPanel>(home, "_buyPanel"), "_panel").activeSelf);
            // Ten frames give any request time to reach the back end. The child's gems staying at
            // 10 shows that no purchase was made.
            Runtime.RunFrames(10);
            Assert.Equal(10, Backend.Server.Data.FindAccount("family@example.com").users[0].gems);
        }
        finally
        {
            AccountData.Subscription = null;
        }
    }

    [Fact]
    public void Buying_a_fair_group_without_enough_gems_says_so_and_keeps_it_locked()
    {
        var child = SignInChild();
        // The back-end child and AccountData are both set to 3, below the cost of 5, so client and
        // server agree the group cannot be afforded.
        child.gems = 3;
        AccountData.User.gems = 3;
        AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Subscription(true, null);
        try
        {
            var home = FairHome();
            Assert.True(Runtime.RunUntil(() => GroupButtons(home).Length == 2, 30));
            Get<Button>(GroupButtons(home)[1], "_button").onClick.Invoke();
            var buyPanel = Get<FairBuyPanel>(home, "_buyPanel");
            Get<Button>(buyPanel, "_buyButton").onClick.Invoke();

            var message = Get<TextMeshProUGUI>(buyPanel, "_messageText");
            // The message component becomes enabled on failure. Its text is compared with the
            // current-language value of the translation key.
            Assert.True(Runtime.RunUntil(() => message.enabled, 30));
            Assert.Equal(Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3807", 0, out _, false), message.text);
            // After the failure the loading panel is hidden and the buy panel stays open. The
            // balance stays at 3 and the group stays locked.
            Assert.False(Get<GameObject>(buyPanel, "_loadingPanel").activeSelf);
            Assert.True(Get<GameObject>(buyPanel, "_panel").activeSelf);
            Assert.Equal(3, child.gems);
            Assert.True(Get<GameObject>(GroupButtons(home)[1], "_lockedImage").activeSelf);
        }
        finally
        {
            AccountData.Subscription = null;
        }
    }

    /// <summary>The home screen switches to the school's and a pupil's language: given back after the test.</summary>
    private static void KeepingLanguage(Action test)
    {
        // The language is taken before the test and put back even when an assert throws.
        var language = LanguageManager.CurrentLanguage;
        try { test(); }
        finally { LanguageManager.CurrentLanguage = language; }
    }

    /// <summary>The school's home as its scene holds it, with 3EP's course button, started.</summary>
    private static Core.Game.Home.HomeController SchoolHome(out Button courseButton)
    {
        // The stored classrooms are cleared and the PLAYED_TOUR flag is stored as true before the
        // home is built, so neither depends on an earlier test.
        Core.Game.Data.ClassroomData.Instance.Classrooms = null;
        Utils.EncryptedPlayerPrefs.SetBool("PLAYED_TOUR", true);
        var button = courseButton = Build<Button>();
        // The course button starts inactive, and the tests later assert that the home has
        // activated it.
        button.gameObject.SetActive(false);
        // The students page the classroom tiles open belongs to the login scene: not loaded here.
        var loginOnly = new GameObject("Login scene");
        loginOnly.SetActive(false);
        // The tile template gets a StudentsPageController on an inactive object, so that
        // controller's Awake never runs here.
        var classroomTemplate = Build<Core.Game.Login.Others.ClassroomContainer>(c => Set(c, "_studentsPageController", loginOnly.AddComponent<StudentsPageController>()));
        var home = Build<Core.Game.Home.HomeController>(h =>
        {
            Set(h, "_classroomTemplate", classroomTemplate);
            Set(h, "_mainUsers", new[] { Build<Core.Game.Login.Others.UserContainer>(), Build<Core.Game.Login.Others.UserContainer>() });
            // One CourseButton struct holds the inactive button, an outline, a colour image and
            // the course value 5.
            Set(h, "_coursesButtons", Structs(typeof(Core.Game.Home.HomeController), "CourseButton", 1,
                i => new[] { ("_button", (object)button), ("_outline", Build<Outline>()), ("_colorImage", Build<Image>()), ("_courseIntValue", 5) }));
        });
        // The template is parented under the home with worldPositionStays false, which puts it
        // among the children that ClassroomTiles searches.
        classroomTemplate.transform.SetParent(home.transform, false);
        var password = Get<Core.Game.Home.Others.PasswordPanel>(home, "_passwordPanel");
        // The password panel gets four dots, matching the four-digit passwords the tests enter.
        Set(password, "_dots", Enumerable.Range(0, 4).Select(i => Build<Image>()).ToArray());
        // Two frames let Start run and the home fill its fields before the test reads them.
        Runtime.RunFrames(2);
        return home;
    }

    private static Core.Game.Login.Others.ClassroomContainer[] ClassroomTiles(Core.Game.Home.HomeController home) =>
        home.GetComponentsInChildren<Core.Game.Login.Others.ClassroomContainer>(true).Where(c => c.AttachedClassroom?.id > 0).ToArray();

    [Fact]
    public void A_school_signed_in_at_its_login_sees_its_name_and_classrooms_at_home() => KeepingLanguage(() =>
    {
        // The classroom is added to the sign-in data before logging in, so the school's login
        // returns it.
        Backend.SignInData.Current.Classrooms.Add(Newtonsoft.Json.Linq.JObject.FromObject(new { id = 3, name = "3A", course = "3EP", icon = 0, max_users = 2 }));
        var login = LoginScene((LoginController.LoginScreens.school_account_login, typeof(LoginSchoolScreenLogin)));
        var screen = Screen<LoginSchoolScreenLogin>(login);
        Get<TMP_InputField>(screen, "_usernameInput").text = "school@example.com";
        Get<TMP_InputField>(screen, "_passwordInput").text = "school1234";
        screen.Login();
        Assert.True(Runtime.RunUntil(() => Get<bool>(screen, "_isLogged"), 30));
        // OnAnimationEnd is called directly, so the scene change follows without waiting for the
        // transition.
        Get<Contents.UI.Others.TransitionPanelController>(screen, "_transitionPanel").OnAnimationEnd();
        Assert.True(SceneIs("Home"));

        var home = SchoolHome(out var courseButton);

        Assert.Equal("Escola", Get<TextMeshProUGUI>(home, "_schoolNameField").text);
        Assert.True(courseButton.gameObject.activeSelf);
        Assert.Equal("3A", ClassroomTiles(home).Single().AttachedClassroom.name);

        // A classroom with no pupils yet can be selected all the same.
        home.ActiveClassroom(ClassroomTiles(home).Single());
        Assert.Equal(3, Get<Core.Game.Entities.UserManagement.Classroom>(home, "_selectedClassroom").id);
    });

    [Fact]
    public void School_home_lets_a_pupil_in_with_the_password_of_the_pupil() => KeepingLanguage(SchoolHomeLetsAPupilIn);

    private void SchoolHomeLetsAPupilIn()
    {
        // The pupil is added both to the school account on the back end, with password 1234, and
        // to the classroom in the sign-in data. The home can then list the pupil, and the back end
        // can check the password.
        var school = Backend.Server.Data.FindAccount("school@example.com");
        school.users.Add(new Backend.User { id = 21, name = "Joan", surname = "Vidal", password = "1234", educationalPlan = Backend.EducationalPlan.Primary(3) });
        Backend.SignInData.Current.Classrooms.Add(Newtonsoft.Json.Linq.JObject.FromObject(new { id = 3, name = "3A", course = "3EP", icon = 0, max_users = 2,
            users = new[] { new { id = 21, name = "Joan", surname = "Vidal", password = "1234", language = new { id = 2 } } } }));
        // This test signs in through AuthenticateAccount rather than the login screen, and waits
        // until SchoolInformation is set.
        Core.Game.Login.AuthenticationAPIHandler.AuthenticateAccount("school@example.com", "school1234", LoginHouseScreenRegister.LoginOptionType.Email, null, false, null);
        Assert.True(Runtime.RunUntil(() => AccountData.SchoolInformation != null, 30));
        var home = SchoolHome(out var courseButton);
        var password = Get<Core.Game.Home.Others.PasswordPanel>(home, "_passwordPanel");

        Assert.True(courseButton.gameObject.activeSelf);
        courseButton.onClick.Invoke();
        // Single requires exactly one tile to be active once the course button has been pressed.
        home.ActiveClassroom(ClassroomTiles(home).Single(c => c.gameObject.activeSelf));
        var pupils = home.GetComponentsInChildren<Core.Game.Login.Others.UserContainer>().Where(u => u.UserNumber > 0).ToArray();
        // UserNumber > 0 leaves out containers numbered 0.
        Assert.Equal(2, pupils.Length); // Joan and a free place
        home.ActiveUser(pupils.Single(u => u.AttachedUser?.name == "Joan"));

        // 1235 differs from the pupil's 1234 in its last digit, so this attempt is refused.
        foreach (var digit in new[] { 1, 2, 3, 5 }) password.AddDigit(digit);
        password.Submit();
        // One and a half seconds let the refusal come back and the forgotten-password text appear.
        Runtime.RunSeconds(1.5f);
        Assert.True(Get<GameObject>(password, "_forgotPasswordText").activeSelf);
        Assert.NotEqual(21, AccountData.UserId);

        foreach (var digit in new[] { 1, 2, 3, 4 }) password.AddDigit(digit);
        password.Submit();
        // With 1234 the pupil's id, 21, becomes AccountData.UserId.
        Assert.True(Runtime.RunUntil(() => AccountData.UserId == 21, 30));
        Get<Contents.UI.Others.TransitionPanelController>(home, "_transitionPanel").OnAnimationEnd();
        Assert.True(SceneIs("CityBuilder"));
        // The token the client now holds belongs to the school account's only user on the back
        // end.
        Assert.Equal(Backend.Server.Data.UserOfToken(RequestsController.Token), school.users.Single());
    }

    [Fact]
    public void An_infantil_child_gets_a_session_plays_its_activity_and_comes_back_to_the_selector()
    {
        Core.Game.Login.AuthenticationAPIHandler.AuthenticateAccount("family@example.com", "home1234", LoginHouseScreenRegister.LoginOptionType.Email, null, false, null);
        Assert.True(Runtime.RunUntil(() => AccountData.HouseInformation != null, 30));
        var pau = AccountData.HouseInformation.Users.Single(u => u.name == "Pau");
        bool signedIn = false;
        // The child is signed in with an empty password, and the callback's first argument reports
        // whether it succeeded.
        Core.Game.Login.AuthenticationAPIHandler.AuthenticateUser(pau, string.Empty, (ok, data, response) => signedIn = ok);
        Assert.True(Runtime.RunUntil(() => signedIn, 30));
        // Session state is static, so it is reset before the selector is built.
        Core.Others.SessionController.RebootState();
        Core.Others.SessionController.DeleteSavedActivity(); // an activity an earlier run finished would show first

        var userTemplate = Build<Core.Game.UIAppletSelector.UserPanel>(u => Set(u, "_userImages", new Sprite[2]));
        var selector = Build<Core.Game.UIAppletSelector.UIAppletSelectorController>(s =>
        {
            // Three applet panels are built. The session fills two, so the third stays hidden.
            Set(s, "_appletPanels", Enumerable.Range(0, 3).Select(i => Build<Core.Game.UIAppletSelector.AppletPanel>()).ToArray());
            Set(s, "_usersPanel", Build<Core.Game.UIAppletSelector.UsersPanel>(p => Set(p, "_userPanelTemplate", userTemplate)));
            Set(s, "_compositionManager", Build<CompositionManager>(c =>
            {
                var miniature = new GameObject("Miniature");
                miniature.AddComponent<RectTransform>();
                Set(c, "_selectorMiniatureCompositionDefault", miniature);
            }));
        });
        var panels = Get<Core.Game.UIAppletSelector.AppletPanel[]>(selector, "_appletPanels");
        Assert.True(Runtime.RunUntil(() => panels[0].Activity != null, 30));
        Assert.Equal(new[] { "A2", "M1_A76" }, panels.Take(2).Select(p => p.Activity.codename));
        Assert.False(panels[2].gameObject.activeSelf);

        selector.Refresh();
        // Refresh runs the lookup again, and the wait also requires the back end to count one
        // expired session.
        Assert.True(Runtime.RunUntil(() => panels[0].Activity != null && Backend.SignInData.Current.ExpiredSessions == 1, 30));

        // The transition end is signalled by hand, so the scene switches to the first panel's
        // activity.
        selector.StartActivity(panels[0]);
        Get<Contents.UI.Others.TransitionPanelController>(selector, "_transitionPanel").OnAnimationEnd();
        Assert.True(SceneIs("A2"));
        Assert.True(Core.Others.SessionController.IsSet);

        // What the activity does when it ends: the session had only it, so the child goes back to the selector.
        Assert.True(Core.Others.SessionController.CompleteActivity());
        Assert.True(SceneIs("UI_AppletSelector"));
        Assert.False(Core.Others.SessionController.IsSet);
        // The finished activity stays saved, which is why DeleteSavedActivity is called at the
        // start of the test.
        Assert.Equal("A2", Core.Others.SessionController.GetSavedActivity().codename);
    }

    [Fact]
    public void The_tour_goes_page_by_page_and_closes_after_the_last()
    {
        var pages = Enumerable.Range(0, 2).Select(i => Build<Core.Game.Tour.TourPage>()).ToArray();
        var tour = Build<Core.Game.Tour.TourController>(t => Set(t, "_tourPages", pages));
        var tourObject = Get<GameObject>(tour, "_tourObject");
        // The tour object starts inactive, so its delayed activation can be observed.
        tourObject.SetActive(false);
        bool ended = false;

        // EnableTour marks the tour active at once but shows the object only after the 0.5 delay,
        // which the 0.6 seconds below pass.
        tour.EnableTour(0.5f, () => ended = true);
        Assert.True(tour.IsActive);
        Assert.False(tourObject.activeSelf);
        Runtime.RunSeconds(0.6f);
        Assert.True(tourObject.activeSelf);

        Get<Button>(pages[0], "_continueButton").onClick.Invoke();
        Assert.True(tour.IsActive);
        // The second page is the last, so its continue closes the tour, hides the object and runs
        // the callback.
        Get<Button>(pages[1], "_continueButton").onClick.Invoke();
        Assert.False(tour.IsActive);
        Assert.False(tourObject.activeSelf);
        Assert.True(ended);
    }

    /// <summary>A button template of the child form (in the scene, cloned per choice): a selectable button with an image, a background and an icon.</summary>
    private static GameObject FormButton()
    {
        var button = Build<Core.UI.Settings.SelectableButton>();
        button.gameObject.AddComponent<Image>();
        button.gameObject.AddComponent<Button>();
        // The extra Image is created as a child of the button.
        Build<Image>(parent: button.transform);
        return button.gameObject;
    }

    [Fact]
    public void A_home_account_adds_a_child_and_renames_it()
    {
        Core.Game.Login.AuthenticationAPIHandler.AuthenticateAccount("family@example.com", "home1234", LoginHouseScreenRegister.LoginOptionType.Email, null, false, null);
        Assert.True(Runtime.RunUntil(() => AccountData.HouseInformation != null, 30));
        // Both statics are cleared, so the form opens for a new child and loads the plans again.
        ManageUserSettingsScreen.AvailableEducationalPlans = null;
        ManageUserSettingsScreen.TargetUser = null;
        var icons = ScriptableObject.CreateInstance<Core.Game.Login.Others.UserIconsScriptableObject>();
        Set(icons, "_userIcons", new Sprite[2]);
        Set(icons, "_iconBackgroundColors", new[] { Color.red, Color.blue });
        var form = Build<ManageUserSettingsScreen>(f =>
        {
            Set(f, "_userIconsLibrary", icons);
            Set(f, "_iconPrefab", FormButton());
            Set(f, "_educationalPlanPrefab", FormButton());
            Set(f, "_alleraSchoolOptions", new[] { FormButton().GetComponent<Button>(), FormButton().GetComponent<Button>() });
        });
        var submit = Get<Contents.UI.UtilsUI.JalleViaButton>(form, "_submitButton");
        int backs = 0;
        // backs counts presses of the back button. Each successful request below is detected by
        // the count going up by one.
        Get<Button>(form, "_backButton").onClick.AddListener(() => backs++);
        // The form has loaded once its plan buttons exist.
        Assert.True(Runtime.RunUntil(() => Get<GameObject[]>(form, "_availablePlans") != null, 30));

        Get<TMP_InputField>(form, "_nameField").text = "Nil";
        // One frame passes before the submit button's state is read.
        Runtime.RunFrames(1);
        Assert.False(submit.Interactable); // no course chosen yet
        // The plan is found by course id, so the test does not depend on the order of the plans.
        int thirdYear = Array.FindIndex(ManageUserSettingsScreen.AvailableEducationalPlans, p => p.course.id == "3EP");
        Get<GameObject[]>(form, "_availablePlans")[thirdYear].GetComponent<Button>().onClick.Invoke();
        Runtime.RunFrames(1);
        Assert.True(submit.Interactable);
        form.SendRequest();

        Assert.True(Runtime.RunUntil(() => backs == 1, 30));
        var account = Backend.Server.Data.FindAccount("family@example.com");
        var nil = account.users.Single(u => u.name == "Nil");
        Assert.Equal("3EP", nil.educationalPlan.course.id);
        var added = AccountData.HouseInformation.Users.Single(u => u.name == "Nil");
        // The id the client received is the back end's id for the new user.
        Assert.Equal(nil.id, added.id);

        form.gameObject.SetActive(false);
        // The form is deactivated, given the new child as TargetUser and reactivated. It then
        // shows that child's name, as the check below confirms.
        ManageUserSettingsScreen.TargetUser = added;
        form.gameObject.SetActive(true);
        Assert.Equal("Nil", Get<TMP_InputField>(form, "_nameField").text);
        Get<TMP_InputField>(form, "_nameField").text = "Nil Roca";
        form.SendRequest();
        Assert.True(Runtime.RunUntil(() => backs == 2, 30));
        Assert.Equal("Nil Roca", nil.name);
        // Renaming leaves the course unchanged.
        Assert.Equal("3EP", nil.educationalPlan.course.id);
    }
}
