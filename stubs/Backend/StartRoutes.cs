// Stand-in for the game's back end: the endpoints of the start-up sequence (RequestPaths.LoadingPaths:
// country code, host by country, app versions, texts) and sign-in (account login, user login).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class StartRoutes
    {
        public static void Register()
        {
            Server.Map("GET", "/api/host/getCountryCode", request =>
                Response.WithStatus(200, 1, "OK", new { countryCode = Server.Data.CountryCode }));

            Server.Map("POST", "/api/host/getHostByCountryCode", request =>
            {
                var countryCode = (string)request.Json()["countryCode"];
                if (countryCode == null || !Server.Data.HostsByCountry.TryGetValue(countryCode, out var host))
                {
                    return Response.WithStatus(400, 1, "No host for country code " + countryCode);
                }
                return Response.WithStatus(200, 1, "OK", new { countryCodeHost = new { countryCode, hostAddress = host } });
            });

            Server.Map("POST", "/api/version/getAll", request =>
                Response.Json(200, new { app = Server.Data.AppVersions, text = new[] { Server.Data.TextsVersion } }));

            Server.Map("GET", "/api/translation/get_texts", request =>
                Response.Json(200, new { simpleTexts = Server.Data.SimpleTexts, composedTexts = Server.Data.ComposedTexts }));

            Server.Map("POST", "/api/authentication/loginAccount", LoginAccount);
            Server.Map("POST", "/api/user/authentication", LoginUser);
        }

        /// <summary>Body: username, password, loginOption, oAuthToken. 400 code 1: no such account, code 2: wrong credentials.</summary>
        private static Response LoginAccount(Request request)
        {
            var body = request.Json();
            var username = (string)body["username"];
            var password = (string)body["password"] ?? "";
            var loginOption = (string)body["loginOption"] ?? "Email";
            var account = Server.Data.FindAccount(username);
            if (account == null)
            {
                return Response.WithStatus(400, 1, "Account does not exist");
            }

            bool valid = loginOption == "Email"
                ? account.password == password
                : account.loginOption == loginOption && !string.IsNullOrEmpty((string)body["oAuthToken"]);
            if (!valid)
            {
                return Response.WithStatus(400, 2, "Invalid credentials", new
                {
                    context = new { profile = account.profile, account = new { email = account.email } }
                });
            }

            return Response.WithStatus(200, 1, "Logged in", new
            {
                data = new
                {
                    token = Server.Data.NewToken(account),
                    account = new { account.id, account.name, account.surname, account.email, account.postal_code, account.language, account.profile, account.premium },
                    isSet = account.isSet,
                    users = account.users,
                }
            });
        }

        /// <summary>Body: id, password. The user must belong to the account of the bearer token; a given password must match.</summary>
        private static Response LoginUser(Request request)
        {
            var account = Server.Data.AccountOfToken(request.BearerToken());
            if (account == null)
            {
                return Response.Json(401, new { error = "Not signed in" });
            }
            var body = request.Json();
            var id = (int?)body["id"] ?? -1;
            var password = (string)body["password"] ?? "";
            var user = account.users.FirstOrDefault(u => u.id == id);
            if (user == null)
            {
                return Response.Json(404, new { error = "No such user" });
            }
            if (password != "" && password != user.password)
            {
                return Response.Json(403, new { error = "Wrong password" });
            }

            return Response.Json(200, new
            {
                userToken = Server.Data.NewToken(account, user),
                user.name,
                user.surname,
                user.accomplishedContents,
                user.totalContents,
                user.schoolYear,
                user.educationalPlan,
                user.coins,
                user.gems,
                user.sessionNumber,
                subscription = new Subscription { isPremium = account.premium, expirationDate = "", expirationTimeMs = 0 },
            });
        }
    }
}
