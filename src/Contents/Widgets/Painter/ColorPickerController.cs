/*
 * Links the colour swatches to the PainterWidget. Picking a colour highlights only the matching
 * swatch, sets the pen colour and toggles drawing. Closing clears the selection, stops drawing and
 * closes the widget's picker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Contents.Widgets.Painter
{
	public class ColorPickerController  : MonoBehaviour
	{
		#region INSPECTOR FIELDS

		[FormerlySerializedAs("_lineCreator")]
		[SerializeField] private PainterWidget _painterWidget;
		[SerializeField] private List<ColorPicker> _colorPickers;
		#endregion INSPECTOR FIELDS

		#region INTERNAL FIELDS

		private string _lastColor;

		#endregion INTERNAL FIELDS

		#region INTERNAL METHODS

		public void SetColor(string color)
		{
			// Tapping the same colour twice in a row turns drawing off and clears _lastColor, so a
			// third tap turns it on again. For example, red, red, red gives on, off, on.
			if (_lastColor == color)
			{
				_painterWidget.DrawEnabled = false;
			}
			else
			{
				_painterWidget.DrawEnabled = true;
			}

			if(_lastColor != color)
			{
				_lastColor = color;
			}
			else
			{
				_lastColor = null;
			}
		}

		public void CloseColorWidget()
		{
			_lastColor = null;
			_painterWidget.DrawEnabled = false;
			foreach (var colorPicker in _colorPickers)
			{
				colorPicker.ShowSelected(false);
			}
			_painterWidget.OnClickClose();
		}

		public void OnClickedColor(PainterWidget.ColorTypes colorType)
		{
			foreach (var colorPicker in _colorPickers)
			{
				colorPicker.ShowSelected(colorPicker.ColorType == colorType);
			}
			
			// The colour is passed as its enum name, which ChangePencilColor matches against its
			// lowercase case labels.
			SetColor(colorType.ToString());
			_painterWidget.ChangePencilColor(colorType.ToString());
		}

		#endregion INTERNAL METHODS
	}
}
