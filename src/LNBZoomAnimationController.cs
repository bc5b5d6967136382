/*
 * Groups two zoom movers with the center and interval zoom objects, so callers can set the texts
 * carried by the two movers and halt both movements at once.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LNBZoomAnimationController : MonoBehaviour {
    [SerializeField] private GameObject _centerZoom;
    [SerializeField] private GameObject _intervalZoom;

    [SerializeField] private LerpZoomObjectController _lerpZoomObject;
    [SerializeField] private LerpZoomObjectController _lerpZoomObject2;

    public GameObject CenterZoom => _centerZoom;
    public GameObject IntervalZoom => _intervalZoom;

    public void SetTexts(string firstNumber, string secondNumber) {
        _lerpZoomObject.AttatchedText.text = firstNumber;
        _lerpZoomObject2.AttatchedText.text = secondNumber;
    }

    /// <summary>
    /// Stops each mover's running lerp only if it has one. The movers stay active and keep their
    /// current positions.
    /// </summary>
    public void StopCoroutinesZoom() {
        if (_lerpZoomObject.ZoomCoroutine != null)
            _lerpZoomObject.StopCoroutine(_lerpZoomObject.ZoomCoroutine);

        if (_lerpZoomObject2.ZoomCoroutine != null)
            _lerpZoomObject2.StopCoroutine(_lerpZoomObject2.ZoomCoroutine);
    }
}
