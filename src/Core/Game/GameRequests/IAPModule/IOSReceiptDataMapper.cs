/*
 * Builds the validation request body from a receipt. The receipt is read as JSON with Store,
 * TransactionID and Payload fields, and only Payload is passed on, under the name purchaseToken.
 */
using Core.IAP.ProductValidators;
using UnityEngine;
using Utils.Mapper;

namespace Core.Game.GameRequests.IAPModule
{
    public class IOSReceiptDataMapper : IReceiptMapper
    {
        public string Map(string receipt)
        {
            IOSReceipt receiptModel = JsonUtility.FromJson<IOSReceipt>(receipt);
            IOSValidateReceiptRequestData data = new IOSValidateReceiptRequestData()
            {
                purchaseToken = receiptModel.Payload
            };
            return JsonUtility.ToJson(data);
        }

        [System.Serializable]
        private struct IOSReceipt
        {
            public string Store;
            public string TransactionID;
            /// <summary>
            /// JsonUtility fills these fields by name, so the names must match the keys in the
            /// receipt JSON.
            /// </summary>
            public string Payload;
            
        }

        [System.Serializable]
        private struct IOSValidateReceiptRequestData
        {
            public string purchaseToken; 
        }
    }
}
