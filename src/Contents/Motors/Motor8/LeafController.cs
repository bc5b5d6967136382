/*
 * Forwards pointer presses and releases on this object to its Animator as the OnPointerDown and
 * OnPointerUp triggers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Motors.Motor8
{
    public class LeafController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Animator _animator;

        public void OnPointerDown(PointerEventData eventData)
        {
            _animator.SetTrigger("OnPointerDown");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _animator.SetTrigger("OnPointerUp");
        }
    }
}
