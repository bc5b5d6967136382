// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): the scroll settings and normalized positions
// are kept; nothing scrolls or is laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 _normalizedPosition;

        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Vector2 normalizedPosition
        {
            get => _normalizedPosition;
            set
            {
                if (_normalizedPosition == value) return;
                _normalizedPosition = value;
                // Fires as soon as the value changes; Unity's ScrollRect moves the content instead
                // and invokes onValueChanged from LateUpdate once the content has moved.
                m_OnValueChanged.Invoke(value);
            }
        }
        public float horizontalNormalizedPosition { get => _normalizedPosition.x; set => normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        public float verticalNormalizedPosition { get => _normalizedPosition.y; set => normalizedPosition = new Vector2(_normalizedPosition.x, value); }
    }
}
