/*
 * Indexes the building definitions set in the Inspector by building type id, so callers can find
 * one by id without scanning the array.
 */
using System.Collections.Generic;
using Core.CityBuilder.Entities;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBBuildingCollectionController : MonoBehaviour
    {
        [SerializeField] private BuildingDataEntityExtended[] _buildingData;

        public Dictionary<int, BuildingDataEntityExtended> BuildingDataDictionary { get; private set; }
        public BuildingDataEntityExtended[] BuildingDataList { get => _buildingData; set => _buildingData = value; }

        public void Init()
        {
            BuildingDataDictionary = new Dictionary<int, BuildingDataEntityExtended>(_buildingData.Length);

            foreach (BuildingDataEntityExtended buildingData in _buildingData)
            {
                // Dictionary.Add throws if two entries share a type id, so the ids in the array
                // must be unique when Init runs.
                BuildingDataDictionary.Add(buildingData._buildingTypeId, buildingData);
            }
        }
    }
}
