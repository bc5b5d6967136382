/*
 * Builds a Subscription from a login account response. It takes the account's premium flag and
 * always sets the expiration to DateTime.MaxValue, the latest value the type can hold, instead of
 * the null the property also allows.
 */
using System;
using LoginAccountResponseData = Core.Game.GameRequests.GameRequestsController.LoginRequests.LoginAccountResponseData;
using Utils.Mapper;

namespace CleanProject.Scripts.Core.Game.Login.Mapper
{
    public class SchoolSubscriptionMapper : IClassMap<LoginAccountResponseData, Subscription>
    {
        public Subscription Map(LoginAccountResponseData loginAccountResponseData)
        {
            return new Subscription(loginAccountResponseData.data.account.premium, DateTime.MaxValue);
        }
    }
}
