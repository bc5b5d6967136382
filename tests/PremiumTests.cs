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
public class PremiumTests
{
    public PremiumTests()
    {
        Runtime.Reset();
        PlayerPrefs.DeleteAll();
    }

    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    [Fact]
    public void A_purchase_the_store_does_not_confirm_leaves_premium_locked()
    {
        Application.platform = RuntimePlatform.Android;
        LanguageManager.CurrentLanguage = SystemLanguage.Spanish;
        TextTranslationDictionary.TextTranslations["S_PRODUCT"] = new TextTranslatorEntity { id = "S_PRODUCT", castTraduction = "Jallevia_subscription" };
        var failures = new System.Collections.Generic.List<PurchaseFailureReason>();
        JalleviaStoreManager.OnPurchaseError += failures.Add;
        try
        {
            var go = new GameObject("Buy");
            go.SetActive(false);
            var button = go.AddComponent<Button>();
            var iapButton = go.AddComponent<JalleviaIAPButton>();
            Set(iapButton, "_productId", "Jallevia_subscription");
            Set(iapButton, "_button", button);
            Set(iapButton, "_textTranslationId", "S_PRODUCT");
            go.SetActive(true);
            Runtime.RunFrames(1);

            Assert.True(button.interactable);
            button.onClick.Invoke();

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
    public void Tracked_events_reach_the_services_the_caller_names()
    {
        Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Clear();
        AppsFlyerSDK.AppsFlyer.SentEvents.Clear();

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
        UTNotifications.Manager.Instance.CancelAllNotifications();
        var reminders = new UserDefinedNotificationsData { DailyData = new[] { new DailyNotificationData(DayOfWeek.Monday, 18, 30) } };

        PushNotificationService.Instance.InitializeNotificationsOnLogin(reminders);

        var scheduled = Assert.Single(UTNotifications.Manager.Instance.Notifications);
        Assert.Equal((int)DayOfWeek.Monday, scheduled.Notification.id);
        Assert.Equal(7 * 24 * 60 * 60, scheduled.IntervalSeconds);
        Assert.Equal(DayOfWeek.Monday, scheduled.FireTime.DayOfWeek);
        Assert.Equal(new TimeSpan(18, 30, 0), scheduled.FireTime.TimeOfDay);
        Assert.StartsWith("Ana ", scheduled.Notification.text);
    }

    [Fact]
    public void A_parental_zone_link_waits_for_a_scene_it_may_act_in_then_opens_the_settings()
    {
        var appsFlyer = new GameObject("AppsFlyer").AddComponent<AppsFlyerObjectScript>();
        var listener = new GameObject("DeepLinks");
        listener.SetActive(false);
        Set(listener.AddComponent<DeepLinkListener>(), "_appsFlyer", appsFlyer);
        listener.SetActive(true);
        SceneManager.LoadScene("Allera_Login");

        appsFlyer.ReceiveDeepLink("{\"deepLinkID\":\"ParentalZone\",\"reaction\":\"Reports\"}");
        Assert.Equal("Allera_Login", SceneManager.GetActiveScene().name);

        SceneManager.LoadScene("CityBuilder");
        Assert.Equal("UI_AppletSelector_SettingsMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(Core.DeepLink.Actions.ParentalZone.ParentalZoneReactionsType.Reports, ((Core.DeepLink.Data.ParentalZoneDeepLink)DeepLinkListener.ActiveDeepLink).ReactionType);
        DeepLinkListener.ActiveDeepLink = null;
    }
}
