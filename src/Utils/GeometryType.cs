/*
 * Shape identifiers where NONE is -1, so CIRCLE is 0 and each later shape counts up by one.
 */
using UnityEngine;

namespace Utils
{
    public enum GeometryType
    {
        NONE = -1,
        CIRCLE,
        TRIANGLE,
        TRAPEZIUM,
        PARALLELOGRAM,
        RECTANGLE,
        RHOMBUS,
        SQUARE,
        TRAPEZOID,
        PENTAGON,
        HEXAGON,
        HEPTAGON,
        OCTAGON,
        CUBE,
        PRISM,
        SPHERE,
        CYLINDER,
        CONE,
        PYRAMID,
        POLYHEDRON,
        QUADRILATERAL

    }
}
