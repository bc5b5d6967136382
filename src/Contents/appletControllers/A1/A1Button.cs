/*
 * Drives one answer button. Pointer clicks are forwarded to the A1Controller for checking, while
 * press and release run a short scale-down and scale-back animation. SetButtonVariables fills in
 * the shown number, its font size and the base colour. ColorCoroutine and SizeCoroutine are
 * feedback animations that the caller must start itself. While SizeCoroutine runs, the
 * _sizeCoroutine flag makes press and release skip the zoom, so the two scale animations do not
 * fight. Awake records the resting and pressed scales that every zoom reads.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;

namespace Contents.AppletControllers.A1
{
    public class A1Button : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private A1Controller _activityController;
        [SerializeField] private Image _image;
        [SerializeField] private TextMeshProUGUI _buttonText;
        /// <summary>
        /// Resting colour, applied by SetButtonVariables and restored at the end of ColorCoroutine.
        /// </summary>
        [SerializeField] private Color _buttonColor;

        /// <summary>
        /// The number shown on the button, set in SetButtonVariables; the whole button is handed to
        /// CheckResult on click.
        /// </summary>
        public int _answer;
        /// <summary>
        /// True while SizeCoroutine runs; press and release check it and skip their zoom.
        /// </summary>
        public bool _sizeCoroutine;

        private const float ZOOM_SPEED = 12;

        /// <summary>
        /// Index 0 holds the pressed scale and index 1 the resting scale, both fixed in Awake.
        /// </summary>
        private Vector3[] _targetZooms = new Vector3[2];

        /// <summary>
        /// Font size keyed by how many answer values are on screen, so smaller text is used as the
        /// count grows; for example, 4 values give 75.
        /// </summary>
        private readonly Dictionary<int, float> TEXT_SIZE_PER_NUMBER = new()
    {
        { 1, 160 },
        { 2, 130 },
        { 3, 100 },
        { 4, 75 },
        { 5, 65 },
        { 6, 55 }
    };

        private IEnumerator _zoomAnimationCoroutine;

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click only counts while the image is a raycast target, which is the same flag
            // ButtonInteraction toggles.
            if (_image.raycastTarget)
            {
                _activityController.CheckResult(this);
            }
        }

        public bool ButtonInteraction
        {
            get => _image.raycastTarget;
            set => _image.raycastTarget = value;

        }

        public Color ButtonColor
        {
            set => _image.color = value;
        }

        public void SetButtonVariables(int answer, int totalValues)
        {
            _image.color = _buttonColor;
            // A totalValues outside 1 to 6 has no key, so this lookup throws KeyNotFoundException.
            _buttonText.fontSize = TEXT_SIZE_PER_NUMBER[totalValues];
            _answer = answer;
            _buttonText.text = UtilFunctions.NumberToString(answer);
        }

        public IEnumerator ColorCoroutine(Color color)
        {
            _image.color = color;
            // The highlight lasts the controller's DisabledButtonsTime seconds, then the resting
            // colour returns.
            yield return new WaitForSeconds(_activityController.DisabledButtonsTime);
            _image.color = _buttonColor;
        }

        /// <summary>
        /// Pulses the button up to sizeMultiplier times its current scale and then down to exactly
        /// one. Speed divides the elapsed time, so a larger value slows the pulse.
        /// </summary>
        public IEnumerator SizeCoroutine(float sizeMultiplier = 1.2f, float speed = 20)
        {
            _sizeCoroutine = true;
            Vector3 newSize = transform.localScale * sizeMultiplier;
            float elapsedTime = 0;
            while (Mathf.Abs(transform.localScale.x - newSize.x) > 0.01 ||
                Mathf.Abs(transform.localScale.y - newSize.y) > 0.01 ||
                Mathf.Abs(transform.localScale.z - newSize.z) > 0.01)
            {
                // Lerping from the current scale with t = elapsed/speed gives an easing approach.
                // For example, at speed 20 after one second t is 0.05, so that frame closes 5% of
                // the remaining gap.
                transform.localScale = Vector3.Lerp(transform.localScale, newSize, (elapsedTime) / speed);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // elapsedTime is not reset, so the shrink phase starts with the larger t reached while
            // growing and moves faster from its first frame.
            while (Mathf.Abs(transform.localScale.x - 1) > 0.01 ||
                   Mathf.Abs(transform.localScale.y - 1) > 0.01 ||
                   Mathf.Abs(transform.localScale.z - 1) > 0.01)
            {
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, (elapsedTime) / speed);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // Snaps away the leftover under 0.01 and clears the flag, so press and release zoom
            // work again.
            transform.localScale = Vector3.one;
            _sizeCoroutine = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Zoom index 0 is the pressed scale; it is skipped while a size pulse owns the scale.
            if (!_sizeCoroutine) ManageZoomAnimation(0);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_sizeCoroutine) ManageZoomAnimation(1);
        }

        private void Awake()
        {
            _targetZooms[1] = this.transform.localScale;
            // The pressed scale shrinks x and y by 0.1 and keeps z, so (1,1,1) becomes
            // (0.9,0.9,1).
            _targetZooms[0] = this.transform.localScale - new Vector3(0.1f, 0.1f, 0);
        }

        /// <summary>
        /// Stops any running zoom first, so only one coroutine writes the scale. zoomType must be 0
        /// or 1 to index _targetZooms.
        /// </summary>
        public void ManageZoomAnimation(int zoomType)
        {
            if (_zoomAnimationCoroutine != null)
            {
                StopCoroutine(_zoomAnimationCoroutine);
            }
            _zoomAnimationCoroutine = ZoomCoroutine(zoomType);
            StartCoroutine(_zoomAnimationCoroutine);
        }

        private IEnumerator ZoomCoroutine(int zoomType)
        {
            float initialT = 0;
            Vector3 initialScale = this.transform.localScale;
            // t rises by deltaTime times 12 each frame, so the zoom takes about 1/12 s, roughly
            // five frames at 60 fps, from whatever scale it started at.
            while (initialT < 1)
            {
                transform.localScale = Vector3.Lerp(initialScale, _targetZooms[zoomType], initialT);
                initialT += Time.deltaTime * ZOOM_SPEED;
                yield return null;
            }
        }
    }
}
