/*
 * Writes a number into one text label using UtilFunctions.NumberToString formatting.
 */
using Utils;
using UnityEngine;
using TMPro;

namespace Contents.Motors.Commons
{
	public class SquareRoot : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _numberText;

		public void SetNumber(float number)
		{
			_numberText.text = UtilFunctions.NumberToString(number);
		}
	}
}
