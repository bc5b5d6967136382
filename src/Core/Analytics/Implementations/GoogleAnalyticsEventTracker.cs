/*
 * Forwards events and user properties to Firebase Analytics; events carry only their enum name.
 */
using System.Collections.Generic;
using Firebase.Analytics;

namespace Core.Analytics.Implementations
{
    public class GoogleAnalyticsEventTracker : AbstractEventTracker
    {
        protected override void SendEvent(AnalyticsHelper.EventType eventType)
        {
            FirebaseAnalytics.LogEvent(eventType.ToString());
        }

        protected override void SetEventProperties(Dictionary<string, string> properties)
        {
            // Each entry becomes one user property; a null dictionary makes the foreach throw.
            foreach(var entry in properties)
                FirebaseAnalytics.SetUserProperty(entry.Key, entry.Value);
        }
    }
}
