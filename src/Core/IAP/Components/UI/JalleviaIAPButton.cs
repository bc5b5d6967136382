/*
 * Purchase button component that picks a platform-specific behaviour at Awake and forwards
 * purchases and failures to it. On mobile it adds a JalleviaMobileButton, elsewhere a
 * JalleviaDextopButton, and each is initialised with this component so it can read the product id,
 * button and translation id.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Core.IAP.Components.UI
{
    public class JalleviaIAPButton : MonoBehaviour, IPurchasable
    {
        public event Action<PurchaseFailureReason> OnPurchaseFailed;
        [SerializeField]
        private string _productId;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private string _textTranslationId;
        private IPurchasable _buttonBehaviour;

        public string ProductId
        {
            get
            {
                return this._productId;
            }
            set => _productId = value;
        }

        public Button TargetButton => _button;

        public string TextTranslatorId => this._textTranslationId;

        /// <summary>
        /// Delegates to the behaviour chosen in Awake, so calling it before Awake has run throws a
        /// NullReferenceException.
        /// </summary>
        public void PurchaseProduct()
        {
            _buttonBehaviour.PurchaseProduct();
        }

        private void Awake()
        {
            if (Application.isMobilePlatform)
            {
                var mobileButton = gameObject.AddComponent<JalleviaMobileButton>();
                mobileButton.Init(this);
                this._buttonBehaviour = mobileButton;
            }
            else
            {
                var desktopButton = gameObject.AddComponent<JalleviaDextopButton>();
                desktopButton.Init(this);
                this._buttonBehaviour = desktopButton;
            }
            // Re-raises the behaviour's failure event so listeners can subscribe on this component
            // rather than on the added behaviour.
            this._buttonBehaviour.OnPurchaseFailed += reason => OnPurchaseFailed?.Invoke(reason);
        }
    }
}
