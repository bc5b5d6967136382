/*
 * Drives one answer option in a help prompt. Clicking it checks a serialized correct flag, tints
 * the image green or red and disables the button. A correct pick asks the shared A65Controller to
 * close the help, while a wrong pick hides the option after half a second. Reactivating the object
 * restores its original tint and re-enables the button.
 */
using System.Collections;
using Contents.AppletControllers.A65;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.LNBLocation.HelpComponenets
{
	public class HelpButtons : MonoBehaviour
	{
		#region ATTRIBUTES

		[Header("--- ATTRIBUTES ---")]
		[SerializeField] private bool _correct;
		[SerializeField] private TextMeshProUGUI _text;
		[SerializeField] private Image _image;
		[SerializeField] private Button _button;
	
		[Header("--- REFERENCES ---")]
		[SerializeField] private A65Controller _a65Controller;
	
		private Color _initialColor;
		#endregion

		#region ACCESSORS
	
		/// <summary>
		/// Access and sets the values of the attribute correct
		/// </summary>
		public bool Correct
		{
			get => _correct;
			set => _correct = value;
		}
		
		public TextMeshProUGUI Text
		{
			get => _text;
			set => _text = value;
		}
		public Image Image => _image;
		
		public Button Button => _button;
	
		#endregion
		
		#region CUSTOM METHODS
		public void CheckCorrectHelpAnswer()
		{
			if (_correct)
			{
				_image.color = Color.green;
				_button.enabled = false;
				_a65Controller.CloseHelp();
			}
			else
			{
				_image.color = Color.red;
				_button.enabled = false;
				StartCoroutine(WaitToDisable());
			}
		}
		#endregion
	
		#region COROUTINES
		private IEnumerator WaitToDisable()
		{
			yield return new WaitForSeconds(.5f);
			this.gameObject.SetActive(false);
		}
		#endregion
		
		#region CANONICAL METHODS

		/// <summary>
		/// Awake runs before the first OnEnable, so the original tint is captured before OnEnable
		/// ever writes it back.
		/// </summary>
		private void Awake()
		{
			_initialColor = _image.color;
		}


		private void OnEnable()
		{
			_image.color = _initialColor;
			_button.enabled = true;
		}

		#endregion
	}
}
