
/*
 * Enumerations for brick appearance, colour choice, camera view, update mode and widget menu
 * options.
 */
namespace Contents.Widgets.CityBuilder
{
    public enum BrickAspects
    {
        Solid,
        Wireframe,
        Ghost,
        Hidden,
        /// <summary>
        /// None has value 4 and comes after the visible aspects, so a field left at the default
        /// zero means Solid.
        /// </summary>
        None,
        Breaking
    }

    public enum BrickColoursOptions
    {
        /// <summary>
        /// Any is zero, so a colour field that was never set reads as Any.
        /// </summary>
        Any,
        Black,
        Grey,
        Red,
        Blue,
        Yellow,
        Green
    }

    public enum ModelViews
    {
        Top,
        Blue,
        Red,
        Yellow,
        Green,
        YellowRedPerspective
    }

    public enum UpdateSpeeds
    {
        Efficient,
        SeeShadowOnViews
    }

    public enum WidgetOptions
    {
        SwitchViewsSidebar,
        Load4x4Model,
        Load3x3Model,
        Load2x2Model
    }
}
