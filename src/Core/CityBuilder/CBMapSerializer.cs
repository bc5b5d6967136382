/*
 * Holds a CBMapController and, in LoadCity, copies the map buildings entity from the received city
 * data into that controller's _mapBuildingsEntity field.
 */
using Core.CityBuilder;
using Core.Game.GameRequests;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBMapSerializer
    {
        private const string BUILDINGS_JSON_PATH = "Game/Map/buildings";

        private CBMapController _mapController;
        public CBMapSerializer(CBMapController mapController)
        {
            _mapController = mapController;
        }
        public void SaveCity()
        {
        }
        public void LoadCity(GameRequestsController.CityRequests.CompleteCityData completeCityData)
        {
            _mapController._mapBuildingsEntity = completeCityData.mapBuildingsEntity;
            return;
        }
    }
}
