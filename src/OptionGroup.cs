using UnityEngine;
using Malee;

/// <summary>
/// Contains BaseOptions depending on its OptionType. Can implement one or more options
/// </summary>
[CreateAssetMenu(fileName = "OptionGroupXYZ", menuName = "Widgets/New OptionGroup")]
public class OptionGroup : ScriptableObject
{
    /// <summary>
    /// A Common group is what WidgetConfiguration.HasAtLeastACommonOption looks for; Custom groups
    /// do not count.
    /// </summary>
    [SerializeField]
    private OptionTypes _optionType;
    [Reorderable(null, "Ordered toggle group options", null)]
    [SerializeField]
    private ReorderableBaseOption _options;

    #region Properties Getter/Setter

    public ReorderableBaseOption Options => _options;
    public OptionTypes OptionType => _optionType;

    #endregion

    #region Custom Reorderable Classes

    [System.Serializable]
    public class ReorderableBaseOption : ReorderableArray<CleanProject.Scripts.Core.ManipulativeZone.Modules.Options.BaseOption>
    {
        // We need to implement this class as a reorderable. This way, we will be able to set the variables priority.
        // Otherwise, only the 1st element would be recognized.
    }

    #endregion

    #region Public Types

    /// <summary>
    /// The order matters, because the serialized value is stored as an index: Custom is 0 and
    /// Common is 1.
    /// </summary>
    public enum OptionTypes
    {
        Custom,
        Common,
    }

    #endregion Public Types
}
