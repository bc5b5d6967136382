/*
 * Forwards UI drag events to a CityBuilderCamera and reports the start and end of a drag through
 * two events.
 */
using Contents.Widgets.CityBuilder.MainCamera;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Contents.AppletControllers.C40
{
    internal class DraggListener : MonoBehaviour, IDragHandler, IEndDragHandler
    {
        [SerializeField] private CityBuilderCamera _camera;
    
        public event UnityAction OnDragStart;
        public event UnityAction OnDragEnd;
    
        public void OnDrag(PointerEventData eventData) 
        {
            // This is raised on every drag update, not only on the first one.
            OnDragStart?.Invoke();
            _camera.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnDragEnd?.Invoke();
        }
    }
}
