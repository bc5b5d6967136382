/*
 * Builds a row or column of labeled copies of one sprite under a grid layout, each stretched to a
 * different length, and returns the label of the longest or shortest. GenerateImages first clears
 * earlier copies and picks the sprite, prefab and grid constraint from the comparison type. It
 * then builds evenly spaced lengths and notes the extreme value before shuffling. Finally it
 * instantiates and sizes each copy and matches the noted value to find its label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.Motors
{
    /// <summary>
    /// Una variación que permite comparar las longitudes, alturas o anchuras de ciertas imágenes
    /// </summary>
    public class SliceImageComparer : MonoBehaviour
    {
        /// <summary>
        /// Tipos de medida
        /// </summary>
        public enum ComparisionType
        {
            Horizontal,
            Vertical,
            Amplitude
        }

        [SerializeField] private GameObject _verticleSliceImagePrefab;
        [SerializeField] private GameObject _horizontalSliceImagePrefab;
        [SerializeField] private GameObject _rotatedHorizontalSliceImagePrefab;

        [SerializeField] private Sprite[] _verticalSliceImages;
        [SerializeField] private Sprite[] _horitzonalSliceImages;
        [SerializeField] private Sprite[] _rotatedHorizontalSliceImages;

        [SerializeField] private Sprite[] _amplitudeSliceImages;

        [SerializeField] private GridLayoutGroup _gridLayout;

        /// <summary>
        /// Genera todas la imágenes a comparar con las referencias
        /// </summary>
        /// <param name="totalImages">Cantidad de imágenes</param>
        /// <param name="comparision">Tipo de comparación</param>
        /// <param name="highest">El mayor o el menor</param>
        /// <param name="startingLength">Tamaño inicial</param>
        /// <param name="lengthMultiplier">Multiplicador de tamaño</param>
        /// <returns>El resultado</returns>
        public string GenerateImages(int totalImages, ComparisionType comparision, bool highest, int startingLength = 100, float lengthMultiplier = 50f)
        {
            // Destroy only removes the old copies at the end of the frame, so they still sit under
            // the grid while the new ones are added.
            DestroyImages();

            GameObject imagePreafab = null;
            Image image = null;
            Sprite sprite = null;
            var lengths = new int[totalImages];
            string result = "";
            bool usingWidth;

            switch (comparision)
            {
                case ComparisionType.Horizontal:
                    // Horizontal picks between the rotated and the plain sprite sets at random.
                    usingWidth = Random.value > 0.5f ? true : false;

                    sprite = usingWidth ? _rotatedHorizontalSliceImages[Random.Range(0, _rotatedHorizontalSliceImages.Length)] :
                                          _horitzonalSliceImages[Random.Range(0, _horitzonalSliceImages.Length)];

                    imagePreafab = usingWidth ? _rotatedHorizontalSliceImagePrefab : _horizontalSliceImagePrefab;
                    _gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    break;

                case ComparisionType.Vertical:
                    usingWidth = true;

                    sprite = _verticalSliceImages[Random.Range(0, _verticalSliceImages.Length)];

                    imagePreafab = _verticleSliceImagePrefab;
                    _gridLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                    break;

                case ComparisionType.Amplitude:
                    usingWidth = false;

                    sprite = _amplitudeSliceImages[Random.Range(0, _amplitudeSliceImages.Length)];

                    imagePreafab = _horizontalSliceImagePrefab;
                    _gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                    break;

                default:
                    // Any value outside the three named ones falls back to the Horizontal setup.
                    goto case ComparisionType.Horizontal;
            }

            for (int i = 0; i < totalImages; i++)
            {
                // Lengths rise by lengthMultiplier, starting from startingLength +
                // lengthMultiplier: 3 images with 100 and 50 give 150, 200 and 250. The int cast
                // drops fractions, so 100 + 1 * 33.5 gives 133.
                lengths[i] = (int)(startingLength + (((i + 1) * lengthMultiplier)));
            }

            // The array is still ascending here, so the last entry is the longest and the first is
            // the shortest. totalImages must be at least 1, or this index throws.
            var biggest = highest ? lengths[lengths.Length - 1] : lengths[0];

            var index = 0;
            var currentValue = 0;

            for (int j = 0; j < lengths.Length; j++)
            {
                // Each position is swapped with a random position anywhere in the array, so the
                // order changes but the set of values stays the same.
                index = Random.Range(0, lengths.Length);

                currentValue = lengths[index];
                lengths[index] = lengths[j];
                lengths[j] = currentValue;
            }

            for (int i = 0; i < totalImages; i++)
            {
                var imageObject = Instantiate(imagePreafab, imagePreafab.transform.localPosition, Quaternion.identity, _gridLayout.transform);

                image = imageObject.GetComponentInChildren<Image>();

                image.sprite = sprite;
                // With usingWidth true the length replaces the height and the width comes from the
                // prefab. With false the length replaces the width instead.
                image.rectTransform.sizeDelta = new Vector2(usingWidth ? image.rectTransform.sizeDelta.x : lengths[i],
                                                            usingWidth ? lengths[i] : image.rectTransform.sizeDelta.y);
                imageObject.GetComponentInChildren<TextMeshProUGUI>().text = UtilFunctions.AlphabetLetterByNumber(i + 1).ToString();

                // Lengths are distinct when each step of lengthMultiplier survives the int cast,
                // so only one image matches. If all lengths are equal, as with a multiplier of 0,
                // each image matches and the last label wins.
                if (biggest == lengths[i])
                {
                    result = UtilFunctions.AlphabetLetterByNumber(i + 1).ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Elimina las imágenes generadas
        /// </summary>
        public void DestroyImages()
        {
            // Destroy waits for the end of the frame, so childCount and the child indexes stay
            // fixed while this loop runs.
            for (int i = 0; i < _gridLayout.transform.childCount; i++)
            {
                Destroy(_gridLayout.transform.GetChild(i).gameObject);
            }
        }

    }
}
