/*
 * Serializable request payload that pairs an account with the language to switch to.
 */
using Core.Game.Entities.Others;
using Core.Game.Entities.UserManagement;

namespace Contents.AppletSelector
{
    [System.Serializable]
    public struct SwitchLanguageRequestModel
    {
        public Account account;
        public Language language;
    }
}
