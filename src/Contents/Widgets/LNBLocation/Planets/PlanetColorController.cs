/*
 * Gives a planet a random look once, in Start: a random pattern sprite and bright random colours
 * for the circle, pattern and clouds layers. The shadow image is exposed but left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.LNBLocation.Planets
{
	public class PlanetColorController : MonoBehaviour
	{
		[SerializeField] private Image _circleImage;
		[SerializeField] private Image _patternImage;
		[SerializeField] private Image _cloudsImage;
		[SerializeField] private Image _shadowImage;

		[SerializeField] private Sprite[] _patterns;

		public Image CircleImage { get { return _circleImage; } }
		public Image PatternImage { get { return _patternImage; } }
		public Image CloudsImage { get { return _cloudsImage; } }
		public Image ShadowImage { get { return _shadowImage; } }

		private void Start()
		{
			// Saturation is fixed at 1 and value stays between 0.8 and 1, so the hue alone varies
			// and colours never come out grey or dark.
			_circleImage.color = Random.ColorHSV(0f, 1f, 1f, 1f, 0.8f, 1f);
			// The integer overload of Random.Range excludes the maximum, so any index from 0 to
			// Length - 1 can be chosen.
			_patternImage.sprite = _patterns[Random.Range(0, _patterns.Length)];
			_patternImage.color = Random.ColorHSV(0f, 1f, 1f, 1f, 0.8f, 1f);
			// Alpha is kept between 0.4 and 0.6 so the clouds stay see-through.
			_cloudsImage.color = Random.ColorHSV(0f, 1f, 1f, 1f, 0.8f, 1f, 0.4f, 0.6f);
		}
	}
}
