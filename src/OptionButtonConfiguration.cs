using TMPro;
using UnityEngine;

/// <summary>
/// Contains a bunch of colors that will be applied to the option button based on its state 
/// </summary>
[CreateAssetMenu(fileName = "New OptionButtonConfiguration", menuName = "New OptionButtonConfiguration")]
public class OptionButtonConfiguration : ScriptableObject
{
    #region Private Variables

    /// <summary>
    /// The colour used is picked from the option button's state: on, off or disabled.
    /// </summary>
    [SerializeField]
    private Color _onColor;
    [SerializeField]
    private Color _offColor;
    [SerializeField]
    private Color _disabledColor;

    #endregion Private Variables

    #region Properties Getter/Setter

    public Color OnColor => _onColor;
    
    public Color OffColor => _offColor;
    
    public Color DisabledColor => _disabledColor;
    #endregion PropertiesGetter/Setter
}
