/*
 * Shows a point as a filled image with an outline, in one of three states: opaque with outline,
 * fading to 41% alpha without outline, or fully transparent. Setting PointColor stores both copies
 * of the color and returns the point to opaque.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
	public class RectangularModelGeneratorPoint : MonoBehaviour
	{
		[SerializeField] private Image _background;
		[SerializeField] private Image _outline;

		private Color _pointColor;
		private Color _pointsemiTransparentColor;

		private const float SEMITRANSPARENCY = 0.41f;
		private const float LERP_SPEED = 40;

		public enum TransparencyType
		{
			none,
			semi,
			total
		}

		public Color PointColor
		{
			set
			{
				_pointColor = _background.color = value;
				_pointsemiTransparentColor = _pointColor;
				_pointsemiTransparentColor.a = SEMITRANSPARENCY;
				SetTransparency(TransparencyType.none);
			}
		}

		public void SetTransparency(TransparencyType transparency)
		{
			// Stops any running fade, so it cannot overwrite the new state.
			StopAllCoroutines();
			switch (transparency)
			{
				case TransparencyType.none:
					_background.color = _pointColor;
					_outline.enabled = true;
					break;
				case TransparencyType.semi:
					_outline.enabled = false;
					StartCoroutine(SetPointVisible());
					break;
				case TransparencyType.total:
					_background.color = Vector4.zero;
					_outline.enabled = false;
					break;
			}
		}

		IEnumerator SetPointVisible()
		{
			float elapsedTime = 0f;

			while (_background.color != _pointsemiTransparentColor)
			{
				// The lerp factor is elapsed seconds / 40, so each frame moves the color a small
				// but growing share of the remaining gap; the loop ends once the color compares
				// equal to the target.
				_background.color = Color.Lerp(_background.color, _pointsemiTransparentColor, elapsedTime / LERP_SPEED);
				elapsedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
