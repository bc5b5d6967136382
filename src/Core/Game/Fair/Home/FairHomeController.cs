/*
 * Drives the fair's home screen. On Start it requests fair data, stores it in a static field, and
 * builds one pooled button per group. Picking a group either shows its packs or, when none of its
 * packs is available, opens a buy panel; picking an available pack records that pack number and
 * the later ones in FairSession, then loads the fair scene after a transition. A purchase replaces
 * only the dynamic part of the stored data and rebuilds the group buttons, so their locked state
 * follows the server. _currentPackGroup ties these steps together and must be set by
 * FairPackGroupCallback before packs are shown, bought or launched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.UI.Others;
using Core.EventManager;
using Core.Game.Data;
using Core.Game.Fair.Entities;
using Core.Game.GameRequests;
using Core.Premium.Popup;
using Core.TranslationModule.Components;
using Core.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Core.Game.Fair.Home
{
    /// <summary>
    /// Needs every serialized reference assigned in the inspector, and _fairActivities needs at
    /// least four entries because ParsePackGroupComponents reads indexes 0 to 3 directly.
    /// </summary>
    public class FairHomeController : MonoBehaviour
    {
        /// <summary>
        /// Translation ids, each resolved once in Start through TextTranslator into the matching
        /// message or title field.
        /// </summary>
        private const string NO_CURRENCY_MESSAGE_ID = "S3807";
        private const string GROUP_ALREADY_BOUGHT = "S3808";
        private const string GROUP_NOT_FOUND = "S3809";
        private const string FAIR_ID = "S3804";

        /// <summary>
        /// Used as seconds by FadeInMusicCoroutine, whose loop adds up Time.deltaTime against it;
        /// MAX_MUSIC_VOLUME is the channel volume the fade ends at.
        /// </summary>
        private const float FADE_IN_DURATION = 300;
        private const float MAX_MUSIC_VOLUME = 0.2f;

        [Header("Fair pack groups (activities)")]
        [SerializeField] private GameObject _fairPackGroupsContainer;
        [SerializeField] private GameObject _fairPackGroupsParent;
        [SerializeField] private FairPackGroupButton _fairPackGroupButtonPrefab;
        /// <summary>
        /// Indexed by codename letter in ParsePackGroupComponents: 0 is the fallback, 1 is 'G', 2
        /// is 'E', 3 is 'F'. Start overwrites each textId with its translated text, so after Start
        /// the field holds display text rather than an id.
        /// </summary>
        [SerializeField] private FairActivity[] _fairActivities;

        [Header("Packs (from activity)")] [SerializeField]
        private GameObject _fairPacksContainer;

        [SerializeField] private GameObject _fairPacksParent;
        [SerializeField] private ScrollRect _fairPacksScrollRect;
        [SerializeField] private TextMeshProUGUI _packGroupTitle;
        /// <summary>
        /// Pack buttons are pooled under _fairPacksContainer; this prefab is instantiated only when
        /// the pool is smaller than the number of packs to show.
        /// </summary>
        [SerializeField] private FairPackButton _fairPackButtonPrefab;

        [Header("Buy panel")]
        [SerializeField] private FairBuyPanel _buyPanel;

        [Header("UI Components")]
        [SerializeField] private Button _backButton;
        [SerializeField] private TextMeshProUGUI _gemsText;
        [SerializeField] private GameObject _exitPanel;
        [SerializeField] private Button _openExitPanelButton;
        [SerializeField] private Button _exitButton;
        [SerializeField] private GameObject _gemsContainer;
        [SerializeField] private GameObject _blockingPanel;

        [Header("Others")]
        [SerializeField] private AudioClip _backgroundMusic;
        [SerializeField] private UITransitionPanelComponent UITransitionPanelComponent;
        [SerializeField] private FairStartSessionController _fairStartSessionController;
        [SerializeField] private PremiumPopupController _premiumPopupController;
        [SerializeField] private ParentalPanelController _parentalPanelController;

        /// <summary>
        /// Id of the selected group, compared with FairGroupEntity.id rather than a position in the
        /// group list; BuyCurrentPackGroup and FairPackCallback both read it.
        /// </summary>
        private int _currentPackGroup;
        private string _noCurrencyMessage;
        private string _groupAlreadyBoughtMessage;
        private string _groupNotFoundMessage;
        private string _fairTitleText;
        /// <summary>
        /// Button pools that only grow: ControlFairButtons adds instances when more are needed and
        /// hides extra ones. Both lists are created in Start before any fair data arrives.
        /// </summary>
        private List<FairPackButton> _fairPackButtons;
        private List<FairPackGroupButton> _fairPackGroupButtons;
        /// <summary>
        /// Pack ids (FairPackEntity.id) that FairPackCallback keeps for a group whose cost is 0
        /// when the user is not premium; every other pack of such a group is dropped from the
        /// launch list.
        /// </summary>
        private readonly int[] _freeActivities = new int[] { 1, 2, 3, 4 };

        //bit lłazy to have a static field as the response of a request, but at the same time this fixes actually a lot of problems we had. I cant think of ANY problems with this actually, in this specific case.
        static private FairCompleteDataEntity _fairCompleteData;

        /// <summary>
        /// Records the menu last chosen by ChangeStatus.
        /// </summary>
        private FairStatusType _fairStatus;
        /// <summary>
        /// Statuses of the current group's enabled packs, sorted by pack number, so entry i matches
        /// _fairPackButtons[i].
        /// </summary>
        private List<FairPackStatusEntity> _groupIdPacks;

        /// <summary>
        /// Waits as long as the buy panel shows its message, then hides the loading overlay and
        /// re-enables the message; started only after a known purchase error.
        /// </summary>
        IEnumerator DisableLoadingPanelOnRequestRecieved(float time)
        {
            yield return new WaitForSeconds(time);
            _buyPanel.SetLoadingPanelActive(false);
            _buyPanel.EnableShownMessage();
        }
        
        /// <summary>
        /// Rebuilds the packs menu for _currentPackGroup. A status is kept only when its pack
        /// exists in the static data, that pack's group exists, the pack is enabled and the group
        /// matches; statuses with a missing pack or group are skipped. Requires _fairCompleteData
        /// to have been loaded.
        /// </summary>
        private void ModifyFairPacks()
        {
            _groupIdPacks = new List<FairPackStatusEntity>();

            foreach (FairPackStatusEntity status in _fairCompleteData.FairDynamicData.FairPackStatuses)
            {
                FairPackEntity fairPackEntity = _fairCompleteData.FairStaticData.FairPacks.Find(x=> x.id == status.packId);
                if(fairPackEntity == null) continue;

                //Even tho the group and pack components are active, data about them can return null because our DB sucks.
                FairGroupEntity searchedGroup = _fairCompleteData.FairStaticData.FairGroups.Find(x => x.id == fairPackEntity.groupId);
                if(searchedGroup != null)
                {
                    FairPackEntity searchedPackOnCompleteData = _fairCompleteData.FairStaticData.FairPacks.Find(x => x.id == status.packId);
                    if (searchedPackOnCompleteData.isEnabled && searchedGroup.id == _currentPackGroup)
                        _groupIdPacks.Add(status);
                }
            }

            // The pool is sized before sorting since only the count is needed. The sort orders
            // statuses by the pack number of their static pack, so statuses for packs 3, 1, 2 end
            // up as 1, 2, 3, which is also the on-screen order.
            ControlFairButtons(FairElementType.packs, _groupIdPacks.Count);
            _groupIdPacks.Sort((x, y) => _fairCompleteData.FairStaticData.FairPacks.Find(z => z.id == x.packId).pack.CompareTo(_fairCompleteData.FairStaticData.FairPacks.Find(z => z.id == y.packId).pack));

            for (int i = 0; i < _groupIdPacks.Count; i++)
            {
                // Buttons are assigned by position; ControlFairButtons has already made sure at
                // least _groupIdPacks.Count buttons exist.
                FairPackButton attachedButton = _fairPackButtons[i];
                attachedButton.Active = true;

                FairPackEntity fairPackEntity = _fairCompleteData.FairStaticData.FairPacks.Find(x => x.id == _groupIdPacks[i].packId);
                FairGroupEntity actualFairGroup = _fairCompleteData.FairStaticData.FairGroups.Find(x => x.id == fairPackEntity.groupId);
                // A pack shows as locked when its status is not available. The button receives the
                // pack number, not the pack id, together with its index, and FairPackCallback gets
                // these two back on press.
                attachedButton.ModifyValues(!_groupIdPacks[i].isAvailable, 
                    _fairCompleteData.FairStaticData.FairPacks.Find(x => x.id == _groupIdPacks[i].packId).pack, 
                    _groupIdPacks[i].achievedGem, i, actualFairGroup.cost);
                
                // Initialize runs on every rebuild, with this controller's callback and the shared
                // premium and parental panels.
                attachedButton.Initialize(FairPackCallback, _premiumPopupController, _parentalPanelController);
            }
        }

        /// <summary>
        /// Rebuilds the group buttons from the static group list, in list order. A disabled group's
        /// button is hidden and left unconfigured, so it keeps whatever values it had before.
        /// </summary>
        private void ModifyFairPackGroups()
        {
            ControlFairButtons(FairElementType.groups, _fairCompleteData.FairStaticData.FairGroups.Count);

            List<FairGroupEntity> fairGroups = _fairCompleteData.FairStaticData.FairGroups;
            for (int i = 0; i < fairGroups.Count; i++)
            {
                FairPackGroupButton attachedButton = _fairPackGroupButtons[i];
                // Overrides the visibility ControlFairButtons just set for each button that has a
                // matching group.
                attachedButton.Active = fairGroups[i].isEnabled;

                if (fairGroups[i].isEnabled)
                {
                    // The unlocked flag comes from IsPackGroupUnlocked, so a group counts as
                    // unlocked as soon as one of its enabled packs is available.
                    attachedButton.ModifyValues(fairGroups[i].id, IsPackGroupUnlocked(fairGroups[i].id), fairGroups[i].cost);
                    (Sprite groupSprite, string textId) = ParsePackGroupComponents(fairGroups[i].codename);
                    attachedButton.ModifyUIComponents(groupSprite, textId);
                    attachedButton.Initialize(FairPackGroupCallback, _premiumPopupController, _parentalPanelController);
                }
            }
        }

        /// <summary>
        /// Called by a group button with its group id. An unlocked group opens its packs menu and
        /// logs a level-selector event; a locked one opens the buy panel with the group's cost, and
        /// a confirm there calls BuyCurrentPackGroup for this same group.
        /// </summary>
        public void FairPackGroupCallback(int packGroupId)
        {
            _currentPackGroup = packGroupId;
            if (IsPackGroupUnlocked(_currentPackGroup))
            {
                //if the pack is already bought modify fair packs like normal
                ModifyFairPacks();
                ChangeStatus(FairStatusType.packsMenu);

                //Log logic
                LogEvent(FairSession.FairGeneralEventTypes.levelSelector_, _currentPackGroup);
            }
            else
            {
                _buyPanel.ActivatePanel(_fairCompleteData.FairStaticData.FairGroups.Find(x => x.id == _currentPackGroup).cost);
            }
        }

        /// <summary>
        /// Called by a pack button with its pack number and its index in _fairPackButtons; packId
        /// is compared with FairPackEntity.pack, not FairPackEntity.id.
        /// </summary>
        public void FairPackCallback(int packId, int indexInList)
        {
            // Feedback plays on the pressed button before any check, so a locked pack still reacts
            // to the press.
            _fairPackButtons[indexInList].TriggerFeedback();
            List<FairPackEntity>
                fairPacks = _fairCompleteData.FairStaticData.FairPacks.FindAll(x => x.groupId == _currentPackGroup && x.isEnabled);

            FairGroupEntity fairGroupEntity =
                _fairCompleteData.FairStaticData.FairGroups.FirstOrDefault(x => x.id == _currentPackGroup);

            // For a free group and a non-premium user the candidate list shrinks to the ids in
            // _freeActivities; premium users and groups with a cost keep every enabled pack.
            if (fairGroupEntity != null && fairGroupEntity.cost == 0 && !AccountData.Subscription.IsPremium)
                fairPacks.RemoveAll(x => !_freeActivities.Contains(x.id));

            FairPackEntity selectedPackEntity = fairPacks.Find(x => x.pack == packId);
            // A pack whose status is not available stops here, after the feedback, without
            // launching anything.
            if (!_fairCompleteData.FairDynamicData.FairPackStatuses.Find(x => x.packId == selectedPackEntity.id)
                .isAvailable)
            {
                return;
            }

            // Collects this pack and every later one: with enabled packs 1 to 5 and pack 3
            // pressed, packIds becomes [3, 4, 5] after the sort, so the list handed to FairSession
            // is ordered and starts at the pressed pack.
            List<int> packIds = new List<int>();
            foreach (FairPackEntity pack in fairPacks)
            {
                if(pack.pack >= packId)
                    packIds.Add(pack.pack);
            }
            // Only the first letter of the group codename is passed on, such as 'G' for "GII".
            char packCodename = fairGroupEntity.codename[0];
            packIds.Sort();
            FairSession.UpdateFairSessionAttributes(_currentPackGroup, packIds, packCodename);

            // The scene load runs as the completion callback of the transition animation, so
            // loading starts only once the animation ends.
            UITransitionPanelComponent.StartAnimation(TransitionPanelController.Direction.up, () => FairSession.LoadFairScene());
        }

        /// <summary>
        /// Shows the loading overlay first; it stays up until the response handler closes or clears
        /// it.
        /// </summary>
        public void BuyCurrentPackGroup()
        {
            _buyPanel.SetLoadingPanelActive(true);

            BuyCurrentPacksFairGroup((responseStatus, responseData) =>
            {
                OnBuyFairGroupResponseReceived(responseStatus, responseData);
            });
        }

        /// <summary>
        /// Maps a group codename to its activity sprite and a label. The first character picks the
        /// activity and the rest of the codename is appended after a space; an empty codename makes
        /// codename[0] throw IndexOutOfRangeException.
        /// </summary>
        private (Sprite, string) ParsePackGroupComponents(string codename)
        {
            FairActivity searchedActivity;
            switch (codename[0])
            {
                case 'G':
                    searchedActivity = _fairActivities[1];
                    break;
                case 'E':
                    searchedActivity = _fairActivities[2];
                    break;
                case 'F':
                    searchedActivity = _fairActivities[3];
                    break;
                default:
                    // Any other first letter, including lowercase ones, falls back to the first
                    // activity.
                    searchedActivity = _fairActivities[0];
                    break;
            }
            
            return (searchedActivity.sprite, $"{searchedActivity.textId} {codename.Remove(0, 1)}");
        }

        /// <summary>
        /// Returns true on the first status that is available, whose pack exists and is enabled,
        /// and whose group exists and has the searched id; returns false when no status qualifies,
        /// including when the status list is empty.
        /// </summary>
        private bool IsPackGroupUnlocked(int searchingGroupId)
        {
            foreach (FairPackStatusEntity status in _fairCompleteData.FairDynamicData.FairPackStatuses)
            {
                FairPackEntity fairPackEntity =
                    _fairCompleteData.FairStaticData.FairPacks.Find(x => x.id == status.packId);

                if (fairPackEntity == null) continue;

                FairGroupEntity searchedGroup =
                    _fairCompleteData.FairStaticData.FairGroups.Find(x => x.id == fairPackEntity.groupId);

                if (searchedGroup == null) continue;

                FairPackEntity searchedPackOnCompleteData =
                    _fairCompleteData.FairStaticData.FairPacks.Find(x => x.id == status.packId);

                if (status.isAvailable && searchedPackOnCompleteData.isEnabled && searchedGroup.id == searchingGroupId)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Grows the chosen pool up to totalDataButtons and sets which pooled buttons are visible.
        /// Surplus buttons are hidden, never destroyed, so a later rebuild with more data reuses
        /// them before instantiating new ones.
        /// </summary>
        private void ControlFairButtons(FairElementType elementType, int totalDataButtons)
        {
            if (elementType == FairElementType.groups)
            {
                if (_fairPackGroupButtons.Count < totalDataButtons)
                {
                    int diff = totalDataButtons - _fairPackGroupButtons.Count;
                    for (int i = 0; i < diff; i++)
                    {
                        FairPackGroupButton fairPackButton =  Instantiate(_fairPackGroupButtonPrefab, _fairPackGroupsContainer.transform);
                        _fairPackGroupButtons.Add(fairPackButton);
                    }
                }

                for (int i = 0; i < _fairPackGroupButtons.Count; i++)
                {
                    _fairPackGroupButtons[i].Active = i <= totalDataButtons; //this logic makes it so when packs are disabled and there are many packs, the last packs are disable instead of totalDataButtons-1
                }
            }
            else if(elementType == FairElementType.packs)
            {
                if (_fairPackButtons.Count < totalDataButtons)
                {
                    int diff = totalDataButtons - _fairPackButtons.Count;
                    for (int i = 0; i < diff; i++)
                    {
                        FairPackButton fairPackButton =  Instantiate(_fairPackButtonPrefab, _fairPacksContainer.transform);
                        _fairPackButtons.Add(fairPackButton);
                    }
                }

                for (int i = 0; i < _fairPackButtons.Count; i++)
                {
                    // Pack buttons use a strict comparison: with 3 packs and a pool of 5, buttons
                    // 0 to 2 are shown and buttons 3 and 4 hidden.
                    _fairPackButtons[i].Active = i < totalDataButtons;
                }
            }
        }

        /// <summary>
        /// Raises the blocking panel before sending the request; OnGetFairDataResponseReceived
        /// lowers it when the response arrives.
        /// </summary>
        private void GetFairData(
            Action<GetFairInfoResponseStatus, GameRequestsController.FairRequests.GetFairDataResponseData> callback)
        {
            _blockingPanel.SetActive(true);
            GameRequestsController.FairRequests.GetFairData(callback);
        }
        
        /// <summary>
        /// Only the Ok general status with the Ok specific code stores data and builds the groups
        /// menu. Every other outcome leaves _fairCompleteData as it was, which is null on a first
        /// visit, and still hides the blocking panel.
        /// </summary>
        private void OnGetFairDataResponseReceived(GetFairInfoResponseStatus responseStatus,
            GameRequestsController.FairRequests.GetFairDataResponseData responseData)
        {
            switch (responseStatus.GeneralStatusCode)
            {
                case BaseResponseStatus.GeneralStatusCodes.Ok:
                    GetFairInfoResponseStatus.OkStatusCodes specificStatusCode =
                        (GetFairInfoResponseStatus.OkStatusCodes) responseStatus.GetSpecificStatusCodeAsEnum();

                    switch (specificStatusCode)
                    {
                        case GetFairInfoResponseStatus.OkStatusCodes.Ok:
                            // Replaces the static field, so data kept from a previous visit is
                            // overwritten on every successful load.
                            _fairCompleteData = new FairCompleteDataEntity()
                            {
                                FairDynamicData = responseData.FairDynamicData, 
                                FairStaticData = responseData.FairStaticData
                            };
                            ModifyFairPackGroups();
                            ChangeStatus(FairStatusType.groupsMenu);
                            break;
                        default:
                            GameRequestsController.LogUnhandledStatusCode(responseStatus);
                            break;
                    }
                    break;
                case BaseResponseStatus.GeneralStatusCodes.KnownError:
                    Debug.LogError("No known error codes for get fair data");
                    break;
            }
            // Runs after every branch so the screen is released whatever the outcome.
            _blockingPanel.SetActive(false);
        }
        
        private void BuyCurrentPacksFairGroup(
            Action<BuyFairGroupResponseStatus, GameRequestsController.FairRequests.BuyFairGroupResponseData> callback)
        {
            // The group id is read when the request is sent, so the purchase targets whichever
            // group FairPackGroupCallback last selected.
            GameRequestsController.FairRequests.BuyFairGroup(_currentPackGroup, callback);
        }

        /// <summary>
        /// Handles the purchase result. Success updates the gems, swaps in the new dynamic data and
        /// rebuilds the groups so the bought group shows as unlocked. Each of the two known errors
        /// shows its translated message in the buy panel and clears the loading overlay after the
        /// message time.
        /// </summary>
        private void OnBuyFairGroupResponseReceived(BuyFairGroupResponseStatus responseStatus,
            GameRequestsController.FairRequests.BuyFairGroupResponseData responseData)
        {
            switch (responseStatus.GeneralStatusCode)
            {
                case BaseResponseStatus.GeneralStatusCodes.Ok:
                    GetFairInfoResponseStatus.OkStatusCodes specificStatusCode =
                        (GetFairInfoResponseStatus.OkStatusCodes) responseStatus.GetSpecificStatusCodeAsEnum();

                    switch (specificStatusCode)
                    {
                        case GetFairInfoResponseStatus.OkStatusCodes.Ok:
                            //log logic
                            LogEvent(FairSession.FairGeneralEventTypes.purchase_, _currentPackGroup);

                            //Update data
                            AccountData.User.gems = responseData.currencyEntity.gems;
                            // Only the dynamic part is replaced; the static groups and packs from
                            // the initial load stay as they were.
                            _fairCompleteData.FairDynamicData = responseData.FairDynamicData;
                            ModifyFairPackGroups();
                            
                            //Update UI
                            _gemsText.text = AccountData.User.gems.ToString();
                            _buyPanel.SetLoadingPanelActive(false);
                            _buyPanel.ClosePanel();
                            break;
                        default:
                            GameRequestsController.LogUnhandledStatusCode(responseStatus);
                            break;
                    }
                    break;
                case BaseResponseStatus.GeneralStatusCodes.KnownError:
                    BuyFairGroupResponseStatus.ErrorStatusCodes specificErrorCode =
                        (BuyFairGroupResponseStatus.ErrorStatusCodes) responseStatus.GetSpecificStatusCodeAsEnum();
                    switch (specificErrorCode)
                    {
                        case BuyFairGroupResponseStatus.ErrorStatusCodes.GroupAlreadyBought:
                            _buyPanel.UpdateShownMessage(_groupAlreadyBoughtMessage);
                            StartCoroutine(DisableLoadingPanelOnRequestRecieved(_buyPanel.ShownMessageTimer));
                            break;
                        case BuyFairGroupResponseStatus.ErrorStatusCodes.NotEnoughMoney:
                            _buyPanel.UpdateShownMessage(_noCurrencyMessage);
                            StartCoroutine(DisableLoadingPanelOnRequestRecieved(_buyPanel.ShownMessageTimer));
                            break;
                        default:
                            GameRequestsController.LogUnhandledStatusCode(responseStatus);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Inspector-editable pair of a translation id and the sprite shown on a group button;
        /// after Start, textId holds translated text.
        /// </summary>
        [Serializable]
        struct FairActivity
        {
            public string textId;
            public Sprite sprite;
        }
        
        /// <summary>
        /// Which of the two menus ChangeStatus shows.
        /// </summary>
        private enum FairStatusType
        {
            groupsMenu,
            packsMenu
        }

        //This status type is merely for the fair data(like groups, packs, activities, etc), not its static
        private enum FairElementType
        {
            groups,
            packs
        }
        
        /// <summary>
        /// Static so it can be called with only a group id; it reads the shared static data, so it
        /// reports an error and returns when no fair data has loaded yet.
        /// </summary>
        public static void LogEvent(FairSession.FairGeneralEventTypes fairGeneralEvent, int groupId)
        {
            if (_fairCompleteData == null)
            {
                string fairDataWasNull = "Tried to log event bug fair data was null";
                Debug.LogError(fairDataWasNull);
                CrashlyticsHelper.LogException(new Exception(fairDataWasNull));
                return;
            }

            FairGroupEntity entity =
                _fairCompleteData.FairStaticData.FairGroups.Find(x => x.id == groupId);

            if (entity == null)
            {
                string couldNotFindEntity = "Could not find entity related to the group logging analytics event";
                string debugMessage = $"{couldNotFindEntity}, Group: {groupId}";
                Debug.LogError(debugMessage);
                CrashlyticsHelper.Log(debugMessage);
                CrashlyticsHelper.LogException(new Exception(couldNotFindEntity));
                return;
            }

            // Starting values are needed for definite assignment; when a codename is not
            // recognised they are never sent because isValidCodeName blocks the log.
            FairSession.FairGroupEventTypes fairGroupEvent = FairSession.FairGroupEventTypes.geometries;
            FairSession.FairGroupIndexEventTypes fairGroupCategory = FairSession.FairGroupIndexEventTypes.I;
            bool isValidCodeName = true;
            // Only 'G' and 'E' map to a group event; any other first letter is reported as an
            // error.
            switch (entity.codename[0])
            {
                case 'G':
                    fairGroupEvent = FairSession.FairGroupEventTypes.geometries;
                    break;
                case 'E':
                    fairGroupEvent = FairSession.FairGroupEventTypes.escape;
                    break;
                default:
                    isValidCodeName = false;
                    string unknownCodeName = "unknown code name logging analytics event";
                    string debugMessage = $"{unknownCodeName}, category code:{entity.codename[0]}";
                    Debug.LogError(debugMessage);
                    CrashlyticsHelper.Log(debugMessage);
                    CrashlyticsHelper.LogException(new Exception(unknownCodeName));
                    break;
            }

            // The rest of the codename must be exactly "I", "II" or "III". Example: "GIII" gives
            // geometries and III and is logged, while "GIV" is reported and not logged.
            string groupCategoryCodeName = entity.codename.Remove(0, 1);
            switch (groupCategoryCodeName)
            {
                case "I":
                    fairGroupCategory = FairSession.FairGroupIndexEventTypes.I;
                    break;
                case "II":
                    fairGroupCategory = FairSession.FairGroupIndexEventTypes.II;
                    break;
                case "III":
                    fairGroupCategory = FairSession.FairGroupIndexEventTypes.III;
                    break;
                default:
                    isValidCodeName = false;
                    string unknownCodeName = "unknown code name pack logging analytics event";
                    string debugMessage = $"{unknownCodeName}: {groupCategoryCodeName}";
                    Debug.LogError(debugMessage);
                    CrashlyticsHelper.Log(debugMessage);
                    CrashlyticsHelper.LogException(new Exception(unknownCodeName));
                    break;
            }

            // Both parts have to be valid for the event to be sent; each invalid part has already
            // been reported on its own.
            if (isValidCodeName)
            {
                FairSession.LogEvent(fairGeneralEvent, fairGroupEvent, fairGroupCategory);
            }
        }
        
        /// <summary>
        /// Shows either the groups menu or the packs menu, with each element set to one side of
        /// canGoBack.
        /// </summary>
        private void ChangeStatus(FairStatusType status)
        {
            bool canGoBack = status == FairStatusType.groupsMenu;
            
            _openExitPanelButton.gameObject.SetActive(canGoBack);
            _fairPackGroupsContainer.SetActive(canGoBack);
            _gemsContainer.SetActive(canGoBack);
            _fairPackGroupsParent.SetActive(canGoBack);

            _fairPacksContainer.SetActive(!canGoBack);
            _fairPacksParent.SetActive(!canGoBack);
            _backButton.gameObject.SetActive(!canGoBack);
            // 1 is the top of a vertical ScrollRect, so every switch starts the packs list at its
            // first pack.
            _fairPacksScrollRect.verticalNormalizedPosition = 1;

            // The packs title is the text of the group button whose PackGroupId matches
            // _currentPackGroup, so ModifyFairPackGroups must have configured the group buttons
            // before the packs menu opens.
            _packGroupTitle.text = (status == FairStatusType.packsMenu) ?
                _fairPackGroupButtons.Find(x => x.PackGroupId == _currentPackGroup).Text : _fairTitleText;
            _fairStatus = status;
        }
        
        /// <summary>
        /// Setup order matters: the button pools are created before the data request, and
        /// translations are resolved before the response can reach ParsePackGroupComponents.
        /// </summary>
        private void Start()
        {
            //Fair normally comes with timer but the editor debug doesn't, if its not active only show the timer expired
            if (!FairSession.IsFairSessionActive)
            {
                // With no active session the finish panel opens at once and no timer listener is
                // added; the rest of Start still runs.
                OnFairSessionTimerExpired(null);
            }
            else
            {
                EventManager.EventManager.AddListener<FairSessionTimerExpired>(OnFairSessionTimerExpired);
            }

            _fairPackGroupButtons = new List<FairPackGroupButton>();
            _fairPackButtons = new List<FairPackButton>();
            
            ControlBackgroundMusic();
            SetButtonListeners();
            
            for (int i = 0; i < _fairActivities.Length; i++)
            {
                // Each entry's id is replaced in place by its translation, so running this a
                // second time would look up already-translated text.
                _fairActivities[i].textId = TextTranslator.GetCurrentLanguageValue(_fairActivities[i].textId, 0, out _, false);
            }
            
            _noCurrencyMessage = TextTranslator.GetCurrentLanguageValue(NO_CURRENCY_MESSAGE_ID, 0, out _, false);
            _groupAlreadyBoughtMessage = TextTranslator.GetCurrentLanguageValue(GROUP_ALREADY_BOUGHT, 0, out _, false);
            _groupNotFoundMessage = TextTranslator.GetCurrentLanguageValue(GROUP_NOT_FOUND, 0, out _, false);
            _fairTitleText = TextTranslator.GetCurrentLanguageValue(FAIR_ID, 0, out _, false);
            
            //Bit icky but load the requests at the start no matter what, since they get called at many points in the flow
            GetFairData((responseStatus, responseData) =>
            {
                OnGetFairDataResponseReceived(responseStatus, responseData);
            });

            // Sets BuyCurrentPackGroup as the buy panel's confirm action.
            _buyPanel.Init(BuyCurrentPackGroup);
            _gemsText.text = AccountData.User.gems.ToString();
        }

        /// <summary>
        /// Shows the session-finished panel; the event argument is not read, which lets Start call
        /// it with null.
        /// </summary>
        private void OnFairSessionTimerExpired(FairSessionTimerExpired e)
        {
            _fairStartSessionController.Init();
            _fairStartSessionController.OpenFinishSessionPanel();
        }

        /// <summary>
        /// Unsubscribes from the timer event so the event manager holds no handler pointing at a
        /// destroyed controller.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.EventManager.RemoveListener<FairSessionTimerExpired>(OnFairSessionTimerExpired);
        }

        /// <summary>
        /// Starts the background track and fades its channel volume up to MAX_MUSIC_VOLUME.
        /// </summary>
        private void ControlBackgroundMusic()
        {
            SoundManager.Instance.PlayMusic(_backgroundMusic, true, 0f, true, false, SoundManager.MusicTypes.Background);
            StartCoroutine(FadeInMusicCoroutine(FADE_IN_DURATION, MAX_MUSIC_VOLUME));
        }
        
        /// <summary>
        /// Each frame moves the volume toward maxVolume by the fraction elapsed / duration of the
        /// remaining gap, so the rise is quick early and slows near the end. Example: at 150 of 300
        /// seconds, that frame closes half of the remaining gap. The final assignment sets the
        /// exact target once the time is up.
        /// </summary>
        private IEnumerator FadeInMusicCoroutine(float fadeInDuration,float maxVolume)
        {
            float elapsedTime = 0f;

            while (elapsedTime < fadeInDuration)
            {
                SoundManager.Instance.BackgroundMusicChannelVolume =
                    Mathf.Lerp(SoundManager.Instance.BackgroundMusicChannelVolume, maxVolume,
                        elapsedTime / fadeInDuration);
                elapsedTime += Time.deltaTime;
                yield return null;
            }

            SoundManager.Instance.BackgroundMusicChannelVolume = maxVolume;
        }

        /// <summary>
        /// Clears existing listeners first so calling this again does not stack handlers. Back
        /// returns to the groups menu, the open-exit button shows the exit panel, and exit plays
        /// the transition and then returns to the city through FairSession.
        /// </summary>
        private void SetButtonListeners()
        {
            _backButton.onClick.RemoveAllListeners();
            _openExitPanelButton.onClick.RemoveAllListeners();
            _exitButton.onClick.RemoveAllListeners();
            
            _backButton.onClick.AddListener(() => ChangeStatus(FairStatusType.groupsMenu));
            _openExitPanelButton.onClick.AddListener(() => _exitPanel.SetActive(true));
            _exitButton.onClick.AddListener(() =>
                UITransitionPanelComponent.StartAnimation(TransitionPanelController.Direction.up, FairSession.ReturnToCity));
        }
    }
}
