/*
 * A colour button that, while open, paints the controller's selected shapes with its colour and
 * material, and that turns them white again and deselects them when toggled closed. Being open
 * means the _top object is hidden, and a static flag plus static open and close events let the
 * instances coordinate: opening one closes the others, and using any other kind of tool closes an
 * open one. GPShape selection events keep the selected shapes in step with whichever colour is
 * open. Init must supply the controller before any painting method runs; listeners are added in
 * Awake and on Unlock and removed on Lock and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using static Definitions.General;

namespace Contents.Widgets.Geopla.Tools
{
    [RequireComponent(typeof(Button))]
    public class GPColoringTool : GPTool
    {
        public static readonly Color DEFAULT_COLOR = Color.white;
        public static event GPColoringToolDelegate OnAnyColorIsOpenEvent;
        public static event GPColoringToolDelegate OnAnyColorIsCloseEvent;
        public delegate void GPColoringToolDelegate(GPColoringTool color);

        [SerializeField] private GameObject _top;
        [SerializeField] private GPDeselectableZone _deselectableZone;
        [SerializeField] private GPColorsTool.MaterialAndColor _materialAndColor;
        [SerializeField] private GPColorsTool.BucketColors _bucketColor;

        /// <summary>
        /// Shared by all instances; it blocks a shape selection from opening a second colour while
        /// one is already open.
        /// </summary>
        private static bool _anyColorIsOpen = false;
        /// <summary>
        /// Guard so repeated Lock and Unlock calls neither subscribe twice nor unsubscribe handlers
        /// that were never added.
        /// </summary>
        private bool _isListening = false;
        private GPGeoplaController _geoplaController;

        /// <summary>
        /// Open is shown by the _top cover being hidden; a null _top always counts as closed.
        /// </summary>
        public bool IsOpen => _top != null && !(_top.activeSelf);
        public GPColorsTool.MaterialAndColor MaterialAndColor
        {
            get => _materialAndColor;
            set => _materialAndColor = value;
        }
        public GPColorsTool.BucketColors BucketColor
        {
            get => _bucketColor;
            set => _bucketColor = value;
        }

        public void Init(GPGeoplaController geoplaController)
        {
            _geoplaController = geoplaController;
        }

        public override void Lock()
        {
            base.Lock();
            ManageListeners(false);
        }

        public override void Unlock()
        {
            base.Unlock();
            ManageListeners(true);
        }

        public void Toggle()
        {
            if (IsOpen)
            {
                Close();
                // Works through a snapshot, so the loop sees the selection as it was before any
                // Deselect call.
                var shapes = new List<GPShape>(_geoplaController.SelectedShapes);
                for (int i = 0; i < shapes.Count; i++)
                {
                    shapes[i].SetColor(DEFAULT_COLOR, null);
                    shapes[i].Deselect();
                }
            }
            else
            {
                Open();
            }
        }

        public void Close()
        {
            if (!IsOpen) return;            

            _top.SetActive(true);
            _anyColorIsOpen = false;
            OnAnyColorIsCloseEvent?.Invoke(this);
        }

        public void Open()
        {
            if (IsOpen) return;

            // The selected shapes are painted before the event fires. The flag is set after the
            // event because the other instances' handlers call Close, which clears it; setting it
            // earlier would leave it false.
            SetColor(_materialAndColor.Color);
            _top.SetActive(false);
            OnAnyColorIsOpenEvent?.Invoke(this);
            _anyColorIsOpen = true;
        }

        private void Awake()
        {
            // Subscribes right away, so the tool reacts to selections even before any Unlock.
            base.Awake();
            ManageListeners(true);
        }

        private void OnDestroy()
        {
            ManageListeners(false);
        }

        public void SetColor(Color color)
        {
            var shapes = _geoplaController.SelectedShapes;

            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].SetColor(color, _materialAndColor.Material);
            }
        }

        private void OnAnyColorIsOpen(GPColoringTool coloringTool)
        {
            // Every other colour closes when this one opens, which keeps at most one open.
            if (coloringTool != this) Close();
        }

        private void OnGPShapeIsSelected(GPShape shape)
        {
            if (IsOpen)
            {
                // A newly selected shape with another colour causes all selected shapes to be
                // repainted, not just that one.
                if (shape.CurrentColor != _materialAndColor.Color)
                    SetColor(_materialAndColor.Color);
            }
            else
            {
                // Selecting a shape that already has this colour opens this tool, but only if no
                // other colour is open.
                if (!_anyColorIsOpen && shape.CurrentColor == _materialAndColor.Color)
                {
                    Open();
                }
            }
        }

        private void OnGPShapeIsDeselected(GPShape shape)
        {
            if (IsOpen)
            {
                // The shape reverts to white unless the deselectable zone was used this frame, in
                // which case it keeps its colour.
                if (!_deselectableZone.IsUsedThisFrame)
                    shape.CurrentColor = DEFAULT_COLOR;

                if (_geoplaController.SelectedShapes.Count == 1)
                {
                    Close();
                }
            }
        }

        private void OnAnyGPToolIsUsed(GPTool tool)
        {
            // The check is an exact type match, so only a tool whose type is exactly
            // GPColoringTool leaves an open colour open.
            if (IsOpen && tool.GetType() != typeof(GPColoringTool)) Close();
        }

        private void ManageListeners(bool listen)
        {
            if(listen && !_isListening) {
                _isListening = true;
                OnAnyColorIsOpenEvent += OnAnyColorIsOpen;
                GPShape.OnGPShapeIsSelected += OnGPShapeIsSelected;
                GPShape.OnGPShapeIsDeSelected += OnGPShapeIsDeselected;
                GPTool.OnAnyToolIsUsed += OnAnyGPToolIsUsed;
                } 
            else if(!listen && _isListening) {
                _isListening = false;
                OnAnyColorIsOpenEvent -= OnAnyColorIsOpen;
                GPShape.OnGPShapeIsSelected -= OnGPShapeIsSelected;
                GPShape.OnGPShapeIsDeSelected -= OnGPShapeIsDeselected;
                GPTool.OnAnyToolIsUsed -= OnAnyGPToolIsUsed;
                }
        }
    }
}
