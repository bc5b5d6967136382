/*
 * Receives pointer click and pointer enter for this object from Unity's event system, logs clicks,
 * and forwards both with its GameObject to listeners such as BuildableZone.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Contents.Widgets.CityBuilder
{
    internal class ObjectClicker : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
    {
        [SerializeField] private GameObject _impact;
        public event UnityAction<GameObject, PointerEventData> OnObjectClicked;
        public event UnityAction<GameObject, PointerEventData> OnPointerEnterEvent;

        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log(name + " has been clicked");
            OnObjectClicked?.Invoke(gameObject, eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnPointerEnterEvent?.Invoke(gameObject, eventData);
        }
    }
}
