/*
 * Label for one value on a numeric line; SetText overwrites its TextMeshPro text.
 */
using TMPro;
using UnityEngine;

namespace Contents.Motors.Commons.SimpleNumericLine
{
	public class NodeSimpleNumericLine : MonoBehaviour
	{
		#region SERIALIZED VARIABLES

		[SerializeField] protected TextMeshProUGUI _text;
		#endregion

		public void SetText(string newValue)
		{
			_text.text = newValue;
		}
	}
}
