/*
 * Fills a SquareRoot display and a result label; Init shows Base raised to Exponent in the display
 * and Base as the result, so base 3 with exponent 2 shows 9 and 3.
 */
using UnityEngine;
using TMPro;

namespace Contents.Motors.Commons
{
	public class SquareRootEquality : MonoBehaviour
	{
		[SerializeField] private SquareRoot _squareRoot;
		[SerializeField] private TextMeshProUGUI _resultText;

		public void Init(Exponent.ExponentParameters parameters)
		{
			_squareRoot.SetNumber(Mathf.Pow(parameters.Base, parameters.Exponent));
			_resultText.text = Utils.UtilFunctions.NumberToString(parameters.Base);
		}

		public void SetNumber(float number)
		{
			_squareRoot.SetNumber(number);
		}

		public void SetResult(float number)
		{
			_resultText.text = number.ToString();
		}

		public void ShowResult(bool show)
		{
			_resultText.gameObject.SetActive(show);
		}
	}
}
