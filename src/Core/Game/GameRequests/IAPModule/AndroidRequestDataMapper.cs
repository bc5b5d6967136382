/*
 * Turns a store receipt into the JSON body for receipt validation. The receipt is parsed into a
 * Google Play receipt, and only its purchase token is kept and serialised as {"purchaseToken":
 * ...}.
 */
using Core.IAP.Parsers;
using Core.IAP.ProductValidators;
using UnityEngine;
using UnityEngine.Purchasing.Security;
using Utils.Mapper;

namespace Core.Game.GameRequests.IAPModule
{
    public class AndroidRequestDataMapper : IReceiptMapper
    {
        public string Map(string receipt)
        {
            GooglePlayReceipt googleReceiptModel = new AndroidReceiptParser().Parse(receipt);
            AndroidValidateReceiptRequestData data = new AndroidValidateReceiptRequestData()
            {
                purchaseToken = googleReceiptModel.purchaseToken
            };
            return JsonUtility.ToJson(data);
        }
        
        /// <summary>
        /// Marked serializable so that JsonUtility writes its public field.
        /// </summary>
        [System.Serializable]
        private struct AndroidValidateReceiptRequestData
        {
            public string purchaseToken; 
        }
    }
}
