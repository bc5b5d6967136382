/*
 * Serializable record of one building placed on the map grid.
 */
namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class CBBuildingEntity
    {
        public string id;
        public int buildingTypeId;
        public int row;
        public int column;
        public bool rotation;

        public CBBuildingEntity()
        {
        }

        /// <summary>
        /// Copies the type, row and column from the definition; id and rotation keep their
        /// defaults, null and false.
        /// </summary>
        public CBBuildingEntity(CBBuildingDefinition buildingDefinition)
        {
            buildingTypeId = buildingDefinition.BuildingTypeId;
            row = buildingDefinition.Row;
            column = buildingDefinition.Column;
        }
    }
}
