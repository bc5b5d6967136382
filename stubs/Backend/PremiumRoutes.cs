// Stand-in for the game's back end: the subscription check of the in-app purchase module. Like the
// store stand-in it answers unpaid: an account is premium only where its data says so.
namespace Backend
{
    public static class PremiumRoutes
    {
        public static void Register()
        {
            Server.Map("GET", "/api/products/subscription/check", request =>
            {
                var account = Server.Data.AccountOfToken(request.BearerToken());
                return account == null
                    ? Response.Json(401, new { error = "Not signed in" })
                    : Response.Json(200, new { subscription = new Subscription { isPremium = account.premium, expirationDate = "", expirationTimeMs = 0 } });
            });
        }
    }
}
