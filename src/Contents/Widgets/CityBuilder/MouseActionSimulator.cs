/*
 * Sends synthetic pointer events to scene objects. The screen-based methods raycast from the
 * camera through the mouse position, up to 30 units, and act only on a hit. The world-based
 * methods take a point and a target directly. Every method reuses one PointerEventData and
 * overwrites its press data on each call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.CityBuilder
{
    public class MouseActionSimulator
    {
        private Camera _camera;
        private PointerEventData _lastPointerData = new PointerEventData(EventSystem.current);

        public MouseActionSimulator(Camera camera)
        {
            _camera = camera;
        }

        public void SimulateClick()
        {
            if (Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 30.0f))
            {
                if (hit.collider != null)
                {
                    // pressPosition is a Vector2, so only the hit point's x and y are kept.
                    _lastPointerData.pressPosition = hit.point;
                    SimulateWorldClick(hit.point, hit.transform.gameObject);
                }
            }
        }

        public void SimulateWorldClick(Vector3 worldPoint, GameObject target)
        {
            RaycastResult cast = new RaycastResult { worldPosition = worldPoint };
            _lastPointerData.pointerPressRaycast = cast;
            // ExecuteEvents.Execute calls the click handlers on target itself, not on its parents.
            ExecuteEvents.Execute(target, _lastPointerData, ExecuteEvents.pointerClickHandler);
        }

        public void SimulateWorldPointerEnter(Vector3 worldPoint, GameObject target)
        {
            RaycastResult cast = new RaycastResult { worldPosition = worldPoint };
            _lastPointerData.pointerPressRaycast = cast;
            ExecuteEvents.Execute(target, _lastPointerData, ExecuteEvents.pointerEnterHandler);
        }

        public void SimulatePointerEnter()
        {
            if (Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 30.0f))
            {
                if (hit.collider != null)
                {
                    _lastPointerData.pressPosition = hit.point;
                    SimulateWorldPointerEnter(hit.point, hit.transform.gameObject);
                }
            }
        }

        /// <summary>
        /// Returns the shared PointerEventData, so a later call on this simulator changes the
        /// returned object. Returns null when the ray hits nothing.
        /// </summary>
        public PointerEventData GetSimulatedClickEventData()
        {
            if (Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 30.0f))
            {
                if (hit.collider != null)
                {
                    _lastPointerData.pressPosition = hit.point;
                    RaycastResult cast = new RaycastResult { worldPosition = hit.point };
                    _lastPointerData.pointerPressRaycast = cast;
                    return _lastPointerData;
                }
            }
            return null;
        }
    }
}
