using System.Collections.Generic;
using Contents.AppletControllers.A3.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    /// <summary>
    /// Shows an amount as coins and notes, largest denomination first, one grid row per
    /// denomination.
    /// </summary>
    public class NumberAsMoney : MonoBehaviour
    {
        [SerializeField] private CashConverter _cashConverter;

        [SerializeField] private AdaptableGridLayout _adaptableGridLayout;

        [SerializeField] private Image _imagePrefab;

        private List<(float value, int amount)> _eurosDistributions = new List<(float value, int amount)>();

        public void GenerateEuros(float value)
        {
            int eurosAmount = 0;
            float currentValue = value;
            List<float> possibleValues = _cashConverter.GetAllValuesInRange(0, value);

            int index = possibleValues.Count - 1;
            while (currentValue != 0 && index >= 0)
            {
                // A greedy split; the loop ends when the remainder reaches exactly zero or the
                // denominations run out, so any remainder they cannot make up is not shown. A tenth
                // of a cent is added so a float remainder just under a coin still takes it.
                eurosAmount = (int)((currentValue + 0.001f) / possibleValues[index]);
                if (eurosAmount > 0)
                {
                    currentValue -= possibleValues[index] * eurosAmount;
                    _eurosDistributions.Add((possibleValues[index], eurosAmount));
                }

                index--;
            }

            // The grid rows are created after the split, because their count is the number of
            // denominations used.
            _adaptableGridLayout.GenerateGridLayouts(_eurosDistributions.Count, AdaptableGridLayout.GridDistribution.VERTICAL);

            for (int row = 0; row < _adaptableGridLayout.ContainedGridLayouts.Count; row++)
            {
                for (int column = 0; column < _eurosDistributions[row].amount; column++)
                {
                    Image image = Instantiate(_imagePrefab, _adaptableGridLayout.ContainedGridLayouts[row].transform);
                    image.gameObject.SetActive(true);
                    image.sprite = _cashConverter.GetSprite(_eurosDistributions[row].value);
                }
            }

            _adaptableGridLayout.SetGridLayoutSettings(30);
        }
    }
}
