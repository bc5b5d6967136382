using UnityEngine;
using UnityEngine.UI;

// Assists with colors


namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class ButtonHelper : MonoBehaviour
    {
        Button button;
        Text text;

        /// <summary>
        /// The text takes this colour while the button is not interactable.
        /// </summary>
        public Color DisabledColor = new Color(0.462f, 0.482f, 0.494f);
        Color initialColor;

        /// <summary>
        /// Starts true, so a button that begins non-interactable is greyed on its first Update.
        /// </summary>
        bool lastInteractable = true;


        /// <summary>
        /// Set the button's parameters
        /// </summary>
        void Start()
        {
            button = GetComponent<Button>();
            text = transform.GetComponentInChildren<Text>();
            // Needs a Text child. The colour captured here is the one restored when the button
            // becomes interactable again.
            initialColor = text.color;
        }

        /// <summary>
        /// Change the button's color accordingly
        /// </summary>
        void Update()
        {
            // Leverage the fact that we're already checking in Update, and update only on changes

            if (lastInteractable != button.interactable)
            {
                lastInteractable = button.interactable;
                text.color = lastInteractable ? initialColor : DisabledColor;
            }
        }
    }
}
