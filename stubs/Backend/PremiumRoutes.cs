// Stand-in for the game's back end: the subscription check of the in-app purchase module. Like the
// store stand-in it answers unpaid: an account is premium only where its data says so. Also the
// reports of notifications received (POST) and tapped (PUT), which it keeps.
namespace Backend
{
    public static class PremiumRoutes
    {
        /// <summary>The notification reports received, in order: method and body.</summary>
        public static readonly System.Collections.Generic.List<(string method, Newtonsoft.Json.Linq.JObject body)> NotificationReports = new System.Collections.Generic.List<(string, Newtonsoft.Json.Linq.JObject)>();

        public static void Register()
        {
            Server.Map("GET", "/api/products/subscription/check", request =>
            {
                var account = Server.Data.AccountOfToken(request.BearerToken());
                return account == null
                    ? Response.Json(401, new { error = "Not signed in" })
                    : Response.Json(200, new { subscription = new Subscription { isPremium = account.premium, expirationDate = "", expirationTimeMs = 0 } });
            });
            foreach (var method in new[] { "POST", "PUT" })
            {
                Server.Map(method, "/api/notification", request =>
                {
                    if (Server.Data.AccountOfToken(request.BearerToken()) == null) return Response.Json(401, new { error = "Not signed in" });
                    lock (NotificationReports) NotificationReports.Add((request.Method, request.Json()));
                    return Response.Json(200, new { });
                });
            }
        }
    }
}
