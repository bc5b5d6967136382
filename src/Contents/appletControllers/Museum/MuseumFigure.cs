/*
 * A clickable figure in a museum picture. It reports clicks, says whether it matches a polygon
 * type and whether it is visible from a camera, and plays ghost, error and blink states through
 * its Animator. UI pointer clicks and mouse-down events both go through OnClick. OnClick ignores
 * clicks while the figure is not clickable, stops any blinking, and raises OnPointerClickEvent.
 * Correct makes the figure unclickable for good. Incorrect locks it for ERROR_ANIMATION_TIME
 * seconds and then unlocks it.
 */
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Contents.AppletControllers.Museum
{
    public class MuseumFigure : MonoBehaviour, IPointerClickHandler
    {
        public delegate void MuseumClickDelegate(MuseumFigure figure);

        private const string GHOST_TRIGGER = "Ghost";
        private const string ERROR_TRIGGER = "Error";
        private const string BEAT_BOOL = "Blink";

        private const float ERROR_ANIMATION_TIME = 1;

        public event MuseumClickDelegate OnPointerClickEvent;

        [SerializeField]
        private RectTransform _rectTransform;
        [SerializeField]
        private Image _figureImage;
        [SerializeField]
        private Image _outlineImage;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GPShape.PolygonTypes _polygonType;

        /// <summary>
        /// Once Correct sets this, Unlock no longer makes the figure clickable again.
        /// </summary>
        private bool _isCorrect = false;
        private Coroutine _errorCoroutine = null;

        public bool IsClickable { get; set; } = true;
        public int Index { get; set; } = -1;

        public bool IsCorrect => _isCorrect;
        /// <summary>
        /// Setting the colour turns the Animator off and makes the outline transparent; nothing in
        /// this class turns the Animator back on.
        /// </summary>
        public Color Color { get => _figureImage.color; set { _animator.enabled = false; _figureImage.color = value; _outlineImage.color = Color.clear; } }
        public RectTransform RectTransform => _rectTransform;

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }

        private void OnMouseDown()
        {
            OnClick();
        }

        private void OnClick()
        {
            if (!IsClickable)
            {
                return;
            }

            // A click stops the blink so a clicked figure no longer pulses.
            if (_animator.GetBool(BEAT_BOOL))
            {
                Beat(false);
            }

            OnPointerClickEvent?.Invoke(this);
        }

        /// <summary>
        /// Returns true when any entry of checkTypes appears in the list PolygonTypeTree builds for
        /// polygonType. An empty checkTypes gives false.
        /// </summary>
        private static bool IsPolygonType(GPShape.PolygonTypes[] checkTypes, GPShape.PolygonTypes polygonType)
        {
            var correctType = false;
            var foundPolygonTypes = PolygonTypeTree.FindPolygonTypes(polygonType);

            for (var i = 0; i < checkTypes.Length; i++)
            {
                for (var j = 0; j < foundPolygonTypes.Count; j++)
                {
                    if (checkTypes[i] == foundPolygonTypes[j])
                    {
                        correctType = true;
                        break;
                    }
                }

                if (correctType)
                {
                    break;
                }
            }

            return correctType;
        }

        public bool CheckFigure(GPShape.PolygonTypes polygonType)
        {
            // The requested type is searched for among the types found for this figure's own
            // _polygonType. The figure must also be clickable, so figures already marked correct
            // never match.
            return IsPolygonType(new GPShape.PolygonTypes[] { polygonType }, _polygonType) && IsClickable;
        }

        public bool IsInView(Camera cam, GameObject origin)
        {
            // A negative z from WorldToScreenPoint means the position lies behind the camera.
            var screenPoint = cam.WorldToScreenPoint(transform.position);
            if (screenPoint.z < 0f)
            {
                return false; //is behind camera
            }
            if ((screenPoint.x < 0f) || (screenPoint.x > Screen.width) || (screenPoint.y < 0) || (screenPoint.y > Screen.height))
            {
                return false; //is outside the screen
            }
            RaycastHit hit;
            // The line from the camera to the figure uses 3D colliders. If nothing is hit the
            // figure counts as visible. A hit counts as this figure when the names match, so any
            // object with the same name passes.
            if (Physics.Linecast(cam.transform.position, transform.position, out hit))
            {
                if (hit.transform.name != gameObject.name)
                {
                    return false; //is hidden behind another object
                }
            }
            return true; //is visible
        }

        public void Correct()
        {
            _animator.SetTrigger(GHOST_TRIGGER);
            _isCorrect = true;
            IsClickable = false;
        }

        /// <summary>
        /// Any running unlock timer is stopped and restarted, so the figure stays locked for the
        /// full time after each error.
        /// </summary>
        public void Incorrect()
        {
            Lock();
            _animator.SetTrigger(ERROR_TRIGGER);
            if (_errorCoroutine != null)
            {
                StopCoroutine(_errorCoroutine);
                _errorCoroutine = null;
            }

            _errorCoroutine = StartCoroutine(WaitForAnimation());
        }

        private IEnumerator WaitForAnimation()
        {
            yield return new WaitForSeconds(ERROR_ANIMATION_TIME);

            Unlock();
        }

        public void Beat(bool beat)
        {
            _animator.SetBool(BEAT_BOOL, beat);
        }

        public void Lock()
        {
            IsClickable = false;
        }

        /// <summary>
        /// Unlocking has no effect on a figure already marked correct.
        /// </summary>
        public void Unlock()
        {
            if (!_isCorrect)
            {
                IsClickable = true;
            }
        }
    }
}
