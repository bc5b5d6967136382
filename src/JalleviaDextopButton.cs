/*
 * Purchasable used where store purchases are unavailable: Init makes the button clickable but
 * sends the player to the UnableToPurchase scene, and PurchaseProduct always throws.
 */
using Core.IAP.Components.UI;
using System;
using Core.Others;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class JalleviaDextopButton : MonoBehaviour, IPurchasable
{
    #region Private Variables
    private const string GO_SCENE = "UnableToPurchase";

    #endregion Private Variables

    public void Init(JalleviaIAPButton button)
    {
        button.TargetButton.interactable = true;

        button.TargetButton.onClick.AddListener(() => {
            SceneLoader.LoadScene(GO_SCENE);
            // Removing all listeners after the first click makes the redirect fire once; the
            // button then does nothing until Init runs again.
            button.TargetButton.onClick.RemoveAllListeners();
        });
    }

    public event Action<PurchaseFailureReason> OnPurchaseFailed;

    public void PurchaseProduct()
    {
        throw new Exception("Purchase is unable in windows/os versions");
    }
}
