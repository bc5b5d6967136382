/*
 * Wraps a weight's TextMeshPro label and image so that Balance can set its text, colour and font
 * size and switch off auto-sizing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Contents.Motors.Motor2
{
    public class Weight : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _image;
        public string Text
        {
            get => _text.text;
            set => _text.text = value;
        }
        public Image Image => _image;
        public float FontSize
        {
            get => _text.fontSize;
            set => _text.fontSize = value;
        }
        public TextMeshProUGUI TextMeshPro => _text;
    }
}
