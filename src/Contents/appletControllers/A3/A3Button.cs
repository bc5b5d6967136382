/*
 * Holds the serialized text, image and correct flag of an answer button, and exposes them through
 * properties for other scripts to read, with the flag also writable.
 */
using TMPro;
using UnityEngine;

namespace Contents.AppletControllers.A3
{
    public class A3Button : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private UnityEngine.UI.Image _image;
        [SerializeField]
        private bool _correcte;

        public TextMeshProUGUI Text => _text;
        public UnityEngine.UI.Image ButtonImage => _image;
        public bool Correcte
        {
            get => _correcte;
            set => _correcte = value;
        }
        
    }
}
