/*
 * Sends events to AppsFlyer, using the shared AppsFlyerUserData dictionary as each event's
 * parameters.
 */
using System.Collections.Generic;
using AppsFlyerSDK;
using Core.Analytics.Data;

namespace Core.Analytics.Implementations
{
    public class AppsFlyerEventTracker : AbstractEventTracker
    {
        protected override void SendEvent(AnalyticsHelper.EventType eventType)
        {
            AppsFlyer.sendEvent(eventType.ToString(), AppsFlyerUserData.Instance.Data);
        }

        protected override void SetEventProperties(Dictionary<string, string> properties)
        {
            // Stores the same dictionary reference, so later changes to that dictionary reach
            // events sent afterwards.
            AppsFlyerUserData.Instance.Data = properties;
        }
    }
}
