/*
 * Extends the shared goals distribution with an array of text labels, assigned in the inspector
 * and exposed read-only through Labels.
 */
using Contents.Tools;
using TMPro;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A108Distribution : M8GoalsDistribution
    {
        #region Atributes
        [SerializeField] private TextMeshProUGUI[] _labels;
        public TextMeshProUGUI[] Labels { get => _labels; }
        #endregion
    }
}
