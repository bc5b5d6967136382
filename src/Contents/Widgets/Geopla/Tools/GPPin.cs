/*
 * A draggable pin that snaps to the nearest geoplane grid point when a drag ends, or removes
 * itself if no point is close enough. Attach records the attached state, moves the pin and reports
 * a use through UseTool. DestroyGPPin raises OnDestroyEvent before destroying the object, and that
 * event is how an owning tool learns the pin is gone. A double-click removes a pin only after it
 * has been attached.
 */
using static Definitions.General;
using UnityEngine;
using UnityEngine.UI;
namespace Contents.Widgets.Geopla.Tools {

    public class GPPin : GPTool {
        #region Enums
        private enum State {
            unattached,
            attached
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Starts as unattached, the enum's default value; only Attach changes it.
        /// </summary>
        State _currentState;

        private GraphicRaycaster _graphicRaycaster;
        #endregion

        #region Publick Fields
        public GraphicRaycaster GraphicRaycaster => _graphicRaycaster;
        #endregion

        #region Events
        public event VoidDelegate OnDestroyEvent;
        #endregion

        #region Publick Methods
        public void Attach(Vector3 position) {
            _currentState = State.attached;
            transform.position = position;
            UseTool();
        }

        public void DestroyGPPin() {
            // Listeners run first, while the object still exists; Unity's Destroy takes effect
            // only at the end of the frame.
            OnDestroyEvent?.Invoke();
            Destroy(gameObject);
        }
        #endregion

        private void Awake() {
            // The base Awake runs before the handlers below use Draggable.
            base.Awake();

            Draggable.OnDragEndEvent += (GameObject draggable) => {
                GPPoint[] gPPoints = GPGridController.Instance.GridGPPoints;
                if (gPPoints != null && gPPoints.Length > 0) {
                    // Linear search for the closest point by squared distance, which orders points
                    // the same way as true distance without square roots.
                    int nearestTargetIndex = 0;
                    float currentMinimalSqrDistance = (transform.position - gPPoints[0].transform.position).sqrMagnitude;
                    float targetSqrMagnitude = currentMinimalSqrDistance;
                    for (int i = 1; i < gPPoints.Length; i++) {
                        float sqrMagnitude = (transform.position - gPPoints[i].transform.position).sqrMagnitude;
                        if (sqrMagnitude < currentMinimalSqrDistance) {
                            currentMinimalSqrDistance = targetSqrMagnitude = sqrMagnitude;
                            nearestTargetIndex = i;
                        }
                    }
                    Debug.Log("Target distance " + targetSqrMagnitude);
                    // The snap threshold is on squared distance, so a pin within about 1.41 world
                    // units is attached; a farther pin, or one with no grid points, is destroyed.
                    if (targetSqrMagnitude < 2) {
                        Attach(gPPoints[nearestTargetIndex].transform.position);
                        return;
                    }
                }
                DestroyGPPin();
            };
            Draggable.OnPointerDoubleClickEvent += (GameObject g) => {
                if (_currentState == State.attached) {
                    DestroyGPPin();
                }
            };

            // Cached so GPPinTool can switch off raycasts on pins it places as locked.
            _graphicRaycaster = GetComponent<GraphicRaycaster>();
        }
    }
}
