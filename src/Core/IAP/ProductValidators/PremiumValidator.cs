/*
 * Checks the stored subscription and, when a premium subscription's expiration has passed, asks
 * the server for fresh user data. A still-premium answer replaces AccountData.Subscription with
 * the mapped server value; otherwise the app reloads its start loading scene.
 */
using System.Linq.Expressions;
using CleanProject.Scripts.Core.Game.Login;
using Core.Game.Data;
using Core.Game.GameRequests.IAPModule;
using Core.Game.Login.Mapper;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Core.IAP.ProductValidators
{
    public class PremiumValidator : IPremiumValidator
    {
        public void ValidateExpiredDate()
        {
            if (AccountData.Subscription is null)
                return;
            // Compares against local time; no request is made for non-premium accounts or for
            // premium ones whose expiration is still in the future.
            if (AccountData.Subscription.IsPremium && AccountData.Subscription.ExpirationDate <= System.DateTime.Now) //Actual validation
            {
                // The response is handled asynchronously, so this method returns before the
                // subscription is updated.
                RequestsController.SendGetRequest(
                    Core.Others.RequestPaths.IAPModulePaths.EXPIRATION_DATE_VALIDATION,
                    null,
                    true,
                    (UnityWebRequest response) =>
                    {
                        LoginB2CUserDataResponse userData =
                            JsonUtility.FromJson<LoginB2CUserDataResponse>(response.downloadHandler.text);
                        if (userData.subscription.isPremium)
                        {
                            SubscriptionMapper subscriptionMapper = new SubscriptionMapper();
                            AccountData.Subscription = subscriptionMapper.Map(userData.subscription);
                        }
                        else
                        {
                            SceneManager.LoadScene("AppStartLoadingAllera");
                        }

                    });
            }
        }
    }
}
