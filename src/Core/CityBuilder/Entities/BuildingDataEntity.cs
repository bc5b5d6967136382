/*
 * Serializable record describing one building type, with its footprint, placement flags, display
 * text, prices and unlock limits; public fields let Unity serialization read and write each value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class BuildingDataEntity
    {
        public int _buildingTypeId;
        public Vector2 _baseSize;
        public bool _holdsNormalBuildings;
        public bool _holdsSpecialBuildings;
        public bool _holdsBeachBuildings;
        public string _name;
        public string _description;
        public int _categoryId;
        public int _coins;
        public int _gems;
        public int _maxQuantity;
        public int _unlockLevel;
        public List<int> _zoneIds;
    }
}
