/*
 * Keeps a piece's rotation and color and pushes them onto its RectTransform and child Images, so a
 * piece can be set up from explicit values or copied from another piece. Two pieces count as
 * equal, through == or Equals, when their serialized shape type, rotation and color all match,
 * even if they are different objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.RandomTetrisShape
{
    public class RandomTetrisShape : MonoBehaviour
    {
        public enum ShapeType
        {
            Shape00 = 0,
            Shape01 = 1,
            Shape02 = 2,
            Shape03 = 3,
            Shape04 = 4,
            Shape05 = 5,
            Shape06 = 6,
            Shape07 = 7,
            Shape08 = 8,
            Shape09 = 9,
            Shape10 = 10
        }
        
        [SerializeField] private ShapeType _shapeType;
        public  ShapeType TetrisShapeType  =>  _shapeType;

        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private Image[] _images;

        private int _imageRotation;
        public int ImageRotation => _imageRotation;

        /// <summary>
        /// Stays at the default Color until an Init overload sets it; SetRotation alone never
        /// touches it.
        /// </summary>
        private Color _imageColor;

        public void Init(int rotation, Color color)
        {
            SetRotation(rotation);

            _imageColor = color;
            ApplyColor();
        }

        /// <summary>
        /// Copies only rotation and color from the given piece; this piece keeps its own serialized
        /// shape type, so the two compare equal only if their types already matched.
        /// </summary>
        public void Init(RandomTetrisShape randomTetrisShape)
        {
            SetRotation(randomTetrisShape._imageRotation);
            
            _imageColor = randomTetrisShape._imageColor;
            ApplyColor();
        }

        public void SetRotation(int rotation)
        {
            _imageRotation = rotation;
            ApplyRotation();
        }

        // Operator Comparison
        public static bool operator ==(RandomTetrisShape randomTetrisShape1, RandomTetrisShape randomTetrisShape2)
        {
            // Also covers both operands being null, which counts as equal.
            if (ReferenceEquals(randomTetrisShape1, randomTetrisShape2)) return true;
            if (ReferenceEquals(randomTetrisShape1, null) || ReferenceEquals(randomTetrisShape2, null)) return false;
            return randomTetrisShape1._shapeType == randomTetrisShape2._shapeType && 
                   randomTetrisShape1._imageRotation == randomTetrisShape2._imageRotation && 
                   randomTetrisShape1._imageColor == randomTetrisShape2._imageColor;
        }
        
        public static bool operator !=(RandomTetrisShape randomTetrisShape1, RandomTetrisShape randomTetrisShape2)
        {
            return !(randomTetrisShape1 == randomTetrisShape2);
        }

        private void ApplyRotation()
        {
            // Sets the world rotation around the z axis in degrees, with x and y zeroed; for
            // example SetRotation(90) yields eulerAngles (0, 0, 90).
            _rectTransform.eulerAngles = new Vector3(0, 0, _imageRotation);
        }

        private void ApplyColor()
        {
            // Gives every Image the same color; an empty array leaves nothing changed.
            for (int i = 0; i < _images.Length; i++)
            {
                _images[i].color = _imageColor;
            }
        }

        public override bool Equals(object other)
        {
            // A null or non-piece argument becomes null here and yields false.
            RandomTetrisShape otherShape = other as RandomTetrisShape;
            if (ReferenceEquals(otherShape, null)) return false;
            return otherShape._shapeType == this._shapeType && 
                   otherShape._imageRotation == this._imageRotation && 
                   otherShape._imageColor == this._imageColor;
        }
    }
}
