/*
 * Drives the game's store, deep-link, reminder and subscription code through Unity objects built
 * in the test and through an in-process back end. Each test reaches the same static state: the
 * constructor resets the runtime and sets the platform, language and product translation, then the
 * helpers reset the store singletons, the request queue and the seeded back-end data. Private
 * fields are filled through reflection. GameObjects are kept inactive while their fields are set,
 * so start-up code runs only once the object is complete. Tests that change a token, the platform
 * or account data put them back in a finally block.
 */
using System.Reflection;
using Core.IAP;
using Core.IAP.Components.UI;
using Core.TranslationModule.Dictionaries;
using Core.TranslationModule.Entities;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Purchases the store stand-in is told to pay, and what the game does with their receipts.</summary>
public class StoreTests
{
    private const string PRODUCT = "Jallevia_subscription";

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test.
    /// </summary>
    public StoreTests()
    {
        Runtime.Reset();
        // Android is the default platform here; the desktop test and the receipt test's cleanup
        // change it afterwards.
        Application.platform = RuntimePlatform.Android;
        LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
        // Registers the translation id that the buy button is given, with the product id as its
        // text.
        TextTranslationDictionary.TextTranslations["S_PRODUCT"] = new TextTranslatorEntity { id = "S_PRODUCT", castTraduction = PRODUCT };
    }

    /// <summary>
    /// Walks up the base types until one declares the field, so private fields of base classes can
    /// be set too. If no type has the field, the walk reaches a null type and the call throws.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) type = type.BaseType;
        type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>The notifications the unlock shows (a builder for plain notifications), as the first scene holds them.</summary>
    internal static void CreateNotificationsSystem()
    {
        new GameObject("sound").AddComponent<SoundManager>();
        var builder = new GameObject("builder", typeof(RectTransform));
        // Kept inactive so the notification component is not started before its message and panel
        // fields are assigned.
        builder.SetActive(false);
        var component = builder.AddComponent<BasicNotificationComponent>();
        var message = new GameObject("message").AddComponent<TextMeshProUGUI>();
        var panel = new GameObject("panel").AddComponent<Image>();
        message.transform.SetParent(builder.transform);
        panel.transform.SetParent(builder.transform);
        Set(component, "_messageField", message);
        Set(component, "_panelImage", panel);
        var systemObject = new GameObject("notifications");
        systemObject.SetActive(false);
        var system = systemObject.AddComponent<NotificationsSystem>();
        // The factory is read back from the system's object after NotificationsSystem is added,
        // and it gets the single builder created above.
        Set(systemObject.GetComponent<NotificationComponentFactory>(), "_notificationBuilders", new NotificationComponent[] { component });
        Set(system, "_targetCanvas", new GameObject("canvas").AddComponent<Canvas>());
        Set(system, "_initialNotificationPosition", new GameObject("start").transform);
        // Cleared just before activation so the Awake that activation triggers does not meet a
        // system left by an earlier test.
        NotificationsSystem.Instance = null;
        systemObject.SetActive(true);
    }

    /// <summary>The back end with its seeded data; requests an earlier test left queued would hold back this one's.</summary>
    private static void StartBackend()
    {
        Backend.Server.EnsureStarted();
        Backend.Server.ResetData();
        // The queue is a private static field of an unnamed type, so Clear is looked up and
        // invoked by reflection.
        var queue = typeof(RequestsController).GetField("_requestsQueue", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        queue.GetType().GetMethod("Clear").Invoke(queue, null);
    }

    internal static Button CreateBuyButton()
    {
        var go = new GameObject("Buy");
        // Inactive until the product id, button and translation id are set, because activating it
        // starts the IAP button.
        go.SetActive(false);
        var button = go.AddComponent<Button>();
        var iapButton = go.AddComponent<JalleviaIAPButton>();
        Set(iapButton, "_productId", PRODUCT);
        Set(iapButton, "_button", button);
        Set(iapButton, "_textTranslationId", "S_PRODUCT");
        go.SetActive(true);
        // Lets one frame run so the button's start-up has run before the test uses it.
        Runtime.RunFrames(1);
        return button;
    }

    /// <summary>The store as the game builds it from the shipped configuration once the start has read the platform's catalogue from the back end.</summary>
    internal static void UseStore()
    {
        // Clears the singletons and catalogue first, so the catalogue comes only from this read.
        ForgetStore();
        Backend.Server.EnsureStarted();
        var read = false;
        RequestsController.SendGetRequest(Core.Others.RequestPaths.IAPModulePaths.ANDROID_CATALOG_COMPLETE_ADDRESS, null, false,
            response => { Core.IAP.Model.IAPCatalogModel.Instance.SetCatalog(response.downloadHandler.text); read = true; });
        // The callback sets read, and RunUntil reports whether that happened within its limit. If
        // the catalogue never arrives, the assert fails here rather than in a later step.
        Assert.True(Runtime.RunUntil(() => read, 10));
    }

    /// <summary>As a new start of the game: no store built yet, no catalogue read.</summary>
    internal static void ForgetStore()
    {
        // With both static instances null, the next access builds a new store manager and
        // listener.
        typeof(JalleviaStoreManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(Core.IAP.StoreListener.JalleviaStoreListener).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Core.IAP.Model.IAPCatalogModel.Instance.ServerCatalog.Clear();
    }

    [Fact]
    public void On_android_a_receipt_the_store_never_paid_is_refused_by_the_back_end_and_premium_stays_locked()
    {
        StartBackend();
        var account = Backend.Server.Data.Accounts[0];
        RequestsController.Token = Backend.Server.Data.NewToken(account);
        try
        {
            // Runs after the token is set, so the catalogue request carries it.
            UseStore();
            var product = JalleviaStoreManager.Instance.JALLEVIA_PRODUCTS.GetProduct(PRODUCT);
            var storeProduct = FakeStore.Current.products.WithID(PRODUCT);
            // The receipt nests JSON inside strings: the purchase object is serialised into the
            // payload's json field, and the payload is serialised into the receipt's Payload
            // field.
            var purchase = new Newtonsoft.Json.Linq.JObject { ["productId"] = PRODUCT, ["purchaseToken"] = "made-up-token" }.ToString();
            var payload = new Newtonsoft.Json.Linq.JObject { ["json"] = purchase, ["signature"] = "" }.ToString();
            // The receipt is assigned through reflection on the store's product, which is the
            // product Unlock receives.
            typeof(Product).GetProperty("receipt").SetValue(storeProduct, new Newtonsoft.Json.Linq.JObject { ["Store"] = "GooglePlay", ["TransactionID"] = "GPA.1", ["Payload"] = payload }.ToString());
            // Null until the unlock callback runs, so HasValue shows that the callback has been
            // called.
            bool? result = null;

            product.Unlock(storeProduct, valid => result = valid);

            Assert.True(Runtime.RunUntil(() => result.HasValue, 10));
            Assert.False(result.Value);
            Assert.False(product.IsUnlocked);
            Assert.False(account.premium);
        }
        finally
        {
            ForgetStore();
            RequestsController.Token = string.Empty;
            // Sets the platform back so later code does not run as Android.
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    [Fact]
    public void A_parental_zone_link_opens_its_page_of_the_settings_once_the_transition_ends_and_is_then_spent()
    {
        // The active link is a ParentalZone link whose reaction names the Reports page.
        Core.DeepLink.DeepLinkListener.ActiveDeepLink = new Core.DeepLink.DeepLinkFactory().Create("{\"deepLinkID\":\"ParentalZone\",\"reaction\":\"Reports\"}");
        var transition = new GameObject("transition").AddComponent<Contents.UI.Others.TransitionPanelController>();
        var menus = new GameObject[5];
        for (var i = 0; i < menus.Length; i++) menus[i] = new GameObject("menu" + i);
        var settings = new GameObject("settings").AddComponent<Contents.AppletSelector.AccountSettingsMenuController>();
        Set(settings, "_menus", menus);
        var reactiveObject = new GameObject("reactive");
        reactiveObject.SetActive(false);
        var reactive = reactiveObject.AddComponent<Core.DeepLink.Component.ParentalZone.ParentalZoneReactive>();
        Set(reactive, "_deepLinkType", Core.DeepLink.DeepLinkType.ParentalZone);
        Set(reactive, "_transitionController", transition);
        Set(reactive, "_settingsController", settings);
        reactiveObject.SetActive(true);
        // After one frame the link is still waiting for the transition, so the first menu is still
        // shown.
        Runtime.RunFrames(1);
        Assert.True(menus[0].activeSelf);

        transition.OnAnimationEnd();

        // Only menu index 3 remains active, and the active link's type is reset to None, so the
        // link does not open the page again.
        Assert.Equal(new[] { false, false, false, true, false }, System.Array.ConvertAll(menus, m => m.activeSelf));
        Assert.Equal(Core.DeepLink.DeepLinkType.None, Core.DeepLink.DeepLinkListener.ActiveDeepLink.DeepLinkType);
    }

    [Fact]
    public void Without_chosen_reminders_the_follow_ups_are_scheduled_and_a_tapped_one_is_reported_to_the_back_end()
    {
        StartBackend();
        RequestsController.Token = Backend.Server.Data.NewToken(Backend.Server.Data.Accounts[0]);
        Core.Game.Data.AccountData.UserId = 11;
        // Clearing the preferences leaves no reminders chosen, so the default follow-ups are the
        // ones scheduled.
        PlayerPrefs.DeleteAll();
        UTNotifications.Manager.Instance.CancelAllNotifications();
        Backend.PremiumRoutes.NotificationReports.Clear();
        try
        {
            Core.Push.Service.PushNotificationService.Instance.InitializeNotificationsOnLogin();

            var scheduled = UTNotifications.Manager.Instance.Notifications;
            // Each fire time minus now is rounded to whole days; for example, 2.9999 days rounds
            // to 3. The four follow-ups land on days 1, 3, 8 and 14, with ids 200 to 203.
            Assert.Equal(new[] { 1, 3, 8, 14 }, scheduled.ConvertAll(n => (int)System.Math.Round((n.FireTime - System.DateTime.Now).TotalDays)));
            Assert.Equal(new[] { 200, 201, 202, 203 }, scheduled.ConvertAll(n => n.Notification.id));

            // Taps the second follow-up, the one three days out, which is reported with type
            // ThirdDay.
            UTNotifications.Manager.Instance.Click(scheduled[1].Notification);

            Assert.True(Runtime.RunUntil(() => Backend.PremiumRoutes.NotificationReports.Count > 0, 10));
            var report = Assert.Single(Backend.PremiumRoutes.NotificationReports);
            Assert.Equal("PUT", report.method);
            Assert.Equal(11, (int)report.body["userId"]);
            Assert.Equal("ThirdDay", (string)report.body["type"]);
            // The report's guid must match the guid stored in the tapped notification's user data
            // under the key as spelled there.
            Assert.Equal(scheduled[1].Notification.userData["notifiction GUID"], (string)report.body["guid"]);
        }
        finally
        {
            RequestsController.Token = string.Empty;
            Core.Game.Data.AccountData.UserId = 0;
        }
    }

    [Fact]
    public void On_a_desktop_the_buy_button_explains_purchases_are_unavailable_and_back_returns_to_the_payment_screen()
    {
        // The catalogue is read while the platform is still Android; only then is the platform
        // switched to a desktop.
        UseStore();
        Application.platform = RuntimePlatform.WindowsPlayer;
        Core.Others.SceneLoader.LoadScene("PremiumPayment");
        var button = CreateBuyButton();
        Assert.True(button.interactable);

        // On a desktop the click loads the UnableToPurchase scene instead of starting a purchase.
        button.onClick.Invoke();
        Assert.Equal("UnableToPurchase", SceneManager.GetActiveScene().name);
        new GameObject("unable").AddComponent<IAPUnableToPurchase>().Back();

        Assert.Equal("PremiumPayment", SceneManager.GetActiveScene().name);
        // Going back leaves the product locked.
        Assert.False(JalleviaStoreManager.Instance.JALLEVIA_PRODUCTS.GetProduct(PRODUCT).IsUnlocked);
    }

    [Fact]
    public void An_expired_subscription_the_back_end_says_was_renewed_is_renewed_and_the_player_stays_in_the_city()
    {
        StartBackend();
        var account = Backend.Server.Data.Accounts[0];
        account.premium = true;
        RequestsController.Token = Backend.Server.Data.NewToken(account);
        Core.Game.Data.AccountData.HouseInformation = new Core.Game.Login.LoginHouseInformation();
        // A premium subscription that expired one day ago, set as the account's current
        // subscription.
        var expired = new CleanProject.Scripts.Core.Game.Login.Subscription(true, System.DateTime.Now.AddDays(-1));
        Core.Game.Data.AccountData.Subscription = expired;
        try
        {
            // Loading the city triggers the check that asks the back end about the expired
            // subscription.
            Core.Others.SceneLoader.LoadScene("CityBuilder");

            // Waits until the subscription object has been replaced; a reference comparison is
            // enough because the expired one is kept.
            Assert.True(Runtime.RunUntil(() => Core.Game.Data.AccountData.Subscription != expired, 10));
            Assert.True(Core.Game.Data.AccountData.Subscription.IsPremium);
            Assert.Equal(new System.DateTime(1970, 1, 1), Core.Game.Data.AccountData.Subscription.ExpirationDate);
            // The renewal keeps the player in CityBuilder rather than moving them to another
            // scene.
            Assert.Equal("CityBuilder", SceneManager.GetActiveScene().name);
        }
        finally
        {
            Core.Game.Data.AccountData.HouseInformation = null;
            Core.Game.Data.AccountData.Subscription = null;
            RequestsController.Token = string.Empty;
        }
    }
}
