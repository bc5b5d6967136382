/*
 * Alternates a set of button Images between their on and off sprites. The first SwitchSprite call
 * applies every on sprite, the next every off sprite, and so on. _toggle records which set was
 * applied last; it starts false, so the buttons are assumed to begin in their off state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSpriteToggleSwitch : MonoBehaviour
{
    private bool _toggle;

    [SerializeField] private buttonImages[] _buttons;

    [System.Serializable]
    private struct buttonImages
    {
        public Image _buttonImage;

        public Sprite _toggleOnSprite;
        public Sprite _toggleOffSprite;
    }

    public void SwitchSprite()
    {
        // The sprites are applied before the flag is updated, and both branches cover every entry
        // of _buttons.
        if(!_toggle)
        {
            ToggleOn();
            _toggle = true;
        }
        else
        {
            ToggleOff();
            _toggle = false;
        }
    }

    private void ToggleOn()
    {
        for (int i = 0; i < _buttons.Length; i++)
        {
            _buttons[i]._buttonImage.sprite = _buttons[i]._toggleOnSprite;
        }
    }

    private void ToggleOff()
    {
        for (int i = 0; i < _buttons.Length; i++)
        {
            _buttons[i]._buttonImage.sprite = _buttons[i]._toggleOffSprite;
        }
    }
}
