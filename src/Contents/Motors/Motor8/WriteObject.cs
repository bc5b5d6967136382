/*
 * Wraps a text label and its RectTransform so callers can set text and rebuild that layout.
 */
using TMPro;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class WriteObject : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;

        [SerializeField] private RectTransform _rectTransform;

        public RectTransform RectTransform => _rectTransform;

        public void SetText(string textString) => _text.text = textString;
    }
}
