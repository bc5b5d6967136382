/*
 * Builds the fixed list of analytics backends, Google Analytics first and then AppsFlyer, in a
 * two-element public array that callers may read or replace.
 */
namespace Core.Analytics
{
    
    public class TrackingEventsServicesBuilder
    {
        public TrackEventServicesType[] TrackEventServices;
        
        public TrackingEventsServicesBuilder()
        {
            var googleAnalytics = TrackEventServicesType.GoogleAnalytics;
            var appsFlyer = TrackEventServicesType.AppsFlyer;
            
            TrackEventServices = new TrackEventServicesType[2] { googleAnalytics, appsFlyer };
        }
    }
    
}
