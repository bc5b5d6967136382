using UnityEngine;

namespace Contents.AppletSelector
{
    /// <summary>
    /// The account settings scene's menu: shows one of its pages (0 news, 1 curriculum, 3 reports,
    /// 4 settings) and hides the others.
    /// </summary>
    public class AccountSettingsMenuController : MonoBehaviour
    {
        /// <summary>
        /// Set before the password step when the settings are opened to add a user.
        /// </summary>
        public static bool GoAddUser;

        [SerializeField]
        private GameObject[] _menus;
        [SerializeField]
        private GameObject _pageAddUser;

        /// <summary>
        /// Opened to add a user, the settings page shows its add-user page.
        /// </summary>
        private void Start()
        {
            if (GoAddUser)
            {
                GoAddUser = false;
                ActiveMenu(4);
                _pageAddUser.SetActive(true);
            }
        }

        public void ActiveMenu(int index)
        {
            for (int i = 0; i < _menus.Length; i++)
            {
                _menus[i].SetActive(i == index);
            }
        }
    }
}
