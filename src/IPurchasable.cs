/*
 * Starts a purchase and reports a failure through Unity's PurchaseFailureReason.
 */
using System;
using UnityEngine.Purchasing;

public interface IPurchasable 
{
    event Action<PurchaseFailureReason> OnPurchaseFailed;
    void PurchaseProduct();
}
