/*
 * Receipt mapper that passes the receipt string straight to JsonUtility.ToJson, without the
 * parsing step the platform mappers use.
 */
using System.Security.Cryptography;
using Core.IAP.ProductValidators;
using UnityEngine;

namespace Core.Game.GameRequests.IAPModule
{
    public class EditorRequestMapper : IReceiptMapper
    {
        public string Map(string receipt)
        {
            return JsonUtility.ToJson(receipt);
        }
        
        [System.Serializable]
        private struct AndroidValidateReceiptRequestData
        {
            public string purchaseToken; 
        }
    }
}
