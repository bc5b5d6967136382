using UnityEngine;
using TMPro;
using static Definitions.General;

// this is the script that fills the Version text field in a canvas/textField, when the scene starts
namespace Utils
{
	public class ApplicationVersionTextField : MonoBehaviour
	{

		[SerializeField]
		private TextMeshProUGUI _textField;
		// Start is called before the first frame update
		void Start()
		{
			if (_textField == null)
			{
				_textField = GetComponent<TextMeshProUGUI>();
			}

			if (_textField != null)
			{
				UpdateTextField();
			}
		}

		private void UpdateTextField()
		{
			// The text is "v" plus the version, followed by a host suffix: D always for
			// development, and P or L only in debug builds.
			_textField.text = "v" + Application.version;

			switch (RequestsController.GetHostStatus())
			{
				case TargetStatus.development:
					_textField.text += "D";
					break;
				case TargetStatus.production:
					if (Debug.isDebugBuild) _textField.text += "P";
					break;
				case TargetStatus.local:
					if (Debug.isDebugBuild) _textField.text += "L";
					break;
				default: break;
			}
		}
	}
}
