/*
 * Reports whether this element is occupied by a building.
 */
namespace Core.CityBuilder
{
    public interface ICBBuildable
    {
        bool IsOccupiedByBuilding { get; }
    }
}
