/*
 * Runs the abacus widget. It holds an array of rods, switches between a two-rod and a four-rod
 * layout, and shows the value the balls represent. Each ball that is linked as a tool receives
 * this controller. Every change ends in UpdateNumber, which waits one frame in a coroutine and
 * then reads each rod's child count as a base-ten digit. Changing the layout resets every rod, so
 * all balls are cleared.
 */
using Contents.Widgets.Abacus.Tools;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.Widgets.Abacus
{
    public class AbacusWidgetController : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        /// <summary>
        /// References to one rod: its root object, the pole whose children are its balls, and its
        /// highlight. _totalBalls is written by AbacusController.Reset.
        /// </summary>
        [System.Serializable]
        public struct AbacusType
        {
            public GameObject _abacus;
            public GameObject _pole;
            public GameObject _highlight;
            public int _totalBalls;
        }

        public enum AbacusComposition
        {
            dual,
            quadruple,
        }

        public GameObject RootGameObject => _widgetRootGameObject;
        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;

        [SerializeField, Required] private GameObject _widgetRootGameObject;
        [SerializeField, Required] private WidgetConfiguration _widgetConfiguration;

        [SerializeField] private AbacusController[] _abacus;

        [SerializeField] private GameObject _abacusBallPrefab;

        [SerializeField] private GameObject _numberPanel;
        [SerializeField] private TMPro.TextMeshProUGUI _number;

        [SerializeField] private Image _support;
        [SerializeField] private AbacusComposition _abacusComposition;

        private GameObject _abacusBallCopy;
        /// <summary>
        /// Full support width used for four rods; the dual layout uses half of it.
        /// </summary>
        private int _supportSize = 1150;

        public void ActivateNumber()
        {
            // Flips the panel on every call, whatever state the toggle option is in.
            _numberPanel.SetActive(!_numberPanel.activeSelf);
        }

        /// <summary>
        /// The tool must be an AbacusBall, or the cast throws. Resetting scale and local position
        /// makes the ball sit at its parent's origin at normal size.
        /// </summary>
        public void LinkToolToWidget(ITool tool)
        {
            ((AbacusBall)tool).SetController = this;
            tool.RootGameObject.transform.localScale = Vector3.one;
            tool.RootGameObject.transform.localPosition = Vector3.zero;
            UpdateNumber();
        }

        private void Start()
        {
            // Applies the layout chosen in the Inspector, which also clears all rods.
            ChangeAbacusComposition((int)_abacusComposition);
        }

        public void ClearAbacus()
        {
            for (int i = 0; i < _abacus.Length; i++)
            {
                _abacus[i].Reset();
            }

            _number.text = "0";
        }

        public void ChangeAbacusComposition(int composition)
        {
            // An integer outside the enum matches no case, so only the number text is reset.
            _abacusComposition = (AbacusComposition)composition;

            switch (_abacusComposition)
            {
                case AbacusComposition.dual:
                    // Needs at least two rods. The first two are shown with image labels and the
                    // rest are emptied and hidden.
                    for (int i = 0; i < 2; i++)
                    {
                        _abacus[i].Reset();
                        _abacus[i].AbacusType._abacus.SetActive(true);
                        _abacus[i].ActivateImage();
                    }

                    for (int i = 2; i < _abacus.Length; i++)
                    {
                        _abacus[i].Reset();
                        _abacus[i].DeactivateAllComponents();
                    }

                    // Integer division gives half the width: 1150 / 2 = 575.
                    _support.rectTransform.sizeDelta = new Vector2(_supportSize / 2, _support.rectTransform.sizeDelta.y);

                    break;
                case AbacusComposition.quadruple:
                    for (int i = 0; i < _abacus.Length; i++)
                    {
                        _abacus[i].Reset();
                        _abacus[i].AbacusType._abacus.SetActive(true);
                        _abacus[i].ActivateText();
                    }

                    _support.rectTransform.sizeDelta = new Vector2(_supportSize, _support.rectTransform.sizeDelta.y);
                    break;
            }

            _number.text = "0";
        }
        public void UpdateNumber()
        {
            // StartCoroutine cannot run on an inactive object, so while the widget is hidden the
            // number is not refreshed.
            if (!gameObject.activeInHierarchy) return;
            StartCoroutine(UpdateNumberNextFrame());
        }

        public void Reset()
        {
            ClearAbacus();
        }

        private IEnumerator UpdateNumberNextFrame()
        {
            // Waiting one frame lets destroyed and reparented balls show up in the childCount
            // values read below.
            yield return null;
            int abacusValue = 0;
            if (_abacusComposition == AbacusComposition.dual)
            {
                // Rod 0 counts units and rod 1 counts tens; for example, 3 and 2 balls give 23.
                abacusValue = _abacus[0].TotalBalls + _abacus[1].TotalBalls * 10;
            }
            else
            {
                // Rod i is weighted by 10^i. For example, counts 4, 0, 1, 2 give 4 + 0 + 100 +
                // 2000 = 2104.
                abacusValue = _abacus[0].TotalBalls;
                for (int i = 1; i < _abacus.Length; i++)
                {
                    abacusValue += _abacus[i].TotalBalls * (int)Mathf.Pow(10, i);
                }
            }
            _number.text = Utils.UtilFunctions.NumberToString(abacusValue);

        }
    }
}
