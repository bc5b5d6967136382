/*
 * Turns a speech-bubble object to face one of four directions and plays a short pulse on its
 * scale. Each Look method sets the object's z rotation to a configured angle and then forces the
 * text's world z rotation back to zero, so the text stays upright. StartZoomAnimation grows the
 * scale and then returns it to one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Script de control del bocadillo.
/// </summary>
public class SnakeSticker : MonoBehaviour
{
    #region Properties

    #region Variables privadas expuestas

    [SerializeField] private TMPro.TextMeshProUGUI _text;
    [SerializeField] private GameObject _imageGO;

    /// <summary>
    /// Default z angles: 180 for up, 0 for down, 270 for right and 90 for left.
    /// </summary>
    [SerializeField] private int _rotationAngleTop = 180;
    [SerializeField] private int _rotationAngleDown;
    [SerializeField] private int _rotationAngleRight = 270;
    [SerializeField] private int _rotationAngleLeft = 90;

    #endregion

    #region Properties

    public TMPro.TextMeshProUGUI Text { get => _text; set => _text = value; }

    #endregion

    #endregion

    #region Publics methods

    public void LookUp()
    {
        gameObject.transform.eulerAngles = new Vector3(gameObject.transform.rotation.eulerAngles.x, gameObject.transform.rotation.eulerAngles.y, _rotationAngleTop);
        // Undoes the parent's z rotation on the text so it reads level in every direction.
        _text.gameObject.transform.eulerAngles = new Vector3(_text.gameObject.transform.rotation.eulerAngles.x, _text.gameObject.transform.rotation.eulerAngles.y, 0);
    }

    public void LookDown()
    {
        gameObject.transform.eulerAngles = new Vector3(gameObject.transform.rotation.eulerAngles.x, gameObject.transform.rotation.eulerAngles.y, _rotationAngleDown);
        _text.gameObject.transform.eulerAngles = new Vector3(_text.gameObject.transform.rotation.eulerAngles.x, _text.gameObject.transform.rotation.eulerAngles.y, 0);
    }

    public void LookRight()
    {
        gameObject.transform.eulerAngles = new Vector3(gameObject.transform.rotation.eulerAngles.x, gameObject.transform.rotation.eulerAngles.y, _rotationAngleRight);
        _text.gameObject.transform.eulerAngles = new Vector3(_text.gameObject.transform.rotation.eulerAngles.x, _text.gameObject.transform.rotation.eulerAngles.y, 0);
    }

    public void LookLeft()
    {
        gameObject.transform.eulerAngles = new Vector3(gameObject.transform.rotation.eulerAngles.x, gameObject.transform.rotation.eulerAngles.y, _rotationAngleLeft);
        _text.gameObject.transform.eulerAngles = new Vector3(_text.gameObject.transform.rotation.eulerAngles.x, _text.gameObject.transform.rotation.eulerAngles.y, 0);
    }

    /// <summary>
    /// A speed of 10 means the interpolation factor reaches 1 after ten seconds of elapsed time.
    /// </summary>
    public void StartZoomAnimation()
    {
        StartCoroutine(SizeCoroutine(1.2f, 10f));
    }

    public void ResetSticker()
    {
        transform.localScale = Vector3.one;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Lerps toward the current scale times sizeMultiplier and then back to one, both phases using
    /// elapsedTime / speed as the factor. Because elapsedTime keeps growing, the second phase moves
    /// faster. Each phase ends when every axis is within 0.01 of its target.
    /// </summary>
    private IEnumerator SizeCoroutine(float sizeMultiplier = 1.2f, float speed = 20)
    {
        Vector3 newSize = transform.localScale * sizeMultiplier;
        float elapsedTime = 0;

        while (Mathf.Abs(this.transform.localScale.x - newSize.x) > 0.01 || Mathf.Abs(this.transform.localScale.y - newSize.y) > 0.01 || Mathf.Abs(this.transform.localScale.z - newSize.z) > 0.01)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, newSize, elapsedTime / speed);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        while (Mathf.Abs(this.transform.localScale.x - 1) > 0.01 || Mathf.Abs(this.transform.localScale.y - 1) > 0.01 || Mathf.Abs(this.transform.localScale.z - 1) > 0.01)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, elapsedTime / speed);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Snaps to an exact unit scale after the approach stops within tolerance.
        transform.localScale = Vector3.one;
    }

    #endregion
}
