/*
 * Base for analytics backends: the public ITrackingEvent calls forward to two abstract hooks, and
 * SetUserProperties hands over only the Data dictionary of the given object.
 */
using System.Collections.Generic;
using Core.Analytics.Data;
using Core.Analytics.Interfaces;

namespace Core.Analytics.Implementations
{
    public abstract class AbstractEventTracker : ITrackingEvent
    {
       public void Send(AnalyticsHelper.EventType eventType)
       {
           SendEvent(eventType);
       }

       public void SetUserProperties(TrackEventsUserData trackEventsUserData)
       {
           SetEventProperties(trackEventsUserData.Data);
       }

       protected abstract void SendEvent(AnalyticsHelper.EventType eventType);

       protected abstract void SetEventProperties(Dictionary<string, string> properties);
    }
}
