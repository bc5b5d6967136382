/*
 * Connects a JalleviaIAPButton to the store manager. Init must run first: it stores the button,
 * disables it and routes clicks to PurchaseProduct. Start then subscribes to the store's events
 * and enables the button once the store reports that it is initialized. Purchase errors from the
 * store are raised again through OnPurchaseFailed for whichever screen owns the button.
 */
using Core.IAP;
using Core.IAP.Components.UI;
using Core.TranslationModule.Components;
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class JalleviaMobileButton : MonoBehaviour, IPurchasable
{
    #region Private Variables

    private JalleviaIAPButton _jalleviaButton;
    #endregion Private Variables

    public event Action<PurchaseFailureReason> OnPurchaseFailed;

    public void PurchaseProduct() 
    {
        // Throws instead of starting a purchase while the store has not finished initializing.
        if (!JalleviaStoreManager.Instance.IsInitialized)
        {
            throw new Exception("Unable to continue with purchase because jallevia store manager is not initialized");
        }

        // A non-null product id is replaced by the current language's value for the button's
        // translator id.
        if (_jalleviaButton.ProductId != null)
        {
            _jalleviaButton.ProductId = TextTranslator.GetCurrentLanguageValue(_jalleviaButton.TextTranslatorId, 0, out bool found, false);
        }

        JalleviaStoreManager.Instance.STORE_LISTENER.InitPurchase(_jalleviaButton.ProductId);
    }

    public void Init(JalleviaIAPButton button)
    {
        _jalleviaButton = button;
        // Init stores the button before this check, so a failed check still leaves it assigned.
        if (_jalleviaButton.TargetButton == null)
        {
            throw new Exception("JalleviaIAPButton must have a button attached");
        }

        // Starts non-interactable so no purchase can begin before the store is ready;
        // IAPInitialized or Start enables it.
        _jalleviaButton.TargetButton.interactable = false;
        _jalleviaButton.TargetButton.onClick.AddListener(PurchaseProduct);
    }

    private void PurchaseError(PurchaseFailureReason purchaseFailureReason)
    {
        OnPurchaseFailed?.Invoke(purchaseFailureReason);
    }

    private void IAPInitialized()
    {
        _jalleviaButton.TargetButton.interactable = true;
    }

    /// <summary>
    /// Start reads the stored button, so Init must have been called before Start runs.
    /// </summary>
    private void Start()
    {
        // The initialisation is awaited only while the store is still loading; purchase errors are
        // forwarded either way.
        JalleviaStoreManager.OnPurchaseError += PurchaseError;
        if (!JalleviaStoreManager.Instance.IsInitialized)
        {
            JalleviaStoreManager.OnInitialized += IAPInitialized;
        }
        else
        {
            _jalleviaButton.TargetButton.interactable = true;
        }
    }
}
