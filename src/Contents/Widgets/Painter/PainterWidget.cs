/*
 * Draws freehand lines over the activity. While drawing is enabled, Update keeps the blackboard
 * shown and the base-10 selector zone hidden, and calls Pencil every frame. Pencil turns mouse
 * input into lines: a press spawns a line from _linePrefab, each later frame adds the mouse
 * position while a stroke is active and BlackBoard is true, and release ends the stroke. Lines are
 * kept on a stack, so RemoveLastLine undoes the newest first, while ClearAllLines or a long press
 * removes them all. The widget also flips the colour picker object and raises SwitchedActiveness
 * on each flip.
 */
using System.Collections.Generic;
using Contents.UI.UtilsUI;
using Contents.Widgets.NumericGrid;
using Contents.Widgets.RandomNumberGenerator;
using Core.ManipulativeZone;
using Core.UI;
using Definitions;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Contents.Widgets.Painter
{
    public class PainterWidget : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        public enum ColorTypes
        {
            black, red, yellow, green, blue, magenta
        }

        #region INSPECTOR FIELDS

        /// <summary>
        /// Raised after every flip made by SwitchColorPickerActive.
        /// </summary>
        public General.VoidDelegate SwitchedActiveness;

        public GameObject _linePrefab;
        private Color _color = Color.black;
        /// <summary>
        /// Points already captured, used only to skip new points too close to the last one; cleared
        /// in OnEnable.
        /// </summary>
        private List<Vector2> _capturedPoints = new List<Vector2>();

        private LineDraw _activeLine;

        [SerializeField] private GameObject _blackboard;
        [SerializeField] private GameObject _base10SelectorZone;

        [SerializeField] private GameObject _colorPickerControllerGameObject;
        
        [SerializeField] private GameObject _rootGameObject;

        [SerializeField] private WidgetConfiguration _widgetConfiguration;
        #endregion INSPECTOR FIELDS

        #region INTERNAL FIELDS

        /// <summary>
        /// Lines in creation order; the top of the stack is the most recent stroke.
        /// </summary>
        private Stack<LineDraw> _lineContainer = new Stack<LineDraw>();

        private int _lineNumber = 0;
        /// <summary>
        /// _pressToDelete is set by StartDeleteAllLinesCounter; while it is true, _deleteCounter
        /// accumulates seconds.
        /// </summary>
        private bool _drawEnabled, _pressToDelete;
        private float _deleteCounter;
        private Vector2 _mousePosition, _mouseStartPoint;
        /// <summary>
        /// Squared distance, compared against sqrMagnitude, so points about 0.03 units apart or
        /// closer are skipped.
        /// </summary>
        private float _minCaptureDistance = 0.001f;
        private bool _drawing;
        public Button _undo;

        private Camera _mainCamera;
        #endregion INTERNAL FIELDS

        public GameObject RootGameObject => _rootGameObject;

        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;


        private void Start()
        {
            _mainCamera = Camera.main;
        }

        private void OnLineExpiredCallback(UILineRenderer line)
        {
            Debug.Log("----------------------entra delete line");
            line.color = new Color(255, 255, 255, 0);
            line.Points = null;
            line.enabled = false;
        }

        private void OnDestroy()
        {
            
        }

        #region INTERNAL PROPERTIES

        public bool DrawEnabled
        {
            set { _drawEnabled = value; }
            get { return _drawEnabled; }
        }

        public bool BlackBoard { get; set; }

        #endregion INTERNAL PROPERTIES

        #region UNITY METHODS

        private void OnEnable()
        {
            _capturedPoints.Clear();
        }

        #endregion UNITY METHODS

        #region INTERNAL METHODS

        public void OnBlackBoard()
        {
            BlackBoard = true;
        }

        public void OutBlackBord()
        {
            // Leaving the board clears BlackBoard only when no stroke is running, so a stroke
            // dragged past the edge keeps getting points until the button is released.
            if (_activeLine == null)
            {
                BlackBoard = false;
            }
        }

        public void StartDeleteAllLinesCounter(bool state)
        {
            _pressToDelete = state;
        }

        private void Update()
        {
            if (DrawEnabled)
            {
                // The blackboard is switched only when its state differs, so SetActive is not
                // called every frame.
                if (!_blackboard.activeInHierarchy)
                {
                    _blackboard.SetActive(true);
                    if (_base10SelectorZone != null) _base10SelectorZone.SetActive(false);
                }
            }
            else
            {
                if (_blackboard.activeInHierarchy)
                {
                    _blackboard.SetActive(false);
                    if (_base10SelectorZone != null) _base10SelectorZone.SetActive(true);
                }
            }

            if (_pressToDelete)
            {
                // Long press to clear: at 60 fps the counter passes 0.6 s after about 37 frames,
                // all lines are cleared once, and the flag resets, so holding longer clears
                // nothing more.
                if (_deleteCounter > 0.6f)
                {
                    ClearAllLines();
                    _pressToDelete = false;
                    _deleteCounter = 0;
                }
                else
                {
                    _deleteCounter += Time.deltaTime;
                }
            }
            else
            {
                // Releasing early discards the partial count, so the next press starts again from
                // zero.
                if (_deleteCounter > 0)
                {
                    _deleteCounter = 0;
                }
            }

            Pencil();
        }

        private void Pencil()
        {
            if (!DrawEnabled)
                return;

            // Line points are stored in the local space of the default draggable bounds, not in
            // screen or world space.
            _mousePosition = ActivityUI.Instance.DefaultDraggableBounds.transform.InverseTransformPoint(
                _mainCamera.ScreenToWorldPoint(Input.mousePosition));

            // A stroke starts only on the press frame when none is running. If the press position
            // equals _mouseStartPoint (Vector2.zero after each release), the method returns before
            // the release check.
            if (Input.GetMouseButtonDown(0) && !_drawing && DrawEnabled)
            {
                if (_mousePosition != _mouseStartPoint && !_drawing)
                {
                    DrawLine();
                }
                else
                {
                    return;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                _activeLine = null;
                _mouseStartPoint = Vector2.zero;
                _drawing = false;
            }

            // draw is true when nothing has been captured yet, or when the mouse is more than
            // _minCaptureDistance (squared) from the last captured point.
            var draw = _capturedPoints.Count > 0
                ? ((Vector2) _mainCamera.ScreenToWorldPoint(Input.mousePosition) -
                   _capturedPoints[_capturedPoints.Count - 1]).sqrMagnitude > _minCaptureDistance
                : true;
            // Points are added only while a stroke exists and BlackBoard is true; each one also
            // becomes the new _mouseStartPoint.
            if ((_activeLine != null && BlackBoard) && draw)
            {
                _mouseStartPoint = _mousePosition; //Store previous start point
                _activeLine.UpdateLine(_mousePosition);

                _capturedPoints.Add(_mousePosition);
            }
        }

        public void Reset()
        {
            ClearAllLines();
        }

        public void ClearAllLines()
        {
            if (_lineContainer.Count != 0)
            {
                while (_lineContainer.Count != 0)
                {
                    Destroy(_lineContainer.Pop().gameObject);
                    // The line counter resets, so names restart at "Linia_00" after a clear.
                    _lineNumber = 0;
                }
            }
        }

        public void RemoveLastLine()
        {
            if (_lineContainer.Count != 0)
            {
                // Lines with one point or fewer are treated as taps: they are removed, and the
                // recursion continues to the next line. For example, stack [A (20 points), B (1
                // point)] removes B and then A in a single undo.
                if (_lineContainer.Peek()._lineRender.Points.Length <= 1)
                {
                    Destroy(_lineContainer.Pop().gameObject);
                    _lineNumber--;
                    RemoveLastLine();
                    return;
                }

                Destroy(_lineContainer.Pop().gameObject);
                _lineNumber--;
            }
        }

        public void ShowHide(GameObject item)
        {
            item.SetActive(!item.activeInHierarchy);
        }

        public void ChangePencilColor(string color)
        {
            // Unknown names leave _color unchanged. The labels match the ColorTypes names, so
            // every ColorTypes.ToString() value maps to a colour.
            switch (color)
            {
                case "black":
                    _color = Color.black;
                    break;
                case "red":
                    _color = Color.red;
                    break;
                case "yellow":
                    _color = Color.yellow;
                    break;
                case "green":
                    _color = Color.green;
                    break;
                case "blue":
                    _color = Color.blue;
                    break;
                case "magenta":
                    _color = Color.magenta;
                    break;
            }
        }

        private void DrawLine()
        {
            if (BlackBoard)
            {
                // The colour is written to the prefab's renderer before Instantiate, so the clone
                // starts with the current pen colour.
                _linePrefab.GetComponent<UILineRenderer>().color = _color;
                var line = Instantiate(_linePrefab);
                _activeLine = line.GetComponent<LineDraw>();

                // New lines are parented under this object's first child and take that child's z
                // position.
                line.transform.SetParent(transform.GetChild(0));
                line.transform.localScale = Vector3.one;
                line.transform.position = new Vector3(0, 0, transform.GetChild(0).position.z);

                _lineContainer.Push(_activeLine);
                // _lineNumber names lines in order, for example "Linia_00", "Linia_01";
                // RemoveLastLine decrements it.
                line.name = "Linia_0" + _lineNumber;
                _lineNumber++;
                _drawing = true;
            }
        }

        public void SetColorPickerActive(bool isOn)
        {
            _colorPickerControllerGameObject.SetActive(isOn);
        }
        public void SwitchColorPickerActive()
        {
            // The flip reads activeInHierarchy, so if a parent is inactive the picker is set
            // active.
            _colorPickerControllerGameObject.SetActive(!_colorPickerControllerGameObject.activeInHierarchy);
            SwitchedActiveness?.Invoke();
        }

        public void OnClickClose()
        {
            // Closing goes through the same flip, so SwitchedActiveness fires and the show
            // option's toggle updates.
            SwitchColorPickerActive();
        }
        #endregion INTERNAL METHODS
    }
}
