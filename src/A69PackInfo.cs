/*
 * Holds the inspector settings for one pack of the multiplication exercise: which boxes may be
 * hidden, the factor range and multipliers, and the help type and text ids. The controller reads
 * these when building each statement and writes the computed help parameters back into the two
 * lists at the end.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clase serializable para los packs de la aplicación.
/// </summary>
[System.Serializable]
public class A69PackInfo
{

    #region Fields and Properties

    #region Serialized Fields

    [Header("User Inputs")]
    [SerializeField] private bool _hideRandomInputs;
    [SerializeField] private int _randomHiddenInputs;
    /// <summary>
    /// Box indices: 0 is the product, 1 and 2 are the factors.
    /// </summary>
    [SerializeField] private int[] _hiddenInputs;

    [Header("Factors Range")]
    [SerializeField] private int _minFactor;
    /// <summary>
    /// Exclusive upper bound of each raw factor.
    /// </summary>
    [SerializeField] private int _maxFactor;
    [SerializeField] private bool _canFactorsBeDuplicated;
    /// <summary>
    /// Scales the factor shown in box 1 and the product, but not the raw factor used by the ball
    /// and product helps.
    /// </summary>
    [SerializeField] private int _firstFactorMultiplier;
    [SerializeField] private int _secondFactorMultiplier;

    [Space]
    [Header("Help ids")]
    [SerializeField] private HelpType _helpType;
    [SerializeField] private string _firstHelpId;
    [SerializeField] private bool _firstHelpIdHasParameters;
    /// <summary>
    /// Product packs use index 0 when the product box is hidden and index 1 otherwise; the other
    /// help types use index 0.
    /// </summary>
    [SerializeField] private string[] _secondHelpId;
    [SerializeField] private bool _secondHelpIdHasParameters;

    #endregion

    #region Properties

    public bool HideRandomInputs => _hideRandomInputs;
    public int RandomHiddenInputs => _randomHiddenInputs;
    public int[] HiddenInputs => _hiddenInputs;
    public int MinFactor => _minFactor;
    public int MaxFactor => _maxFactor;
    public bool CanFactorsBeDuplicated => _canFactorsBeDuplicated;
    public int FirstFactorMultiplier => _firstFactorMultiplier;
    public int SecondFactorMultiplier => _secondFactorMultiplier;
    public HelpType CurrentHelpType => _helpType;
    public string FirstHelpId => _firstHelpId;
    public bool FirstHelpIdHasParameters => _firstHelpIdHasParameters;
    public string[] SecondHelpId => _secondHelpId;
    public bool SecondHelpIdHasParameters => _secondHelpIdHasParameters;

    /// <summary>
    /// Filled at runtime by the controller for each statement and read when the help is shown.
    /// </summary>
    public List<string> FirstHelpIdParameters { get; set; }

    public List<string> SecondHelpIdParameters { get; set; }

    #endregion

    #endregion

    #region Enums

    public enum HelpType
    {
        Balls,
        Product,
        Regular
    }

    #endregion
}
