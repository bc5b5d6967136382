/*
 * Turns clicks on the rendered model view into clicks in the scene. Each click the clicker reports
 * is replayed as a pointer click on the clicked object at the reported world position. Drags on
 * this view are handed to the main camera.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Contents.Tools;
using Contents.Widgets.CityBuilder.MainCamera;

namespace Contents.Widgets.CityBuilder
{
    public class Model3DRender : MonoBehaviour, IDragHandler
    {
        [SerializeField] private MinimapItemClicker _clicker = null;
        private MouseActionSimulator _clickSimulator;
        private CityBuilderCamera _camera;

        private void Awake()
        {
            _clicker.OnObjectClickedWithData += ObjectClicker_OnObjectClicked;
            _clicker.OnPointerEnterEvent += Clicker_OnPointerEnterEvent;
            _clickSimulator = new MouseActionSimulator(_clicker.Camera);
        }

        /// <summary>
        /// Must run before any drag reaches OnDrag, because _camera is set only here.
        /// </summary>
        public void Init(CityBuilderCamera camera)
        {
            _camera = camera;
        }

        private void Clicker_OnPointerEnterEvent(GameObject pointedObject, Vector3 worldPosition)
        {
        }

        // Kind of a BridgeModel
        private void ObjectClicker_OnObjectClicked(GameObject clickedObject, Vector3 worldPosition)
        {
            _clickSimulator.SimulateWorldClick(worldPosition, clickedObject);
        }

        public void OnDrag(PointerEventData eventData)
        {
            _camera.OnDrag(eventData);
        }
    }
}
