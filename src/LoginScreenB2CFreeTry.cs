/*
 * Login screen that offers a free trial or a purchase: the free button leads to the timers screen,
 * and a failed purchase leads to the payment-error screen. The help button and wave panel are
 * hidden both in Awake and in OnDestroy. The login back button is hidden after this screen's
 * transition ends.
 */
using Core.Game.Login;
using Core.IAP.Components.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class LoginScreenB2CFreeTry : Core.Game.Login.LoginScreenController
{
    [SerializeField] private GameObject _botWavePanel;

    [SerializeField] private GameObject _helpButton;

    [SerializeField] private Button _freeButton;

    [SerializeField] private JalleviaIAPButton _iapButton;

    private void Awake()
    {
        base.Awake();
        SetStartingObjectState(false);
        _freeButton.onClick.AddListener(OnFreeButtonClick);
        _iapButton.OnPurchaseFailed += PurchaseFailed;
    }

    private void PurchaseFailed(PurchaseFailureReason purchaseFailureReason)
    {
        GoToScreen(Core.Game.Login.LoginController.LoginScreens.house_b2c_payment_error);
    }

    private void OnFreeButtonClick()
    {
        GoToScreen(Core.Game.Login.LoginController.LoginScreens.house_b2c_timers);
    }

    public override void OnTransitionEnd()
    {
        base.OnTransitionEnd();

        // Runs after base.OnTransitionEnd, so this screen ends its transition with the back button
        // hidden.
        LoginInstance.BackButton.gameObject.SetActive(false);
    }

    private void SetStartingObjectState(bool state)
    {
        _helpButton.SetActive(state);
        _botWavePanel.SetActive(state);
    }

    private void OnDestroy()
    {
        _freeButton.onClick.RemoveListener(OnFreeButtonClick);
        SetStartingObjectState(false);
    }
}
