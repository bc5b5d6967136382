/*
 * Sets up the applet selector scene. On Awake it registers itself as the static Instance and
 * forces landscape orientation. It shows the load transition once if EnableTransition was set
 * before the scene loaded. It also offers the premium popup to accounts whose subscription is
 * present but not premium. Loading the settings menu takes two calls: the first LoadSceneSettings
 * call only arms a timer. Update then adds frame time and, after two seconds, calls
 * LoadSceneSettings again, which now loads the scene.
 */
using Core.Game.Data;
using Core.Others;
using Core.Premium.Popup;
using TMPro;
using UnityEngine;

namespace Contents.AppletSelector
{
    public class AppletSelectorSceneManager : MonoBehaviour
    {
        #region Serialized Variables
        [SerializeField] private GameObject _freeModeExceededPanel;
       [SerializeField] private GameObject _loadTransition;
       [SerializeField] private PremiumPopupController _premiumPopupController;
        #endregion

        #region Constants
        private const float TIME_TO_LOAD_SCENE = 2.0f;
        #endregion

        #region Private variables
        /// <summary>
        /// Static, so a value set before this scene loads is still there in the next Awake. Awake
        /// clears it after use, so the transition plays once per request.
        /// </summary>
        private static bool _enableTransition = false;
        private bool _loadScene;
        private float _counter;
        #endregion

        #region Public accessors

        public static bool EnableTransition
        {
            get { return _enableTransition; }
            set { _enableTransition = value; }
        }
        public GameObject FreeModeExceededPanel { get { return _freeModeExceededPanel; } }
        public static AppletSelectorSceneManager Instance { get; private set; }
        #endregion

        #region MonoBehaviour methods

        private void Awake()
        {
            Instance = this;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            if (EnableTransition)
            {
                _loadTransition.SetActive(true);
                EnableTransition = false;
            }
            PremiumPopupCheck();
        }

        private void Update()
        {
            if (_loadScene)
            {
                // The counter is never reset, since the scene is replaced once the load happens.
                _counter += Time.deltaTime;
                if (_counter >= TIME_TO_LOAD_SCENE)
                {
                    LoadSceneSettings();
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The first call only sets _loadScene; every later call loads the scene. A second direct
        /// call before the two seconds are up therefore skips the wait.
        /// </summary>
        public void LoadSceneSettings()
        {
                if (_loadScene)
                {
                    SceneLoader.LoadScene("UI_AppletSelector_SettingsMenu");
                }
                else
                {
                    _loadScene = true;
                }
        }

        private void PremiumPopupCheck()
        {
            // A null subscription skips the popup, and so does a premium one.
            if (AccountData.Subscription != null && !AccountData.Subscription.IsPremium)
            {
                // The callback passed as the third argument loads the AppStartLoadingAllera scene
                // whenever the controller invokes it.
                _premiumPopupController.Show(PremiumPopupController.OriginalCallerType.ACTIVITY_SCROLL, null, () =>
                {
                    SceneLoader.LoadScene("AppStartLoadingAllera");
                });
            }
        }
        
        #endregion
    }
}
