/*
 * Analytics sender contract that sends typed events and sets user properties.
 */
using Core.Analytics.Data;

namespace Core.Analytics.Interfaces
{
    public interface ITrackingEvent
    {
        void Send(AnalyticsHelper.EventType eventType);
        void SetUserProperties(TrackEventsUserData trackEventsUserData);
    }
}
