/*
 * Shows a result label at an anchored position; Init places it, sets its text and makes it fully
 * visible. The position and the text are written only when they differ from their current values.
 */
using TMPro;
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
	public class AMGridResult : MonoBehaviour 
	{
		[SerializeField]
		private RectTransform _thisRectTransform;

		[SerializeField]
		private TextMeshProUGUI _resultText;
		
		[SerializeField]
		private CanvasGroup _canvasGroup;
		
		public void Init(Vector2 position, string textToShow)
		{
			if(_thisRectTransform.anchoredPosition != position)
			{
				_thisRectTransform.anchoredPosition = position;
			}
			
			SetText(textToShow);
			_canvasGroup.alpha = 1.0f;
		}

		public void SetText(string text)
		{
			if(_resultText.text != text)
			{
				_resultText.text = text;
			}
		}
	}
}
