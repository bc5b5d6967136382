using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Contents.Motors
{
    /// <summary>
    /// Cell prefab component. Value is a free slot that this class never reads or writes.
    /// </summary>
    public class TableCell : MonoBehaviour
    {
        /// <summary>
        /// Texto de la celda
        /// </summary>
        public string Text
        {
            get => _text.text;
            set => _text.text = value;
        }

        /// <summary>
        /// Componente de texto
        /// </summary>
        public TextMeshProUGUI TextComponent
        {
            get => _text;
            set => _text = value;
        }

        /// <summary>
        /// Componente de imagen
        /// </summary>
        public Image ImageComponent => _image;

        /// <summary>
        /// Valor de la celda
        /// </summary>
        public int Value { get; set; }

        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Image _image;
    }

}
