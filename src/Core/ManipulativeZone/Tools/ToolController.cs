/*
 * Owns the tools shown in the side panel for the selected widget. On WidgetSelected it destroys
 * the existing tools, instantiates one per prefab in the widget's configuration, sets the title
 * from the widget's name id and opens or closes the panel to match. Dropped tools call back into
 * DestroyTool and IssueNewTool. Initialize must run first, because it creates the list and
 * subscribes to the selector.
 */
using System.Collections.Generic;
using Core.ManipulativeZone.Selector;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Core.ManipulativeZone.Tools
{
    public class ToolController : MonoBehaviour
    {
        /// <summary>
        /// OpenPanel and ClosePanel raise these whether a user or a widget change called them.
        /// </summary>
        public Definitions.General.VoidDelegate OpenPanelClicked;
        public Definitions.General.VoidDelegate ClosePanelClicked;
        private const string OPEN_PANEL_TRIGGER_NAME = "open";
        private const string CLOSE_PANEL_TRIGGER_NAME = "close";

        [SerializeField] private VerticalLayoutGroup _toolsLayoutParent;

        [SerializeField] private TextTranslator _widgetNameTextTranslator;

        public VerticalLayoutGroup ToolsLayoutParent => _toolsLayoutParent;

        [SerializeField] private Animator _animator;

        /// <summary>
        /// Holds every live tool in creation order; ToolInstances exposes this same list.
        /// </summary>
        private List<ITool> _toolInstances;

        public List<ITool> ToolInstances => _toolInstances;

        private WidgetSelectorController _widgetSelectorController;
        private int _openPanelTriggerHash;
        private int _closePanelTriggerHash;
        private bool _isPanelOpen;

        #region API methods

        public void Initialize(WidgetSelectorController widgetSelectorController)
        {
            _widgetSelectorController = widgetSelectorController;

            SetAnimatorHashes();

            // Starts true, so selecting a first widget that has no tools closes the panel.
            _isPanelOpen = true;

            _toolInstances = new List<ITool>();

            _widgetSelectorController.WidgetSelected += OnWidgetSelected;
        }

        private void SetAnimatorHashes()
        {
            _openPanelTriggerHash =
                Animator.StringToHash(OPEN_PANEL_TRIGGER_NAME);
            _closePanelTriggerHash =
                Animator.StringToHash(CLOSE_PANEL_TRIGGER_NAME);
        }

        /// <summary>
        /// Removes the tool from the list first; its GameObject disappears at the end of the frame.
        /// </summary>
        public void DestroyTool(ITool tool)
        {
            _toolInstances.Remove(tool);
            Destroy(tool.RootGameObject);
        }

        public void IssueNewTool(ITool tool)
        {
            // Remove does nothing when DestroyTool has already removed the tool; the replacement
            // is appended, so it lands last in both the list and the layout.
            _toolInstances.Remove(tool);
            InstantiateTool(tool.Widget, tool.ToolPrefab);
        }

        public void OpenPanel()
        {
            _isPanelOpen = true;
            _animator.SetTrigger(_openPanelTriggerHash);
            OpenPanelClicked?.Invoke();
        }

        public void ClosePanel()
        {
            _isPanelOpen = false;
            _animator.SetTrigger(_closePanelTriggerHash);
            ClosePanelClicked?.Invoke();
        }

        public void DestroyCurrentTools()
        {
            // Counts down because DestroyTool removes from the list: with three tools, removing
            // index 2, then 1, then 0 never shifts an entry not yet visited.
            for (var i = _toolInstances.Count - 1; i >= 0; i--)
            {
                var tool = _toolInstances[i];
                DestroyTool(tool);
            }
        }

        public void ClearTitle()
        {
            _widgetNameTextTranslator.AttachedText.text = string.Empty;
        }

        #endregion

        #region LifeCycle methods

        private void OnDestroy()
        {
            _widgetSelectorController.WidgetSelected -= OnWidgetSelected;
        }

        #endregion

        #region Callbacks

        private void OnWidgetSelected(ManipulativeZoneController.WidgetTypes widgetType, IWidget widget)
        {
            DestroyCurrentTools();
            InstantiateTools(widget);
            _widgetNameTextTranslator.SetImmediate(widget.WidgetConfiguration.NameId, null);

            // Example: selecting a widget with no tools while the panel is open closes it,
            // selecting one with tools while it is closed opens it, and otherwise the panel stays
            // as it is.
            if (_toolInstances.Count == 0 && _isPanelOpen)
            {
                ClosePanel();
            }
            else if (_toolInstances.Count > 0 && !_isPanelOpen)
            {
                OpenPanel();
            }
        }

        #endregion

        #region Private methods

        private void InstantiateTools(IWidget widget)
        {
            foreach (var toolPrefab in widget.WidgetConfiguration.Tools)
            {
                InstantiateTool(widget, toolPrefab);
            }
        }

        private void InstantiateTool(IWidget widget, BaseTool toolPrefab)
        {
            // worldPositionStays false keeps the prefab's local layout under the panel; the ITool
            // may sit on a child of the root.
            var toolInstance = Instantiate(toolPrefab.RootGameObject, _toolsLayoutParent.transform, false)
                .GetComponentInChildren<ITool>();

            // The tool is added before Init, so it is already tracked when LinkToWidget runs.
            _toolInstances.Add(toolInstance);

            toolInstance.Init(this, toolPrefab, widget);
        }

        #endregion
    }
}
