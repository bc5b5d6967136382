/*
 * Callbacks that receive conversion data and app-open attribution results, or their errors, each
 * passed as a single string.
 */
using UnityEngine;

namespace AppsFlyerSDK
{
    internal interface IAppsFlyerConversionData
    {
        void onConversionDataSuccess (string conversionData);
        void onConversionDataFail (string error);
        void onAppOpenAttribution (string attributionData);
        void onAppOpenAttributionFailure (string error);
    }
}
