/*
 * Drives the applet selection screen: it shows the signed-in user's stats, fetches the current
 * session from the backend and fills the applet panels with that session's activities. Start fills
 * the household user list when the account is a home account, updates the header and runs the
 * first fetch. FetchSession and GetSession share the _isFetching flag and the button lock, which
 * the response callback releases. Picking a panel stores a one-activity session in
 * SessionController and loads that activity's scene. Switching user authenticates the chosen user
 * and then either refetches in place or loads another scene.
 */
using Core.CityBuilder.Entities;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.GameRequests.BackEnd;
using Core.Game.GameRequests.Responses;
using Core.Game.Login;
using Core.Game.SceneSwitchers;
using Core.Others;
using Core.Popups;
using Core.UI.ConditionsProvider;
using Core.UI.UtilsUI;
using System;
using System.Collections.Generic;
using CleanProject.Scripts.Core.Game.Login;
using Contents.UI.Others;
using Contents.UI.UtilsUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.UIAppletSelector
{
    public class UIAppletSelectorController : MonoBehaviour
    {
        [Serializable]
        private struct AppletPanelCompositions
        {
            public string _appletId; // Make sure these are all lowercase
            public GameObject _composition;
        }

        [Serializable]
        private struct FreeAppletsReponse
        {
            public Core.Game.Entities.SessionsModule.Activity[] activities;
        }


        [Serializable]
        private struct SessionRequestData
        {
            public int user;
            public string userToken;
        }

        [SerializeField] private GameObject _freeTimeExceededTemplatePanel = null;
        [SerializeField] private Transform _freeAppletsExceededParent = null;
        [SerializeField] private GameObject _b2cContainer;
        [SerializeField] private AppletPanel[] _appletPanels;
        [SerializeField] GameObject _loadingPanel;
        [SerializeField] GameObject[] _panelCompositions;
        [SerializeField] GameObject _fetchButton;
        [SerializeField] UsersPanel _usersPanel;
        [SerializeField] Image _profileImage;
        [SerializeField] TextMeshProUGUI _nameField;
        [SerializeField] CompositionManager _compositionManager;
        [SerializeField] TransitionPanelController _transitionPanel;
        [SerializeField] GameObject _usersPanelParent;
        [SerializeField] TextMeshProUGUI _gemsField;
        [SerializeField] TextMeshProUGUI _coinsField;
        [SerializeField] UnityEngine.UI.Button _logoutButton;
        [SerializeField] JalleViaButton _myAccountButton;
        [SerializeField] Slider _progressBarSlider;
        [SerializeField] TextMeshProUGUI _progressBarText;

        private GameObject _freeAppletsExceeded = null;
        SessionEntity _fetchedSessionEntity;

        private Dictionary<string, GameObject> _appleCompositionsDictiontary = new Dictionary<string, GameObject>();
        /// <summary>
        /// Set by FetchSession and cleared only inside the GetSession callback, so any fetch asked
        /// for while a request is pending is dropped rather than queued.
        /// </summary>
        bool _isFetching;
        /// <summary>
        /// Unlike the first fetch in Start, this asks the backend to expire the current session
        /// before requesting a new one.
        /// </summary>
        public void Refresh() => FetchSession(expireCurrentSession: true);

        private void Start()
        {

            UserPanel onGoingUserPanel = null;
            // The user list is only built for home accounts; otherwise onGoingUserPanel stays null
            // and the profile image is left unchanged.
            if (AccountData.IsHomeAccount)
            {
                _usersPanel.SetUsers(AccountData.HouseInformation.Users);
                foreach (var panel in _usersPanel.UserPanels)
                {
                    if (panel.AttachedUser.id == AccountData.UserId)
                    {
                        onGoingUserPanel = panel;
                    }
                }

                if (onGoingUserPanel == null)
                {
                    Debug.LogError("Could not find the user panel for the user with id: " + AccountData.UserId);
                }
            }

            UpdateUserInfo(onGoingUserPanel);


            // Runs after UpdateUserInfo, so the stats appear before the applet panels finish
            // loading.
            FetchSession(expireCurrentSession: false);
        }

        /// <summary>
        /// Depends on _fetchedSessionEntity, which is first assigned when a GetSession response
        /// arrives, so it expects a fetch to have completed already.
        /// </summary>
        public void StartActivity(AppletPanel panel)
        {
            if (panel.Activity == null) return;

            _loadingPanel.SetActive(true);

            // Guardar la sesión temporales, para luego regresar a esta pantlla
            var sessionEntity = new SessionEntity();
            sessionEntity.activities = new[] { panel.Activity }; // La actividad pulsada :)
            sessionEntity.session = 1;
            // The temporary session keeps the fetched session's multiplier state, so starting a
            // single activity from this screen does not reset it.
            sessionEntity.hasReachedMaxMultiplier = _fetchedSessionEntity.hasReachedMaxMultiplier;
            sessionEntity.currentMultiplier = _fetchedSessionEntity.currentMultiplier;
            SessionController.Set(sessionEntity);


            // Ir a la actividad
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
            {
                // The scene is loaded only once the upward transition animation has finished,
                // through its completion callback.
                SceneLoader.LoadScene(panel.Activity.scene_name);
            });
        }

        /// <summary>
        /// Locks the buttons, hides the fetch button and puts every applet panel into its loading
        /// state before the request, then GetSession's callback undoes all three.
        /// </summary>
        private void FetchSession(bool expireCurrentSession = false)
        {
            if (_isFetching) return;
            ManageButtonsInteractability(false);
            _isFetching = true;

            _fetchButton.SetActive(false);

            // Reiniciar los paneles de applets
            for (int i = 0; i < _appletPanels.Length; i++)
            {
                _appletPanels[i].Reboot();
                _appletPanels[i].ManageLoadEffect(true);
            }

            if (expireCurrentSession)
            {
                // Pedir nueva sesión
                GameRequestsController.SessionRequests.ExpireSession(GetSession);
            }
            else
            {
                GetSession();
            }
        }

        /// <summary>
        /// The callback takes sessionEntity.activities without checking responseResult, and it is
        /// the only place where _isFetching is reset and the fetch button shown again.
        /// </summary>
        void GetSession()
        {
            GameRequestsController.CityRequests.GetSession((responseResult, sessionEntity) =>
            {
                ManageButtonsInteractability(true);
                // Reiniciar los paneles de applets
                for (int i = 0; i < _appletPanels.Length; i++)
                {
                    _appletPanels[i].ManageLoadEffect(false);
                }

                // Kept for StartActivity, which copies its multiplier fields into the session it
                // builds.
                _fetchedSessionEntity = sessionEntity;
                UpdateSessionFrontEnd(sessionEntity.activities);
                _fetchButton.SetActive(true);

                _isFetching = false;
            });
        }

        /// <summary>
        /// The loading panel is only hidden on the refetch branch; the failure branch returns with
        /// it still showing, and the other branch leaves the scene.
        /// </summary>
        public void SwitchUser(UserPanel userPanel)
        {
            _loadingPanel.SetActive(true);
            ManageButtonsInteractability(false);
            // The chosen user is authenticated with an empty string as the second argument; the
            // buttons are unlocked again whatever the result.
            AuthenticationAPIHandler.AuthenticateUser(userPanel.AttachedUser, string.Empty, (result, response, webResponse) =>
            {
                ManageButtonsInteractability(true);
                if (result == false)
                {
                    // The network-error flag on the web response decides whether the error is
                    // reported as no internet or as a server error.
                    ErrorManager.OnError(webResponse.isNetworkError ? ErrorManager.ErrorType.NoInternet : ErrorManager.ErrorType.Server, "");
                    return;
                }

                UpdateUserInfo(userPanel);

                // The studying instructions refrsh the current activity applet to a new one when the user is switched
                if (AccountData.IsUserEducationalPlanInfantil(userPanel.AttachedUser.id))
                {
                    FetchSession(expireCurrentSession: false);
                    _loadingPanel.SetActive(false);
                }
                else
                {
                    // Users outside that plan leave this screen for whatever scene
                    // SessionController chooses for the new current user.
                    SceneLoader.LoadScene(SessionController.GetSessionSceneToLoadForCurrentUser());
                }
            });
        }

        /// <summary>
        /// Every field is optional and skipped when not assigned in the inspector, except that the
        /// profile image also needs a panel; Start passes null when it finds no matching user.
        /// </summary>
        void UpdateUserInfo(UserPanel userPanel = null)
        {
            if (_gemsField != null)
            {
                _gemsField.text = AccountData.User.gems.ToString();
            }

            if (_coinsField != null)
            {
                _coinsField.text = AccountData.User.coins.ToString();
            }

            if (_progressBarSlider != null)
            {
                // Cast to float before dividing so the ratio is not truncated: 3 accomplished of
                // 12 total gives 0.25.
                _progressBarSlider.value = (float)AccountData.User.accomplishedContents / AccountData.User.totalContents;
            }

            if (_progressBarText != null)
            {
                _progressBarText.text = AccountData.User.accomplishedContents.ToString() + " / " + AccountData.User.totalContents.ToString();
            }


            if (_usersPanelParent != null)
            {
                _usersPanelParent.gameObject.SetActive(false);
            }

            if (_nameField != null)
            {
                _nameField.text = AccountData.User.name;
            }

            if (userPanel != null && _profileImage != null)
            {
                _profileImage.sprite = userPanel.SelectedSprite;
            }
        }

        /// <summary>
        /// Maps activity i to panel i, or to panel i+1 when a completed-activity animation occupies
        /// panel 0; panels with no activity are disabled.
        /// </summary>
        void UpdateSessionFrontEnd(Core.Game.Entities.SessionsModule.Activity[] activities)
        {
            var savedCompletedActivity = SessionController.GetSavedActivity(); // Si !=null significa que es una seed de una actividad completada. Tenemos que mostrar la animacion de seed
            // Deleted straight after it is read, so the completed-activity animation plays only on
            // the first refresh after returning from an activity.
            SessionController.DeleteSavedActivity();

            int animOffset = 0;
            if (savedCompletedActivity != null && savedCompletedActivity.IsSet())
            {
                ShowCompletedActivityAnimation(savedCompletedActivity);
                animOffset = 1;
            }

            for (int appletPanelIndex = 0; appletPanelIndex < _appletPanels.Length; appletPanelIndex++)
            {
                // Cada vez que refrescamos los applets (tras acabar un applet), si el applet anterior fue un seed, hay que desplazar los applets una posición

                int appletPanelIndexClamped = Mathf.Clamp(appletPanelIndex + animOffset, 0, _appletPanels.Length - 1);

                // With three panels and an offset of 1, loop indices 0, 1 and 2 write to panels 1,
                // 2 and 2, because the target index is clamped to the last panel.
                if (appletPanelIndex < activities.Length)
                {
                    Core.Game.Entities.SessionsModule.Activity activity = activities[appletPanelIndex];
                    // Only the part of the codename before the first underscore picks the
                    // miniature, so "abc_2" looks up "abc".
                    var go = _compositionManager.GetGameObject(activity.codename.Split('_')[0], CompositionManager.CompositionType.SelectorMiniature);
                    // A fresh copy of the miniature is instantiated for each panel; when no
                    // composition is found the panel is set with null.
                    _appletPanels[appletPanelIndexClamped].Set(go != null ? Instantiate(go) : null, activity);
                }
                else
                {
                    _appletPanels[appletPanelIndexClamped].Disable();
                }
            }
        }

        /// <summary>
        /// Always takes panel 0, which is why UpdateSessionFrontEnd shifts the fetched activities
        /// by one slot when it runs.
        /// </summary>
        void ShowCompletedActivityAnimation(Core.Game.Entities.SessionsModule.Activity savedCompletedActivity)
        {
            var go = _compositionManager.GetGameObject(savedCompletedActivity.codename.Split('_')[0], CompositionManager.CompositionType.SelectorMiniature);
            var appletPanel = _appletPanels[0];
            appletPanel.Set(go != null ? Instantiate(go) : null, savedCompletedActivity);
            appletPanel.ShowRefreshAnimation();
            appletPanel.AnimateOnceOnRefresh = true;
        }

        void ManageButtonsInteractability(bool interactable)
        {
            if (_myAccountButton != null)
            {
                _myAccountButton.Interactable = interactable;
            }

            // Only the account button is null-checked; the logout button is expected to be
            // assigned in the inspector.
            _logoutButton.interactable = interactable;
        }

        /// <summary>
        /// When the school code option is set, logs out and loads the scene named
        /// "AppStartLoadingAllera"; otherwise it just loads "Home".
        /// </summary>
        public void OnLogoutClicked()
        {
            if (AlleraLoginData.SchoolCodeOption)
            {
                AuthenticationAPIHandler.Logout();
            }

            SceneLoader.LoadScene(AlleraLoginData.SchoolCodeOption ? "AppStartLoadingAllera" : "Home");
        }
    }
}
