/*
 * Each SwitchSprite call flips a shared flag and recolors every listed Image together. Despite the
 * field names these are colors, and the first call, which makes the flag true, applies the off
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonColorToggleSwitch : MonoBehaviour
{
    private bool _toggle;

    [SerializeField] private buttonImages[] _buttons;

    [System.Serializable]
    private struct buttonImages
    {
        public Image _buttonImage;

        public Color _toggleOnSprite;
        public Color _toggleOffSprite;
    }

    public void SwitchSprite()
    {
        _toggle = !_toggle;
        for(int i=0; i<_buttons.Length; i++)
        {
            _buttons[i]._buttonImage.color = _toggle ? _buttons[i]._toggleOffSprite : _buttons[i]._toggleOnSprite;
        }
    }
}
