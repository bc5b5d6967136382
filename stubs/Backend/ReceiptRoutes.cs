// Stand-in for the game's back end: the in-app purchase module's product catalogue of each
// platform's store, and the validation of a store receipt. A receipt is valid only if the store
// stand-in recorded its purchase as paid (which only a test's own call does); a valid one makes
// the signed-in account premium, as the subscription check then reports.
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Backend
{
    public static class ReceiptRoutes
    {
        /// <summary>The products each platform's store sells, as ServerProduct reads them.</summary>
        public static readonly Dictionary<string, object[]> Catalogues = new Dictionary<string, object[]>
        {
            ["android"] = new object[] { new { name = "Premium", description = "Premium subscription", type = "Subscription", storeId = "Jallevia_subscription", price = 4.99f, serverProductId = 1 } },
            ["ios"] = new object[] { new { name = "Premium", description = "Premium subscription", type = "Subscription", storeId = "Jallevia_subscription", price = 4.99f, serverProductId = 2 } },
        };

        public static void Register()
        {
            foreach (var platform in Catalogues.Keys)
            {
                var catalogue = Catalogues[platform];
                Server.Map("GET", "/api/products/" + platform, request => Response.Json(200, new { products = catalogue }));
                // POST /api/products/{platform}/{storeId}/receipt/validate, body {"purchaseToken": ...}
                Server.MapPrefix("POST", "/api/products/" + platform + "/", request =>
                {
                    var parts = request.Path.Split('/');
                    if (parts.Length != 7 || parts[5] != "receipt" || parts[6] != "validate") return Response.Json(404, new { error = "No endpoint " + request.Path });
                    var account = Server.Data.AccountOfToken(request.BearerToken());
                    if (account == null) return Response.Json(401, new { error = "Not signed in" });
                    var paid = FakeStore.IsPaid(parts[4], (string)request.Json()["purchaseToken"]);
                    if (paid) account.premium = true;
                    return Response.Json(200, new { result = paid });
                });
            }
        }
    }
}
