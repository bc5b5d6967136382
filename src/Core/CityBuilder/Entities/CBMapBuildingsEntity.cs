/*
 * Serializable wrapper that lists the buildings placed on a map.
 */
using System.Collections.Generic;

namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class CBMapBuildingsEntity
    {
        public List<CBBuildingEntity> buildingEntities;
    }
}
