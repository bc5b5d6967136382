using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Contents.Widgets.CityBuilder
{
    /// <summary>
    /// Finds the object under the pointer in the view of its camera and tells what was clicked or
    /// pointed at, with the point that was hit.
    /// </summary>
    public class MinimapItemClicker : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
    {
        [SerializeField] private Camera _camera;

        public Camera Camera => _camera;

        public event UnityAction<GameObject> OnObjectClicked;
        public event UnityAction<GameObject, Vector3> OnObjectClickedWithData;
        public event UnityAction<GameObject, Vector3> OnPointerEnterEvent;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Physics.Raycast(_camera.ScreenPointToRay(eventData.position), out RaycastHit hit))
            {
                OnObjectClicked?.Invoke(hit.transform.gameObject);
                OnObjectClickedWithData?.Invoke(hit.transform.gameObject, hit.point);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Physics.Raycast(_camera.ScreenPointToRay(eventData.position), out RaycastHit hit))
            {
                OnPointerEnterEvent?.Invoke(hit.transform.gameObject, hit.point);
            }
        }
    }
}
