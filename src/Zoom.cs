/*
 * Tracks a zoom flag and offers three actions on it. ZoomSwipe flips the flag and plays the
 * zoom-in or zoom-out clip. ZoomButton scales an item to 0.65 while the flag is false and back to
 * 1 while it is true. SwipeSprite shows the zoom-less icon while false and the zoom-plus icon
 * while true. None calls another, so the order they are wired in decides what is shown.
 */
using UnityEngine.UI;
using UnityEngine;

public class Zoom : MonoBehaviour
{
    private bool _zoom;
    private float _zoomOutScale = 0.65f;
    public Image _image;
    [SerializeField] private Sprite _zoomPlus;
    [SerializeField] private Sprite _zoomLess;

    [SerializeField] private AudioClip _zoomInFX;
    [SerializeField] private AudioClip _zoomOutFX;

    public void ZoomButton(GameObject item)
    {
        if (!_zoom)
        {
            // Only x and y shrink; z stays 1.
            item.transform.localScale = new Vector3(_zoomOutScale, _zoomOutScale, 1.0f);
        } else
        {
            item.transform.localScale = Vector3.one;
        }
    }

    public void ZoomSwipe()
    {
        _zoom = !_zoom;
        if(_zoom)
        {
            // Requires a SoundManager instance; the clip follows the new flag value.
            SoundManager.Instance.PlaySoundEffect(_zoomInFX);
        } else
        {
            SoundManager.Instance.PlaySoundEffect(_zoomOutFX);
        }
    }

    public void SwipeSprite()
    {
        if (!_zoom)
        {
            _image.sprite = _zoomLess;
        }
        else
        {
            _image.sprite = _zoomPlus;
        }
    }
}
