// Stand-in for the game's back end: the help tickets the login screens submit (a subject and the
// description of what is asked), kept beside each Store with the account that sent them, if any.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class HelpRoutes
    {
        private static readonly ConditionalWeakTable<Store, List<JObject>> _byStore = new ConditionalWeakTable<Store, List<JObject>>();

        /// <summary>The tickets received by the current data, in order.</summary>
        public static List<JObject> Tickets => _byStore.GetValue(Server.Data, _ => new List<JObject>());

        public static void Register()
        {
            Server.Map("POST", "/api/ticket/submit", request =>
            {
                var ticket = request.Json();
                if (string.IsNullOrWhiteSpace((string)ticket["subject"]) || string.IsNullOrWhiteSpace((string)ticket["description"]))
                {
                    return Response.Json(400, new { error = "A ticket needs a subject and a description" });
                }
                ticket["account"] = Server.Data.AccountOfToken(request.BearerToken())?.id;
                lock (Tickets) Tickets.Add(ticket);
                return Response.Json(200, new { ticket });
            });
        }
    }
}
