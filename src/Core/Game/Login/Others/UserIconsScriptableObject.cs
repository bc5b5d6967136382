/*
 * Asset holding sprite and background color arrays for user icons, created from the
 * ScriptableObjects/Login/UserIcons entry of Unity's Create menu and exposed through getter-only
 * properties.
 */
using UnityEngine;

namespace Core.Game.Login.Others
{
    [CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Login/UserIcons", order = 1)]
    public class UserIconsScriptableObject : ScriptableObject
    {
        public Sprite[] UserIcons => _userIcons;
        public Color[] IconBackgroundColors => _iconBackgroundColors;

        [SerializeField] private Sprite[] _userIcons;
        [SerializeField] private Color[] _iconBackgroundColors;
    }
}
