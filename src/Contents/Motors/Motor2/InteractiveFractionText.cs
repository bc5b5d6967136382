/*
 * Shows a text inside a row of slot objects. Turning slots on or off one at a time shifts the text
 * sideways, and SetStatus shows or hides the whole group.
 */
using Core.TranslationModule.Components;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class InteractiveFractionText : MonoBehaviour
    {
        // Attributes
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private List<GameObject> _slots;

        // Public methods
        public void SetStatus(bool status)
        {
            _gameObject.SetActive(status);
        }

        public void SetText(string text)
        {
            _text.text = text;
        }

        public void MoveTextLeft()
        {
            // Activates the first slot that is not active in the hierarchy and stops; if every
            // slot is already active, nothing changes.
            foreach(var slot in _slots)
            {
                if(slot != null && !slot.activeInHierarchy)
                {
                    slot.SetActive(true);
                    break;
                }
            }
        }

        public void MoveTextRight()
        {
            // Deactivates the first slot that is active in the hierarchy and stops, the reverse of
            // MoveTextLeft.
            foreach (var slot in _slots)
            {
                if (slot != null && slot.activeInHierarchy)
                {
                    slot.SetActive(false);
                    break;
                }
            }
        }

        public void ResetSlots()
        {
            foreach (var slot in _slots)
            {
                slot.SetActive(false);
            }
        }
    }
}
