using Core.ManipulativeZone.Selector;
using Malee;
using UnityEngine;

/// <summary>
/// Define toolbox courses to be loaded
/// </summary>
[CreateAssetMenu(fileName = "New CourseWidgetsConfigurations", menuName = "Widgets/CourseWidgetsConfigurations")]
public class CourseWidgetsConfigurations : ScriptableObject
{
    #region Private Variables

    [SerializeField]
    [Reorderable(elementNameOverride = "Course configuration")]
    private ReorderableCourseWidgetsConfigurations _reorderableCourseWidgetsConfiguration;
    
    #endregion Private Variables

    #region Properties Getter/Setter

    /// <summary>
    /// The ordered list of course configurations as it was set in the editor.
    /// </summary>
    public CourseWidgetsConfigurations.ReorderableCourseWidgetsConfigurations ReorderableCourseWidgetsConfiguration => _reorderableCourseWidgetsConfiguration;

    #endregion
    
    #region Custom Reorderable Classes

    /// <summary>
    /// Wrapping the array in a subclass lets the inspector show one ordered list.
    /// </summary>
    [System.Serializable]
    public class ReorderableCourseWidgetsConfigurations : ReorderableArray<CourseWidgetsConfiguration>
    {
        // We need to implement this class as a reorderable. This way, we will be able to set the order of the levels.
        // Otherwise, 2 unconnected CourseConfigurations will appear when added through the editor.
    }

    #endregion
}
