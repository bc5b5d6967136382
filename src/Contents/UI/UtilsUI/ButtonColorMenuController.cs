/*
 * Colors a row of menu buttons, marking a chosen one with its on color and the others with an off
 * color. Each ButtonState chooses its own off color. By default it uses the shared
 * _toggleOffColor. When _specialToggleOffColor is set, it uses the entry of _toggleOffColors at
 * _toggleOffColorID, which must be a valid index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.UI.UtilsUI
{
    public class ButtonColorMenuController : MonoBehaviour
    {
        [SerializeField] private bool _toggleColor = true;
        [SerializeField] Color _toggleOffColor;
        [SerializeField] Color[] _toggleOffColors;
        [SerializeField] ButtonState[] _menuButtonsImages;

        [System.Serializable] 
        public struct ButtonState
        {
            public Image buttonImage;
            public Color toggleOn;
            public bool _specialToggleOffColor;
            public int _toggleOffColorID;
        }

        public void MenuSetToggleColor(int colorID)
        {
            for (int i = 0; i < _menuButtonsImages.Length; i++)
            {

                // The chosen button toggles: off becomes on, and on becomes off again only when
                // _toggleColor is set; otherwise a second click leaves it on. For example,
                // clicking button 2 twice with _toggleColor true leaves every button off.
                if (colorID == i) 
                {
                    if (_menuButtonsImages[i].buttonImage.color != _menuButtonsImages[i].toggleOn) {

                        _menuButtonsImages[i].buttonImage.color = _menuButtonsImages[i].toggleOn;

                    } else if (_toggleColor) {

                        if (!_menuButtonsImages[i]._specialToggleOffColor) {
                            _menuButtonsImages[i].buttonImage.color = _toggleOffColor;
                        } else {
                            _menuButtonsImages[i].buttonImage.color = _toggleOffColors[_menuButtonsImages[i]._toggleOffColorID]; 
                        }   
                    }
                }

                else
                {
                    if (!_menuButtonsImages[i]._specialToggleOffColor)
                    {
                        _menuButtonsImages[i].buttonImage.color = _toggleOffColor;
                    }
                    else
                    {
                        _menuButtonsImages[i].buttonImage.color = _toggleOffColors[_menuButtonsImages[i]._toggleOffColorID];
                    }
                }
            }
        }

        public void AutomaticColorSwipe(int id)
        {
            // Does nothing when this button already shows its on color. Otherwise it resets every
            // button to its off color and then lights this one, so this method never turns a
            // button off.
            if (_menuButtonsImages[id].buttonImage.color != _menuButtonsImages[id].toggleOn)
            {
                for (int i = 0; i < _menuButtonsImages.Length; i++)
                {
                    if (!_menuButtonsImages[i]._specialToggleOffColor)
                    {
                        _menuButtonsImages[i].buttonImage.color = _toggleOffColor;
                    }
                    else
                    {
                        _menuButtonsImages[i].buttonImage.color = _toggleOffColors[_menuButtonsImages[i]._toggleOffColorID];
                    }
                }
                _menuButtonsImages[id].buttonImage.color = _menuButtonsImages[id].toggleOn;
            }
        }

        /// <summary>
        /// Resets every button, including the last chosen one, to its off color.
        /// </summary>
        public void TurnAllTogglesColorOff()
        {
            for (int i = 0; i < _menuButtonsImages.Length; i++)
            {
                if (!_menuButtonsImages[i]._specialToggleOffColor)
                {
                    _menuButtonsImages[i].buttonImage.color = _toggleOffColor;
                }
                else
                {
                    _menuButtonsImages[i].buttonImage.color = _toggleOffColors[_menuButtonsImages[i]._toggleOffColorID];
                }
            }
        }
    }
}
