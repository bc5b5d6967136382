/*
 * Applies a colour array to the segment images in order and moves the question image onto the
 * chosen destination point.
 */
using UnityEngine;
using UnityEngine.UI;

public class Worm : MonoBehaviour
{
    [SerializeField] private Image[] _images;
    [SerializeField] private Transform[] _destinationPoints;
    [SerializeField] private Image _askImage;


    public void Set(Color32[] colors, int incognitIndex)
    {
        // Extra colours are skipped, and an index outside the points array leaves the question
        // image unchanged.
        for (int i = 0; i < colors.Length; i++)
        {
            if (i < _images.Length)
                _images[i].color = colors[i];
        }

        if (incognitIndex >= 0 && incognitIndex < _destinationPoints.Length)
        {
            _askImage.gameObject.SetActive(true);
            _askImage.transform.position = _destinationPoints[incognitIndex].position;
        }
    }
}
