/*
 * Runs the app's first scene frame by frame against the in-process test back end and checks which
 * scene it moves to and which error type, if any, it reports. The constructor clears runtime,
 * stored preferences, persistent storage, back-end data and the static login start screen, so each
 * test begins as a first launch. RunFirstScene hooks ErrorManager.OnError to record the reported
 * type, builds the objects the loader needs, and steps until the active scene changes. Tests seed
 * stored credentials, platform, translations or back-end data before calling it, and some call it
 * twice to check what a restart keeps.
 */
using System.IO;
using System.Reflection;
using Core.Game.AppLoader;
using Core.Game.Login;
using Core.Others;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Xunit;

/// <summary>The first scene's AppLoaderController against the back-end stand-in.</summary>
public class StartTests
{
    /// <summary>
    /// Holds the last error type seen through the hooked OnError; since xUnit makes a new instance
    /// per test, every test starts at noError.
    /// </summary>
    private ErrorManager.ErrorType _reportedError = ErrorManager.ErrorType.noError;

    public StartTests()
    {
        Runtime.Reset();
        // Persistent storage goes to a fixed folder under the temp path, which is created so the
        // loader can write files there.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "start-tests");
        Directory.CreateDirectory(Application.persistentDataPath);
        // No preferences survive from an earlier test, so a test that never calls StoreAccount
        // sees no stored account.
        PlayerPrefs.DeleteAll();
        // The server is started once if needed but its data is reset every time, so edits such as
        // a removed app version or a changed country stay in one test.
        Backend.Server.EnsureStarted();
        Backend.Server.ResetData();
        // InitScreen is static and one test checks that the start changes it, so it is put back to
        // menu here.
        LoginController.InitScreen = LoginController.LoginScreens.menu;
    }

    /// <summary>Holds the first scene's objects and runs frames until it leaves that scene.</summary>
    private string RunFirstScene()
    {
        // The previous handler is kept so the wrapper can forward to it and the finally block can
        // restore it.
        var showError = ErrorManager.OnError;
        // Records the type before forwarding, so the usual error handling still runs while the
        // test sees what was reported.
        ErrorManager.OnError = (type, message) => { _reportedError = type; showError(type, message); };
        try
        {
            SceneManager.LoadScene("AppStartLoadingAllera");
            // The inactive loading-text object is handed to the loader's private _loadingTexts
            // field by reflection on the next lines.
            var loadingTexts = new GameObject("LoadingTexts");
            loadingTexts.SetActive(false);
            var loader = new GameObject("AppLoader").AddComponent<AppLoaderController>();
            typeof(AppLoaderController).GetField("_loadingTexts", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(loader, loadingTexts);
            // Stops when the scene name changes or after 60 seconds; the result is not checked, so
            // on a timeout the first scene's name is returned and the test's asserts fail on it.
            Runtime.RunUntil(() => SceneManager.GetActiveScene().name != "AppStartLoadingAllera", 60f);
            return SceneManager.GetActiveScene().name;
        }
        finally
        {
            // Restores the handler even when the scene throws, so later code does not keep writing
            // into this instance.
            ErrorManager.OnError = showError;
        }
    }

    /// <summary>
    /// Stores the credentials through EncryptedPlayerPrefs under the keys "username" and
    /// "password", ready for the loader to find on the next start.
    /// </summary>
    private static void StoreAccount(string username, string password)
    {
        EncryptedPlayerPrefs.SetString("username", username);
        EncryptedPlayerPrefs.SetString("password", password);
    }

    [Fact]
    public void A_first_start_loads_the_login_scene()
    {
        Assert.Equal("Allera_Login", RunFirstScene());
        Assert.Equal(ErrorManager.ErrorType.noError, _reportedError);
    }

    [Fact]
    public void A_stored_account_signs_in_and_loads_the_scene_its_user_plays_in()
    {
        StoreAccount("family@example.com", "home1234");

        var scene = RunFirstScene();

        Assert.Equal("CityBuilder", scene);
        // The scene must also match what SessionController picks for the user now signed in, not
        // only the fixed name.
        Assert.Equal(SessionController.GetSessionSceneToLoadForCurrentUser(), scene);
        Assert.Equal("Ana", Core.Game.Data.AccountData.User.name);
    }

    [Fact]
    public void A_stored_school_account_signs_in_to_home_without_premium()
    {
        StoreAccount("school@example.com", "school1234");
        Core.Game.Data.AlleraLoginData.SchoolCodeOption = false; // signed in by the school's own login, not a school code

        Assert.Equal("Home", RunFirstScene());
        Assert.False(Core.Game.Data.AccountData.Subscription.IsPremium);
    }

    [Fact]
    public void A_purchase_the_store_pays_makes_the_account_premium_on_the_back_end_and_the_next_start_keeps_it()
    {
        StoreAccount("family@example.com", "home1234");
        // The Android platform is set so the store path runs; the finally block sets LinuxPlayer
        // back and forgets the store again.
        Application.platform = RuntimePlatform.Android;
        StoreTests.ForgetStore();
        try
        {
            Assert.Equal("CityBuilder", RunFirstScene());
            Assert.False(Core.Game.Data.AccountData.Subscription.IsPremium);
            // Maps the S_PRODUCT key to the product id, so the buy button asks the fake store for
            // the same product that is approved below.
            Core.TranslationModule.Dictionaries.TextTranslationDictionary.TextTranslations["S_PRODUCT"] = new Core.TranslationModule.Entities.TextTranslatorEntity { id = "S_PRODUCT", castTraduction = "Jallevia_subscription" };
            LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
            StoreTests.CreateNotificationsSystem();
            var buy = StoreTests.CreateBuyButton();

            // Approval comes before the click, so the purchase started by the button succeeds.
            UnityEngine.Purchasing.FakeStore.Current.Approve("Jallevia_subscription");
            buy.onClick.Invoke();

            Assert.True(Runtime.RunUntil(() => SceneManager.GetActiveScene().name == "AppStartLoadingAllera", 10)); // the unlock starts the game again
            // Checks all three sides of the purchase: the back end marks the account premium, the
            // store confirmed exactly this one product, and the owned list holds one product with
            // a receipt.
            Assert.True(Backend.Server.Data.FindAccount("family@example.com").premium);
            Assert.Equal(new[] { "Jallevia_subscription" }, UnityEngine.Purchasing.FakeStore.Current.ConfirmedPurchases);
            Assert.True(Assert.Single(Core.IAP.JalleviaStoreManager.Instance.OWINING_PRODUCTS.Products).hasReceipt);
            // A second start reads premium back from the back end, not from the state of the first
            // run.
            Assert.Equal("CityBuilder", RunFirstScene());
            Assert.True(Core.Game.Data.AccountData.Subscription.IsPremium);
        }
        finally
        {
            StoreTests.ForgetStore();
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    [Fact]
    public void An_app_version_the_server_no_longer_accepts_reports_updateVersion()
    {
        // Removing the running version from the accepted list makes the version check fail; the
        // scene name is ignored and only the error type is asserted.
        Backend.Server.Data.AppVersions.Remove(Application.version);

        RunFirstScene();

        Assert.Equal(ErrorManager.ErrorType.updateVersion, _reportedError);
    }

    [Fact]
    public void A_country_the_server_has_no_host_for_reports_an_error()
    {
        Backend.Server.Data.CountryCode = "FR";

        Assert.Equal("ErrorScene", RunFirstScene());
        Assert.Equal(ErrorManager.ErrorType.httpError, _reportedError);
    }

    [Fact]
    public void The_host_the_server_gives_stays_in_use_after_another_host_lookup()
    {
        // HOST is static, so the starting value is saved and put back in the finally block for the
        // other tests.
        var initialHost = RequestPaths.HOST;
        try
        {
            RequestPaths.ChangeHost("http://localhost:8001");
            Assert.Equal("http://localhost:8001", RequestPaths.HOST);

            // Reading GET_HOST must not reset the host; the next assert checks that paths built
            // afterwards still use the host set by ChangeHost.
            _ = RequestPaths.LoadingPaths.GET_HOST; // as a later start looks the host up again

            Assert.Equal("http://localhost:8001/api/session/get", RequestPaths.CityModulePaths.GET_SESSION);
        }
        finally
        {
            RequestPaths.ChangeHost(initialHost);
        }
    }

    [Fact]
    public void A_stored_account_with_a_wrong_password_opens_the_login_screen_its_profile_picks()
    {
        StoreAccount("family@example.com", "not-the-password");

        Assert.Equal("Allera_Login", RunFirstScene());
        // The failed sign-in leaves the static InitScreen set to the account login screen, not the
        // menu the constructor set.
        Assert.Equal(LoginController.LoginScreens.house_account_login, LoginController.InitScreen);
    }
}
