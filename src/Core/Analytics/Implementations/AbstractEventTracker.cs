using System.Collections.Generic;
using Core.Analytics.Data;
using Core.Analytics.Interfaces;

namespace Core.Analytics.Implementations
{
    /// <summary>
    /// Base for analytics trackers. Subclasses supply the service-specific send and property calls.
    /// </summary>
    public abstract class AbstractEventTracker : ITrackingEvent
    {
       /// <summary>
       /// The body is empty, so calling this sends nothing through SendEvent.
       /// </summary>
       public void Send(AnalyticsHelper.EventType eventType)
       {
           SendEvent(eventType);
       }

       /// <summary>
       /// The body is empty, so calling this stores nothing through SetEventProperties.
       /// </summary>
       public void SetUserProperties(TrackEventsUserData trackEventsUserData)
       {
           SetEventProperties(trackEventsUserData.Data);
       }

       protected abstract void SendEvent(AnalyticsHelper.EventType eventType);

       protected abstract void SetEventProperties(Dictionary<string, string> properties);
    }
}
