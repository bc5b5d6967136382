/*
 * Executes a parental-zone deep link by loading the UI_AppletSelector_SettingsMenu scene by name.
 */
using Core.DeepLink.Actions.Interfaces;
using Core.Others;

namespace Core.DeepLink.Actions.ParentalZone
{
    public class ParentalZoneDeepLinkAction : IExecutable
    {
        public void Execute()
        {
            SceneLoader.LoadScene("UI_AppletSelector_SettingsMenu");
        }
    }
}
