/*
 * Drag contract with switches for draggability and offset use, plus events for drag start, drag,
 * drag end and pointer click.
 */
using static Definitions.General;

namespace Contents.Tools
{
    public interface IDraggable
    {
        bool IsDraggable { get; set; }
        bool IsUsingOffset { get; set; }
        event GameObjectDelegate OnDragStartEvent;
        event GameObjectDelegate OnDragEvent;
        event GameObjectDelegate OnDragEndEvent;
        event VoidDelegate OnPointerClickEvent;
    }
}
