/*
 * Left is set explicitly to 4, so the values are Up 0, Down 1, Right 2 and Left 4, and 3 has no
 * member.
 */
namespace Contents.Widgets.CityBuilder
{
    public enum Directions
    {
        Up,
        Down,
        Right,
        Left = 4,
    }
}
