using Core.ManipulativeZone;
using Core.ManipulativeZone.Canvas;
using Core.ManipulativeZone.Tools;
using Core.ManipulativeZone.Trash;
using UnityEngine;
using Malee;

/// <summary>
/// Contains the minimum information to show/create a widget instance
/// </summary>
[CreateAssetMenu(fileName = "New WidgetConfiguration", menuName = "Widgets/New WidgetConfiguration")]
public class WidgetConfiguration : ScriptableObject
{
    #region Private Variables

    /// <summary>
    /// Fields here are set only in the inspector; the properties below only read them.
    /// </summary>
    [SerializeField]
    private ManipulativeZoneController.WidgetTypes _widgetType;

    [Header("Manipulative Zone - Canvas")]
    [SerializeField]
    private CanvasController.WidgetCanvasTypes _canvasType;
    [SerializeField]
    private Sprite _image;
    [SerializeField]
    private Color _backgroundColor;
    [SerializeField]
    private string _nameId;

    /// <summary>
    /// Defaults to one on every axis, so the widget keeps its normal size unless set otherwise.
    /// </summary>
    [SerializeField]
    private Vector3 _customScale = Vector3.one;

    [Header("Manipulative Zone - Tools")]
    [SerializeField]
    [Reorderable(null, "Ordered tools", null)]
    private ReorderableTools _tools;

    [Header("Manipulative Zone - Options")]
    [SerializeField]
    [Reorderable(null, "Ordered toggle group options", null)]
    private ReorderableOptionGroup _optionGroups;

    [Header("Manipulative Zone - Trash")]
    [SerializeField]
    private TrashController.TrashTypes _trashType;

    [Header("Manipulative Zone - Selector")]
    [SerializeField]
    private bool _isAvailableInSelector = true;

    #endregion Private Variables

    #region Public Methods

    // Return true if there is a common group of options assigned to this widget
    public bool HasAtLeastACommonOption()
    {
        // Goes through the groups in their set order and stops at the first Common one; returns
        // false when there are no groups.
        foreach (var optionGroup in _optionGroups)
        {
            if (optionGroup.OptionType == OptionGroup.OptionTypes.Common)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Properties Getter/Setter

    public ManipulativeZoneController.WidgetTypes WidgetType => _widgetType;
    public bool IsAvailableInSelector => _isAvailableInSelector;
    public Sprite Image => _image;
    public Color BackgroundColor => _backgroundColor;
    public string NameId => _nameId;
    public CanvasController.WidgetCanvasTypes CanvasType => _canvasType;
    public Vector3 CustomScale => _customScale;
    public ReorderableTools Tools => _tools;
    public ReorderableOptionGroup OptionGroups => _optionGroups;
    public TrashController.TrashTypes TrashType => _trashType;

    #endregion

    #region Custom Reorderable Classes

    /// <summary>
    /// These subclasses give the inspector a list that can be reordered, so list order sets the
    /// priority of tools and option groups.
    /// </summary>
    [System.Serializable]
    public class ReorderableTools : ReorderableArray<BaseTool>
    {
        // We need to implement this class as a reorderable. This way, we will be able to set the tools priority.
        // Otherwise, only 1st element would be recognized as a tool.
    }

    [System.Serializable]
    public class ReorderableOptionGroup : ReorderableArray<OptionGroup>
    {
        // We need to implement this class as a reorderable. This way, we will be able to set the option group priority.
        // Otherwise, only the 1st element would be recognized.
    }

    #endregion
}
