// Stand-in for the UI Extensions' HorizontalScrollSnap (paged horizontal scroll view): keeps the current page and fires its page events; nothing scrolls on screen.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        [System.Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }

        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public int CurrentPage { get; private set; }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex == CurrentPage) return;
            CurrentPage = screenIndex;
            OnSelectionPageChangedEvent.Invoke(screenIndex);
        }
    }
}
