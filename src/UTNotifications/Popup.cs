/*
 * Builds a menu by instantiating ItemPrefab under itself for each added entry, setting its child
 * Text to the label and wiring its child Button to the action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UTNotifications
{
    public class Popup : MonoBehaviour
    {
        public GameObject ItemPrefab;

        public void AddItem(string label, UnityAction action)
        {
            GameObject item = Instantiate(ItemPrefab, transform, false);
            item.GetComponentInChildren<Text>().text = label;
            item.GetComponentInChildren<Button>().onClick.AddListener(action);
        }
    }
}
