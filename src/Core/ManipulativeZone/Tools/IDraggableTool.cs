/*
 * Drag lifecycle of begin, drag and end, where each step receives the dragged GameObject.
 */
using UnityEngine;

namespace Core.ManipulativeZone.Tools
{
    public interface IDraggableTool
    {
        void OnBeginDrag(GameObject draggedGameObject);
        void OnDrag(GameObject draggedGameObject);
        void OnEndDrag(GameObject draggedGameObject);
    }
}
