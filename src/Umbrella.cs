/*
 * Colours this object's images from a colour array and moves the question image onto one of the
 * marked positions.
 */
using UnityEngine;
using UnityEngine.UI;

public class Umbrella : MonoBehaviour
{
    [SerializeField] private Image[] _images;
    [SerializeField] private Transform[] _askPositions;
    [SerializeField] private Image _askImage;


    public void Set(Color32[] colors, int incognitIndex)
    {
        // Colours beyond the image count are ignored, and an out-of-range index leaves the
        // question image as it was.
        for (var i = 0; i < colors.Length; i++)
        {
            if (i < _images.Length)
                _images[i].color = colors[i];
        }

        if (incognitIndex >= 0 && incognitIndex < _askPositions.Length)
        {
            _askImage.gameObject.SetActive(true);
            _askImage.transform.position = _askPositions[incognitIndex].position;
        }
    }
}
