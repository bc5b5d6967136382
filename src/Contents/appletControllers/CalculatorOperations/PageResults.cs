/*
 * Keeps a log of text entries by cloning a preset text object under a parent transform. Power
 * entries are shown as base, superscript exponent and result, and are kept sorted by result value.
 * Each new power entry is appended, and then OrderPowerEntries rewrites the texts of the existing
 * objects in ascending result order. Plain string entries are only appended, and ClearPage
 * destroys every entry and empties both lists.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.AppletControllers.CalculatorOperations
{
    public class PageResults : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _textPreset;

        [SerializeField] private RectTransform _entriesParent;

        private List<TextMeshProUGUI> _instantiatedEntries = new List<TextMeshProUGUI>();

        private List<PowerRepresentation> _powerRepresentations = new List<PowerRepresentation>();

        public List<TextMeshProUGUI> InstantiatedEntries { get { return _instantiatedEntries; } }

        public void AddLogEntry(PowerRepresentation newEntry)
        {
            var newTextArea = Instantiate(_textPreset, _entriesParent);
            // Activated explicitly so that clones of an inactive preset still appear.
            newTextArea.gameObject.SetActive(true);

            newTextArea.text = newEntry.BaseNumberString + UtilFunctions.SuperscriptText(newEntry.PowerNumberString) + " = " + newEntry.ResultValueString;

            _instantiatedEntries.Add(newTextArea);
            _powerRepresentations.Add(newEntry);
            OrderPowerEntries();
        }

        public void AddLogEntry(string newEntry)
        {
            var newTextArea = Instantiate(_textPreset, _entriesParent);
            newTextArea.gameObject.SetActive(true);

            newTextArea.text = newEntry;

            _instantiatedEntries.Add(newTextArea);
        }

        public void UpdateLogEntry(int index, string updatedEntry)
        {
            InstantiatedEntries[index].text = updatedEntry;
        }

        public void ClearPage()
        {
            foreach(var entry in _instantiatedEntries) 
            {
                Destroy(entry.gameObject);
            }

            _instantiatedEntries?.Clear();
            _powerRepresentations?.Clear();
        }

        /// <summary>
        /// Requires _powerRepresentations and _instantiatedEntries to be index-aligned, which holds
        /// only while every entry came through the PowerRepresentation overload.
        /// </summary>
        private void OrderPowerEntries()
        {
            Dictionary<PowerRepresentation, TextMeshProUGUI> aux = new Dictionary<PowerRepresentation, TextMeshProUGUI>();
            List<string> orderedEntries = new List<string>();

            for (int i = 0; i < _instantiatedEntries.Count; i++)
            {
                // PowerRepresentation does not override Equals, so keys compare by reference and
                // two entries with equal numbers do not collide.
                aux.Add(_powerRepresentations[i], _instantiatedEntries[i]);
            }
            // Sorts ascending through CompareTo. For example, if 3²=9 is added before 2³=8, after
            // sorting 2³=8 comes first.
            _powerRepresentations.Sort();
            for (int i = 0; i < _powerRepresentations.Count; i++)
            {
                orderedEntries.Add(aux[_powerRepresentations[i]].text);
            }

            // Only the texts move while the objects keep their places, so the n-th clone shows the
            // n-th smallest result.
            for(int i = 0; i < _instantiatedEntries.Count; i++)
            {
                _instantiatedEntries[i].text = orderedEntries[i];
            }
        }
    }
}
