using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MO.B24
{
    /// <summary>
    /// A cube drawn on a card, painted in one colour.
    /// </summary>
    public class PaintCube : MonoBehaviour
    {
        [SerializeField] private Image _image;

        public void SetImageColor(Color color)
        {
            if (_image == null)
                _image = GetComponent<Image>();
            _image.color = color;
        }
    }
}
