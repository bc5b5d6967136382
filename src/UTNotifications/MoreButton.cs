using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UTNotifications
{
    /// <summary>
    /// Attempt to have popups open
    /// Based on http://answers.unity.com/answers/994597/view.html
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class MoreButton : MonoBehaviour
    {
        public GameObject PopupPrefab;
        /// <summary>
        /// PopupMenuItem has readonly fields and no Serializable attribute, so the Inspector cannot
        /// fill this array and it must be set from code.
        /// </summary>
        public PopupMenuItem[] MenuItems;

        GameObject popup;


        public struct PopupMenuItem
        {
            public readonly string label;
            public readonly UnityAction action;

            public PopupMenuItem(string label, UnityAction action)
            {
                this.label = label;
                this.action = action;
            }
        }

        /// <summary>
        /// Find the instance in the scene
        /// </summary>
        public static MoreButton FindInstance()
        {
            return FindObjectOfType<MoreButton>();
        }

        /// <summary>
        /// Start the object, register the events
        /// </summary>
        void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Manage when the observed item is interacted withx
        /// </summary>
        void OnClick()
        {
            // Clicking toggles the popup, so a second click destroys the open one.
            if (popup != null)
            {
                Destroy(popup);
                popup = null;
            }
            else
            {
                // Spawn popup just under the button, which is at the bottom right. Spawn it relative to the canvas, which will include anchors
                popup = Instantiate(PopupPrefab, GetComponentInParent<Canvas>().transform, false);

                Popup component = popup.GetComponent<Popup>();
                // Items are added in array order, each time the popup is opened.
                foreach (PopupMenuItem item in MenuItems)
                {
                    component.AddItem(item.label, item.action);
                }
            }
        }
    }
}
