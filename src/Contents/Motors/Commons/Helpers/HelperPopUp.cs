/*
 * Exposes a serialized TextMeshPro UI text field through a read-only property.
 */
using TMPro;
using UnityEngine;

namespace Contents.Motors.Commons.Helpers
{
	public class HelperPopUp : MonoBehaviour
	{
		[SerializeField]
		TextMeshProUGUI _text;

		public TextMeshProUGUI Text
		{
			get { return _text; }
		}
	}
}
