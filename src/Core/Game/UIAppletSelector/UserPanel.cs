/*
 * Shows one household user as a name and an avatar, picked by index from a sprite list set in the
 * inspector; the index is kept so the selector screen can reuse the same sprite as the profile
 * image.
 */
using TMPro;
using UnityEngine;


namespace Core.Game.UIAppletSelector
{
    using Core.Game.Entities.UserManagement;
    using Core.UI.UtilsUI;
    using UnityEngine.UI;

    public class UserPanel : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _nameField;
        [SerializeField] Image _image;
        [SerializeField] UnityEngine.Sprite[] _userImages;

        Core.Game.Entities.UserManagement.User _user;
        public Core.Game.Entities.UserManagement.User AttachedUser { get { return _user; } }
        /// <summary>
        /// Stays -1 until Set is called, so SelectedSprite needs Set to have run first.
        /// </summary>
        int _currentIndex = -1;
        public Sprite SelectedSprite { get { return _userImages[_currentIndex]; } }

        public void Set(User user, int index)
        {
            _user = user;
            _currentIndex = index;
            if (_user != null)
            {
                _nameField.text = _user.name;
            }

            // The index is used both as the user's position and as the avatar slot, so the sprite
            // list must be at least as long as the user list.
            _image.sprite = _userImages[index];
        }
    }
}
