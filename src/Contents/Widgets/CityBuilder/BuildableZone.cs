/*
 * Base for clickable zones. In Awake it listens to its ObjectClicker and re-raises clicks and
 * pointer-enters with itself as the zone, so listeners such as GetClosestBrickController receive
 * the zone instead of the raw GameObject. Subclasses may override the click handler to filter
 * clicks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Contents.Widgets.CityBuilder
{
    public abstract class BuildableZone : MonoBehaviour
    {
        [SerializeField] private ObjectClicker _objectClicker;

        public Vector3 Position => transform.position;

        public abstract void Init();

        private void Awake()
        {
           _objectClicker.OnObjectClicked += ObjectClicker_OnObjectClicked;
            _objectClicker.OnPointerEnterEvent += ObjectClicker_OnPointerEnterEvent;
        }

        private void ObjectClicker_OnPointerEnterEvent(GameObject gO, PointerEventData eventData)
        {
            OnPointerEnter?.Invoke(this, eventData);
        }

        protected virtual void ObjectClicker_OnObjectClicked(GameObject gO, PointerEventData eventData)
        {
            OnClick?.Invoke(this, eventData);
        }

        public event UnityAction<BuildableZone, PointerEventData> OnClick;
        public event UnityAction<BuildableZone, PointerEventData> OnPointerEnter;
    }
}
