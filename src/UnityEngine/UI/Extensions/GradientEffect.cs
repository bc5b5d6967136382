/*
 * Gradient direction options, and the choice between a global and a local gradient mode.
 */
namespace UnityEngine.UI.Extensions {
  public enum GradientDir {
    Vertical,
    Horizontal,
    DiagonalLeftToRight,
    DiagonalRightToLeft
  }

  public enum GradientMode {
    Global,
    Local
  }
}
