/*
 * Building type record plus a Sprite, serialized with the inherited fields.
 */
using UnityEngine;

namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class BuildingDataEntityExtended : BuildingDataEntity
    {
        public Sprite _sprite;
    }
}
