/*
 * Unwraps a Unity IAP Google Play receipt through three nested JSON layers into a
 * GooglePlayReceipt. The outer receipt holds a Payload string, the payload holds the purchase json
 * and signature, and that json holds the order fields.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing.Security;

namespace Core.IAP.Parsers
{
    public class AndroidReceiptParser : IReceiptParser<GooglePlayReceipt>
    {
        public GooglePlayReceipt Parse(string receipt)
        {
            UnifiedReceipt unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(receipt);
            GooglePlayPayload payload = JsonUtility.FromJson<GooglePlayPayload>(unifiedReceipt.Payload);
            GooglePlayPurchaseData data = JsonUtility.FromJson<GooglePlayPurchaseData>(payload.json);
            // purchaseTime counts milliseconds since the Unix epoch and is converted to a UTC
            // DateTime; purchaseState is cast straight to GooglePurchaseState, so its numbers must
            // match that enum.
            return new GooglePlayReceipt(data.productId, data.orderId, data.packageName, data.purchaseToken,
                DateTimeOffset.FromUnixTimeMilliseconds(data.purchaseTime).UtcDateTime, (GooglePurchaseState)data.purchaseState);
        }

        [Serializable]
        private struct UnifiedReceipt
        {
            public string Store;
            public string TransactionID;
            public string Payload;
        }

        [Serializable]
        private struct GooglePlayPayload
        {
            public string json;
            public string signature;
        }

        [Serializable]
        private struct GooglePlayPurchaseData
        {
            public string orderId;
            public string packageName;
            public string productId;
            public long purchaseTime;
            public int purchaseState;
            public string purchaseToken;
        }
    }
}
