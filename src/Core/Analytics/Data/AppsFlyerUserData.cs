/*
 * Holds one static string dictionary that AppsFlyerEventTracker attaches to each event and
 * replaces whenever user properties are set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Analytics.Data
{
    public class AppsFlyerUserData
    {
        public Dictionary<string, string> Data;
        
        public static AppsFlyerUserData Instance => instance;

        private static readonly AppsFlyerUserData instance = new AppsFlyerUserData();
        private AppsFlyerUserData()
        {
            Data = new Dictionary<string, string>();
        }
    }
}
