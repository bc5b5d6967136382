/*
 * Drives the purchase button, the payment error screen, analytics routing, weekly reminders, a
 * deep link, curriculum activity locking, a report category panel and the expired-subscription
 * redirect through their real components, most of them wired by reflection on an inactive
 * GameObject that is then activated. These flows read and write static state:
 * Application.platform, AccountData, the store manager's event and products,
 * DeepLinkListener.ActiveDeepLink and RequestsController.Token. The constructor therefore resets
 * the runtime, and several tests put back what they changed in a finally block. Navigation is
 * checked by reading the active scene's name after a click or a load.
 */
using System;
using System.Linq;
using System.Reflection;
using CleanProject.Scripts.Core.Push.Data;
using Core.Analytics;
using Core.DeepLink;
using Core.Game.Data;
using Core.IAP;
using Core.IAP.Components.UI;
using Core.Push.Service;
using Core.TranslationModule.Dictionaries;
using Core.TranslationModule.Entities;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Purchases, analytics and reminders, run on the billing, analytics and notification stand-ins.</summary>
public class PremiumTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a reset runtime and
    /// empty PlayerPrefs.
    /// </summary>
    public PremiumTests()
    {
        Runtime.Reset();
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void A_purchase_the_store_does_not_confirm_leaves_premium_locked()
    {
        // Uses the same store setup as the store tests, so the buy button below talks to the store
        // manager whose product is checked at the end.
        StoreTests.UseStore();
        // Application.platform is shared by every test, so the finally block sets it back to
        // LinuxPlayer.
        Application.platform = RuntimePlatform.Android;
        LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
        // The Spanish text of the S_PRODUCT entry is the product id itself, and the current
        // language is Spanish.
        TextTranslationDictionary.TextTranslations["S_PRODUCT"] = new TextTranslatorEntity { id = "S_PRODUCT", castTraduction = "Jallevia_subscription" };
        var failures = new System.Collections.Generic.List<PurchaseFailureReason>();
        // OnPurchaseError is subscribed through the type, so it is static; the handler is removed
        // in finally so later tests do not append to this list.
        JalleviaStoreManager.OnPurchaseError += failures.Add;
        try
        {
            var go = new GameObject("Buy");
            // Deactivated before the components are added, so their private fields are set by
            // reflection before Awake and OnEnable run on SetActive(true).
            go.SetActive(false);
            var button = go.AddComponent<Button>();
            var iapButton = go.AddComponent<JalleviaIAPButton>();
            Set(iapButton, "_productId", "Jallevia_subscription");
            Set(iapButton, "_button", button);
            Set(iapButton, "_textTranslationId", "S_PRODUCT");
            go.SetActive(true);
            // One frame lets the button finish its start-up before it is checked for being
            // interactable.
            Runtime.RunFrames(1);

            Assert.True(button.interactable);
            button.onClick.Invoke();

            // Exactly one failure is reported, and it is PaymentDeclined; the product must still
            // be locked afterwards.
            Assert.Equal(new[] { PurchaseFailureReason.PaymentDeclined }, failures);
            Assert.False(JalleviaStoreManager.Instance.JALLEVIA_PRODUCTS.GetProduct("Jallevia_subscription").IsUnlocked);
        }
        finally
        {
            JalleviaStoreManager.OnPurchaseError -= failures.Add;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    [Fact]
    public void The_payment_error_screen_shown_again_after_going_back_still_cancels_to_the_caller()
    {
        StoreTests.UseStore();
        Application.platform = RuntimePlatform.Android;
        LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
        TextTranslationDictionary.TextTranslations["S_PRODUCT"] = new TextTranslatorEntity { id = "S_PRODUCT", castTraduction = "Jallevia_subscription" };
        // OriginalCaller is static and decides where cancel leads; it is set back to NONE in
        // finally.
        Core.Premium.PremiumPaymentScreen.OriginalCaller = Core.Premium.Popup.PremiumPopupController.OriginalCallerType.FAIR;
        try
        {
            // The payment screen and its error screen, which retries on the same buy button.
            var buy = StoreTests.CreateBuyButton();
            var paymentObject = new GameObject("payment");
            // Both screens start inactive so their fields are set first; only the payment screen
            // is activated, and the error screen is left for the failed purchase to show.
            paymentObject.SetActive(false);
            var payment = paymentObject.AddComponent<Core.Premium.PremiumPaymentScreen>();
            var errorObject = new GameObject("error");
            errorObject.SetActive(false);
            var error = errorObject.AddComponent<Core.Premium.PremiumPaymentErrorScreen>();
            var back = new GameObject("back").AddComponent<Button>();
            var cancel = new GameObject("cancel").AddComponent<Button>();
            Set(payment, "_purchaseButton", buy.GetComponent<JalleviaIAPButton>());
            Set(payment, "_freeButton", new GameObject("free").AddComponent<Button>());
            Set(payment, "_errorScreen", errorObject);
            Set(error, "_backButton", back);
            Set(error, "_purchaseButton", buy.GetComponent<JalleviaIAPButton>());
            Set(error, "_cancelButton", cancel);
            Set(error, "_premiumPaymentScreen", payment);
            paymentObject.SetActive(true);

            buy.onClick.Invoke(); // the store declines it
            Assert.True(errorObject.activeSelf);
            // Back must hide the error screen and show the payment screen again, so the second buy
            // starts from the same state as the first.
            back.onClick.Invoke();
            Assert.True(paymentObject.activeSelf);
            Assert.False(errorObject.activeSelf);
            buy.onClick.Invoke();
            Assert.True(errorObject.activeSelf);
            // Cancel on the error screen reached for the second time must still use the FAIR
            // caller, which the test expects to lead to the FairHome scene.
            cancel.onClick.Invoke();

            Assert.Equal("FairHome", SceneManager.GetActiveScene().name);
            Assert.False(JalleviaStoreManager.Instance.JALLEVIA_PRODUCTS.GetProduct("Jallevia_subscription").IsUnlocked);
        }
        finally
        {
            Core.Premium.PremiumPaymentScreen.OriginalCaller = Core.Premium.Popup.PremiumPopupController.OriginalCallerType.NONE;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    [Fact]
    public void Tracked_events_reach_the_services_the_caller_names()
    {
        // Both logs are cleared first, so the assertions see only the three events below.
        Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Clear();
        AppsFlyerSDK.AppsFlyer.SentEvents.Clear();

        // Everything reaches both services, GoogleAnalytics only Firebase, and Nothing neither;
        // the two assertions below check each case.
        AnalyticsHelper.LogEvent(TrackEventServicesType.Everything, AnalyticsHelper.EventType.family_activity);
        AnalyticsHelper.LogEvent(TrackEventServicesType.GoogleAnalytics, AnalyticsHelper.EventType.school_activity);
        AnalyticsHelper.LogEvent(TrackEventServicesType.Nothing, AnalyticsHelper.EventType.family_city_fair);

        Assert.Equal(new[] { "family_activity", "school_activity" }, Firebase.Analytics.FirebaseAnalytics.LoggedEvents);
        Assert.Equal(new[] { "family_activity" }, AppsFlyerSDK.AppsFlyer.SentEvents.Select(e => e.name));
    }

    [Fact]
    public void Reminders_chosen_at_sign_in_are_scheduled_weekly_with_the_users_name()
    {
        AccountData.User = new AccountData.UserInfo { name = "Ana" };
        // Clears earlier notifications so that Assert.Single counts only the reminder scheduled
        // here.
        UTNotifications.Manager.Instance.CancelAllNotifications();
        var reminders = new UserDefinedNotificationsData { DailyData = new[] { new DailyNotificationData(DayOfWeek.Monday, 18, 30) } };

        PushNotificationService.Instance.InitializeNotificationsOnLogin(reminders);

        var scheduled = Assert.Single(UTNotifications.Manager.Instance.Notifications);
        // The notification id is the weekday number, 1 for Monday.
        Assert.Equal((int)DayOfWeek.Monday, scheduled.Notification.id);
        // 7 * 24 * 60 * 60 = 604800 seconds, so the reminder repeats once a week.
        Assert.Equal(7 * 24 * 60 * 60, scheduled.IntervalSeconds);
        Assert.Equal(DayOfWeek.Monday, scheduled.FireTime.DayOfWeek);
        Assert.Equal(new TimeSpan(18, 30, 0), scheduled.FireTime.TimeOfDay);
        // The text begins with the signed-in user's name followed by a space.
        Assert.StartsWith("Ana ", scheduled.Notification.text);
    }

    [Fact]
    public void A_parental_zone_link_waits_for_a_scene_it_may_act_in_then_opens_the_settings()
    {
        var appsFlyer = new GameObject("AppsFlyer").AddComponent<AppsFlyerObjectScript>();
        var listener = new GameObject("DeepLinks");
        // The listener is inactive until its _appsFlyer field is set, so the AppsFlyer object is
        // known before the listener's start-up runs.
        listener.SetActive(false);
        Set(listener.AddComponent<DeepLinkListener>(), "_appsFlyer", appsFlyer);
        listener.SetActive(true);
        SceneManager.LoadScene("Allera_Login");

        appsFlyer.ReceiveDeepLink("{\"deepLinkID\":\"ParentalZone\",\"reaction\":\"Reports\"}");
        // While the login scene is active the link is held and the scene stays the same.
        Assert.Equal("Allera_Login", SceneManager.GetActiveScene().name);

        SceneManager.LoadScene("CityBuilder");
        // Loading CityBuilder lets the held link act, and it opens the settings menu scene with
        // the Reports reaction.
        Assert.Equal("UI_AppletSelector_SettingsMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(Core.DeepLink.Actions.ParentalZone.ParentalZoneReactionsType.Reports, ((Core.DeepLink.Data.ParentalZoneDeepLink)DeepLinkListener.ActiveDeepLink).ReactionType);
        // ActiveDeepLink is static, so it is cleared before another test runs.
        DeepLinkListener.ActiveDeepLink = null;
    }

    /// <summary>
    /// Builds one curriculum activity entry: its button controller wired to a premium popup and a
    /// transition panel with two animators, and its two lock panels returned so the test can read
    /// them.
    /// </summary>
    private static (Core.Curriculum.ActivityItem item, Button button, GameObject lockPanel, GameObject premiumLockPanel, Core.Premium.Popup.PremiumPopupController popup, Contents.UI.Others.TransitionPanelController transition) CreateActivityItem()
    {
        var popup = ActivityUITests.CreatePremiumPopup();
        var transition = new GameObject("transition").AddComponent<Contents.UI.Others.TransitionPanelController>();
        Set(transition, "_downAnimator", new GameObject("down").AddComponent<Animator>());
        Set(transition, "_upAnimator", new GameObject("up").AddComponent<Animator>());
        var itemObject = new GameObject("activity");
        var buttons = itemObject.AddComponent<Core.Curriculum.ActivityItemButtonController>();
        var button = itemObject.AddComponent<Button>();
        Set(buttons, "_button", button);
        Set(buttons, "_premiumPopupController", popup);
        Set(buttons, "_transitionPanelController", transition);
        Set(buttons, "_animator", itemObject.AddComponent<Animator>());
        var item = itemObject.AddComponent<Core.Curriculum.ActivityItem>();
        var lockPanel = new GameObject("locked");
        var premiumLockPanel = new GameObject("premium locked");
        // The item's own transform is the parent for the miniature passed to InitializeActivity.
        Set(item, "_miniatureParent", itemObject.transform);
        Set(item, "_lockedPanel", lockPanel);
        Set(item, "_premiumLockPanel", premiumLockPanel);
        Set(item, "_activityItemButtonController", buttons);
        return (item, button, lockPanel, premiumLockPanel, popup, transition);
    }

    [Fact]
    public void A_curriculum_activity_opens_for_premium_accounts_and_offers_premium_to_free_ones()
    {
        var activity = new Core.Game.GameRequests.GameRequestsController.ReportsRequests.Activities { sceneName = "A12", pack = 3 };
        try
        {
            // A subscription that is not active and has no expiry date; the premium lock panel
            // must show, and the plain lock panel must not.
            AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Subscription(false, null);
            var free = CreateActivityItem();
            free.item.InitializeActivity(new GameObject("miniature"), activity, false);
            Assert.True(free.premiumLockPanel.activeSelf);
            Assert.False(free.lockPanel.activeSelf);
            // A free account's click opens the premium popup and must not start a curriculum
            // session.
            free.button.onClick.Invoke();
            Assert.True(free.popup.gameObject.activeSelf);
            Assert.False(Core.Curriculum.CurriculumSession.IsCurriculumSessionActive);

            // The same activity with an active subscription; a new item is built, so nothing
            // carries over from the free one.
            AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Subscription(true, null);
            var premium = CreateActivityItem();
            premium.item.InitializeActivity(new GameObject("miniature"), activity, false);
            Assert.False(premium.premiumLockPanel.activeSelf);
            premium.button.onClick.Invoke();
            Assert.True(Core.Curriculum.CurriculumSession.IsCurriculumSessionActive);
            Assert.Equal(3, Core.Curriculum.CurriculumSession.Pack);
            // The scene changes only when the transition's animation ends, which the test triggers
            // by hand.
            premium.transition.OnAnimationEnd();
            Assert.Equal("Intermidiate_Landscape", SceneManager.GetActiveScene().name);
        }
        finally
        {
            // Subscription and the curriculum session are static, so both are reset even when an
            // assertion fails.
            AccountData.Subscription = null;
            Core.Curriculum.CurriculumSession.CloseActivity();
        }
    }

    [Fact]
    public void A_report_category_shows_one_row_per_content_with_its_grade_in_bars()
    {
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        TextTranslationDictionary.TextTranslations["C_FRACTIONS"] = new TextTranslatorEntity { id = "C_FRACTIONS", engTraduction = "Fractions" };
        AccountData.LoggedUser = new Core.Game.Entities.UserManagement.User { educationalPlan = new Core.Game.Entities.UserManagement.EducationalPlan { course = new Core.Game.Entities.UserManagement.Course { translation = "S1" } } };
        // Two rows but one content, so the second row must be hidden; only the first row gets the
        // ten bars.
        var rows = new Core.Reports.CategoryInformationPanel[2];
        var bars = new Image[10];
        for (var i = 0; i < rows.Length; i++)
        {
            rows[i] = new GameObject("row").AddComponent<Core.Reports.CategoryInformationPanel>();
            Set(rows[i], "_text", rows[i].gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            Set(rows[i], "_images", i == 0 ? bars : new Image[0]);
        }
        // The bars are filled into the array after it was handed to the row; the row holds the
        // same array, so it sees these images.
        for (var i = 0; i < bars.Length; i++) bars[i] = new GameObject("bar").AddComponent<Image>();
        Core.Reports.EvolutionPanel Panel()
        {
            var panel = new GameObject("panel").AddComponent<Core.Reports.EvolutionPanel>();
            foreach (var field in new[] { "_logoImage", "_backgroundImage", "_revertImage", "_highlightImage" })
                Set(panel, field, new GameObject(field).AddComponent<Image>());
            Set(panel, "_text", panel.gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            Set(panel, "_radialLinesAnimator", panel.gameObject.AddComponent<Animator>());
            return panel;
        }
        var chosen = Panel();
        chosen.SelectedReportType = Core.Reports.EvolutionPanel.ReportType.Geometry;
        // Kept in an object variable so the reflective Set calls and the final assignment use one
        // instance; a struct in a typed variable would be boxed anew by each call and the values
        // lost.
        object looks = new Core.Reports.EvolutionPanel.AestheticsValuesStruct();
        Set(looks, "_backgroundColor", Color.white);
        Set(looks, "_highlightColor", Color.red);
        Set(chosen, "_aestheticsValues", looks);
        chosen.CategoryInformation = new Core.Reports.EvolutionPanel.CategoryInformationStruct
        {
            GlobalPercentage = 45,
            categoryDatas = new[] { new Core.Game.GameRequests.GameRequestsController.ReportsRequests.Contents { name = "C_FRACTIONS", grade = 0.37f } }
        };
        // A second panel receives the chosen panel's data; the fill is read from its
        // _highlightImage field.
        var detailed = Panel();
        var controller = new GameObject("reports").AddComponent<Core.Reports.CategoryInformation_Controller>();
        Set(controller, "_text", controller.gameObject.AddComponent<TMPro.TextMeshProUGUI>());
        Set(controller, "_categoryInformationPanels", rows);
        Set(controller, "_detailedPanel", detailed);
        Set(controller, "_textGlobalSituation", controller.gameObject.AddComponent<Core.TranslationModule.Components.TextTranslator>());

        controller.SetCategoryInformation(chosen);

        // GlobalPercentage 45 becomes a fill of 0.45 on the detailed panel's highlight image.
        Assert.Equal(0.45f, ((Image)detailed.GetType().GetField("_highlightImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(detailed)).fillAmount);
        Assert.Equal("Fractions", rows[0].GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.False(rows[1].gameObject.activeSelf);
        Runtime.RunSeconds(2f);
        // A grade of 0.37 over ten bars is 3.7, and after two seconds the test expects 3 bars in
        // the highlight colour red.
        Assert.Equal(3, bars.Count(b => b.color == Color.red));
        // LoggedUser is static, so it is cleared for later tests.
        AccountData.LoggedUser = null;
    }

    [Fact]
    public void A_home_account_whose_premium_has_expired_goes_back_to_the_start_when_the_back_end_says_unpaid()
    {
        // Requests an earlier test left in flight finish first, so they reach neither this test's data nor its objects.
        try { Runtime.RunUntil(() => false, 0); } catch (Exception) { }
        // Reset runs after the earlier requests have been drained, so it starts this test from a
        // clean runtime.
        Runtime.Reset();
        Backend.Server.EnsureStarted();
        // Puts the back end's data back to its seeded accounts, one of which is looked up by email
        // below.
        Backend.Server.ResetData();
        // Requests an earlier test left queued would hold back this one's.
        var queue = typeof(RequestsController).GetField("_requestsQueue", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // The queue's type is not known here, so its Clear method is found by name and invoked.
        queue.GetType().GetMethod("Clear").Invoke(queue, null);
        var account = Backend.Server.Data.Accounts.First(a => a.email == "family@example.com");
        // The token for the seeded account is what the requests below carry.
        RequestsController.Token = Backend.Server.Data.NewToken(account);
        AccountData.HouseInformation = new Core.Game.Login.LoginHouseInformation();
        // Marked active but with an expiry date one day ago.
        AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Subscription(true, DateTime.Now.AddDays(-1));
        try
        {
            Core.Others.SceneLoader.LoadScene("CityBuilder");
            // Loading the city lets the back end report the account as unpaid, and within ten
            // seconds the app must be back at its start loading scene.
            Assert.True(Runtime.RunUntil(() => SceneManager.GetActiveScene().name == "AppStartLoadingAllera", 10));
        }
        finally
        {
            AccountData.HouseInformation = null;
            AccountData.Subscription = null;
            // Token is static; an empty string leaves no session for later tests.
            RequestsController.Token = string.Empty;
        }
    }
}
