// Stand-in for the game's back end: the endpoints of RequestPaths.LoginPaths for activation codes
// (a pupil's school code read, and taken by a home account's child), a school's account (its
// activation codes mailed, its edit, its full data) and students registered on licences, answered
// from SignInData.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class SchoolRoutes
    {
        private static SignInData D => SignInData.Current;

        public static void Register()
        {
            // Body: activation_code. 404 for an unknown code; else the classroom of the code's pupil, if any, and the school.
            Server.Map("POST", "/api/user/code_reader", request =>
            {
                var code = Code(request);
                if (code == null) return Response.Json(404, new { error = "Unknown activation code" });
                var classroom = D.Classrooms.FirstOrDefault(c => (c["users"] as JArray)?.Any(u => (int?)u["id"] == (int?)code["user"]?["id"]) == true);
                return Response.Json(200, new { classroom = (int?)classroom?["id"] ?? 0, name = (string)classroom?["name"] ?? "", school = (string)code["account"]?["name"] });
            });
            // Body: user, activation_code. The user must be the account's and the code no other account's.
            Server.Map("POST", "/api/user/assign_code", request => Signed(request, null, account =>
            {
                var code = Code(request);
                var user = account.users.FirstOrDefault(u => u.id == ((int?)request.Json()["user"] ?? -1));
                if (code == null) return Response.Json(404, new { error = "Unknown activation code" });
                if (user == null || !string.IsNullOrEmpty((string)code["email"]) && !string.Equals((string)code["email"], account.email, StringComparison.OrdinalIgnoreCase))
                {
                    return Response.Json(403, new { error = "The user or the code is another account's" });
                }
                code["email"] = account.email;
                user.schoolLinked = true;
                return Response.Json(200, new { user });
            }));
            // Body: send_reports. Mails the school its pupils' activation codes and keeps whether it wants the reports.
            Server.Map("POST", "/api/account/send_activation_codes", request => Signed(request, "School", account =>
            {
                D.ReportsMails[account.id] = (bool?)request.Json()["send_reports"] ?? false;
                D.SentMails.Add((account.email, "activation codes " + string.Join(",", D.SchoolCodes.Where(c => (int?)c["account"]?["id"] == account.id).Select(c => (string)c["code"]))));
                return Response.Json(200, new { });
            }));
            // Body: name, email, password. 400 for an e-mail that is missing or another account's.
            Server.Map("PUT", "/api/account/update", request => Signed(request, "School", account =>
            {
                var body = request.Json();
                var email = (string)body["email"];
                var holder = Server.Data.FindAccount(email);
                if (string.IsNullOrWhiteSpace(email) || holder != null && holder != account) return Response.Json(400, new { error = "Invalid or taken e-mail" });
                account.name = (string)body["name"] ?? account.name;
                account.email = email;
                account.password = (string)body["password"] ?? account.password;
                return Response.Json(200, new { });
            }));
            Server.Map("GET", "/api/school/get_full_data", request => Signed(request, "School", account => Response.Json(200, new
            {
                // language: the acronym the student form lists (ESP, CAT, ENG, EUS, by language id).
                school = new { account.id, account.name, account.email, account.isSet, language = new[] { "ESP", "CAT", "ENG", "EUS" }[(account.language?.id ?? 1) - 1] },
                courses = Enumerable.Range(0, 3).Select(EducationalPlan.Infantil).Concat(Enumerable.Range(1, 6).Select(EducationalPlan.Primary)).Select(p => p.course),
                licencesByCourse = D.LicencesByCourse,
                teachers = D.Teachers,
                classrooms = D.Classrooms,
            })));
            // Body: classroom, user (all its students). New students take a licence of the classroom's course, those left out give theirs back.
            Server.Map("POST", "/api/user/new_user_school", request => Signed(request, "School", account =>
            {
                var body = request.Json();
                var classroom = D.Classrooms.FirstOrDefault(c => (int?)c["id"] == (int?)body["classroom"]);
                if (classroom == null) return Response.Json(404, new { error = "No such classroom" });
                var old = classroom["users"] as JArray ?? new JArray();
                var users = (body["user"] as JArray ?? new JArray()).OfType<JObject>().ToList();
                var course = (string)classroom["course"] ?? "";
                Func<JToken, JToken, bool> same = (a, b) => (int?)a["id"] > 0 && (int?)a["id"] == (int?)b["id"];
                int free = D.LicencesByCourse.GetValueOrDefault(course) + old.Count(o => !users.Any(u => same(u, o))) - users.Count(u => !old.Any(o => same(u, o)));
                if (free < 0) return Response.Json(400, new { error = "No free licences for " + course });
                D.LicencesByCourse[course] = free;
                var registered = new JArray();
                foreach (var user in users)
                {
                    var stored = old.FirstOrDefault(o => same(user, o));
                    if (stored == null) user["id"] = D.NextId++;
                    else foreach (var key in new[] { "name", "surname", "password" }) stored[key] = user[key];
                    registered.Add(stored ?? user);
                }
                classroom["users"] = registered;
                return Response.Json(200, new { users = registered });
            }));
        }

        private static JObject Code(Request request) =>
            D.SchoolCodes.FirstOrDefault(c => (string)c["code"] == (string)request.Json()["activation_code"]);

        /// <summary>The handler for the account signed in, of the given profile (any if null); 401 or 403 otherwise.</summary>
        private static Response Signed(Request request, string profile, Func<Account, Response> handler)
        {
            var account = Server.Data.AccountOfToken(request.BearerToken());
            if (account == null) return Response.Json(401, new { error = "Not signed in" });
            return profile != null && account.profile?.name != profile ? Response.Json(403, new { error = "Not a " + profile + " account" }) : handler(account);
        }
    }
}
