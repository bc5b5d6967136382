/*
 * Builds and runs the city shop. LoadShop turns each building definition into a ShopItem, grouped
 * by category id and ordered by unlock level, and later refreshes each card's placed count and
 * purchase state from the map and the account balances. Choosing a category hides the category
 * menu, shows that category's cards and scrolls toward the first one that can be taken. A purchase
 * goes from BuyRequest to GameController.StartBuildingProcess, and ConfirmLastPurchase later
 * charges the currency and sends the buy request for the placed building. Players who are not
 * premium and are outside the city tutorial get a premium popup and a parental check instead.
 * Notification badges count free buildings that are not yet placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELDAFEN;
using Core.CityBuilder.Entities;
using Core.CityBuilder.Tutorial;
using Core.Game.Data;
using Core.Game.GameRequests;
using Core.Premium.Popup;
using DG.Tweening;
using Scripts.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Core.CityBuilder.Shop
{
    public class ShopController : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Fraction of a building's coin price that RefundBuilding gives back; the int cast
        /// truncates, so a 75-coin building refunds 37 coins.
        /// </summary>
        private const float REFUND_COINS_PERCENTAGE = 0.5f;
        /// <summary>
        /// Fraction of a building's gem price that RefundBuilding gives back; a 30-gem building
        /// refunds 15 gems.
        /// </summary>
        private const float REFUND_GEMS_PERCENTAGE = 0.5f;
        /// <summary>
        /// LerpToSnap stops once the content is less than this many anchored-position units short
        /// of its target x.
        /// </summary>
        private const float CUTOFF_SNAP_DISTANCE = 50f;

        #endregion

        #region SerializeFields

        //All
        [SerializeField] GameObject _backButton;

        //Categories
        [SerializeField] private NotificationController _notificationShopButton;
        [SerializeField] private NotificationsContainerController _messagesController;
        [SerializeField] private GameObject        _shopScreen;
        [SerializeField] private Image             _closeImage;
        [SerializeField] private RectTransform     _contentPanel;
        [SerializeField] private AudioClip _openShopSound;
        [SerializeField] private AudioClip         _closeShopSound;
        [SerializeField] private AudioClip         _categoryButtonClickSound;
        [SerializeField] private AudioClip         _confirmPurchaseSound;
        [SerializeField] private AudioClip         _denyPurchaseSound;
        [SerializeField] private AudioClip         _shopItemClickAble;
        [SerializeField] private AudioClip         _shopItemClickUnable;
        [SerializeField] private Image             _backToMenuArrow;
        [SerializeField] private Sprite            _starImage;
        [SerializeField] private ShopItem          _shopItemTemplate;
        [SerializeField] private GameObject        _shopItemsParent;
        [SerializeField] private GameObject        _categoriesParent;
        [SerializeField] private GameObject        _menuView;
        [SerializeField] private GameObject        _scrollPanel;
        [SerializeField] private GameObject        _categoryView;
        [SerializeField] private TextMeshProUGUI   _softCurrencyText;
        [SerializeField] private TextMeshProUGUI   _hardCurrencyText;

        [SerializeField] private Canvas _canvasWorld;
        [SerializeField] private Canvas _canvasUI;
        [SerializeField] private Sprite _unableConfirmSprite;
        /// <summary>
        /// UpdateConfirmButtons reskins only the first element.
        /// </summary>
        [SerializeField] private Image[] _confirmButtons;
        [SerializeField] private GameObject _selectArrow;
        [SerializeField] private Sprite _ableConfirmSprite;
        [SerializeField] private GameObject _farmItems;
        [SerializeField] private GameObject _bottomBar;

        [SerializeField] private NotificationController[] _categoryNotificationControllers;
        [SerializeField] private CategoryView[] _categoryViews;

        [SerializeField] private PremiumPopupController _premiumPopupController;
        [SerializeField] private ParentalPanelController _parentalPanelController;

        #endregion

        #region Properties

        /// <summary>
        /// Running total of badges across all categories; AddCategoryNotification enables the shop
        /// button badge as soon as this reaches one.
        /// </summary>
        private int _notificationsQuantity;
        /// <summary>
        /// Per-category badge counts indexed by category id - 1; LoadShop sizes it to match
        /// _categoryNotificationControllers.
        /// </summary>
        private int[] _categoryNotificationsCount;

        public List<string> _listAlert = new List<string>();

        #endregion

        #region VariablesPrivate

        /// <summary>
        /// Maps each category id to its cards in ascending unlock-level order; CreateCategoryMap
        /// fills it once.
        /// </summary>
        private Dictionary<int, List<ShopItem>> _categoryShopItems = new();
        /// <summary>
        /// -1 means the category menu is showing rather than one category's cards; Open and Close
        /// reset it to this value.
        /// </summary>
        private int _currentCategory = -1;
        private bool _isListening;
        private bool _isBuying;
        private GameController _gameController;
        /// <summary>
        /// Set by BuyRequest and read by ConfirmLastPurchase, so a confirm always refers to the
        /// last card whose build process was started.
        /// </summary>
        private ShopItem _lastShopItemClicked;

        #endregion

        /// <summary>
        /// The scroll animation that is running, kept so SnapTo can stop it before it starts
        /// another.
        /// </summary>
        private Coroutine _lerpToSnapCoroutine = null;

        #region PublicMethods

        /// <summary>
        /// Must run before Open or any purchase: it stores the GameController that every other
        /// method uses and sizes the badge array that RefreshCategoryNotifications walks. OnDestroy
        /// removes the currency handler that is subscribed here.
        /// </summary>
        public void LoadShop(GameController gameController, CBBuildingCollectionController buildingCollection)
        {
            _gameController = gameController;
            _categoryNotificationsCount = new int[_categoryNotificationControllers.Length];

            // Needs _gameController to be set already, because each card's state is computed from
            // map counts and the player's building level.
            CreateCategoryMap(buildingCollection);

            _gameController.OnCurrencyChanged += HandleCurrencyChanged;
            UpdateCurrencyTexts();
        }

        /// <summary>
        /// With no category open, every card in every category is refreshed. Otherwise only the
        /// open category's cards are refreshed, and the method logs an error and stops if that
        /// category has no list.
        /// </summary>
        public void UpdateShopItems()
        {
            if (_currentCategory == -1)
            {
                foreach (var categoryList in _categoryShopItems.Values)
                {
                    foreach (ShopItem item in categoryList)
                    {
                        UpdateItem(item);
                    }
                }
            }
            else
            {
                if (!_categoryShopItems.ContainsKey(_currentCategory))
                {
                    Debug.LogError("No items found for category: " + _currentCategory);
                    return;
                }

                foreach (ShopItem item in _categoryShopItems[_currentCategory])
                {
                    UpdateItem(item);
                }
            }
        }

        /// <summary>
        /// Quantity is set before CurrentState because the state setter redraws the card and reads
        /// Quantity for its x/max text and its badge.
        /// </summary>
        private void UpdateItem(ShopItem item)
        {
            item.Quantity = GetGameItemCount(item.BuildingData._buildingTypeId);
            item.CurrentState = GetShopItemState(item.BuildingData);
        }

        /// <summary>
        /// Affordability is judged from the card's cached state. Locked, Completed and the two
        /// NotBuyable states leave enoughCurrency false, so the click does nothing. No currency is
        /// spent here; ConfirmLastPurchase does the spending.
        /// </summary>
        public void BuyRequest(ShopItem shopItem)
        {
            bool enoughCurrency = false;

            switch (shopItem.CurrentState)
            {
                case ShopItem.States.BuyableCoins:
                    enoughCurrency = _gameController.HasEnoughCurrency(shopItem.BuildingData._coins, GameController.CurrencyType.Coins);
                    break;
                case ShopItem.States.BuyableGems:
                    enoughCurrency = _gameController.HasEnoughCurrency(shopItem.BuildingData._gems, GameController.CurrencyType.Gems);
                    break;
                case ShopItem.States.Free:
                    enoughCurrency = true;
                    break;
            }

            if (enoughCurrency)
            {
                // While the city tutorial is due to start, anyone may build. Otherwise only
                // premium subscribers may build, and everyone else is shown the popup, whose OK
                // path leads through the parental panel to payment.
                if (_gameController.TutorialController.GetShouldStartTutorial(CBTutorialController.TutorialType.City) == false && !AccountData.Subscription.IsPremium)
                {
                    _premiumPopupController.Show(PremiumPopupController.OriginalCallerType.CITY, PremiumPopUpOkCustomCallback, PremiumPopUpCloseCustomCallback);
                    return;
                }

                _lastShopItemClicked = shopItem;
                _gameController.StartBuildingProcess(shopItem);
            }
        }

        /// <summary>
        /// Subscribes both parental panel handlers, and each handler removes both when it fires.
        /// This way the subscriptions don't pile up over repeated popups, whichever outcome
        /// happens.
        /// </summary>
        private void PremiumPopUpOkCustomCallback()
        {
            _premiumPopupController.Hide();
            _parentalPanelController.OnSubmitResult += ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed += ParentalPanelControllerOnBackButtonPressed;
            _parentalPanelController.Show();
        }

        private void ParentalPanelControllerOnBackButtonPressed()
        {
            _parentalPanelController.OnSubmitResult -= ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed -= ParentalPanelControllerOnBackButtonPressed;
            
        }

        /// <summary>
        /// Only a passed parental check moves on to the payment scene; a failed check stops here.
        /// </summary>
        private void ParentalPanelControllerOnSubmitResult(bool isValid)
        {
            _parentalPanelController.OnSubmitResult -= ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed -= ParentalPanelControllerOnBackButtonPressed;

            if (isValid == false)
                return;
            
            _premiumPopupController.GoToPaymentSceneWithoutTransitionPanel();
        }

        private void PremiumPopUpCloseCustomCallback()
        {
            _premiumPopupController.Hide();
        }

        private void OnUnlockedItem(BuildingDataEntityExtended unlockedItem)
        {
        }

        /// <summary>
        /// Categories 1 to 5 each log their own analytics event. Other ids log nothing but are
        /// still opened. WaitForAnimation delays the switch to the card view.
        /// </summary>
        public void ChooseCategory(int category)
        {
            switch (category)
            {
                case 1:
                    GameController.LogEvent(GameController.CityAnalyticsEventType.city_shop_category1);
                    break;
                case 2:
                    GameController.LogEvent(GameController.CityAnalyticsEventType.city_shop_category2);
                    break;
                case 3:
                    GameController.LogEvent(GameController.CityAnalyticsEventType.city_shop_category3);
                    break;
                case 4:
                    GameController.LogEvent(GameController.CityAnalyticsEventType.city_shop_category4);
                    break;
                case 5:
                    GameController.LogEvent(GameController.CityAnalyticsEventType.city_shop_category5);
                    break;
            }
                
            _currentCategory = category;
            StartCoroutine(WaitForAnimation(category));
        }

        /// <summary>
        /// Waits 0.05 s, then swaps the category menu for the card list, shows the back button and
        /// activates the chosen category's cards. ActiveCategoryItems throws if the category has no
        /// list.
        /// </summary>
        IEnumerator WaitForAnimation(int category)
        {
            yield return new WaitForSeconds(0.05f);
            _categoriesParent.SetActive(false);
            _shopItemsParent.SetActive(true);
            _backButton.SetActive(true);
            ActiveCategoryItems(category);
        }

        /// <summary>
        /// Card states are refreshed first because the badge count reads each card's Quantity and
        /// State.
        /// </summary>
        public void RefreshNotifications()
        {
            UpdateShopItems();
            RefreshCategoryNotifications();
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Counts the buildings on the map with this type id; the result is 0 when none are placed.
        /// </summary>
        private int GetGameItemCount(int itemId)
        {
            return _gameController.MapController._mapBuildingsEntity.buildingEntities.FindAll(x => x.buildingTypeId == itemId).Count;
        }

        private void DisactiveCategoryNotification(int categoryId)
        {
            _notificationsQuantity--;
            categoryId--;
            _categoryNotificationsCount[categoryId]--;

            if (_notificationsQuantity == 0)
            {
                _notificationShopButton.Disable();
            }

            if (_categoryNotificationsCount[categoryId] == 0)
            {
                _categoryNotificationControllers[categoryId - 1].Disable();
            }
        }

        /// <summary>
        /// Clones the ShopItem template once per building definition under the template's parent,
        /// then groups the clones by category id. Because the definitions are sorted first, each
        /// category list runs from the lowest to the highest unlock level. Badges are computed once
        /// all cards exist.
        /// </summary>
        private void CreateCategoryMap(CBBuildingCollectionController buildingCollection)
        {
            var buildingArray = new List<BuildingDataEntityExtended>();
            foreach (BuildingDataEntityExtended buildingData in buildingCollection.BuildingDataDictionary.Values)
            {
                buildingArray.Add(buildingData);
            }

            // List.Sort is not stable, so buildings with equal unlock levels may come out in any
            // order.
            buildingArray.Sort((x, y) => x._unlockLevel.CompareTo(y._unlockLevel));

            foreach (BuildingDataEntityExtended item in buildingArray)
            {
                ShopItem shopItem = UnityEngine.Object.Instantiate(_shopItemTemplate, _shopItemTemplate.transform.parent);

                shopItem.Set(this, item, GetGameItemCount(item._buildingTypeId), GetShopItemState(item));

                List<ShopItem> categoryItems = null;
                // The first building of a category creates that category's list, and later ones
                // append to it.
                if (!_categoryShopItems.ContainsKey(item._categoryId))
                {
                    categoryItems = new List<ShopItem>();
                    _categoryShopItems.Add(item._categoryId, categoryItems);
                }
                else
                {
                    _categoryShopItems.TryGetValue(item._categoryId, out categoryItems);
                }

                categoryItems.Add(shopItem);
            }

            RefreshCategoryNotifications();
        }

        /// <summary>
        /// Zeroes every per-category count, disables every category badge and the shop button
        /// badge, then adds one badge for each card with no building placed and a Free state.
        /// Example: two free, unplaced cards in category 3 give _categoryNotificationsCount[2] = 2
        /// and enable that category's badge.
        /// </summary>
        private void RefreshCategoryNotifications()
        {
            for (int i = 0; i < _categoryNotificationsCount.Length; i++)
            {
                _categoryNotificationsCount[i] = 0;
                _categoryNotificationControllers[i].Disable();
            }

            _notificationShopButton.Disable();

            foreach (List<ShopItem> categoryItems in _categoryShopItems.Values)
            {
                foreach (ShopItem item in categoryItems)
                {
                    if (item.Quantity == 0 && item.State == ShopItem.States.Free)
                    {
                        AddCategoryNotification(item.Category);
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order. A level lock wins over everything, then a placed count
        /// exactly equal to the maximum, then price. A coin price takes precedence over a gem
        /// price, and a building with neither price stays Free. Example: unlock level 3, player
        /// level 5, 2 of 4 placed, a 100-coin price and 80 coins in the account give
        /// NotBuyableCoins.
        /// </summary>
        private ShopItem.States GetShopItemState(BuildingDataEntityExtended item)
        {
            ShopItem.States state = ShopItem.States.Free;

            int itemCount = GetGameItemCount(item._buildingTypeId);
            if (item._unlockLevel > _gameController.BuildingLevel)
            {
                state = ShopItem.States.Locked;
            }
            else if (itemCount == item._maxQuantity)
            {
                state = ShopItem.States.Completed;
            }
            else if (item._coins > 0)
            {
                if (AccountData.User.coins >= item._coins)
                {
                    state = ShopItem.States.BuyableCoins;
                }
                else
                {
                    state = ShopItem.States.NotBuyableCoins;
                }
            }
            else if (item._gems > 0)
            {
                if (AccountData.User.gems >= item._gems)
                {
                    state = ShopItem.States.BuyableGems;
                }
                else
                {
                    state = ShopItem.States.NotBuyableGems;
                }
            }

            return state;
        }

        /// <summary>
        /// Charges the cost that matches _lastShopItemClicked's current state; Free charges
        /// nothing. It then gives the building the pickable system picked last a new GUID as its id
        /// and sends the buy request with that id, the building type id and the building's column
        /// and row. Relies on BuyRequest having set _lastShopItemClicked and on the placed building
        /// still being the last picked object.
        /// </summary>
        public void ConfirmLastPurchase()
        {
            switch (_lastShopItemClicked.CurrentState)
            {
                case ShopItem.States.BuyableCoins:
                    _gameController.TrySpendCurrency(_lastShopItemClicked.SoftCurrencyCost, GameController.CurrencyType.Coins);
                    break;
                case ShopItem.States.BuyableGems:
                    _gameController.TrySpendCurrency(_lastShopItemClicked.HardCurrencyCost, GameController.CurrencyType.Gems);
                    break;
            }

            string serialDataID = Guid.NewGuid().ToString();

            // Writes the id onto the building before the request is built, so the building's
            // serialized data and the request carry the same id.
            GameController.Instance.PickableSystem.LastPickedObject.Building.SerializedData.id = serialDataID;
            
            GameRequestsController.CityRequests.BuyBuilding(
                GameController.Instance.PickableSystem.LastPickedObject.Building.SerializedData.id,
                _lastShopItemClicked.Id,
                GameController.Instance.PickableSystem.LastPickedObject.Building.Column,
                GameController.Instance.PickableSystem.LastPickedObject.Building.Row);
        }

        private void OnCollisionStateIsChanged(bool collisionState)
        {
            UpdateConfirmButtons(collisionState);
        }

        /// <summary>
        /// A colliding placement (true) gets the unable sprite on the first confirm button; a free
        /// spot gets the able sprite.
        /// </summary>
        private void UpdateConfirmButtons(bool collisionState)
        {
            if (collisionState)
            {
                _confirmButtons[0].sprite = _unableConfirmSprite;
                return;
            }
            
            _confirmButtons[0].sprite = _ableConfirmSprite;
        }

        /// <summary>
        /// Each call adds one badge to the total and to the category, and enables the shop button
        /// badge and the category badge once their counts reach one.
        /// </summary>
        private void AddCategoryNotification(int categoryId)
        {
            // Category ids are 1-based; both the counter and controller arrays use categoryId - 1.
            _categoryNotificationsCount[categoryId - 1]++;
            _notificationsQuantity++;

            if (_notificationsQuantity >= 1)
            {
                _notificationShopButton.Enable();
            }

            if (_categoryNotificationsCount[categoryId - 1] >= 1)
            {
                _categoryNotificationControllers[categoryId - 1].Enable();
            }
        }

        /// <summary>
        /// Shows every card of the category and snaps once to the first card that is Free,
        /// BuyableCoins or BuyableGems; if no card qualifies, no snap happens. Throws when the
        /// category id has no list. Open makes category views without a list non-interactable.
        /// </summary>
        private void ActiveCategoryItems(int category)
        {
            bool firstSnap = false;
            if (!_categoryShopItems.TryGetValue(category, out List<ShopItem> itemList)
                || itemList == null)
            {
                throw new Exception("Categories map is not set by category: " + category);
            }

            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(true);
                if (!firstSnap &&
                    (itemList[i].CurrentState == ShopItem.States.BuyableGems
                    || itemList[i].CurrentState == ShopItem.States.BuyableCoins
                    || itemList[i].CurrentState == ShopItem.States.Free))
                {
                    firstSnap = true;
                    SnapTo(i);
                }
            }
        }

        /// <summary>
        /// cellWidth is one card width plus the layout spacing. The content is first placed at 2.33
        /// cells, and the target then moves one cell left for each position from 0 through index.
        /// Example: 200-unit cards and spacing 20 give cellWidth 220 and a start x of 512.6. Index
        /// 2 gives deltaX -660 and newX -147.4, while index 0 gives 292.6, which is clamped to 0.
        /// </summary>
        private void SnapTo(int index)
        {
            float cellWidth = _contentPanel.GetComponent <HorizontalLayoutGroup>().spacing + _shopItemTemplate.GetComponent <RectTransform>().sizeDelta.x;
            _contentPanel.anchoredPosition = new Vector2(cellWidth * 2.33f, _contentPanel.anchoredPosition.y);
            float deltaX = 0;
            for (int i = 0; i <= index; i++)
            {
                deltaX -= cellWidth;
            }

            if (_lerpToSnapCoroutine != null)
            {
                StopCoroutine(_lerpToSnapCoroutine);
                _lerpToSnapCoroutine = null;
            }

            // Targets right of zero are clamped to 0. A target of exactly 0 starts no animation
            // and leaves the content at its start offset.
            float newX = Mathf.Clamp(_contentPanel.anchoredPosition.x + deltaX, float.NegativeInfinity, 0);
            if (newX < 0)
            {
                _lerpToSnapCoroutine = StartCoroutine(LerpToSnap(_contentPanel, newX));
            }
                          
        }

        /// <summary>
        /// Resets the content to (0,0), then eases it left toward deltaX, which acts as the
        /// absolute target x, for at most 2 seconds. On each frame partialDelta moves elapsed/total
        /// of the remaining way, so the first frame does not move and later frames move further.
        /// The loop ends at the time limit or once the content is within CUTOFF_SNAP_DISTANCE of
        /// the target; for a target of -660 it runs while |x| is 610 or less.
        /// </summary>
        private IEnumerator LerpToSnap(RectTransform rectTransform, float deltaX)
        {
            float elapsedTime = 0;
            float totalTime = 2f;
            rectTransform.anchoredPosition = Vector2.zero;
            Vector2 partialDelta = rectTransform.anchoredPosition;
            Vector2 initialPosition = rectTransform.anchoredPosition;

            while (elapsedTime <= totalTime
                && Mathf.Abs(deltaX) - Mathf.Abs((rectTransform.anchoredPosition.x)) >= CUTOFF_SNAP_DISTANCE)
            {
                yield return null;
                partialDelta = new Vector2(Mathf.Lerp(partialDelta.x, deltaX, elapsedTime/totalTime),0);
                rectTransform.anchoredPosition = initialPosition + partialDelta;
                elapsedTime += Time.deltaTime;
            }
        }


        /// <summary>
        /// Hides the category's cards. Ids without a list, including -1, return without doing
        /// anything.
        /// </summary>
        private void DisactiveCategoryItems(int category)
        {
            if (!_categoryShopItems.TryGetValue(category, out List<ShopItem> itemList)
                || itemList == null)
            {
                return;
            }

            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Shows the menu view and hides the category view, the bottom bar and the back arrow.
        /// </summary>
        public void ReturnToShopMenu()
        {
            _bottomBar.gameObject.SetActive(false);
            _menuView.SetActive(true);
            _scrollPanel.gameObject.transform.position = _scrollPanel.GetComponentInParent<Transform>().position;
            _categoryView.SetActive(false);
            _backToMenuArrow.gameObject.SetActive(false);
        }
        /// <summary>
        /// Resets to the category menu, recomputes card states and badges, and locks the pickable
        /// system while the shop is shown; Close unlocks it. Category view i is made interactable
        /// only if category id i + 1 has cards.
        /// </summary>
        public void Open()
        {
            GameController.LogEvent(GameController.CityAnalyticsEventType.city_shop);
            _gameController.MapController.OnShopOpened();
            _gameController.TutorialController.OnShopOpened();
            
            _currentCategory = -1;

            UpdateShopItems();
            RefreshCategoryNotifications();
            
            GameController.Instance.PickableSystem.Locked = true;
            _shopScreen.SetActive(true);

            for (int i = 0; i < _categoryViews.Length; i++)
            {
                var categoryView      = _categoryViews[i];
                // Views are ordered by category id starting at 1, so view 0 stands for category 1.
                bool shouldSetActive = _categoryShopItems.ContainsKey(i+1);

                if (shouldSetActive)
                {
                    categoryView.SetInteractable(true);
                }
                else
                {
                    categoryView.SetInteractable(false);
                }
            }
        }

        /// <summary>
        /// Leaves any open category through Back before hiding the screen, so that category's cards
        /// are inactive and the menu is shown the next time the shop opens.
        /// </summary>
        public void Close()
        {
            GameController.Instance.PickableSystem.Locked = false;
            if (_currentCategory != -1)
            {
                Back();
            }
            _shopScreen.SetActive(false);
            _currentCategory = -1;
        }

        public void Back()
        {
            DisactiveCategoryItems(_currentCategory);
            _categoriesParent.SetActive(true);
            _shopItemsParent.SetActive(false);
            _backButton.SetActive(false);
        }

        /// <summary>
        /// Removes the currency handler added in LoadShop; the null check covers a controller
        /// destroyed before LoadShop ran.
        /// </summary>
        void OnDestroy()
        {
            if (_gameController != null)
            {
                _gameController.OnCurrencyChanged -= HandleCurrencyChanged;
            }
        }

        /// <summary>
        /// A balance change can move cards between the Buyable and NotBuyable states, so card
        /// states are recomputed along with the currency texts.
        /// </summary>
        private void HandleCurrencyChanged()
        {
            UpdateCurrencyTexts();
            UpdateShopItems();
        }

        public void UpdateCurrencyTexts()
        {
            _softCurrencyText.text = UtilFunctions.NumberToString(AccountData.User.coins);
            _hardCurrencyText.text = UtilFunctions.NumberToString(AccountData.User.gems);
        }
        
        /// <summary>
        /// Finds the card with the building's type id and grants the refund fraction of its coin
        /// price, or of its gem price if it has no coin price; a building priced in neither refunds
        /// nothing. Example: a 25-coin building refunds 12 coins.
        /// </summary>
        public void RefundBuilding(CBBuildingDefinition building)
        {
            foreach (List<ShopItem> a in _categoryShopItems.Values)
            {
                foreach (ShopItem item in a)
                {
                    if (item.BuildingData._buildingTypeId == building.BuildingData._buildingTypeId)
                    {
                        if (item.BuildingData._coins > 0)
                        {
                            GameController.Instance.ChangeCoins((int)(item.BuildingData._coins * REFUND_COINS_PERCENTAGE));
                        }
                        else if (item.BuildingData._gems > 0)
                        {
                            GameController.Instance.ChangeGems((int)(item.BuildingData._gems * REFUND_GEMS_PERCENTAGE));
                        }
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
