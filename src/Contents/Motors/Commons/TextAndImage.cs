using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Contents.Motors.Commons
{
	/// <summary>
	/// This class contains an image and a label for it.
	/// </summary>
	public class TextAndImage : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _text;
		[SerializeField] private Image _image;
		[SerializeField] private Outline _imageOutline;

		public TextMeshProUGUI Text { get => _text; }
		public Image Image { get => _image; }
		public Outline ImageOutline { get => _imageOutline; }
	}
}
