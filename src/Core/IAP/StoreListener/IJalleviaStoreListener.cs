/*
 * Extends Unity's IStoreListener with an initialization flag and event, a purchase error event,
 * and a call that starts a purchase by product id.
 */
using System;
using UnityEngine.Purchasing;

namespace Core.IAP.StoreListener
{
    public interface IJalleviaStoreListener : IStoreListener
    {
        bool IsInitialized { get; }
        event Action OnIAPInitialized;
        event Action<PurchaseFailureReason> OnPurchaseError;
        void InitPurchase(string productId);
    }
}
