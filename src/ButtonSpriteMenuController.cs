/*
 * Drives a group of menu button Images as exclusive toggles. A button shows its own on sprite when
 * selected; otherwise it shows an off sprite, which is either the shared _toggleOffSprite or, per
 * button, an entry of _toggleOffSprites. MenuSetToggleSprite treats the id as a click that can
 * also switch an already lit button off. AutomaticSpriteSwipe lights a button only if it is not
 * already lit. TurnAllTogglesOff resets every button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSpriteMenuController : MonoBehaviour
{
    [SerializeField] private Sprite _toggleOffSprite;
    [SerializeField] private bool _toggleColor = true;
    [SerializeField] private Sprite[] _toggleOffSprites;
    [SerializeField] private _buttonState[] _menuButtonsImages;
    private Image _buttonImageOnToggle;
    /// <summary>
    /// _toggleOffSpriteID indexes _toggleOffSprites and is read only when _specialToggleOffSprite
    /// is true, so it must be in range for those buttons.
    /// </summary>
    [System.Serializable]
    public struct _buttonState
    {
        public Image _buttonImage;
        public Sprite _toggleOn;
        public bool _specialToggleOffSprite;
        public int _toggleOffSpriteID;
    }

    /// <summary>
    /// The id is compared against array positions; an id outside 0..Length-1 matches no button and
    /// turns every button off.
    /// </summary>
    public void MenuSetToggleSprite(int _spriteID)
    {
        for(int i=0; i< _menuButtonsImages.Length; i++)
        {
            if (_spriteID == i)
            {
                // A button not showing its on sprite is lit. One already lit is switched off only
                // when _toggleColor is set; otherwise it stays lit.
                if(_menuButtonsImages[i]._buttonImage.sprite != _menuButtonsImages[i]._toggleOn)
                {
                    _menuButtonsImages[i]._buttonImage.sprite = _menuButtonsImages[i]._toggleOn;
                }
                else if (_toggleColor && _menuButtonsImages[i]._buttonImage.sprite == _menuButtonsImages[i]._toggleOn)
                {
                    if (!_menuButtonsImages[i]._specialToggleOffSprite)
                    {
                        _menuButtonsImages[i]._buttonImage.sprite = _toggleOffSprite;
                    } else
                    {
                        _menuButtonsImages[i]._buttonImage.sprite = _toggleOffSprites[_menuButtonsImages[i]._toggleOffSpriteID];
                    }                   
                }
            }
            else
            {
                // Every button other than the clicked one shows its off sprite, so at most one
                // stays lit.
                if (!_menuButtonsImages[i]._specialToggleOffSprite)
                {
                    _menuButtonsImages[i]._buttonImage.sprite = _toggleOffSprite;
                } else
                {
                    _menuButtonsImages[i]._buttonImage.sprite = _toggleOffSprites[_menuButtonsImages[i]._toggleOffSpriteID];
                }
            }
        }
    }
    public void AutomaticSpriteSwipe(int id)
    {
        // If the target is already lit nothing changes. Otherwise all buttons are cleared first
        // and the target is lit afterwards, so it ends as the only lit one.
        if (_menuButtonsImages[id]._buttonImage.sprite != _menuButtonsImages[id]._toggleOn)
        {
            for (int i = 0; i < _menuButtonsImages.Length; i++)
            {
                if (!_menuButtonsImages[i]._specialToggleOffSprite)
                {
                    _menuButtonsImages[i]._buttonImage.sprite = _toggleOffSprite;
                }
                else
                {
                    _menuButtonsImages[i]._buttonImage.sprite = _toggleOffSprites[_menuButtonsImages[i]._toggleOffSpriteID];
                }
            }
            _menuButtonsImages[id]._buttonImage.sprite = _menuButtonsImages[id]._toggleOn;
        }
    }

    public void TurnAllTogglesOff()
    {
        for (int i = 0; i < _menuButtonsImages.Length; i++)
        {
            if (!_menuButtonsImages[i]._specialToggleOffSprite)
            {
                _menuButtonsImages[i]._buttonImage.sprite = _toggleOffSprite;
            }
            else
            {
                _menuButtonsImages[i]._buttonImage.sprite = _toggleOffSprites[_menuButtonsImages[i]._toggleOffSpriteID];
            }
        }
    }
}
