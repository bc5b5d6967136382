/*
 * Tells building mode apart from preview mode for the city builder widget.
 */
namespace Core.CityBuilder.Misc
{
    public enum CBWidgetSceneType
    {
        BuildingMode,
        PreviewMode
    }
}
