/*
 * Two-state button look: setting State recolours both the icon and the text, using one colour pair
 * for the active state and another for the default state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Settings
{
	public class SelectableButton : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _textField;
		[SerializeField] private Image _iconImage;
		
		/// <summary>
		/// Declared readonly rather than const because Color32 values cannot be constants.
		/// </summary>
		private readonly Color32 DEFAULT_IMAGE_COLOR = Color.white;
		private readonly Color32 ACTIVE_IMAGE_COLOR = new Color32(94, 216, 116, 255);
		
		private readonly Color32 DEFAULT_TEXT_COLOR = new Color32(199, 199, 199, 255);
		private readonly Color32 ACTIVE_TEXT_COLOR = Color.white;

		public enum StateType 
		{
			defaultState,
			activeState
		}

		private StateType _currentState;

		public StateType State
		{
			get => _currentState;
			set
			{
				_currentState = value;

				if (_currentState == StateType.activeState)
				{
					_iconImage.color = ACTIVE_IMAGE_COLOR;
					_textField.color = ACTIVE_TEXT_COLOR;
				}
				else
				{
					_iconImage.color = DEFAULT_IMAGE_COLOR;
					_textField.color = DEFAULT_TEXT_COLOR;
				}
			}
		}
		
		void Awake()
		{
			// Sets the state through the property so the default colours are applied before any
			// caller changes it.
			State = StateType.defaultState;
		}
	}
}
