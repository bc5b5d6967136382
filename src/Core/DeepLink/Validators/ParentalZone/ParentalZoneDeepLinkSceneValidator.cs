/*
 * Accepts any scene whose name is not in a fixed blacklist, compared by exact, case-sensitive
 * string match.
 */
using System.Collections.Generic;

namespace Core.DeepLink.Validators.ParentalZone
{
    using UnityEngine.SceneManagement;

    public class ParentalZoneDeepLinkSceneValidator : ISceneValidable
    {
        /// <summary>
        /// Includes the settings scene the action loads, so the action does not run again there.
        /// </summary>
        private readonly List<string> blackListScenes = new List<string>()
        {
            "Allera_Login", "AppStartLoadingAllera", "Intermidiate_Landscape", "AssetPreLoader",
            "UI_AppletSelector_SettingsMenu", "ErrorScene"
        };

        public bool IsValidScene(Scene scene)
        {
            return !blackListScenes.Contains(scene.name);
        }
    }
}
