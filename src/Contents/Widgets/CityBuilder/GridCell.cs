using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Contents.Widgets.CityBuilder
{
    // A simple cell that can be clicked to show a brick on top of it and it is the place to drag the referential grid
    public class GridCell : BuildableZone
    {
        public event UnityAction<GridCell> OnCellClicked;

        /// <summary>
        /// The name shows the cell's x and z, for example "Cell (2, 3)", to tell cells apart in the
        /// hierarchy.
        /// </summary>
        public override void Init()
        {
            this.gameObject.name = string.Format("Cell ({0}, {1})", Position.x, Position.z);
        }

        protected override void ObjectClicker_OnObjectClicked(GameObject gO, PointerEventData eventData)
        {
            // The base handler runs first, so OnCellClicked listeners see the cell after the base
            // click handling.
            base.ObjectClicker_OnObjectClicked(gO, eventData);
            OnCellClicked?.Invoke(this);
        }
    }
}
