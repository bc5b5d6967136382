// Stand-in for the game's back end: the endpoints of registration, password recovery, school codes,
// teachers, classrooms and students, a home account's children and the educational plans, school
// settings, sessions, applet metrics, feelings and the
// fair, answered from SignInData (kept beside each Store).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>What these endpoints keep, beside the Store it belongs to.</summary>
    public class SignInData
    {
        private static readonly ConditionalWeakTable<Store, SignInData> _byStore = new ConditionalWeakTable<Store, SignInData>();

        public static SignInData Of(Store store) => _byStore.GetValue(store, _ => new SignInData());
        public static SignInData Current => Of(Server.Data);

        /// <summary>E-mails sent: (address, what).</summary>
        public List<(string email, string what)> SentMails = new List<(string, string)>();
        public List<JObject> Teachers = new List<JObject>();
        public List<JObject> Classrooms = new List<JObject>();
        /// <summary>School id -> whether it gets the report e-mails.</summary>
        public Dictionary<int, bool> ReportsMails = new Dictionary<int, bool>();
        /// <summary>The school's free licences per course: none until a caller grants them.</summary>
        public Dictionary<string, int> LicencesByCourse = new Dictionary<string, int>();
        public List<JObject> SchoolCodes = new List<JObject>
        {
            JObject.FromObject(new { id = 1, code = "ABC123", email = (string)null, user = new { id = 21, name = "Joan", username = "joan", surname = "Vidal", password = "", educationalPlan = EducationalPlan.Primary(3) }, account = new { id = 2, name = "Escola Nova" } }),
            JObject.FromObject(new { id = 2, code = "XYZ789", email = "parent@example.com", user = new { id = 22, name = "Marc", username = "marc", surname = "Soler", password = "", educationalPlan = EducationalPlan.Primary(2) }, account = new { id = 2, name = "Escola Nova" } }),
        };
        public List<JObject> Metrics = new List<JObject>();
        public List<string> Feelings = new List<string>();
        public int ExpiredSessions;
        public int NextId = 100;
        /// <summary>Fair: groups (id, codename: activity letter G/E/F and level I..III, cost in gems) and packs (id, group, pack number).</summary>
        public List<(int id, string codename, int cost)> FairGroups = new List<(int, string, int)> { (1, "GI", 0), (2, "EI", 5) };
        public List<(int id, int groupId, int pack)> FairPacks = new List<(int, int, int)> { (1, 1, 1), (2, 1, 2), (3, 2, 1), (4, 2, 2) };
        /// <summary>Per user id: the groups bought and the status of each pack.</summary>
        public Dictionary<int, HashSet<int>> BoughtGroups = new Dictionary<int, HashSet<int>>();
        public Dictionary<int, Dictionary<int, (bool available, bool gem)>> PackStatus = new Dictionary<int, Dictionary<int, (bool, bool)>>();
    }

    public static class SignInRoutes
    {
        private static SignInData D => SignInData.Current;

        public static void Register()
        {
            Server.Map("POST", "/api/account/home", CreateHomeAccount);
            Server.Map("POST", "/api/account/forgot_password", request =>
            {
                var email = (string)request.Json()["email"];
                if (Server.Data.FindAccount(email) == null)
                {
                    return Response.WithStatus(400, 1, "No account with this e-mail");
                }
                D.SentMails.Add((email, "password recovery"));
                return Response.WithStatus(200, 1, "E-mail sent");
            });

            Server.Map("GET", "/api/schoolCode", request =>
            {
                request.Query.TryGetValue("email", out var email);
                var codes = D.SchoolCodes.Where(c => email != null && string.Equals((string)c["email"], Uri.UnescapeDataString(email), StringComparison.OrdinalIgnoreCase));
                return Response.Json(200, new { schoolCodes = codes });
            });
            Server.MapPrefix("GET", "/api/schoolCode/", request =>
            {
                var code = D.SchoolCodes.FirstOrDefault(c => (string)c["code"] == Last(request));
                return code == null ? Response.Json(404, new { error = "Unknown school code" }) : Response.Json(200, code);
            });
            Server.MapPrefix("POST", "/api/schoolCode/", request =>
            {
                var code = D.SchoolCodes.FirstOrDefault(c => (string)c["code"] == Last(request));
                var email = (string)request.Json()["email"];
                if (code == null || string.IsNullOrEmpty(email))
                {
                    return Response.Json(400, new { error = "Unknown school code or no e-mail" });
                }
                code["email"] = email;
                return Response.Json(200, code);
            });
            Server.Map("POST", "/api/schoolCode/recovery", request =>
            {
                var email = (string)request.Json()["email"];
                var codes = D.SchoolCodes.Where(c => string.Equals((string)c["email"], email, StringComparison.OrdinalIgnoreCase)).ToList();
                if (codes.Count == 0)
                {
                    return Response.Json(400, new { error = "No school code linked to this e-mail" });
                }
                D.SentMails.Add((email, "school codes " + string.Join(",", codes.Select(c => (string)c["code"]))));
                return Response.Json(200, new { sent = codes.Count });
            });

            Server.Map("POST", "/api/teachers", request => Authorised(request, account =>
            {
                var teacher = request.Json();
                teacher["id"] = D.NextId++;
                teacher["account"] = account.id;
                teacher["classrooms"] = teacher["classrooms"] ?? new JArray();
                D.Teachers.Add(teacher);
                return Response.Json(200, new { teacher });
            }));
            Server.MapPrefix("PUT", "/api/teachers/", request => Authorised(request, account =>
            {
                var index = D.Teachers.FindIndex(t => (string)t["id"] == Last(request));
                if (index < 0) return Response.Json(404, new { error = "No such teacher" });
                var teacher = request.Json();
                teacher["id"] = D.Teachers[index]["id"];
                D.Teachers[index] = teacher;
                return Response.Json(200, new { teacher });
            }));
            Server.MapPrefix("DELETE", "/api/teachers/", request => Authorised(request, account =>
            {
                var teacher = D.Teachers.FirstOrDefault(t => (string)t["id"] == Last(request));
                if (teacher == null) return Response.Json(404, new { error = "No such teacher" });
                request.Query.TryGetValue("force", out var force);
                if (force != "true" && teacher["classrooms"] is JArray classrooms && classrooms.Count > 0)
                {
                    return Response.Json(400, new { error = "The teacher still has classrooms" });
                }
                D.Teachers.Remove(teacher);
                return Response.Json(200, new { });
            }));

            Server.Map("POST", "/api/classrooms", request => Authorised(request, account =>
            {
                var classroom = request.Json();
                var name = (string)classroom["name"];
                if (string.IsNullOrWhiteSpace(name) || D.Classrooms.Any(c => (string)c["name"] == name))
                {
                    return Response.Json(400, new { error = "Invalid or repeated classroom name" });
                }
                classroom["id"] = D.NextId++;
                D.Classrooms.Add(classroom);
                return Response.Json(200, new { classroom });
            }));
            Server.MapPrefix("PUT", "/api/classrooms/", request => Authorised(request, account =>
            {
                var parts = request.Path.Split('/');
                bool users = parts[parts.Length - 1] == "users";
                var id = parts[users ? parts.Length - 2 : parts.Length - 1];
                var index = D.Classrooms.FindIndex(c => (string)c["id"] == id);
                if (index < 0) return Response.Json(404, new { error = "No such classroom" });
                var classroom = request.Json();
                classroom["id"] = D.Classrooms[index]["id"];
                if (!users)
                {
                    D.Classrooms[index] = classroom;
                    return Response.Json(200, new { classroom });
                }
                // New students (id -1 or 0) get an id and use a licence of the classroom's course.
                var course = (string)classroom["course"] ?? "";
                foreach (var user in classroom["users"] as JArray ?? new JArray())
                {
                    if ((int?)user["id"] is int userId && userId > 0) continue;
                    D.LicencesByCourse.TryGetValue(course, out var free);
                    if (free <= 0) return Response.Json(400, new { error = "No free licences for " + course });
                    D.LicencesByCourse[course] = free - 1;
                    user["id"] = D.NextId++;
                }
                // A student whose classroom is another of the school's is moved there, its licence with it.
                foreach (var user in (classroom["users"] as JArray ?? new JArray()).ToList())
                {
                    var to = user["classroom"] is JObject c ? D.Classrooms.FirstOrDefault(t => (string)t["id"] == (string)c["id"] && t != D.Classrooms[index]) : null;
                    if (to == null) continue;
                    user.Remove();
                    ((JArray)(to["users"] as JArray ?? (to["users"] = new JArray()))).Add(user);
                    D.LicencesByCourse[course] = D.LicencesByCourse.GetValueOrDefault(course) + 1;
                    D.LicencesByCourse[(string)to["course"] ?? ""] = D.LicencesByCourse.GetValueOrDefault((string)to["course"] ?? "") - 1;
                }
                D.Classrooms[index] = classroom;
                return Response.Json(200, new { licencesByCourse = D.LicencesByCourse, classrooms = D.Classrooms });
            }));
            Server.MapPrefix("DELETE", "/api/user/", request => Authorised(request, account =>
            {
                var id = Last(request);
                foreach (var classroom in D.Classrooms)
                {
                    if (!(classroom["users"] is JArray users)) continue;
                    var user = users.FirstOrDefault(u => (string)u["id"] == id);
                    if (user == null) continue;
                    users.Remove(user);
                    var course = (string)classroom["course"] ?? "";
                    D.LicencesByCourse[course] = (D.LicencesByCourse.TryGetValue(course, out var free) ? free : 0) + 1;
                    return Response.Json(200, new { });
                }
                return Response.Json(404, new { error = "No such student" });
            }));
            Server.Map("GET", "/api/educationalPlan", request => Response.Json(200, new
            {
                educationalPlans = Enumerable.Range(0, 3).Select(EducationalPlan.Infantil).Concat(Enumerable.Range(1, 6).Select(EducationalPlan.Primary)),
            }));
            // A home account's children: added and edited from the settings.
            Server.Map("POST", "/api/user", request => Authorised(request, account =>
            {
                var body = request.Json();
                if (string.IsNullOrWhiteSpace((string)body["name"])) return Response.Json(400, new { error = "A child needs a name" });
                var user = new User { id = D.NextId++, username = ((string)body["name"]).ToLowerInvariant(), password = "" };
                Update(user, body);
                account.users.Add(user);
                return Response.Json(200, new { user });
            }));
            Server.MapPrefix("PUT", "/api/user/", request => Authorised(request, account =>
            {
                var user = account.users.FirstOrDefault(u => u.id.ToString() == Last(request));
                if (user == null) return Response.Json(404, new { error = "No such user" });
                Update(user, request.Json());
                return Response.Json(200, new { user });
            }));
            Server.MapPrefix("PUT", "/api/school/", request => Authorised(request, account =>
            {
                D.ReportsMails[int.Parse(Last(request))] = (bool?)request.Json()["sendReports"] ?? false;
                return Response.Json(200, new { });
            }));
            Server.MapPrefix("POST", "/api/classroom/", request => Authorised(request, account =>
            {
                var parts = request.Path.Split('/');
                var classroom = D.Classrooms.FirstOrDefault(c => (string)c["id"] == parts[parts.Length - 2]);
                if (parts[parts.Length - 1] != "send_school_codes" || classroom == null || !(classroom["users"] is JArray users) || users.Count == 0)
                {
                    return Response.Json(400, new { error = "No students to send codes of" });
                }
                D.SentMails.Add((account.email, "school codes of " + classroom["name"]));
                return Response.Json(200, new { });
            }));

            Server.Map("POST", "/api/session/expire_current", request => Authorised(request, account =>
            {
                D.ExpiredSessions++;
                return Response.Json(200, new { });
            }));
            Server.Map("GET", "/api/activity", request =>
            {
                request.Query.TryGetValue("sceneName", out var scene);
                request.Query.TryGetValue("pack", out var pack);
                return Response.Json(200, new { codeName = scene + "_" + pack, minDuration = 60, maxDuration = 600 });
            });
            Server.Map("POST", "/api/free/complete", request => CompleteApplet(request));
            Server.Map("POST", "/api/session/complete", request => CompleteApplet(request));
            Server.Map("POST", "/api/opinion/sendCurrent", request => Authorised(request, account =>
            {
                D.Feelings.Add("current:" + (string)request.Json()["feeling"]);
                return Response.Json(200, new { });
            }));
            Server.Map("POST", "/api/opinion/sendLast", request => Authorised(request, account =>
            {
                D.Feelings.Add("last:" + (string)request.Json()["feeling"]);
                return Response.Json(200, new { });
            }));

            Server.Map("GET", "/api/fair/get_fair_info", request => SignedInUser(request, user =>
                Response.WithStatus(200, 1, "OK", new { FairStaticData = FairStatic(), FairDynamicData = FairDynamic(user) })));
            Server.Map("POST", "/api/fair/buy_fair_group", request => SignedInUser(request, user =>
            {
                var groupId = (int?)request.Json()["groupId"] ?? -1;
                var group = D.FairGroups.FirstOrDefault(g => g.id == groupId);
                if (group.id == 0) return Response.Json(404, new { error = "No such group" });
                if (Bought(user).Contains(groupId)) return Response.WithStatus(400, 1, "Group already bought");
                if (user.gems < group.cost) return Response.WithStatus(400, 2, "Not enough gems");
                user.gems -= group.cost;
                Bought(user).Add(groupId);
                return Response.WithStatus(200, 1, "Bought", new { FairDynamicData = FairDynamic(user), currencyEntity = new { user.coins, user.gems } });
            }));
            Server.Map("POST", "/api/fair/complete_fair_level", request => SignedInUser(request, user =>
            {
                var body = request.Json();
                var groupId = (int?)body["groupId"] ?? -1;
                var packNumber = (int?)body["pack"] ?? -1;
                var pack = D.FairPacks.FirstOrDefault(p => p.groupId == groupId && p.pack == packNumber);
                if (pack.id == 0 || !Status(user, pack.id).available) return Response.WithStatus(400, 4, "Activity not unlocked");
                bool perfect = (bool?)body["isPerfect"] ?? false;
                bool previouslyHadGem = Status(user, pack.id).gem;
                bool newGem = perfect && !previouslyHadGem;
                Statuses(user)[pack.id] = (true, Status(user, pack.id).gem || perfect);
                var next = D.FairPacks.FirstOrDefault(p => p.groupId == groupId && p.pack == packNumber + 1);
                if (next.id != 0) Statuses(user)[next.id] = (true, Status(user, next.id).gem);
                user.coins += 10;
                if (newGem) user.gems += 1;
                return Response.WithStatus(200, 1, "Completed", new { FairDynamicData = FairDynamic(user), currencyEntity = new { user.coins, user.gems }, previouslyHadGem });
            }));
        }

        /// <summary>Body: account, users, socialMediaType, token. 400 code 1 (with the account's e-mail) when the e-mail is taken.</summary>
        private static Response CreateHomeAccount(Request request)
        {
            var body = request.Json();
            var accountJson = body["account"] as JObject ?? new JObject();
            var email = (string)accountJson["email"];
            if (string.IsNullOrWhiteSpace(email))
            {
                return Response.Json(400, new { error = "No e-mail" });
            }
            var existing = Server.Data.FindAccount(email);
            if (existing != null)
            {
                return Response.WithStatus(400, 1, "E-mail already exists", new { context = new { profile = existing.profile, account = new { email = existing.email } } });
            }

            var account = new Account
            {
                id = Server.Data.Accounts.Max(a => a.id) + 1,
                name = (string)accountJson["name"],
                surname = (string)accountJson["surname"],
                email = email,
                password = (string)accountJson["password"] ?? "",
                postal_code = (string)accountJson["postal_code"] ?? "",
                language = new LanguageEntity { id = (int?)accountJson["language"]?["id"] ?? 3 },
                profile = new Profile { id = 2, name = "Home" },
                loginOption = (string)body["socialMediaType"] ?? "Email",
                isSet = true,
            };
            foreach (var user in body["users"] as JArray ?? new JArray())
            {
                account.users.Add(new User
                {
                    id = D.NextId++,
                    name = (string)user["name"],
                    surname = (string)user["surname"],
                    username = ((string)user["name"] ?? "").ToLowerInvariant(),
                    password = "",
                    birthdayDay = (string)user["birthday"] ?? "",
                    educationalPlan = user["educationalPlan"]?.ToObject<EducationalPlan>(),
                });
            }
            Server.Data.Accounts.Add(account);
            return Response.WithStatus(200, 1, "New account", new { token = Server.Data.NewToken(account) });
        }

        private static Response CompleteApplet(Request request)
        {
            return SignedInUser(request, user =>
            {
                var metrics = request.Json();
                D.Metrics.Add(metrics);
                user.coins += (int)((float?)metrics["coins"] ?? 0);
                user.gems += (int?)metrics["gems"] ?? 0;
                return Response.Json(200, new { user.coins, user.gems });
            });
        }

        /// <summary>The fields of a user that the game sends.</summary>
        private static void Update(User user, JObject body)
        {
            user.name = (string)body["name"] ?? user.name;
            user.icon = (int?)body["icon"] ?? user.icon;
            user.schoolLinked = (bool?)body["schoolLinked"] ?? user.schoolLinked;
            user.educationalPlan = body["educationalPlan"] is JObject plan && plan.HasValues ? plan.ToObject<EducationalPlan>() : user.educationalPlan;
            user.language = body["language"] is JObject language && language.HasValues ? language.ToObject<Language>() : user.language;
        }

        private static string Last(Request request) => request.Path.Substring(request.Path.LastIndexOf('/') + 1);

        private static Response Authorised(Request request, Func<Account, Response> handler)
        {
            var account = Server.Data.AccountOfToken(request.BearerToken());
            return account == null ? Response.Json(401, new { error = "Not signed in" }) : handler(account);
        }

        private static Response SignedInUser(Request request, Func<User, Response> handler)
        {
            var user = Server.Data.UserOfToken(request.BearerToken());
            return user == null ? Response.Json(401, new { error = "No user signed in" }) : handler(user);
        }

        private static HashSet<int> Bought(User user)
        {
            if (!D.BoughtGroups.TryGetValue(user.id, out var groups))
            {
                // Free groups count as bought.
                D.BoughtGroups[user.id] = groups = new HashSet<int>(D.FairGroups.Where(g => g.cost == 0).Select(g => g.id));
            }
            return groups;
        }

        private static Dictionary<int, (bool available, bool gem)> Statuses(User user)
        {
            if (!D.PackStatus.TryGetValue(user.id, out var statuses))
            {
                D.PackStatus[user.id] = statuses = new Dictionary<int, (bool, bool)>();
            }
            return statuses;
        }

        /// <summary>The first pack of a bought group is available from the start.</summary>
        private static (bool available, bool gem) Status(User user, int packId)
        {
            if (Statuses(user).TryGetValue(packId, out var status)) return status;
            var pack = D.FairPacks.First(p => p.id == packId);
            return (pack.pack == 1 && Bought(user).Contains(pack.groupId), false);
        }

        private static object FairStatic()
        {
            return new
            {
                FairGroups = D.FairGroups.Select(g => new { g.id, g.codename, g.cost, isEnabled = true }),
                FairPacks = D.FairPacks.Select(p => new { p.id, p.groupId, p.pack, isEnabled = true }),
            };
        }

        private static object FairDynamic(User user)
        {
            return new { FairPackStatuses = D.FairPacks.Select(p => new { packId = p.id, isAvailable = Status(user, p.id).available, achievedGem = Status(user, p.id).gem }) };
        }
    }
}
