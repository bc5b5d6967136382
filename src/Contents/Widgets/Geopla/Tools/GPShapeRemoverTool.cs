/*
 * Deletes the selected shapes and keeps the trash buttons enabled only while a deletion would do
 * something. The tool listens to the static shape created, selected, deselected and destroyed
 * events and recomputes the button state on each. Lock forces the buttons off, and Unlock
 * recomputes them. Init must supply the controller before Start runs, because Start reads its
 * selection unless the tool is locked.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Widgets.Geopla.Shape;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla.Tools
{
    public class GPShapeRemoverTool : GPTool
    {
        [SerializeField] Button[] _trashButtons;

        GPGeoplaController _geoplaController = null;
        
        public void Init(GPGeoplaController geoplaController)
        {
            _geoplaController = geoplaController;
        }
        
        /// <summary>
        /// Only destructable shapes are destroyed. UseTool runs afterwards even if none were,
        /// resetting the highlight state and raising the use events.
        /// </summary>
        public void DestroySelectedGPShape()
        {
            List<GPShape> selectedShapes = _geoplaController.SelectedShapes;
            
            for (var i = 0; i < selectedShapes.Count; i++)
            {
                if (selectedShapes[i].IsDestructable)
                {
                    selectedShapes[i].DestroyGPShape();
                }
            }
            
            UseTool();
        }

        void Start()
        {
            // The events are static, so OnDestroy removes these handlers to keep a destroyed tool
            // from being called.
            GPShape.OnGPShapeIsDeSelected += OnGPShapeEvent;
            GPShape.OnGPShapeIsCreated += OnGPShapeEvent;
            GPShape.OnGPShapeIsSelected += OnGPShapeEvent;
            GPShape.OnGPShapeIsDestroyed += OnGPShapeEvent;
            
            CheckInteractability();
        }

        void OnDestroy()
        {
            GPShape.OnGPShapeIsDeSelected -= OnGPShapeEvent;
            GPShape.OnGPShapeIsCreated -= OnGPShapeEvent;
            GPShape.OnGPShapeIsSelected -= OnGPShapeEvent;
            GPShape.OnGPShapeIsDestroyed -= OnGPShapeEvent;
        }

        /// <summary>
        /// While the tool is locked nothing changes, and the buttons stay as Lock set them.
        /// Otherwise the buttons are enabled when at least one selected shape is destructable and
        /// not in the middle of deselecting; the loop stops at the first such shape.
        /// </summary>
        void CheckInteractability()
        {
            if (!IsLocked)
            {
                List<GPShape> selectedShapes = _geoplaController.SelectedShapes;
                bool interactable = false;

                for (var i = 0; i < selectedShapes.Count && !interactable; i++)
                {
                    if(selectedShapes[i].IsDestructable)
                    {
                        if(!selectedShapes[i].IsDeselecting)
                        {
                            interactable = true;
                        }
                    }
                }

                ManageButtonsInteractability(interactable);
            }
        }

        void ManageButtonsInteractability(bool interactable)
        {
            if (_trashButtons != null)
            {
                for (var i = 0; i < _trashButtons.Length; i++)
                {
                    _trashButtons[i].interactable = interactable;
                }
            }
        }

        public override void Lock()
        {
            // base.Lock deactivates the GameObject, and the buttons are then disabled as well.
            base.Lock();

            ManageButtonsInteractability(false);
        }

        public override void Unlock()
        {
            base.Unlock();

            CheckInteractability();
        }

        void OnGPShapeEvent(GPShape gpshape)
        {
            CheckInteractability();
        }
    }
}
