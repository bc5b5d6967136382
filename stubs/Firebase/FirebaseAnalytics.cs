// Stand-in for Firebase Analytics (Google's analytics service): keeps the events and user
// properties it receives; nothing is sent anywhere.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> LoggedEvents = new List<string>();
        public static readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

        public static void LogEvent(string name) => LoggedEvents.Add(name);
        public static void SetUserProperty(string name, string property) => UserProperties[name] = property;
    }
}
