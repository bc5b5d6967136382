/*
 * Slides this object horizontally to a target transform's x each time it is enabled, then reveals
 * the posts, hides its parent and shows the line image. OnEnable stores the coroutine so
 * LNBZoomAnimationController can stop it. OnDisable returns the object to where it stood when it
 * was enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LerpZoomObjectController : MonoBehaviour {
    private Vector3 _initialPosition;

    [SerializeField] private Transform _finalPosition;
    [SerializeField] private GameObject _lineIamge;
    [SerializeField] private GameObject _postsParent;
    [SerializeField] private TextMeshProUGUI _attachedText;
    [SerializeField] private Contents.Widgets.LNBLocation.Planets.PlanetController _planetController;
    [SerializeField] private Contents.Widgets.LNBLocation.Controllers.LNBPoolingController _poolingController;

    [SerializeField] private bool _goingCenter = false;

    private IEnumerator _currentCoroutine;

    public TextMeshProUGUI AttatchedText => _attachedText;
    public IEnumerator ZoomCoroutine => _currentCoroutine;

    private IEnumerator LerpToPosition() {
        float elapsedTime = 0;
        float initialPos = transform.position.x;

        while (Mathf.Abs(_finalPosition.position.x - transform.position.x) > 0.05f) {
            // Interpolation runs from the x recorded at start, with t = elapsedTime * 1.5, so it
            // reaches the target after about 0.67 s. The loop exits once the object is within 0.05
            // units.
            transform.position = new Vector2(Mathf.Lerp(initialPos, _finalPosition.position.x, elapsedTime * 1.5f), transform.position.y);
            elapsedTime += Time.deltaTime;

            yield return null;
        }

        _postsParent.SetActive(true);

        // Deactivating the parent also disables this object, so OnDisable moves it straight back
        // to its start; the remaining lines still run in this same step.
        transform.parent.gameObject.SetActive(false);

        // Only when not heading to the center, the planet controller is refreshed for the selected
        // range. SetPlanets is called when CheckPlanetsInRange fails for the pooling controller's
        // RealStartingNumber.
        if (!_goingCenter) {
            _planetController.PlanetsInSelectedRange();

            if (!_planetController.CheckPlanetsInRange(_poolingController.RealStartingNumber))
                _planetController.SetPlanets();
        }

        _lineIamge.SetActive(true);
    }

    private void OnEnable() {
        _lineIamge.SetActive(false);
        _postsParent.SetActive(false);

        _currentCoroutine = LerpToPosition();
        StartCoroutine(_currentCoroutine);

        // Recorded after the coroutine's first step, which uses t = 0 and so leaves the position
        // unchanged.
        _initialPosition = transform.position;
    }

    private void OnDisable() {
        transform.position = _initialPosition;

        StopCoroutine(_currentCoroutine);
    }
}
