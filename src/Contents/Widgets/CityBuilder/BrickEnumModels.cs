/*
 * Enumerations for the brick kind, the model size, the build interaction and the kind of buildable
 * zone.
 */
using UnityEngine;

namespace Contents.Widgets.CityBuilder
{
    public enum BrickTypes
    {
        Cube
    }

    public enum ModelType
    {
        T2x2,
        T3x3,
        T4x4,
        /// <summary>
        /// Stored integers depend on this order: None is 3 and T1x4 is 4.
        /// </summary>
        None,
        T1x4,
    }

    public enum BuildMethods
    {
        None,
        TapToBuild,
        DraggAndDrop
    }

    public enum BuildableZoneTypes
    {
        Cell,
        Cube
    }
}
