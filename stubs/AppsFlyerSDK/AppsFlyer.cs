// Stand-in for the AppsFlyer SDK (attribution and analytics service): keeps the events it
// receives; the object script hands on deep links that the host reports.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AppsFlyerSDK
{
    public static class AppsFlyer
    {
        public static readonly List<(string name, Dictionary<string, string> values)> SentEvents = new List<(string, Dictionary<string, string>)>();

        public static void sendEvent(string eventName, Dictionary<string, string> eventValues) =>
            SentEvents.Add((eventName, eventValues == null ? null : new Dictionary<string, string>(eventValues)));
    }
}

/// <summary>The SDK's scene object: raises OnDeepLinkReceived with the link's data as JSON.</summary>
public class AppsFlyerObjectScript : MonoBehaviour
{
    public event Action<string> OnDeepLinkReceived;

    /// <summary>What the SDK calls when the host hands it a deep link.</summary>
    public void ReceiveDeepLink(string jsonData) => OnDeepLinkReceived?.Invoke(jsonData);
}
