/*
 * Collects user properties keyed by the ToString name of their AnalyticsHelper.UserPropertyType,
 * for a tracker's SetUserProperties to pass on.
 */
using System.Collections.Generic;

namespace Core.Analytics.Data
{
    public class TrackEventsUserData
    {
        public Dictionary<string, string> Data;

        /// <summary>
        /// Data stays null until the first call creates it; setting a type already present
        /// overwrites its value, so each type keeps one entry.
        /// </summary>
        public void AddData(AnalyticsHelper.UserPropertyType type, string value)
        {
            InitializeDictionaryIfNeeded();

            if (Data.ContainsKey(type.ToString()))
            {
                Data[type.ToString()] = value;
            }
            else
            {
                Data.Add(type.ToString(), value);
            }
        }

        private void InitializeDictionaryIfNeeded()
        {
            if (Data == null)
            {
                Data = new Dictionary<string, string>();
            }
        }
    }
}
