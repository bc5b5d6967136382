/*
 * Shows and hides the reset popup and performs a full reset. Open and Close toggle the popup and
 * raise Opened and Closed, which CanvasController uses to hide the 3D canvas and later restore it.
 * ResetAll resets each widget the factory has created, hides every canvas, and clears the tools,
 * the title and the custom options. Initialize stores the collaborators and enables the reset
 * button.
 */
using Core.ManipulativeZone.Canvas;
using Core.ManipulativeZone.Factory;
using Core.ManipulativeZone.Tools;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using static Definitions.General;
using UnityEngine;
using UnityEngine.UI;

namespace Core.ManipulativeZone.Resetter
{
    public class WidgetResetter : MonoBehaviour
    {
        /// <summary>
        /// These are public delegate fields rather than events, so handlers attach with += and can
        /// also be replaced outright.
        /// </summary>
        public VoidDelegate Opened;
        public VoidDelegate Closed;
        
        [SerializeField] private Button _buttonGameObject;
        [SerializeField] private GameObject _resetPopupGO;
        
        private WidgetFactory _widgetFactory;
        private CanvasController _canvasController;
        private OptionsController _optionsController;
        private ToolController _toolController;
        
        public void Initialize(WidgetFactory widgetFactory,
                                   CanvasController canvasController,
                                   OptionsController optionsController,
                                   ToolController toolController)
        {
            _widgetFactory = widgetFactory;
            _canvasController = canvasController;
            _toolController = toolController;
            _optionsController = optionsController;
            _buttonGameObject.interactable = true;
        }
        
        /// <summary>
        /// Only widgets already created through WidgetFactory.GetWidget are reset. After
        /// DeactivateAllCanvas no canvas is current, and CanvasController.ActivateCanvas() brings
        /// back the multi canvas.
        /// </summary>
        public void ResetAll()
        {
            foreach (IWidget widget in _widgetFactory.GetAllInstantiatedWidgets())
            {
                widget.Reset();
            }
            
            _canvasController.DeactivateAllCanvas();
            _toolController.DestroyCurrentTools();
            _toolController.ClearTitle();
            _optionsController.DestroyCurrentCustomOptions();
        }
        
        public void SetResetButtonInteractable(bool isInteractable)
        {
            _buttonGameObject.interactable = isInteractable;
        }
        
        public void Open()
        {
            _resetPopupGO.SetActive(true);
            // Raised after the popup is shown, so CanvasController hides the 3D canvas while the
            // popup is visible.
            Opened?.Invoke();
        }

        public void Close()
        {
            _resetPopupGO.SetActive(false);
            Closed?.Invoke();
        }
    }
}
