namespace UnityEngine.UI.Extensions.ColorPicker {
  /// <summary>
  ///   The color values which can be used to set the main slider's value.
  /// </summary>
  public enum ColorValues {
    /// <summary>
    /// Colour channels and HSV components the main slider can edit.
    /// </summary>
    R,
    G,
    B,
    A,
    Hue,
    Saturation,
    Value
  }
}
