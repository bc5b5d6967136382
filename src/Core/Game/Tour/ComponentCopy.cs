/*
 * Plain snapshots of the enabled and sorting state of a Canvas, a CanvasGroup and a
 * GraphicRaycaster, each filled from a live component. The parameterless constructors describe a
 * default state: enabled and interactable, with override sorting on
 * TourController.TOUR_CANVAS_LAYER at order 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Tour
{
    public class CanvasCopy
    {
        public bool IsEnabled { get; set; }
        public string SortingLayerName { get; set; }
        public bool OverrideSorting { get; set; }
        public int SortingOrder { get; set; }

        public CanvasCopy()
        {
            IsEnabled = true;
            SortingLayerName = TourController.TOUR_CANVAS_LAYER;
            OverrideSorting = true;
            SortingOrder = 0;
        }

        /// <summary>
        /// Copies values only, so later changes to the canvas do not affect this copy.
        /// </summary>
        public CanvasCopy(Canvas canvas)
        {
            IsEnabled = canvas.enabled;
            SortingLayerName = canvas.sortingLayerName;
            OverrideSorting = canvas.overrideSorting;
            SortingOrder = canvas.sortingOrder;
        }
    }

    public class CanvasGroupCopy
    {
        public bool IsEnabled { get; set; }
        public bool Interactable { get; set; }

        public CanvasGroupCopy()
        {
            IsEnabled = Interactable = true;
        }

        public CanvasGroupCopy(CanvasGroup canvasGroup)
        {
            IsEnabled = canvasGroup.enabled;
            Interactable = canvasGroup.interactable;
        }
    }

    public class RaycasterCopy
    {
        public bool IsEnabled { get; set; }

        public RaycasterCopy()
        {
            IsEnabled = true;
        }

        public RaycasterCopy(GraphicRaycaster raycaster)
        {
            IsEnabled = raycaster.enabled;
        }
    }
}
