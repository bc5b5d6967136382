using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors
{
    /// <summary>
    /// Una variacion que permite medir la longitud, comparar imagenes o preguntar sobre el valor de una imagen
    /// </summary>
    public class LongitudeMeasurer : MonoBehaviour
    {

        [SerializeField] private Image _image;
        [SerializeField] private GameObject _horizontalLine;
        [SerializeField] private GameObject _verticalLine;
        [SerializeField] private TextMeshProUGUI _horizontalMeasure;
        [SerializeField] private TextMeshProUGUI _verticalMeasure;

        /// <summary>
        /// Coloca la imagen y sus medidas entre otros parámetros en base a su orientación
        /// </summary>
        /// <param name="sprite">La imagen a comparar</param>
        /// <param name="vertical">La orientacion de la imnagen y el objeto de medida</param>
        /// <param name="measureText">El texto de la medida a realizar</param>
        public void SetMeasurer(Sprite sprite, bool vertical, string measureText)
        {
            HideAllObjects();

            _image.gameObject.SetActive(true);
            _image.sprite = sprite;

            if (vertical)
            {
                _verticalMeasure.gameObject.SetActive(true);
                _verticalMeasure.text = measureText;
                _verticalLine.SetActive(true);
            }
            else
            {
                _horizontalMeasure.gameObject.SetActive(true);
                _horizontalMeasure.text = measureText;
                _horizontalLine.SetActive(true);
            }
        }

        /// <summary>
        /// Oculta todos los objetos necesarios y restablece sus valores por default
        /// </summary>
        public void HideAllObjects()
        {
            _image.gameObject.SetActive(false);
            // The sprite is cleared, so a hidden measurer keeps no reference to the last image.
            _image.sprite = null;

            _horizontalLine.SetActive(false);
            _verticalLine.SetActive(false);

            _verticalMeasure.gameObject.SetActive(false);
            _horizontalMeasure.gameObject.SetActive(false);
        }
    }
}
