/*
 * Keeps two sets of copies of one tour object's Canvas, CanvasGroup and GraphicRaycaster. The
 * initial copies are taken from the live components before the tour changes them, and the current
 * copies hold the values to apply. The ToScene methods write a copy onto a live component, and the
 * Had flags tell whether an initial copy was ever taken.
 */
namespace Core.Game.Tour
{
    using UI.Components;
    using UnityEngine;
    using UnityEngine.UI;

    public class TourPageSceneObjects
    {
        private CanvasCopy       _initialCanvas;
        private CanvasGroupCopy  _initialCanvasGroup;
        private RaycasterCopy	_initialRaycaster;

        public CanvasCopy      CurrentCanvas      { get; set; }
        public CanvasGroupCopy CurrentCanvasGroup { get; set; }
        public RaycasterCopy	CurrentRaycaster	{ get; set; }

        /// <summary>
        /// A null initial copy means the component was absent when captured, or was added by
        /// TourPageObjectComponents.
        /// </summary>
        public bool HadInitialCanvas      => _initialCanvas != null;
        public bool HadInitialRaycaster	=> _initialRaycaster != null;
        public bool HadInitialCanvasGroup => _initialCanvasGroup != null;

        /// <summary>
        /// Must run before any current copy is read or written; the parameterless copies start with
        /// their own defaults.
        /// </summary>
        public void Init()
        {
            CurrentCanvas      = new CanvasCopy();
            CurrentRaycaster   = new RaycasterCopy();
            CurrentCanvasGroup = new CanvasGroupCopy();
        }

        public void SetInitialObject(Canvas canvas)
        {
            _initialCanvas = new CanvasCopy(canvas);
        }

        public void SetInitialObject(CanvasGroup canvasGroup)
        {
            _initialCanvasGroup = new CanvasGroupCopy(canvasGroup);
        }

        public void SetInitialObject(GraphicRaycaster raycaster)
        {
            _initialRaycaster = new RaycasterCopy(raycaster);
        }

        public void CurrentRaycasterToScene(GraphicRaycaster raycaster)
        {
            raycaster.enabled = CurrentRaycaster.IsEnabled;
        }

        /// <summary>
        /// Needs HadInitialRaycaster to be true, or _initialRaycaster is null and this throws
        /// NullReferenceException. The other Initial methods follow the same rule.
        /// </summary>
        public void InitialRaycasterToScene(GraphicRaycaster raycaster)
        {
            raycaster.enabled = _initialRaycaster.IsEnabled;
        }

        public void CurrentCanvasToScene(Canvas canvas)
        {
            canvas.enabled       = CurrentCanvas.IsEnabled;
            canvas.overrideSorting = CurrentCanvas.OverrideSorting;
            canvas.sortingLayerName  = CurrentCanvas.SortingLayerName;
            canvas.sortingOrder = CurrentCanvas.SortingOrder;
        }

        public void InitialCanvasToScene(Canvas canvas)
        {
            canvas.enabled       = _initialCanvas.IsEnabled;
            canvas.overrideSorting = _initialCanvas.OverrideSorting;
            canvas.sortingLayerName  = _initialCanvas.SortingLayerName;
            canvas.sortingOrder = _initialCanvas.SortingOrder;
        }

        public void CurrentCanvasGroupToScene(CanvasGroup canvasGroup)
        {
            // Only enabled and interactable are written.
            canvasGroup.enabled       = CurrentCanvasGroup.IsEnabled;
            canvasGroup.interactable = CurrentCanvasGroup.Interactable;
        }

        public void InitialCanvasGroupToScene(CanvasGroup canvasGroup)
        {
            canvasGroup.enabled       = _initialCanvasGroup.IsEnabled;
            canvasGroup.interactable = _initialCanvasGroup.Interactable;   
        }
    }
}
