/*
 * Runs the city builder scene as a singleton. On Start it shows a loading panel and requests the
 * complete city data from the server. It copies the shop, session, currency and fair values into
 * shared state, then initialises the map, UI, shop and tutorial modules and requests the player's
 * session. Coin and gem changes go through ChangeCoins and ChangeGems: each updates
 * AccountData.User, refreshes the shop UI, raises OnCurrencyChanged and sends the new total to the
 * server. A purchase runs as a building process: StartBuildingProcess places the building and
 * subscribes to the confirmation buttons, and the confirm or deny handler ends it through
 * FinishBuildingProcess, which unsubscribes them again.
 */
using CleanProject.Scripts.Core.Game.Login;
using Core.Analytics;
using Core.CityBuilder.Entities;
using Core.CityBuilder.Shop;
using Core.CityBuilder.Tutorial;
using Core.EventManager;
using Core.Game;
using Core.Game.City;
using Core.Game.Data;
using Core.Game.Fair;
using Core.Game.GameRequests;
using Core.Others;
using Core.UI;
using Core.UI.NotificationModule;
using Core.UI.NotificationModule.NotificationTypes;
using Core.UI.NotificationModule.NotificationTypes.TranslatableNotification;
using static Definitions.General;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Core.CityBuilder
{
    public class GameController : MonoBehaviour
    {
        #region Fields

        private const string SESSION_TRANSLATION_PATH = "Game/Map/session_to_level_translation";
        private const string PLAYER_SESSION_PATH = "Game/Map/session";
        /// <summary>
        /// Seconds of waiting for city data after which LoadFromServerCoroutine shows one
        /// notification; the count starts only after the first loading bar animation has finished.
        /// </summary>
        private const int LOADING_TIME_NOTIFICATION_THRESHOLD_IN_SECONDS = 15;

        [SerializeField] private CBCameraController _cameraController;
        [SerializeField] private ShopController _shopController;
        [SerializeField] private MapUIController _mapUI;
        [SerializeField] private CBMapController _mapController;
        [SerializeField] private BuildingSelectedUIController _buildingSelectedController;
        [SerializeField] private PickableSystem _pickableSystem;
        [SerializeField] private CityLoader _cityLoadingPanel;
        [SerializeField] private CBTutorialController _tutorialController;
        [SerializeField] private TextMeshProUGUI _sessionCounterText;
        [SerializeField] private GameObject _freeTimeExceededAnimationPanel;

        //Sounds
        [SerializeField] private AudioClip _backgroundMusic;
        [SerializeField] private AudioClip _fairBackgroundMusic;

        [SerializeField] private Button _appletListButton;

        [SerializeField] private CBFairUIController _fairUIController;

        [SerializeField]
        private TextAsset _completeCityDefaultJson;

        /// <summary>
        /// Static, so it keeps its value across scene loads; when true, the fair session timer
        /// starts as soon as the city data arrives.
        /// </summary>
        private static bool _startTimerOnCity = false;

        private int _currentSession;
        private int _fairDurationInSeconds;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Raised after every coin or gem change made through ChangeSoftCurrency or
        /// ChangeHardCurrency, once the shop texts are refreshed; ReadMoney does not raise it.
        /// </summary>
        public event VoidDelegate OnCurrencyChanged;

        /// <summary>
        /// Assigned in Awake by the first GameController; any later instance destroys its own
        /// GameObject.
        /// </summary>
        public static GameController Instance { get; private set; }
        public ShopController ShopController { get { return _shopController; } }
        public MapUIController MapUI { get { return _mapUI; } }
        public BuildingSelectedUIController BuildingSelectedController { get { return _buildingSelectedController; } }
        public CBMapController MapController { get { return _mapController; } }
        public CBTutorialController TutorialController { get { return _tutorialController; } }
        public PickableSystem PickableSystem { get { return _pickableSystem; } }
        /// <summary>
        /// Both look up the current session in the table that ReadSessionTranslation initialises;
        /// the session itself is stored by ReadSession through SessionController.Set.
        /// </summary>
        public int UnlockedZonesLevel { get { return CBSessionToLevelTranslationController.Instance.GetUnlockedZones(Others.SessionController.CurrentSession); } }
        public int BuildingLevel { get { return CBSessionToLevelTranslationController.Instance.GetBuildingLevel(Others.SessionController.CurrentSession); } }
        public CBCameraController CameraController { get { return _cameraController; } }
        public GameObject FreeTimeExceededPanel { get { return _freeTimeExceededAnimationPanel; } }

        public static bool StartTimerOnCity { get { return _startTimerOnCity; } set { _startTimerOnCity = value; } }

        #endregion Properties

        #region Public


        /// <summary>
        /// Compares against the locally held balance in AccountData.User, with no server call; any
        /// type other than Coins or Gems gives false. Example: 100 coins and amount 100 gives true,
        /// because the test is &gt;=.
        /// </summary>
        public bool HasEnoughCurrency(int amount, CurrencyType currencyType)
        {
            bool result = false;

            switch (currencyType)
            {
                case CurrencyType.Coins:
                    result = AccountData.User.coins >= amount;
                    break;
                case CurrencyType.Gems:
                    result = AccountData.User.gems >= amount;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Spends only when HasEnoughCurrency passes; the negated amount then goes through
        /// ChangeCoins or ChangeGems, which also sends the new total to the server. When the check
        /// fails it returns false and changes nothing. A negative amount passes the check and
        /// raises the balance.
        /// </summary>
        public bool TrySpendCurrency(int amount, CurrencyType currencyType)
        {
            bool result = HasEnoughCurrency(amount, currencyType);

            if (!result) return result;

            switch (currencyType)
            {
                case CurrencyType.Coins:
                    ChangeCoins(-amount);
                    break;
                case CurrencyType.Gems:
                    ChangeGems(-amount);
                    break;
            }

            return result;
        }

        /// <summary>
        /// True from StartBuildingProcess until FinishBuildingProcess; the confirm and deny
        /// handlers ignore clicks while it is false.
        /// </summary>
        private bool _isBuildingProcessActive = false;

        /// <summary>
        /// Hides the shop and map buttons, asks the map for a free slot that fits the building, and
        /// creates the building next to that slot. When no slot is found, the building is created
        /// with a null position. The confirm and deny handlers subscribed here are removed again by
        /// FinishBuildingProcess.
        /// </summary>
        public void StartBuildingProcess(ShopItem shopItem)
        {
            _isBuildingProcessActive = true;

            //Close Panel
            _mapUI.CloseShop();

            _mapUI.ShopButton.gameObject.SetActive(false);
            _mapUI.MapButton.gameObject.SetActive(false);

            CBElementDefinition availableSpot = _mapController.FetchAvailableBuildingSlot(shopItem.BuildingData);

            CBElementDefinition targetElement = null;

            bool elementIsAvailable = availableSpot != null;

            if (elementIsAvailable)
            {
                // Moves the slot position two cells along a randomly chosen diagonal; e.g. a slot
                // at column 10, row 6 with offset (-2, 2) gives the element at (8, 8).
                targetElement = _mapController.GetElementAtPosition(RandomizeOffsetPosition(availableSpot));
            }
            else
            {
                Debug.LogError($"No available slot found for this building!! building id:" + shopItem.BuildingData._buildingTypeId + ", size: " + shopItem.BuildingData._baseSize);
            }

            // targetElement stays null when no slot was found, so the null-conditional passes a
            // null position.
            CBBuildingDefinition buildingInstance = _mapController.CreateBuilding(shopItem.BuildingData._buildingTypeId, targetElement?.Position);

            // These handlers stay subscribed for the rest of the process; OnDestroy also removes
            // them in case the object is destroyed mid-purchase.
            _buildingSelectedController.ConfirmationController.OnConfirmClicked += HandleConfirmBuilding;
            _buildingSelectedController.ConfirmationController.OnDenyClicked += HandleDenyBuilding;
            _buildingSelectedController.Close();

            if (elementIsAvailable)
            {
                // The building stays hidden until the camera move finishes, then appears with the
                // selection UI opened on it.
                buildingInstance.gameObject.SetActive(false);

                _cameraController.MoveTo(targetElement.transform.position, 2f, 0.5f, () =>
                {
                    buildingInstance.gameObject.SetActive(true);
                    _buildingSelectedController.Open(buildingInstance);
                });
            }
            else
            {
                // With no slot there is no camera move, so the building is shown and selected at
                // once.
                buildingInstance.gameObject.SetActive(true);
                _buildingSelectedController.Open(buildingInstance);
            }
        }

        /// <summary>
        /// Adds to the session offset kept on the CBDebug object, which must exist in the scene,
        /// and reloads the active scene; ReadPreSession and ReadSession add that offset in debug
        /// builds.
        /// </summary>
        public void ChangeSession_DEBUG(int amount)
        {
            FindObjectOfType<CBDebug>()._addedSessions += amount;
            SceneLoader.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Sets a premium subscription on AccountData and reloads the active scene;
        /// DisablePremium_DEBUG does the same with a non-premium one.
        /// </summary>
        public void EnablePremium_DEBUG()
        {
            AccountData.Subscription = new Subscription(true, null);
            SceneLoader.LoadScene(SceneManager.GetActiveScene().name);
        }

        public void DisablePremium_DEBUG()
        {
            AccountData.Subscription = new Subscription(false, null);
            SceneLoader.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Replaces the serialized map controller and pickable system with the first matching
        /// objects found in the loaded scene.
        /// </summary>
        public void FetchReferences()
        {
            _mapController = FindObjectOfType<CBMapController>();
            _pickableSystem = FindObjectOfType<PickableSystem>();
        }

        /// <summary>
        /// amount is a signed delta: positive adds and negative removes. The local balance and UI
        /// update first, then the resulting total, not the delta, is sent to the server.
        /// </summary>
        public void ChangeCoins(int amount)
        {
            ChangeSoftCurrency(amount);

            GameRequestsController.CityRequests.UpdateCoins(AccountData.User.coins);
        }

        /// <summary>
        /// Gem counterpart of ChangeCoins: it applies the delta locally and then sends the new gem
        /// total.
        /// </summary>
        public void ChangeGems(int amount)
        {
            ChangeHardCurrency(amount);

            GameRequestsController.CityRequests.UpdateGems(AccountData.User.gems);
        }

        /// <summary>
        /// The logged name is the mode name followed by the event name; e.g. a school account
        /// logging city_shop produces "school_city_shop".
        /// </summary>
        public static void LogEvent(CityAnalyticsEventType analyticsEventType)
        {
            AnalyticsHelper.LogEvent(GetTrackEventServicesType(), GetCityAnalyticsModeType().ToString() + analyticsEventType.ToString());
        }

        public static TrackEventServicesType GetTrackEventServicesType()
        {
            return GetEventServicesUsed();
        }

        /// <summary>
        /// School mode applies whenever the account carries school information, and family mode
        /// otherwise.
        /// </summary>
        public static CityAnalyticsModeType GetCityAnalyticsModeType()
        {
            if (AccountData.SchoolInformation != null)
                return CityAnalyticsModeType.school_;
            else
                return CityAnalyticsModeType.family_;
        }

        /// <summary>
        /// Starts the fair timer before loading the CityBuilder scene.
        /// </summary>
        public void EnableFairSession_DEBUG()
        {
            FairSessionTimerController.Instance.StartTimer();
            SceneLoader.LoadScene("CityBuilder");
        }

        public void DisableFairSession_DEBUG()
        {
            FairSessionTimerController.Instance.StopTimer(true);
        }

        #endregion Public

        #region Private

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Forces landscape orientation, then keeps the first instance as the singleton.
        /// </summary>
        private void Awake()
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;

            if (Instance == null)
            {
                Instance = this;
                return;
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Removes the confirm and deny handlers even when no building process is active; removing
        /// a handler that was never added leaves a C# event unchanged.
        /// </summary>
        private void OnDestroy()
        {
            _buildingSelectedController.ConfirmationController.OnConfirmClicked -= HandleConfirmBuilding;
            _buildingSelectedController.ConfirmationController.OnDenyClicked -= HandleDenyBuilding;
            EventManager.EventManager.RemoveListener<FairSessionTimerExpired>(OnFairSessionTimerExpired);
        }

        /// <summary>
        /// The applet list button stays visible only for accounts with school information.
        /// </summary>
        private void Init()
        {
            if (AccountData.SchoolInformation == null)
                _appletListButton.gameObject.SetActive(false);

            LogEvent(CityAnalyticsEventType.city_loading);
            StartCoroutine(LoadFromServerCoroutine());
        }

        /// <summary>
        /// The server request runs while the bar animates to 50. The coroutine then polls once per
        /// frame until the callback has processed the data, fills the bar to 100 and hides the
        /// panel.
        /// </summary>
        IEnumerator LoadFromServerCoroutine()
        {
            _cityLoadingPanel.gameObject.SetActive(true);

            // The request callback sets this flag; the lambda captures the local, so the polling
            // loop below sees the change.
            bool _isProcessingData = false;

            GetCompleteCityData((GameRequestsController.CityRequests.CompleteCityData completeCityData) =>
            {
                _isProcessingData = true;

                // When the static StartTimerOnCity flag is set, the fair timer starts here, before
                // the received data is read and the modules load.
                if (_startTimerOnCity)
                    FairSessionTimerController.Instance.StartTimer();

                OnReceiveCompleteCityData(completeCityData);
            });
            // The request is already in flight, so a fast response does not cut this animation
            // short.
            yield return _cityLoadingPanel.LoadBar(50, 1.5f);

            float loadingT = 0;
            bool showedNotification = false;
            while (!_isProcessingData)
            {
                yield return null;

                loadingT += Time.deltaTime;

                // The notice appears at most once per load and overwrites any current
                // notification; e.g. with a threshold of 15, it appears on the first frame where
                // the time counted after the first animation exceeds 15 seconds.
                if (!showedNotification && loadingT > LOADING_TIME_NOTIFICATION_THRESHOLD_IN_SECONDS)
                {
                    showedNotification = true;
                    NotificationsSystem.Instance.ShowNotification(
                        new TranslatableNotification("S3934", priority: Notification.PriorityType.highest),
                        method: NotificationsSystem.NotificationShowMethod.overwrite);
                }
            }
            // Removes the waiting notice, together with any other notification on screen, once the
            // data has been processed.
            NotificationsSystem.Instance.DestroyAllNotifications();

            yield return _cityLoadingPanel.LoadBar(100, 0.5f);
            _cityLoadingPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The order matters here. Shop data, the pre-session number, the translation table,
        /// balances and fair settings are written before LoadModules runs, so modules such as the
        /// shop, which is built from the building collection, see the values just read.
        /// </summary>
        private void OnReceiveCompleteCityData(GameRequestsController.CityRequests.CompleteCityData completeCityData)
        {
            ReadShopItems(completeCityData);

            ReadPreSession(completeCityData.sessionEntity);

            ReadSessionTranslation(completeCityData);

            ReadMoney(completeCityData);

            ReadFairInfo(completeCityData);

            LoadModules(completeCityData);

            //Put this one after load modules, so the counter is loaded
            FetchSession();
        }

        /// <summary>
        /// Blocks overlapping session requests, e.g. repeated accept button clicks while one
        /// request is still pending.
        /// </summary>
        bool _isFetchingSession;
        /// <summary>
        /// Returns at once when a request is pending or a session is already set. It runs after
        /// loading and again on every accept button click, so a failed or empty result is requested
        /// again on the next click.
        /// </summary>
        void FetchSession()
        {
            if (_isFetchingSession || SessionController.IsSet)
                return;

            _isFetchingSession = true;

            //Close button until the request is over
            _mapUI.SessionPanelController.AcceptButton.Interactable = false;
            _mapUI.SessionPanelController.AcceptButton.ShowLoadingText();

            GameRequestsController.CityRequests.GetSession((bool responseResult, SessionEntity sessionEntity) =>
            {
                // The response can arrive after this object is destroyed, e.g. after a scene
                // reload; Unity's overloaded == treats a destroyed object as null, so the callback
                // stops here.
                if (this == null)
                    return;

                _isFetchingSession = false;

                // Enabled on failure too, so pressing it again retries the request.
                _mapUI.SessionPanelController.AcceptButton.HideLoadingText();
                _mapUI.SessionPanelController.AcceptButton.Interactable = true;

                if (responseResult)
                {
                    // A missing entity, a missing activities array or an empty one marks free time
                    // as exceeded and leaves the session unset, so the next click sends the
                    // request again.
                    _mapUI.SessionPanelController.FreeTimeExceeded = sessionEntity == null || sessionEntity.activities == null || sessionEntity.activities.Length == 0;

                    if (!_mapUI.SessionPanelController.FreeTimeExceeded)
                    {
                        ReadSession(sessionEntity);
                    }
                }
            });
        }

        private void GetCompleteCityData(Action<GameRequestsController.CityRequests.CompleteCityData> callback)
        {
            GameRequestsController.CityRequests.GetCompleteCityData(callback);
        }

        /// <summary>
        /// Copies the server fields onto the serialized BuildingDataList entries by position, so
        /// server entry i overwrites array entry i. The array needs at least as many entries as the
        /// server sends, or indexing throws.
        /// </summary>
        private void ReadShopItems(GameRequestsController.CityRequests.CompleteCityData completeCityData)
        {
            for (int i = 0; i < completeCityData.buildingCollectionEntity.buildingDataEntities.Count; i++)
            {
                var buildingDataEntity = completeCityData.buildingCollectionEntity.buildingDataEntities[i];

                _mapController.BuildingCollection.BuildingDataList[i]._buildingTypeId = buildingDataEntity._buildingTypeId;
                _mapController.BuildingCollection.BuildingDataList[i]._baseSize = buildingDataEntity._baseSize;
                _mapController.BuildingCollection.BuildingDataList[i]._holdsNormalBuildings = buildingDataEntity._holdsNormalBuildings;
                _mapController.BuildingCollection.BuildingDataList[i]._holdsSpecialBuildings = buildingDataEntity._holdsSpecialBuildings;
                _mapController.BuildingCollection.BuildingDataList[i]._holdsBeachBuildings = buildingDataEntity._holdsBeachBuildings;
                _mapController.BuildingCollection.BuildingDataList[i]._name = buildingDataEntity._name;
                _mapController.BuildingCollection.BuildingDataList[i]._description = buildingDataEntity._description;
                _mapController.BuildingCollection.BuildingDataList[i]._categoryId = buildingDataEntity._categoryId;
                _mapController.BuildingCollection.BuildingDataList[i]._coins = buildingDataEntity._coins;
                _mapController.BuildingCollection.BuildingDataList[i]._gems = buildingDataEntity._gems;
                _mapController.BuildingCollection.BuildingDataList[i]._maxQuantity = buildingDataEntity._maxQuantity;
                _mapController.BuildingCollection.BuildingDataList[i]._unlockLevel = buildingDataEntity._unlockLevel;
                _mapController.BuildingCollection.BuildingDataList[i]._zoneIds = buildingDataEntity._zoneIds;
            }
        }
        
        /// <summary>
        /// Stores the server's session number before the full session request. In debug builds the
        /// CBDebug offset is added and the sum is clamped at zero; e.g. session 3 with offset -5
        /// gives 0.
        /// </summary>
        private void ReadPreSession(SessionEntity sessionEntity)
        {
            AccountData.User.sessionNumber = sessionEntity.session;

            if (Debug.isDebugBuild)
            {
                AccountData.User.sessionNumber += FindObjectOfType<CBDebug>()._addedSessions;
                AccountData.User.sessionNumber = (int)Mathf.Clamp(AccountData.User.sessionNumber, 0, float.PositiveInfinity);
            }
        }

        /// <summary>
        /// Applies the same debug offset to the entity itself, in place, before the number is shown
        /// and the entity is handed to SessionController.Set.
        /// </summary>
        private void ReadSession(SessionEntity sessionEntity)
        {
            if (Debug.isDebugBuild)
            {
                sessionEntity.session += FindObjectOfType<CBDebug>()._addedSessions;
                sessionEntity.session = (int)Mathf.Clamp(sessionEntity.session, 0, float.PositiveInfinity);
            }

            _sessionCounterText.text = sessionEntity.session.ToString();

            Others.SessionController.Set(sessionEntity);
        }

        private void ReadSessionTranslation(GameRequestsController.CityRequests.CompleteCityData completeCityData)
        {
            CBSessionToLevelTranslationController.Instance.Init(completeCityData.sessionTranslatorEntity);
        }

        /// <summary>
        /// Overwrites the local balances with the server's values without raising OnCurrencyChanged
        /// or refreshing the shop texts.
        /// </summary>
        private void ReadMoney(GameRequestsController.CityRequests.CompleteCityData completeCityData)
        {
            AccountData.User.coins = completeCityData.currencyEntity.coins;
            AccountData.User.gems = completeCityData.currencyEntity.gems;
        }

        private void ReadFairInfo(GameRequestsController.CityRequests.CompleteCityData completeCityData)
        {
            FairSessionTimerController.Instance.FairSessionTimeInSeconds = completeCityData.fairDurationInSeconds;
            FairSessionTimerController.Instance.FairSessionRequirement = completeCityData.fairSessionRequirement;
        }

        private List<int> ParseStringAsIntList(string rawString, char separator)
        {
            List<int> result = new List<int>();

            string[] rawData = rawString.Split(separator);
            foreach (string rawValue in rawData)
            {
                result.Add(int.Parse(rawValue));
            }

            return result;
        }

        /// <summary>
        /// Subscribes to fair timer expiry first. It then initialises the camera, map, map UI, fair
        /// UI, selection UI and shop in that order, closes the selection UI and shop, and opens the
        /// map UI. The shop loads from the map's building collection, which ReadShopItems has just
        /// filled. The accept button is wired to FetchSession here, and the music depends on
        /// whether a fair session is active.
        /// </summary>
        private void LoadModules(GameRequestsController.CityRequests.CompleteCityData completeCityData)
        {
            EventManager.EventManager.AddListener<FairSessionTimerExpired>(OnFairSessionTimerExpired);

            _cameraController.Init();
            _mapController.Init(completeCityData);
            _mapUI.Init(this);
            _fairUIController.Init();
            _buildingSelectedController.Init();
            _buildingSelectedController.Close();
            _shopController.LoadShop(this, _mapController.BuildingCollection);
            _shopController.Close();
            _mapUI.Open();

            _mapUI.SessionPanelController.AcceptButton.AttachedButton.onClick.AddListener(FetchSession);

            _tutorialController.Init();

            if (FairSession.IsFairSessionActive)
                PlayMusic(MusicType.Fair);
            else
                PlayMusic(MusicType.Normal);
        }

        /// <summary>
        /// Confirms the purchase the shop recorded last, then ends the process, which also
        /// unsubscribes both handlers. It deselects the new building and adds a session arrow if
        /// the map has none yet.
        /// </summary>
        private void HandleConfirmBuilding()
        {
            if (_isBuildingProcessActive)
            {
                //Buy element
                _shopController.ConfirmLastPurchase();
                FinishBuildingProcess();
                _pickableSystem.DeselectLastPickedObject(false);
                _shopController.RefreshNotifications();

                if (!MapController.IsThereSessionArrow)
                    MapController.LoadSessionArrow();
            }
        }

        /// <summary>
        /// Cancelling ends the process first, then reports the pickable system's last picked
        /// building as deselected and destroys that object.
        /// </summary>
        private void HandleDenyBuilding()
        {
            if (_isBuildingProcessActive)
            {
                //Cancel element
                FinishBuildingProcess();
                _mapController.OnBuildingDeselected(_pickableSystem.LastPickedObject.Building);
                _mapController.DestroyLastPickedObject(false);
            }
        }

        /// <summary>
        /// Restores the shop and map buttons hidden by StartBuildingProcess and unsubscribes both
        /// handlers, so the next purchase subscribes them exactly once.
        /// </summary>
        private void FinishBuildingProcess()
        {
            _isBuildingProcessActive = false;
            _mapUI.ShopButton.gameObject.SetActive(true);
            _mapUI.MapButton.gameObject.SetActive(true);
            _buildingSelectedController.ConfirmationController.Close();
            _buildingSelectedController.ConfirmationController.OnConfirmClicked -= HandleConfirmBuilding;
            _buildingSelectedController.ConfirmationController.OnDenyClicked -= HandleDenyBuilding;
            _mapUI.Open();
        }

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so randomOffset is 0 to 3 and
        /// each case picks one diagonal corner two cells away. The result is (Column, Row) +
        /// offset; e.g. column 4, row 7 with case 2 gives (6, 5).
        /// </summary>
        private Vector2 RandomizeOffsetPosition(CBElementDefinition element)
        {
            int randomOffset = UnityEngine.Random.Range(0, 4);
            Vector2 offset = Vector3.zero;
            switch (randomOffset)
            {
                case 0:
                    offset = new Vector2(-2, -2);
                    break;
                case 1:
                    offset = new Vector2(-2, 2);
                    break;
                case 2:
                    offset = new Vector2(2, -2);
                    break;
                case 3:
                    offset = new Vector2(2, 2);
                    break;
            }
            return new Vector2(element.Column, element.Row) + offset;
        }

        #endregion Private

        #region Main

        //Main

        private void ChangeSoftCurrency(int delta)
        {
            // There is no lower bound here, so a negative delta can take the balance below zero;
            // TrySpendCurrency is the path that checks the balance first.
            AccountData.User.coins += delta;

            _shopController.RefreshNotifications();
            _shopController.UpdateCurrencyTexts();

            OnCurrencyChanged?.Invoke();
        }

        private void ChangeHardCurrency(int delta)
        {
            // Same sequence as ChangeSoftCurrency, applied to the gem balance.
            AccountData.User.gems += delta;

            _shopController.RefreshNotifications();
            _shopController.UpdateCurrencyTexts();

            OnCurrencyChanged?.Invoke();
        }

        #endregion

        #region Event Manager
        /// <summary>
        /// When the fair timer runs out while the city is open, the music switches back to the
        /// normal track.
        /// </summary>
        private void OnFairSessionTimerExpired(FairSessionTimerExpired e)
        {
            PlayMusic(MusicType.Normal);
        }
        #endregion Event Manager

        #region Sound

        /// <summary>
        /// Normal and any unlisted value play the normal background track on loop; only Fair
        /// selects the fair track.
        /// </summary>
        private void PlayMusic(MusicType musicType)
        {
            switch (musicType)
            {
                case MusicType.Normal:
                    SoundManager.Instance.PlayMusic(_backgroundMusic, loop: true, type: SoundManager.MusicTypes.Background);
                    break;
                case MusicType.Fair:
                    SoundManager.Instance.PlayMusic(_fairBackgroundMusic, loop: true, type: SoundManager.MusicTypes.Background);
                    break;
                default:
                    SoundManager.Instance.PlayMusic(_backgroundMusic, loop: true, type: SoundManager.MusicTypes.Background);
                    break;
            }
        }

        #endregion

        #region AnalyticsMethods

        /// <summary>
        /// Every city analytics event goes to all tracking services.
        /// </summary>
        private static TrackEventServicesType GetEventServicesUsed()
        {
            return TrackEventServicesType.Everything;
        }
        #endregion

        #region Classes

        /// <summary>
        /// The trailing underscore acts as the separator when LogEvent joins the mode name and the
        /// event name.
        /// </summary>
        public enum CityAnalyticsModeType
        {
            school_,
            family_
        }

        /// <summary>
        /// Member names are sent verbatim as analytics event names, so renaming a member changes
        /// what gets logged.
        /// </summary>
        public enum CityAnalyticsEventType
        {
            city_loading,
            city_shop,
            city_shop_category1,
            city_shop_category2,
            city_shop_category3,
            city_shop_category4,
            city_shop_category5,
            city_startsession,
            city_motivation,
            activity_motivation2,
            city_fair
        }

        public enum CurrencyType
        {
            Coins = 0,
            Gems = 1
        }

        public enum MusicType
        {
            Normal = 0,
            Fair = 1
        }

        #endregion
    }
}
