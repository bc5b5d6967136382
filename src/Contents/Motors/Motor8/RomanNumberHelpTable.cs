/*
 * Shows the first N rows of a Roman-numeral help table and rebuilds the layout so the grid updates
 * in the same frame.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Contents.Motors.Motor8
{
    public class RomanNumberHelpTable : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _helpLines;

        [SerializeField]
        private GridLayoutGroup gridLayout;

        /// <summary>
        /// numberHelps must not be larger than the _helpLines length, and 0 hides every row.
        /// </summary>
        public void SetHelpConfig(int numberHelps)
        {
            foreach (var line in _helpLines)
            {
                line.SetActive(false);
            }

            for (int i = 0; i < numberHelps; i++)
            {
                _helpLines[i].SetActive(true);
            }

            // Counts of 3, 5 and 6 set three columns; any other count keeps the grid's current
            // constraint.
            switch (numberHelps)
            {
                case 3:
                case 6:
                case 5:
                    gridLayout.constraintCount = 3;
                    break;
            }
            
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
            
        }
    }
}
