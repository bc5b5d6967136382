/*
 * Loads Unity scenes by name through SceneManager after running a premium-subscription check when
 * a home account enters CityBuilder. Synchronous loads are also appended to a static navigation
 * list that LastScene reads, while async loads are logged but not recorded there.
 */
using System.Collections.Generic;
using Core.Game.Data;
using Core.IAP;
using Core.IAP.ProductValidators;
using UnityEngine.SceneManagement;

namespace Core.Others
{
    public class SceneLoader
    {
        // Navigation
        private static List<string> _scenesNavigation;

        //Vavegation
        public static string LastScene => _scenesNavigation[_scenesNavigation.Count - 2];

        public static void LoadScene(Scene scene)
        {
            LoadScene(scene.name);
        }

        /// <summary>
        /// The premium check runs before the load; the name is recorded after
        /// SceneManager.LoadScene returns, and the list is created on first use.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            CheckPremiumAccount(sceneName);
            CrashlyticsHelper.Log("Loading Scene: " + sceneName);
            SceneManager.LoadScene(sceneName);
            if (_scenesNavigation == null)
            {
                _scenesNavigation = new List<string>();
            }
            _scenesNavigation.Add(sceneName);
        }

        public static void LoadSceneAsync(string sceneName)
        {
            CheckPremiumAccount(sceneName);
            CrashlyticsHelper.Log("Loading Async Scene: " + sceneName);
            SceneManager.LoadSceneAsync(sceneName);
        }

        private static void CheckPremiumAccount(string sceneName)
        {
            // Only an exact, case-sensitive match on "CityBuilder" triggers the check.
            bool isMainScene = sceneName == "CityBuilder";
            if(AccountData.IsHomeAccount && isMainScene)
            {
                if (!JalleviaStoreManager.Instance.IsInitialized)
                {
                    JalleviaStoreManager.Instance.Initialize();
                }
                IPremiumValidator premiumValidator = new PremiumValidator();
                premiumValidator.ValidateExpiredDate();
            }
        }
    }
}
