/*
 * Server calls for the player's city. GetCompleteCityData and GetSession read data and hand it to
 * a callback. The building and currency calls post a small body and give the caller nothing back;
 * LogFailure only writes their failures to the log. Parsed bodies come from ReadData, so they are
 * never null even when a response is unreadable.
 */
using System;
using Core.CityBuilder.Entities;
using Core.Others;
using UnityEngine;

namespace Core.Game.GameRequests
{
    public static partial class GameRequestsController
    {
        /// <summary>
        /// The player's city: its data, the session to play, the buildings bought, moved and
        /// removed, and the coins and gems kept.
        /// </summary>
        public static class CityRequests
        {
            /// <summary>
            /// Parsed by JsonUtility, which matches fields to JSON keys by name, so renaming a
            /// field leaves it unset without any error.
            /// </summary>
            [Serializable]
            public class CompleteCityData
            {
                public CBBuildingCollectionEntity buildingCollectionEntity;
                public CBMapBuildingsEntity mapBuildingsEntity;
                public CurrenciesEntity currencyEntity;
                public SessionEntity sessionEntity;
                public SessionTranslatorEntity sessionTranslatorEntity;
                public int fairDurationInSeconds;
                public int fairSessionRequirement;
            }

            /// <summary>
            /// Gives the posted value a named field; this and the two wrappers below are private
            /// and only shape request bodies.
            /// </summary>
            [Serializable]
            private struct CoinsRequestData
            {
                public int coins;
            }

            [Serializable]
            private struct GemsRequestData
            {
                public int gems;
            }

            [Serializable]
            private struct BuildingIdRequestData
            {
                public string id;
            }

            /// <summary>
            /// Hands on the city data; a failed request is logged and hands on nothing.
            /// </summary>
            public static void GetCompleteCityData(Action<CompleteCityData> callback)
            {
                RequestsController.SendGetRequest(RequestPaths.CityModulePaths.COMPLETE_CITY_DATA, null, true, response =>
                {
                    // On failure the callback is never called, so a caller waiting on it gets no
                    // signal; only the log records the error.
                    if (response.isHttpError || response.isNetworkError)
                    {
                        Debug.LogError("City data could not be fetched: " + response.error);
                        return;
                    }
                    // An unreadable body still yields a CompleteCityData, with its entity fields
                    // left unset.
                    callback?.Invoke(ReadData<CompleteCityData>(response));
                });
            }

            public static void GetSession(Action<bool, SessionEntity> callback)
            {
                RequestsController.SendGetRequest(RequestPaths.CityModulePaths.GET_SESSION, null, true, response =>
                {
                    bool ok = !response.isHttpError && !response.isNetworkError;
                    // On failure the flag is false and no parsing is attempted, so the session is
                    // null. On success ReadData never returns null.
                    callback?.Invoke(ok, ok ? ReadData<SessionEntity>(response) : null);
                });
            }

            public static void BuyBuilding(string id, int buildingTypeId, int column, int row)
            {
                // Only the four placement values are set; rotation keeps its default.
                var building = new CBBuildingEntity() { id = id, buildingTypeId = buildingTypeId, column = column, row = row };
                // No result reaches the caller: LogFailure only logs a failure.
                RequestsController.SendPostRequest(RequestPaths.CityModulePaths.BUY_ITEM, building, true, LogFailure);
            }

            public static void MoveBuilding(string id, int column, int row, bool rotation)
            {
                // Only id, position and rotation are set; buildingTypeId keeps its default.
                var building = new CBBuildingEntity() { id = id, column = column, row = row, rotation = rotation };
                RequestsController.SendPostRequest(RequestPaths.CityModulePaths.MOVE_ITEM, building, true, LogFailure);
            }

            public static void RemoveBuilding(string id)
            {
                // Removal needs only the id, so a one-field wrapper is sent instead of a building
                // entity.
                RequestsController.SendPostRequest(RequestPaths.CityModulePaths.REMOVE_ITEM, new BuildingIdRequestData() { id = id }, true, LogFailure);
            }

            public static void UpdateCoins(int coins)
            {
                RequestsController.SendPostRequest(RequestPaths.CityModulePaths.UPDATE_COINS, new CoinsRequestData() { coins = coins }, true, LogFailure);
            }

            public static void UpdateGems(int gems)
            {
                RequestsController.SendPostRequest(RequestPaths.CityModulePaths.UPDATE_GEMS, new GemsRequestData() { gems = gems }, true, LogFailure);
            }

            /// <summary>
            /// Result handler shared by the five posts above. A successful response does nothing; a
            /// failed one logs the request URL and its error.
            /// </summary>
            private static void LogFailure(UnityEngine.Networking.UnityWebRequest response)
            {
                if (response.isHttpError || response.isNetworkError)
                {
                    Debug.LogError($"City request {response.url} failed: {response.error}");
                }
            }
        }
    }
}
