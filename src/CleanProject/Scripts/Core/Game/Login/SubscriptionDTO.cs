/*
 * Serializable transfer form of subscription data. The expiration appears both as a string and as
 * a millisecond count, and nothing here parses or relates the two.
 */
using System;

namespace CleanProject.Scripts.Core.Game.Login
{
    [Serializable]
    public class SubscriptionDTO
    {
        public bool isPremium;
        public string expirationDate;
        public long expirationTimeMs;
    }
}
