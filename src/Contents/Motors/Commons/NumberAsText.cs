using Utils;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Contents.Motors.Commons
{
	/// <summary>
	/// This class uses a text to represent a number in the world
	/// </summary>
	public class NumberAsText : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _text;

		private const float TEXT_OUTLINE = 0.2f;

		/// <summary>
		/// Endempotent method to set a number in text format
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public void SetRepresentation(float value)
		{
			_text.text = UtilFunctions.NumberToString(value);
			_text.outlineWidth = TEXT_OUTLINE;
		}
	}
}
