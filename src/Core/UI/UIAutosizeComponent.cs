/*
 * Wraps a TextMeshPro label and an outline image. Show and Hide toggle a serialized GameObject,
 * which need not be the object holding this component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Core.UI
{
	public class UIAutosizeComponent : MonoBehaviour
	{
		[SerializeField] GameObject _thisGameObject;
		[SerializeField] TextMeshProUGUI _text;
		public TextMeshProUGUI Text => _text;

		[SerializeField] Image _outlineImage;
		public Image OutlineImage => _outlineImage;

		public void Show() 
		{
			_thisGameObject.SetActive(true);
		}

		public void Hide() 
		{
			_thisGameObject.SetActive(false);
		}
	}
}
