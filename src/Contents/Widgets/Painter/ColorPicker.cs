/*
 * One colour swatch: a click reports its configured ColorTypes value to ColorPickerController, and
 * the controller switches its selection marker on or off.
 */
using UnityEngine;

namespace Contents.Widgets.Painter
{
    public class ColorPicker : MonoBehaviour
    {
        [SerializeField] private PainterWidget.ColorTypes _colorType;
        [SerializeField] private ColorPickerController _colorPickerController;
        [SerializeField] private GameObject _selectedGameObject;

        public PainterWidget.ColorTypes ColorType => _colorType;

        public void OnClick()
        {
            _colorPickerController.OnClickedColor(ColorType);
        }

        public void ShowSelected(bool isSelected)
        {
            _selectedGameObject.SetActive(isSelected);
        }
    }
}
