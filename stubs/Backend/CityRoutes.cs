// Stand-in for the game's back end: the city endpoints (RequestPaths.CityModulePaths): each user's
// city (the buildings placed, coins and gems), the building catalogue and the session to play.
using System.Collections.Generic;
using System.Linq;

namespace Backend
{
    public class CityBuilding
    {
        public string id;
        public int buildingTypeId, row, column;
        public bool rotation;
    }

    public static class CityRoutes
    {
        /// <summary>The shop's catalogue, in the shape of BuildingDataEntity.</summary>
        public static readonly object[] Catalogue =
        {
            new { _buildingTypeId = 1, _baseSize = new { x = 1, y = 1 }, _holdsNormalBuildings = true, _holdsSpecialBuildings = false, _holdsBeachBuildings = false, _name = "S1001", _description = "S1002", _categoryId = 1, _coins = 20, _gems = 0, _maxQuantity = 10, _unlockLevel = 0, _zoneIds = new[] { 1 } },
            new { _buildingTypeId = 2, _baseSize = new { x = 2, y = 2 }, _holdsNormalBuildings = true, _holdsSpecialBuildings = false, _holdsBeachBuildings = false, _name = "S1003", _description = "S1004", _categoryId = 2, _coins = 0, _gems = 5, _maxQuantity = 2, _unlockLevel = 1, _zoneIds = new[] { 1 } },
        };

        public static void Register()
        {
            Server.Map("GET", "/api/city/fetch_platform_data", request => WithUser(request, user => Response.Json(200, new
            {
                buildingCollectionEntity = new { buildingDataEntities = Catalogue },
                mapBuildingsEntity = new { buildingEntities = BuildingsOf(user) },
                currencyEntity = new { coins = user.coins, gems = user.gems },
                sessionEntity = SessionOf(user),
                // Sessions are numbered from 0 with no gaps, as the game reads them; zone 2 opens at session 3.
                sessionTranslatorEntity = new { sessionLevels = Enumerable.Range(0, 6).Select(session => new { session, zoneLevel = session < 3 ? 1 : 2, buildingLevel = session == 0 ? 0 : 1, prizeMultiplier = 1f, gems = 1 }).ToArray() },
                fairDurationInSeconds = 300,
                fairSessionRequirement = 3,
            })));

            Server.Map("GET", "/api/session/get", request => WithUser(request, user => Response.Json(200, SessionOf(user))));

            Server.Map("POST", "/api/city/buy_city_item", request => WithUser(request, user =>
            {
                var building = request.Json().ToObject<CityBuilding>();
                BuildingsOf(user).Add(building);
                return Response.Json(200, building);
            }));

            Server.Map("POST", "/api/city/move_city_item", request => WithUser(request, user =>
            {
                var moved = request.Json().ToObject<CityBuilding>();
                var building = BuildingsOf(user).FirstOrDefault(b => b.id == moved.id);
                if (building == null)
                {
                    return Response.Json(404, new { message = "No building " + moved.id });
                }
                building.column = moved.column;
                building.row = moved.row;
                building.rotation = moved.rotation;
                return Response.Json(200, building);
            }));

            Server.Map("POST", "/api/city/remove_city_item", request => WithUser(request, user =>
            {
                var id = (string)request.Json()["id"];
                return BuildingsOf(user).RemoveAll(b => b.id == id) == 0 ? Response.Json(404, new { message = "No building " + id }) : Response.Json(200, new { id });
            }));

            Server.Map("POST", "/api/city/update_coins", request => WithUser(request, user =>
            {
                user.coins = (int)request.Json()["coins"];
                return Response.Json(200, new { user.coins });
            }));

            Server.Map("POST", "/api/city/update_gems", request => WithUser(request, user =>
            {
                user.gems = (int)request.Json()["gems"];
                return Response.Json(200, new { user.gems });
            }));
        }

        /// <summary>Runs the handler for the user signed in with the request's token; 401 without one.</summary>
        private static Response WithUser(Request request, System.Func<User, Response> handler)
        {
            var user = Server.Data.UserOfToken(request.BearerToken());
            return user == null ? Response.Json(401, new { message = "Not signed in" }) : handler(user);
        }

        public static List<CityBuilding> BuildingsOf(User user)
        {
            if (!Server.Data.Cities.TryGetValue(user.id, out var buildings))
            {
                buildings = Server.Data.Cities[user.id] = new List<CityBuilding>();
            }
            return buildings;
        }

        /// <summary>The user's next session: two activities of the course, in the shape of SessionEntity.</summary>
        private static object SessionOf(User user) => new
        {
            session = user.sessionNumber,
            activities = new[]
            {
                new { codename = "A2", scene_name = "A2", pack = 1, variation = 1, min_duration = 60, max_duration = 300, is_motor = false },
                new { codename = "M1_A76", scene_name = "Motor1", pack = 1, variation = 1, min_duration = 60, max_duration = 300, is_motor = true },
            },
            bufferingSessions = new object[0],
            user.name,
            user.surname,
            user.schoolYear,
            user.accomplishedContents,
            user.totalContents,
            hasReachedMaxMultiplier = false,
            currentMultiplier = 1,
        };
    }
}
