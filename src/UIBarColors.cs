using UnityEngine;

/// <summary>
/// Contains a bunch of colors that will be applied to the bar interpolation depending on its state 
/// </summary>
public class UIBarColors 
{
    #region Private Variables
    #endregion Private Variables

    #region Public Methods

    /// <summary>
    /// A true argument gives the Normal colour and a false one gives Completed.
    /// </summary>
    public Color GetFirstBarColor(bool isFirstBar)
    {
        if (!isFirstBar)
        {
            return Completed;
        }

        return Normal;
    }

    #endregion Public Methods

    #region Properties Getter/Setter

    public Color Completed { get; }
    public Color Normal { get; }
    public Color Pause { get; }
    public Color MaxLevel { get; }

    #endregion PropertiesGetter/Setter

    /// <summary>
    /// The colours are fixed when the object is built; each Color32 channel runs from 0 to 255, so
    /// 255 is full alpha.
    /// </summary>
    public UIBarColors()
    {
        Completed = new Color32(255, 200, 0, 255);
        Normal = new Color32(255, 75, 78, 255);
        Pause = new Color32(123, 123, 123, 255);
        MaxLevel = new Color32(182, 76, 255, 255);
    }
}
