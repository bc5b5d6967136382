/*
 * Draws a fraction as a ring of separated pie slices cut from one randomly chosen sprite. Each
 * slice is a radially filled clone of a hidden template image, rotated into place and pushed
 * outward. The first numerator slices are white and the rest grey. There is no separate fill step,
 * because colouring happens while the slices are drawn.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.SlicedObjects
{
	public class SlicedImage : SlicedObject
	{
		const float DEFAULT_THRESHOLD = 8;

		[SerializeField]
		private RectTransform _parentTransform;		
		[SerializeField]
		private Image _sliceImage;

		[SerializeField]
		private Sprite[] _sliceSprites;

		protected override void SetDivisions()
		{
			DrawSlices(_denominator, DEFAULT_THRESHOLD);
		}

		protected override void SetSize()
		{
			_parentTransform.sizeDelta = new Vector2(_size, _size);
		}

		/// <summary>
		/// Runs after SetSize, so the parent size read below is already _size by _size.
		/// </summary>
		void DrawSlices(float divisions, float separationThreshold = DEFAULT_THRESHOLD)
		{
			RectTransform parent = _parentTransform;
			Image child = _sliceImage;

			parent.transform.localScale = child.transform.localScale = Vector3.one;

			child.gameObject.SetActive(true);

			child.sprite = _sliceSprites[Random.Range(0, _sliceSprites.Length)];
			child.type = Image.Type.Filled;
			child.fillMethod =Image.FillMethod.Radial360;
			child.fillAmount = 1 / divisions;

			float parentWidth = parent.sizeDelta.x;
			float parentHeight = parent.sizeDelta.y;

			float currentRotation;
			float fillAmount = child.fillAmount;
		
			for (int i = 0; i < divisions; i++)
			{
				currentRotation = fillAmount * i;

				// i > numerator - 1 means i >= numerator, so numerator 3 of 5 makes slices 0 to 2
				// white and slices 3 and 4 grey. The colour is set on the template before cloning,
				// so each clone keeps it.
				if (i > _numerator - 1)
				{
					child.color = Color.grey;
				}
				else
				{
					child.color = Color.white;
				}

				RectTransform rectTransform = child.gameObject.InstantiateAndGet<RectTransform>(parent.transform);
				rectTransform.sizeDelta = new Vector2(parentWidth, parentHeight);

				rectTransform.anchorMax = rectTransform.anchorMin = rectTransform.pivot = Vector2.one * 0.5f;

				// Rotates each slice clockwise by i / divisions of a full turn.
				rectTransform.localEulerAngles = Vector3.back * currentRotation * 360;
				
				// Offsets each slice by separationThreshold along the angle -(π·f + 2π·i·f), that
				// is half a slice plus i slices. With f 0.25 and threshold 8, slice 0 goes to
				// about (-5.66, -5.66) and slice 1 to about (-5.66, 5.66).
				rectTransform.anchoredPosition =
				new Vector2()
				{
					x = Mathf.Sin(Mathf.PI * (-fillAmount) + i * fillAmount * 2 * Mathf.PI * (-1)),
					y = Mathf.Cos(Mathf.PI * (-fillAmount) + i * fillAmount * 2 * Mathf.PI * (-1)) * -1
				} * separationThreshold;
			}

			child.gameObject.SetActive(false);
		}
	}
}
