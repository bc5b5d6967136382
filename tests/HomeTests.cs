using System;
using System.Linq;
using Core.Game.Data;
using Core.Game.Fair;
using Core.Game.Fair.Home;
using Core.Game.GameRequests;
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
        RequestsController.Token = Backend.Server.Data.NewToken(account, child);
        AccountData.User.gems = child.gems;
        AccountData.User.coins = child.coins;
        return child;
    }

    /// <summary>A serialized array of a private struct type, its string fields set per element.</summary>
    private static Array Structs(Type owner, string typeName, int count, string field = null, Func<int, object> value = null)
    {
        var type = owner.GetNestedType(typeName, System.Reflection.BindingFlags.NonPublic);
        var array = Array.CreateInstance(type, count);
        for (int i = 0; i < count; i++)
        {
            var element = Activator.CreateInstance(type);
            if (field != null) type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(element, value(i));
            array.SetValue(element, i);
        }
        return array;
    }

    /// <summary>The fair's home with its group and pack prefabs (kept inactive, as prefab assets are).</summary>
    private static FairHomeController FairHome()
    {
        new GameObject("SoundManager").AddComponent<SoundManager>();
        var groupPrefab = Build<FairPackGroupButton>();
        groupPrefab.gameObject.SetActive(false);
        var packObject = new GameObject("FairPackButton");
        packObject.SetActive(false);
        var packPrefab = packObject.AddComponent<FairPackButton>();
        Fill(packPrefab, packObject.transform, 2);
        Set(packPrefab, "_gemSprites", new Sprite[2]);
        Set(packPrefab, "_lockStatusParameters", Structs(typeof(FairPackButton), "LockStatusParameters", 2));
        var fairHome = Build<FairHomeController>(home =>
        {
            Set(home, "_fairPackGroupButtonPrefab", groupPrefab);
            Set(home, "_fairPackButtonPrefab", packPrefab);
            Set(home, "_fairActivities", Structs(typeof(FairHomeController), "FairActivity", 4, "textId", i => "S380" + i));
        });
        // Closed until opened, as the scene holds them.
        Get<GameObject>(Get<FairBuyPanel>(fairHome, "_buyPanel"), "_panel").SetActive(false);
        Get<Core.Premium.Popup.PremiumPopupController>(fairHome, "_premiumPopupController").gameObject.SetActive(false);
        return fairHome;
    }

    private static FairPackGroupButton[] GroupButtons(FairHomeController home) =>
        home.GetComponentsInChildren<FairPackGroupButton>(true).Where(b => b.PackGroupId != 0).ToArray();

    [Fact]
    public void Fair_shows_its_groups_and_a_paid_account_buys_a_locked_one_with_gems()
    {
        var child = SignInChild();
        AccountData.Subscription = new CleanProject.Scripts.Core.Game.Login.Subscription(true, null);
        FairSession.IsFairSessionActive = true;
        try
        {
            var home = FairHome();
            Assert.True(Runtime.RunUntil(() => GroupButtons(home).Length == 2, 30));
            var groups = GroupButtons(home);
            Assert.False(Get<GameObject>(groups[0], "_lockedImage").activeSelf);
            Assert.True(Get<GameObject>(groups[1], "_lockedImage").activeSelf);

            Get<Button>(groups[1], "_button").onClick.Invoke();
            var buyPanel = Get<FairBuyPanel>(home, "_buyPanel");
            Assert.True(Get<GameObject>(buyPanel, "_panel").activeSelf);
            Assert.Equal("5", Get<TextMeshProUGUI>(buyPanel, "_costText").text);
            Get<Button>(buyPanel, "_buyButton").onClick.Invoke();

            Assert.True(Runtime.RunUntil(() => !Get<GameObject>(buyPanel, "_panel").activeSelf, 30));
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

            Get<Button>(GroupButtons(home)[1], "_button").onClick.Invoke();

            Assert.True(premium.gameObject.activeSelf);
            Assert.False(Get<GameObject>(Get<FairBuyPanel>(home, "_buyPanel"), "_panel").activeSelf);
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
            Assert.True(Runtime.RunUntil(() => message.enabled, 30));
            Assert.Equal(Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3807", 0, out _, false), message.text);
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
}
