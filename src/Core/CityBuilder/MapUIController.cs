/*
 * Drives the main city-map HUD. Init subscribes to currency changes and premium-feature events and
 * initialises the add-user and family buttons. Open refreshes the level, name, school year,
 * content progress, currencies and XP bar each time the map is shown. Opening the shop swaps
 * visibility with this HUD, and the teacher and fair buttons leave through the transition panel.
 * OnDestroy removes the listeners that Init added.
 */
using Contents.UI.Others;
using Core.CityBuilder.Shop;
using Core.EventManager;
using Core.Game.Data;
using Core.Game.Fair;
using Core.Game.Login;
using Core.Premium.Popup;
using Core.TranslationModule.Components;
using Core.UI.Others;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Core.CityBuilder
{
    public class MapUIController : MonoBehaviour
    {
        /// <summary>
        /// Building levels at or above this value switch the XP bar and level badge to the
        /// completed colours; for example, level 31 recolours them and level 30 keeps the defaults.
        /// </summary>
        private const int GREEN_PROGRESS_BAR_BUILDING_LEVEL_THRESHOLD = 31;
        
        [SerializeField] private GameObject _content;
        [SerializeField] private TextMeshProUGUI _softCurrencyText;
        [SerializeField] private TextMeshProUGUI _hardCurrencyText;
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private Button _shopButton;
        [SerializeField] private Button _mapButton;
        [SerializeField] private SessionPanelController _sessionPanelController;

        [SerializeField] private TextMeshProUGUI _nameAndSurnameText;
        [SerializeField] private TextTranslator _schoolYearAndContentsText;
        [SerializeField] private TextMeshProUGUI _progressBarText;
        [SerializeField] private Slider _progressBarSlider;
        [SerializeField] private StudentPasswordMediator _studentPasswordMediator;
        [SerializeField] private TransitionPanelController _transitionPanel;
        [SerializeField] private PremiumPopupController _premiumPopupController;
        [SerializeField] private Image _progressBarSliderImage;
        [SerializeField] private Image _buildingLevelImage;
        [SerializeField] private Color _progressBarSliderImageCompletedColor;
        [SerializeField] private Color _levelImageCompletedColor;
        [SerializeField] private AddUserButtonController _addUserButtonController;
        [SerializeField] private FamilyPanelButtonController _familyPanelButtonController;
        
        /// <summary>
        /// Assigned in Init; Open, CloseShop and UpdateProgressBar dereference it, so Init must run
        /// before any of them.
        /// </summary>
        private GameController _gameController;
        /// <summary>
        /// Taken from the GameController in Init and may be null, in which case OpenShop does
        /// nothing.
        /// </summary>
        private ShopController _shopController;

        private GameObject _freeAccesPanel;
        /// <summary>
        /// Set on the first Logout call and never reset, so repeated clicks while the next scene
        /// loads return immediately.
        /// </summary>
        private bool _hasClickedClose;

        public Button ShopButton => _shopButton;
        public Button MapButton => _mapButton;
        public SessionPanelController SessionPanelController => _sessionPanelController;

        /// <summary>
        /// Must run once before Open: it stores the controller the other methods read and registers
        /// the two handlers that OnDestroy removes.
        /// </summary>
        public void Init(GameController gameController)
        {
            _gameController = gameController;
            _gameController.OnCurrencyChanged += UpdateCurrencyTexts;
            _shopController = _gameController.ShopController;
            EventManager.EventManager.AddListener<PremiumFeatureClickedEvent>(OnPremiumFeatureClicked);
            _addUserButtonController.Init();
            _familyPanelButtonController.Init();
        }

        public void Open()
        {
            _levelText.text = _gameController.BuildingLevel.ToString();
            _content.SetActive(true);
            UpdateSessionInfo();
            UpdateCurrencyTexts();
            UpdateProgressBar();
        }

        public void Close()
        {
            _content.SetActive(false);
        }

        /// <summary>
        /// Opening the shop hides this HUD and locks the camera; CloseShop reverses both and calls
        /// Open, which refreshes every displayed value.
        /// </summary>
        public void OpenShop()
        {
            if (_shopController != null)
            {
                _shopController.Open();
                _gameController.CameraController.LockCamera();
                Close();
            }
        }

        public void CloseShop()
        {
            _shopController.Close();
            _gameController.CameraController.UnlockCamera();
            Open();
        }

        public void Logout()
        {
            if (_hasClickedClose)
            {
                return;
            }
            // The flag is set before any work, so a re-entrant click during the steps below is
            // also ignored.
            _hasClickedClose = true;
            Others.SessionController.RebootState();
            FairSessionTimerController.Instance.StopTimer(false);
            // School-code logins also log out through the authentication handler and return to the
            // school-code loading scene; other logins go back to Home.
            if (AlleraLoginData.SchoolCodeOption)
            {
                AuthenticationAPIHandler.Logout();
            }
            Others.SceneLoader.LoadScene(AlleraLoginData.SchoolCodeOption ? "AppStartLoadingAllera" : "Home");
        }

        /// <summary>
        /// Hides the password panel and releases the picking lock and the camera.
        /// </summary>
        public void HideStudentPassword()
        {
            _studentPasswordMediator.HidePasswordPanel();
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
        }
        
        private void OnDestroy()
        {
            // Init may never have run, so the controller can be null here; the static event
            // listener is removed either way.
            if (_gameController != null)
            {
                _gameController.OnCurrencyChanged -= UpdateCurrencyTexts;   
            }
            EventManager.EventManager.RemoveListener<PremiumFeatureClickedEvent>(OnPremiumFeatureClicked);
        }

        /// <summary>
        /// Reads coins and gems from the account user rather than from the controller that raised
        /// the change, and formats each with UtilFunctions.NumberToString.
        /// </summary>
        private void UpdateCurrencyTexts()
        {
            _softCurrencyText.text = UtilFunctions.NumberToString(AccountData.User.coins);
            _hardCurrencyText.text = UtilFunctions.NumberToString(AccountData.User.gems);
        }

        private void UpdateSessionInfo()
        {
            _nameAndSurnameText.text = $"{AccountData.User.name} {AccountData.User.surname}";
            // The two strings are passed as arguments for translation key C210; for example,
            // schoolYear 3 with 12 of 40 contents supplies "3: " and "12/40".
            _schoolYearAndContentsText.SetImmediate("C210", new[]
            {
                ($"{AccountData.User.schoolYear}: "), 
                ($"{AccountData.User.accomplishedContents}/{AccountData.User.totalContents}")
            });
        }

        private void UpdateProgressBar()
        {
            // Returns the XP earned inside the current building level and the XP needed for the
            // next one; for example, 45 and 60 give a slider value of 0.75 and the label "45 /
            // 60". The float cast keeps the ratio from truncating to 0 under integer division.
            var (currentBuildingLevelXP, levelUpExperienceRequirement) = CBSessionToLevelTranslationController.Instance.GetBuildingLevelExperience(Others.SessionController.CurrentSession);
            _progressBarSlider.value = (float) currentBuildingLevelXP / levelUpExperienceRequirement;
            _progressBarText.text = currentBuildingLevelXP + " / " + levelUpExperienceRequirement;

            // Colours are only ever set to the completed values here and are never set back to the
            // defaults.
            if (_gameController.BuildingLevel >= GREEN_PROGRESS_BAR_BUILDING_LEVEL_THRESHOLD)
            {
                _progressBarSliderImage.color = _progressBarSliderImageCompletedColor;
                _buildingLevelImage.color = _levelImageCompletedColor;
            }
        }

        /// <summary>
        /// Resets session state and records CityBuilder as the scene to return to before the
        /// transition loads the activity manager.
        /// </summary>
        public void GoToTeacher()
        {
            Others.SessionController.RebootState();
            ActivityManagerController.LastScene = "CityBuilder";
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up,
                (() => Others.SceneLoader.LoadScene("ActivityManager")));
        }

        /// <summary>
        /// Only plays the transition and loads the fair scene; unlike GoToTeacher, it does not
        /// reset the session state.
        /// </summary>
        public void GoToFair()
        {			
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up,
                (() => Others.SceneLoader.LoadScene("FairHome")));
        }

        /// <summary>
        /// Locks picking and the camera, then shows the popup with the event's OK callback, which
        /// may be null, and a close callback that removes the same locks.
        /// </summary>
        private void OnPremiumFeatureClicked(PremiumFeatureClickedEvent e)
        { 
            GameController.Instance.PickableSystem.Locked = true;
            GameController.Instance.CameraController.LockCamera();
            _premiumPopupController.Show(PremiumPopupController.OriginalCallerType.CITY,
                e.OkCallback, PremiumPopUpCloseCallback);
        }
        
        private void PremiumPopUpCloseCallback()
        { 
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
            _premiumPopupController.Hide();
        }
    }
}
