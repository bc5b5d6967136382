/*
 * Serializable wrapper that holds a list of building type records.
 */
using System.Collections.Generic;

namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class CBBuildingCollectionEntity
    {
        public List<BuildingDataEntity> buildingDataEntities;
    }
}
