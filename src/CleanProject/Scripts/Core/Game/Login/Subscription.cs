/*
 * Subscription state with a premium flag and an optional expiration date. Both are set in the
 * constructor and have private setters.
 */
using System;

namespace CleanProject.Scripts.Core.Game.Login
{
    public class Subscription
    {
        public bool IsPremium { get; private set; }
        /// <summary>
        /// Nullable, so a subscription may carry no expiration date at all.
        /// </summary>
        public DateTime? ExpirationDate { get; private set; }

        public Subscription(bool isPremium, DateTime? expirationDate)
        {
            IsPremium = isPremium;
            ExpirationDate = expirationDate;
        }
    }
}
