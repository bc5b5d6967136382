/*
 * Lets the user drag a mask icon onto a grid cell. SelectMask starts a drag: it remembers the
 * icon's position, enlarges the icon 2.8 times, turns off its raycast target so pointer events
 * reach what lies beneath, and asks the controller to activate the mask trigger. While the drag
 * lasts, LateUpdate moves the icon under the mouse. SelectCell records the target cell, and
 * PointerUp puts the icon back and applies the mask at that cell.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Contents.Widgets.NumericGrid
{
    public class GridMaskManager : MonoBehaviour
    {
        [SerializeField] private CellMaskBase[] _masksToUse = default;
        [SerializeField] private GameObject[] _masksGameObjects = default;
        [SerializeField] private GameObject _masksMenu = default;

        private static GridMaskManager _instance;
        private bool _maskMenuToggle;
        private bool _dragIcon;

        [Header("NEEDS CANVAS REFERENCE FOR THE MOUSE DRAG TO WORK")]
        [SerializeField] private Canvas _canvas;

        /// <summary>
        /// A value of -1 means no cell has been picked. The index is not cleared after a mask is
        /// applied, so the last cell picked is used again unless SelectCell changes it.
        /// </summary>
        private int _cellSelectedIndex = -1;
        /// <summary>
        /// A value of -1 means no drag is in progress, and SelectMask ignores calls until PointerUp
        /// clears it. This index addresses _masksGameObjects and _masksToUse in parallel.
        /// </summary>
        private int _maskIndex = -1;
        private Vector3 _originalMaskIconPos = Vector3.zero;

        public static GridMaskManager Instance => _instance;

        public void SelectMask(int index)
        {
            if (_maskIndex != -1)
            {
                return;
            }

            _maskIndex = index;
            _originalMaskIconPos = _masksGameObjects[_maskIndex].transform.position;
            _masksGameObjects[_maskIndex].transform.localScale = Vector3.one * 2.8f;
            _masksGameObjects[_maskIndex].GetComponent<Image>().raycastTarget = false;
            _dragIcon = true;
            NumericGridLayoutController.Instance.ActivateMaskTrigger();
        }
        public void PointerUp()
        {
            NumericGridLayoutController.Instance.DisableMaskTrigger();
            if (_maskIndex == -1)
            {
                return;
            }

            _dragIcon = false;
            _masksGameObjects[_maskIndex].transform.position = _originalMaskIconPos;
            _masksGameObjects[_maskIndex].transform.localScale = Vector3.one;
            _masksGameObjects[_maskIndex].GetComponent<Image>().raycastTarget = true;
            ApplyMask();
            _maskIndex = -1;
        }
        public void ToggleMenu()
        {
            _maskMenuToggle = !_maskMenuToggle;
            _masksMenu.SetActive(_maskMenuToggle);
        }
        public void SelectCell(int index) => _cellSelectedIndex = index;
        private void Awake()
        {
            _instance = this;
        }
        /// <summary>
        /// With _maskIndex still -1, this only disables the controller's mask trigger at startup
        /// and then returns.
        /// </summary>
        private void Start()
        {
            PointerUp();
        }
        private void LateUpdate()
        {
            if(_dragIcon)
            {
                Vector2 pos;
                // The screen point is converted into the canvas's local space using its
                // worldCamera, then back to world space, so the icon tracks the mouse on a
                // camera-space canvas.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, Input.mousePosition, _canvas.worldCamera, out pos);
                _masksGameObjects[_maskIndex].transform.position = _canvas.transform.TransformPoint(pos);
            }
        }
        private void ApplyMask()
        {
            // The bounds check here covers only _masksToUse.
            if(_maskIndex < 0 || _maskIndex >= _masksToUse.Length)
            {
                return;
            }

            NumericGridLayoutController.Instance.ApplyMask(_masksToUse[_maskIndex], _cellSelectedIndex);
        }
    }
}
