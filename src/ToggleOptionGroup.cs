using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using UnityEngine;

/// <summary>
/// If contains a BaseOption that must be initially enabled, will be assigned in its header
/// </summary>
[CreateAssetMenu(fileName = "ToggleOptionGroupXYZ", menuName = "Widgets/New ToggleOptionGroup")]
public class ToggleOptionGroup : OptionGroup
{
    #region Private Variables

    /// <summary>
    /// Off by default, so all options in the group may be turned off unless this is set.
    /// </summary>
    [SerializeField]
    private bool _alwaysOneEnabled = false;

    /// <summary>
    /// May be left empty when no option should start enabled.
    /// </summary>
    [SerializeField]
    private BaseOption _optionEnabledByDefault;

    #endregion Private Variables

    #region Properties Getter/Setter

    public bool AlwaysOneEnabled => _alwaysOneEnabled;

    public BaseOption OptionEnabledByDefault => _optionEnabledByDefault;

    #endregion PropertiesGetter/Setter
}
