using MyBox;

namespace Utils
{
    /// <summary>
    /// Using the general terms: TRIANGULAR or RECTANGULAR and combining them with the following, we can describe the different kind of shapes.
    /// Examples:
    /// - TRIANGULAR + RIGHT = RightTriangle
    /// - TRIANGULAR + RIGHT + ISOSCELES = RightIsoscelesTriangle
    /// - TRIANGULAR + EQUILATERAL = EquilateralTriangle
    /// - RECTANGULAR + REGULAR = Square
    /// - RECTANGULAR + ISOSCELES = IsoscelesTrapezoid
    /// </summary>
    public enum SpecificGeometry
    {
        // General
        [MyDescription("")]
        NONE = -1,
        /// <summary>
        /// Explicit values let the general kinds be combined with the specific qualifiers below
        /// without their numbers colliding.
        /// </summary>
        [MyDescription("")]
        TRIANGULAR = 0,
        [MyDescription("")]
        RECTANGULAR = 2,
        [MyDescription("")]
        PENTAGONAL = 3,
        [MyDescription("")]
        HEXAGONAL = 4,
        [MyDescription("")]
        TETRAHEDRON = 5,
        [MyDescription("")]
        OCTAHEDRON = 6,
        [MyDescription("")]
        DODECAHEDRON = 7,
        [MyDescription("")]
        ICOSAHEDRON = 8,
        
        // Triangles
        [MyDescription("")]
        ACUTANGLE,
        [MyDescription("")]
        RIGHT,
        [MyDescription("")]
        OBTUSE,
        [MyDescription("")]
        SCALENE,
        [MyDescription("")]
        ISOSCELES,
        [MyDescription("")]
        EQUILATERAL,
        
        // Rectangles
        [MyDescription("")]
        REGULAR,
        [MyDescription("")]
        IRREGULAR,
        
    }
}
