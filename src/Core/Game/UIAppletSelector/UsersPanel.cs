/*
 * Builds one user panel per user by cloning a template under the template's own parent, giving
 * each panel its list position as its avatar index. The selector controller then searches the
 * resulting array for the current user.
 */
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.Login;
using Core.Others;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Game.UIAppletSelector
{
    public class UsersPanel : MonoBehaviour
    {
        [SerializeField] UserPanel _userPanelTemplate;
        UserPanel[] _userPanels;
        public UserPanel[] UserPanels { get { return _userPanels; } set { _userPanels = value; } }
        public void SetUsers(List<Core.Game.Entities.UserManagement.User> users)
        {
            // The array is replaced on each call, but panels created by earlier calls are not
            // destroyed.
            _userPanels = new UserPanel[users.Count];
            for (int i = 0; i < users.Count; i++)
            {
                var panel = Instantiate(_userPanelTemplate, _userPanelTemplate.transform.parent);
                // Activated after cloning, since the template itself may be kept inactive in the
                // scene.
                panel.gameObject.SetActive(true);
                panel.Set(users[i], i);
                _userPanels[i] = panel;
            }
        }

    }
}
