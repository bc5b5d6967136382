/*
 * Full tool contract merging drag, click, interactivity, trashing, deselection and widget linking.
 * Init sets the controller, prefab and widget, and two flags choose what a drop does.
 */
namespace Core.ManipulativeZone.Tools
{
    public interface ITool : IHasRootGameObject, IDraggableTool, IClickable, IInteractable, ITrashable, IDeselectable, ILinksToWidget
    {
        BaseTool ToolPrefab { get; }
        IWidget Widget { get; }
        void Init(ToolController toolController, BaseTool toolPrefab, IWidget widget);
        void SetPostEndDragBehaviour(bool shouldDestroyOnDrop, bool shouldIssueNewToolOnDrop);
    }
}
