/*
 * Routes events to tracker objects held in a static table keyed by service. A string name is
 * parsed to EventType and dropped if it matches no member. An EventType goes to each service
 * listed by TrackingEventsServicesBuilder whose flag is set in the caller's services value.
 */
using System.Collections.Generic;
using Core.Analytics.Implementations;
using Core.Analytics.Interfaces;

namespace Core.Analytics
{
    /// <summary>
    /// Sends the game's events to the analytics services that the caller names.
    /// </summary>
    public static class AnalyticsHelper
    {
        /// <summary>
        /// The string overload maps names onto these members, so renaming a member changes which
        /// string callers must log.
        /// </summary>
        public enum EventType
        {
            family_activity,
            family_city_freetimeexceeded,
            family_city_loading,
            family_city_shop,
            family_city_shop_category1,
            family_city_shop_category2,
            family_city_shop_category3,
            family_city_shop_category4,
            family_city_shop_category5,
            family_city_startsession,
            family_city_motivation,
            family_activity_motivation2,
            family_city_fair,
            school_city_loading,
            school_city_shop,
            school_city_shop_category1,
            school_city_shop_category2,
            school_city_shop_category3,
            school_city_shop_category4,
            school_city_shop_category5,
            school_city_startsession,
            school_city_motivation,
            school_activity_motivation2,
            school_city_fair,
            family_configuration_Reminders_ActivatedNotifications,
            family_login_socialnetwork_apple_ok,
            family_login_socialnetwork_apple_parentalgate,
            family_login_socialnetwork_apple_popup,
            family_login_socialnetwork_facebook_ok,
            family_login_socialnetwork_facebook_parentalgate,
            family_login_socialnetwork_facebook_popup,
            family_login_socialnetwork_google_ok,
            family_login_socialnetwork_google_parentalgate,
            family_login_socialnetwork_google_popup,
            family_programme_Section_Activity_Locked,
            family_register_reminder_notnow,
            family_register_reminder_ok,
            family_register_socialnetwork_Apple_parentalgate,
            family_register_socialnetwork_apple_ok,
            family_register_socialnetwork_apple_popup,
            family_register_socialnetwork_facebook_ok,
            family_register_socialnetwork_facebook_parentalgate,
            family_register_socialnetwork_facebook_popup,
            family_register_socialnetwork_google_ok,
            family_register_socialnetwork_google_parentalgate,
            family_register_socialnetwork_google_popup,
            family_reports_Measure,
            family_reports_Geometry,
            family_reports_NumerationAndCalculus,
            family_reports_StatisticsAndProbability,
            family_reports_SeriesAndPatrons,
            school_activity,
            school_home_applet_selector_a_started,
            school_home_applet_selector_b_started,
            school_home_applet_selector_c_started,
            school_home_applet_selector_d_started,
            school_home_applet_selector_e_started
        }

        public enum UserPropertyType
        {
        }

        /// <summary>
        /// The trackers are created once, when the class is first used, and every call shares them.
        /// Each service the builder lists needs an entry here, because the lookup uses the indexer.
        /// </summary>
        private static readonly Dictionary<TrackEventServicesType, ITrackingEvent> TRACKERS = new Dictionary<TrackEventServicesType, ITrackingEvent>()
        {
            { TrackEventServicesType.GoogleAnalytics, new GoogleAnalyticsEventTracker() },
            { TrackEventServicesType.AppsFlyer, new AppsFlyerEventTracker() }
        };

        /// <summary>
        /// Logs the event of that name; a name that is not an event is ignored.
        /// </summary>
        public static void LogEvent(TrackEventServicesType services, string eventName)
        {
            // No ignoreCase argument is passed, so "school_activity" parses but "School_Activity"
            // does not.
            if (System.Enum.TryParse(eventName, out EventType eventType))
            {
                LogEvent(services, eventType);
            }
        }

        public static void LogEvent(TrackEventServicesType services, EventType eventType)
        {
            // A new builder is made on every call. Its TrackEventServices decides which services
            // can be reached at all, and a service set in the argument but missing from that list
            // gets nothing.
            foreach (var service in new TrackingEventsServicesBuilder().TrackEventServices)
            {
                // Treats the services value as bit flags: a service passes when all its bits are
                // set in the argument. With services valued 1 and 2, passing 3 sends to both,
                // passing 2 sends only to the second, and passing 0 sends nothing. A service
                // valued 0 would always pass.
                if ((services & service) == service)
                {
                    TRACKERS[service].Send(eventType);
                }
            }
        }
    }
}
