/*
 * Maps a subscription DTO to a Subscription, turning its expiration time, given in milliseconds
 * counted from the Unix epoch, into a DateTime.
 */
using CleanProject.Scripts.Core.Game.Login;
using System;
using Utils.Mapper;

namespace Core.Game.Login.Mapper
{
    public class SubscriptionMapper : IMap<SubscriptionDTO, Subscription>
    {
        public Subscription Map(SubscriptionDTO subscriptionDto)
        {
            var expirationDate = GetDateTime(subscriptionDto.expirationTimeMs.ToString());
            return new Subscription(subscriptionDto.isPremium, expirationDate);
        }

        private DateTime GetDateTime(string expirationTime)
        {
            try
            {
                // The value goes through a string and double.Parse and is added to the epoch;
                // 86,400,000 ms, for example, gives exactly one day past the epoch.
                TimeSpan time = TimeSpan.FromMilliseconds(double.Parse(expirationTime));
                DateTime startDate = new DateTime(1970, 1, 1) + time;

                return startDate;
            }
            catch
            {
                // A failed parse, an overflow or an out-of-range sum all end here as
                // DateTime.MinValue instead of throwing.
                return DateTime.MinValue;
            }
        }
    }
}
