/*
 * Base for draggable tools in the tool panel. ToolController instantiates a tool and then calls
 * Init, which records the controller, source prefab and widget, lets the subclass link to the
 * widget and subscribes to the IDraggable events. While dragging, the panel's layout group is off;
 * on drop it comes back on, and flags set by the trash decide whether the tool is destroyed,
 * replaced or both.
 */
using System;
using Contents.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Core.ManipulativeZone.Tools
{
    [Serializable]
    public abstract class BaseTool : MonoBehaviour, ITool
    {
        #region ITool implementation

        [SerializeField] protected GameObject _rootGameObject;
        public GameObject RootGameObject => _rootGameObject;

        /// <summary>
        /// Kept so that the controller can issue a new copy of the same prefab after this tool is
        /// dropped.
        /// </summary>
        public BaseTool ToolPrefab { get; private set; }
        public IWidget Widget { get; private set; }

        #endregion

        /// <summary>
        /// Overwritten in Awake by the IDraggable found on this GameObject.
        /// </summary>
        [SerializeField] protected IDraggable _draggable;

        [SerializeField] private LayoutElement _layoutElement;

        protected ToolController _toolController;
        /// <summary>
        /// Set by SetInteractable for subclasses to check; this class never reads it.
        /// </summary>
        protected bool _isClickable;

        private bool _shouldIssueNewToolOnDrop;
        private bool _shouldDestroyOnDrop;

        /// <summary>
        /// Relies on Awake having already set _draggable; ToolController calls this right after
        /// instantiating the tool.
        /// </summary>
        public void Init(ToolController toolController, BaseTool toolPrefab, IWidget widget)
        {
            _toolController = toolController;
            ToolPrefab = toolPrefab;
            Widget = widget;

            LinkToWidget(Widget);

            if (_draggable != null)
            {
                _draggable.OnDragStartEvent += OnBeginDrag;
                _draggable.OnDragEvent += OnDrag;
                _draggable.OnDragEndEvent += OnEndDrag;
                _draggable.OnPointerClickEvent += OnClick;
            }
        }

        public abstract void LinkToWidget(IWidget widget);

        public virtual void OnBeginDrag(GameObject draggedGameObject)
        {
            SetupOnBeginDragLayout();
        }

        public virtual void OnDrag(GameObject draggedGameObject)
        {
        }

        public virtual void OnEndDrag(GameObject draggedGameObject)
        {
            SetupOnEndDragLayout();

            // With both flags set, DestroyTool removes and destroys this tool, then IssueNewTool
            // builds a replacement from ToolPrefab; Destroy waits until the end of the frame, so
            // ToolPrefab and Widget are still readable.
            if (_shouldDestroyOnDrop)
            {
                _toolController.DestroyTool(this);
            }

            if (_shouldIssueNewToolOnDrop)
            {
                _toolController.IssueNewTool(this);
            }
        }

        /// <summary>
        /// Trash sets both flags when a tool enters it and clears both on exit, so only a drop
        /// inside the trash destroys or replaces the tool.
        /// </summary>
        public void SetPostEndDragBehaviour(bool shouldDestroyOnDrop, bool shouldIssueNewToolOnDrop = false)
        {
            _shouldDestroyOnDrop = shouldDestroyOnDrop;
            _shouldIssueNewToolOnDrop = shouldIssueNewToolOnDrop;
        }

        public virtual void OnClick()
        {
        }

        public void SetInteractable(bool interactable)
        {
            _draggable.IsDraggable = interactable;
            _isClickable = interactable;
        }

        public virtual void Deselect()
        {
        }

        public virtual void Trash()
        {
            _toolController.DestroyTool(this);
        }

        #region LifeCycle methods

        private void Awake()
        {
            _draggable = gameObject.GetComponent<IDraggable>();
        }

        /// <summary>
        /// Overrides must call base so that the drag handlers are unsubscribed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (_draggable != null)
            {
                _draggable.OnDragStartEvent -= OnBeginDrag;
                _draggable.OnDragEvent -= OnDrag;
                _draggable.OnDragEndEvent -= OnEndDrag;
                _draggable.OnPointerClickEvent -= OnClick;
            }
        }

        private void SetupOnBeginDragLayout()
        {
            _toolController.ToolsLayoutParent.enabled = false;
        }

        private void SetupOnEndDragLayout()
        {
            _toolController.ToolsLayoutParent.enabled = true;
        }

        #endregion
    }
}
