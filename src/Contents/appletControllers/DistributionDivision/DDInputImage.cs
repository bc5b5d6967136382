/*
 * Wraps a serialized UI Image so callers can recolor it, restore the color captured by Init, and
 * toggle its visibility.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.DistributionDivision
{
	[Serializable]
	public class DDInputImage
	{
		[SerializeField] private Image _image;

		private Color _lastColor;
		private Color _defaultColor;

		public Color Color => _image.color;

		public void Init() => _defaultColor = _image.color;
		public bool Enabled { get => _image.enabled; set => _image.enabled = value; }

		public void ApplyColor( Color color )
		{
			// _lastColor starts as transparent black, so a first ApplyColor of that color is
			// skipped; Init must run before ColorToDefault.
			if ( color == _lastColor )
				return;
			
			_image.color = _lastColor = color;
		}

		public void ColorToDefault() => ApplyColor( _defaultColor );
	}
}
