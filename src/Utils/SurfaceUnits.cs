/*
 * Area units ordered from square millimetres up to square kilometres, numbered one to seven.
 */
using MyBox;

namespace Utils
{
    public enum SurfaceUnits
    {
        /// <summary>
        /// Zero is the value an unset field of this enum holds.
        /// </summary>
        [MyDescription("")]
        none = 0,
        [MyDescription("mm2")]
        mm2 = 1,
        [MyDescription("cm2")]
        cm2 = 2,
        [MyDescription("dm2")]
        dm2 = 3,
        [MyDescription("m2")]
        m2 = 4,
        [MyDescription("dam2")]
        dam2 = 5,
        [MyDescription("hm2")]
        hm2 = 6,
        [MyDescription("km2")]
        km2 = 7,
    }
}
