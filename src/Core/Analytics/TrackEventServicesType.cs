/*
 * Flag set in which Everything sets every bit except the sign bit, and Nothing sets only the sign
 * bit.
 */
using System;

namespace Core.Analytics
{
    [Flags]
    public enum TrackEventServicesType
    {
        Everything = int.MaxValue,
        Nothing = int.MinValue,
        GoogleAnalytics = 1,
        AppsFlyer = 2
    }
}
