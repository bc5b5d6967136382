/*
 * Shows one shop card for a building definition. ShopController calls Set once to bind the data,
 * the controller and the buy button, and afterwards assigns Quantity and then CurrentState. Each
 * CurrentState assignment redraws the card: the lock overlay, the x/max count, the price or
 * message, the currency icon and the dimming. The buy button forwards the card to
 * ShopController.BuyRequest, and ShowDescription and HideDescription switch the card into and out
 * of its info view.
 */
using Core.CityBuilder.Entities;
using Core.CityBuilder.Tutorial;
using Core.TranslationModule.Components;
using Scripts.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Core.CityBuilder.Shop
{
    public class ShopItem : MonoBehaviour
    {
        #region Types

        public delegate void ShopItemDelegate(ShopItem shopItem);

        [System.Serializable]
        public enum States
        {
            Locked,
            BuyableCoins,
            BuyableGems,
            NotBuyableCoins,
            NotBuyableGems,
            Completed,
            Free,
        }

        #endregion

        #region Constants

        #endregion

        #region SerializeFields

        private GameObject _front;
        private GameObject _back;

        [SerializeField] UIColorManager _uiColorManager;
        [SerializeField] Image           _itemImage;
        [SerializeField] GameObject      _lockScreen;
        [SerializeField] GameObject      _bottomPanel;
        [SerializeField] Image           _currencyImage;

        [SerializeField] NotificationController _notificationer;

        [SerializeField] TextTranslator _itemNameText;
        [SerializeField] TextMeshProUGUI _itemQuantityText;

        private TextMeshProUGUI _backItemNameText;
        [SerializeField] TextTranslator _itemDescriptionText;

        [SerializeField] TextMeshProUGUI _priceText;
        [SerializeField] TextMeshProUGUI _messageText;
        [SerializeField] GameObject _closeInfoButton;
        [SerializeField] GameObject _infoButton;
        [SerializeField] Button     _buyItemButton;

        [SerializeField] Image       _topPanel;

        #endregion

        #region Properties

        /// <summary>
        /// Category, the two costs and Id read and write the matching fields of BuildingData, which
        /// Set assigns.
        /// </summary>
        public int Category { get => BuildingData._categoryId; set => BuildingData._categoryId = value; }

        /// <summary>
        /// Quantity obtained from the player, from 0 to the max quantity
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Read-only alias of CurrentState, which ShopController reads when counting badges.
        /// </summary>
        public States State => CurrentState;

        public int SoftCurrencyCost { get => BuildingData._coins; set => BuildingData._coins = value; }

        public int HardCurrencyCost { get => BuildingData._gems; set => BuildingData._gems = value; }

        public int Id { get => BuildingData._buildingTypeId; set => BuildingData._buildingTypeId = value; }

        public BuildingDataEntityExtended BuildingData { get; private set; }
        #endregion

        #region PrivateVariables

        private ShopController _shopController;

        private int _itemStatus   = -1;
        private TextMeshProUGUI _message;

        [SerializeField] Sprite _softCurrencyImage;
        [SerializeField] Sprite _hardCurrencyImage;

        #endregion

        #region Events

        public event ShopItemDelegate OnClick;

        #endregion

        #region PublicMethods

        /// <summary>
        /// Must run once per card before any other use. The state assignment at the end reads
        /// BuildingData and Quantity, so both are assigned first. Each call adds another click
        /// listener to the buy button.
        /// </summary>
        public void Set(ShopController shopController, BuildingDataEntityExtended item, int quantity, States state)
        {
            _shopController = shopController;

            Quantity = quantity;
            BuildingData = item;

            _itemNameText.SetImmediate(item._name);
            _itemImage.sprite = item._sprite;
            _itemDescriptionText.SetImmediate(item._description);

            // The lock overlay starts hidden; the CurrentState assignment below shows it again for
            // Locked cards.
            _lockScreen.SetActive(false);

            _buyItemButton.onClick.AddListener(OnClickItem);
            CurrentState = state;
        }

        private States _currentState;
        public States CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;
                UpdateVisualState();
            }
        }

        /// <summary>
        /// Locked cards show the overlay and hide the count and the currency icon. Other cards show
        /// quantity/max (for example 2/5) and a badge while nothing is placed, and the four price
        /// states show the coin or gem icon. Only the Free and Buyable states keep their original
        /// colors; UIColorManager dims all the others.
        /// </summary>
        private void UpdateVisualState()
        {
            UpdatePriceText();
            // The badge and the info button are reset on every redraw, so a card whose Quantity is
            // no longer 0 loses its badge.
            _notificationer.Disable();
            _infoButton.SetActive(true);

            if (CurrentState == States.Locked)
            {
                _currencyImage.gameObject.SetActive(false);
                _lockScreen.gameObject.SetActive(true);
                _itemQuantityText.gameObject.SetActive(false);
            }
            else
            {

                _lockScreen.gameObject.SetActive(false);
                _itemQuantityText.gameObject.SetActive(true);

                if (Quantity == 0)
                {
                    _notificationer.Enable();
                    _infoButton.SetActive(false);
                }

                _itemQuantityText.text = ((Quantity).ToString() + "/" + BuildingData._maxQuantity.ToString());

                if (CurrentState == States.NotBuyableCoins ||
                        CurrentState == States.NotBuyableGems ||
                        CurrentState == States.BuyableCoins ||
                        CurrentState == States.BuyableGems)
                {
                    _currencyImage.gameObject.SetActive(true);

                    if (CurrentState == States.BuyableCoins || CurrentState == States.NotBuyableCoins)
                    {
                        _currencyImage.sprite = _softCurrencyImage;
                    }
                    else if (CurrentState == States.BuyableGems || CurrentState == States.NotBuyableGems)
                    {
                        _currencyImage.sprite = _hardCurrencyImage;
                    }
                }
                else
                {
                    _currencyImage.gameObject.SetActive(false);
                }
            }
            
            if (CurrentState == States.BuyableGems
                || CurrentState == States.BuyableCoins
                || CurrentState == States.Free)
            {
                _uiColorManager.SetInteractable(true);
            }
            else
            {
                _uiColorManager.SetInteractable(false);
            }
        }

        /// <summary>
        /// Locked shows a translated message with the unlock level as its value, and Completed
        /// shows a fixed translated message. The price states show the cost in white when it is
        /// affordable and in red when it is not, and Free shows neither text. The text is cleared
        /// first so a stale price never stays behind.
        /// </summary>
        private void UpdatePriceText()
        {
            _priceText.text = "";
            switch (CurrentState)
            {
                case States.Locked:
                {
                    _priceText.gameObject.SetActive(false);
                    _messageText.gameObject.SetActive(true);
                    _messageText.GetComponent <TextTranslator>()
                        .SetImmediate("C208", new [] { TextTranslator.ValueToId(BuildingData._unlockLevel) });
                    break;
                }
                case States.BuyableCoins:
                {
                    _priceText.gameObject.SetActive(true);
                    _messageText.gameObject.SetActive(false);
                    // Shows the coin price when it is non-zero and the gem price otherwise, the
                    // same precedence that ShopController.GetShopItemState uses.
                    var      price = BuildingData._coins != 0 ? BuildingData._coins : BuildingData._gems;
                    _priceText.text = price.ToString();
                    _priceText.color      = Color.white;
                    break;
                }
                case States.BuyableGems:
                {
                    _priceText.gameObject.SetActive(true);
                    _messageText.gameObject.SetActive(false);
                    var      price = BuildingData._coins != 0 ? BuildingData._coins : BuildingData._gems;
                    _priceText.text = price.ToString();
                    _priceText.color      = Color.white;
                    break;
                }
                case States.NotBuyableCoins:
                {
                    _priceText.gameObject.SetActive(true);
                    _messageText.gameObject.SetActive(false);
                    var      price = BuildingData._coins != 0 ? BuildingData._coins : BuildingData._gems;
                    _priceText.text = price.ToString();
                    _priceText.color      = Color.red;
                    break;
                }
                case States.NotBuyableGems:
                {
                    _priceText.gameObject.SetActive(true);
                    _messageText.gameObject.SetActive(false);
                    var      price = BuildingData._coins != 0 ? BuildingData._coins : BuildingData._gems;
                    _priceText.text = price.ToString();
                    _priceText.color      = Color.red;
                    break;
                }
                case States.Completed:
                {
                    _priceText.gameObject.SetActive(false);
                    _messageText.gameObject.SetActive(true);
                    _messageText.GetComponent <TextTranslator>().SetImmediate("S2211");
                    break;
                }
                case States.Free:
                {
                    _priceText.gameObject.SetActive(false);
                    _messageText.gameObject.SetActive(false);
                    break;
                }
            }
        }

        /// <summary>
        /// Top panel color saved by ShowDescription and restored by HideDescription; the calls must
        /// alternate, because a second ShowDescription would save white.
        /// </summary>
        private Color _lastTopPanel = Color.white;
        /// <summary>
        /// Hides the lock overlay, the picture, the price and the count, and shows the close
        /// button. The name text takes the panel's color while the panel itself turns white.
        /// </summary>
        public void ShowDescription()
        {
            _lockScreen.SetActive(false);

            _itemNameText.AttachedText.color = _topPanel.color;
            _lastTopPanel     = _topPanel.color;
            _topPanel.color   = Color.white;

            _itemImage.transform.parent.gameObject.SetActive(false);
            _priceText.gameObject.SetActive(false);
            _itemQuantityText.gameObject.SetActive(false);

            _closeInfoButton.SetActive(true);
        }
        
        /// <summary>
        /// Brings the picture, price and count back and hides the close button. The lock overlay
        /// returns only for Locked cards, and the name text goes back to white.
        /// </summary>
        public void HideDescription()
        {
            _lockScreen.SetActive(CurrentState == States.Locked);
            
            _itemNameText.AttachedText.color = Color.white;
            _topPanel.gameObject.SetActive(true);
            _topPanel.color   = _lastTopPanel;


            _itemImage.transform.parent.gameObject.SetActive(true);
            _priceText.gameObject.SetActive(true);
            _itemQuantityText.gameObject.SetActive(true);

            _closeInfoButton.SetActive(false);
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Forwards every click; BuyRequest decides from CurrentState whether anything happens.
        /// </summary>
        void OnClickItem()
        {
            _shopController.BuyRequest(this);
        }

        /// <summary>
        /// Removes the listener that Set added to the buy button.
        /// </summary>
        void OnDestroy()
        {
            _buyItemButton.onClick.RemoveAllListeners();
        }
        #endregion
    }
}
