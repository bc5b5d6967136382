using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Contents.AppletControllers.C44
{
    /// <summary>
    /// Shows one panel per move of the statement: the number of pins and an arrow turned to its
    /// direction. Panels beyond the statement's moves stay hidden.
    /// </summary>
    public class C44DirectionPanelController : MonoBehaviour
    {
        [SerializeField] private GameObject[] _panels;
        [SerializeField] private TextMeshProUGUI[] _pinsTexts;
        [SerializeField] private RectTransform[] _arrows;

        /// <summary>
        /// Arrow rotation around z for each direction, the arrow drawn pointing right.
        /// </summary>
        private readonly Dictionary<C44Pack.Direction, float> _directionToAngle = new Dictionary<C44Pack.Direction, float>()
            { { C44Pack.Direction.Right, 0 }, { C44Pack.Direction.Up, 90 }, { C44Pack.Direction.Left, 180 }, { C44Pack.Direction.Down, 270 } };

        public void SetPanels(int[] numberOfPins, C44Pack.Direction[] directions)
        {
            for (int i = 0; i < directions.Length; i++)
            {
                _panels[i].SetActive(true);
                _pinsTexts[i].text = numberOfPins[i].ToString();
                _arrows[i].localEulerAngles = new Vector3(0, 0, _directionToAngle[directions[i]]);
            }
        }

        public void ResetPanels()
        {
            foreach (GameObject panel in _panels)
            {
                panel.SetActive(false);
            }
        }
    }
}
