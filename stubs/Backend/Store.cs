// Stand-in for the game's back end: the data it keeps (in memory, seeded at start), in the
// shapes the game's requests read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Backend
{
    public class Store
    {
        public string CountryCode = "ES";
        public Dictionary<string, string> HostsByCountry = new Dictionary<string, string> { ["ES"] = Server.Address };
        public List<string> AppVersions = new List<string> { "0.9.0", UnityEngine.Application.version };
        public string TextsVersion = "1";
        public List<SimpleText> SimpleTexts = new List<SimpleText>
        {
            new SimpleText { id = "S3139", catTraduction = "Dades desades", castTraduction = "Datos guardados", engTraduction = "Data saved", baskTraduction = "Datuak gordeta" },
            new SimpleText { id = "S4632", catTraduction = "Ajuda", castTraduction = "Ayuda", engTraduction = "Help", baskTraduction = "Laguntza" },
        };
        public List<ComposedText> ComposedTexts = new List<ComposedText>
        {
            new ComposedText { id = "C210", scene = "CityBuilder", catTraduction = "Curs {0} Continguts {1}", castTraduction = "Curso {0} Contenidos {1}", engTraduction = "Year {0} Contents {1}", baskTraduction = "Maila {0} Edukiak {1}" },
        };
        public List<Account> Accounts = new List<Account>
        {
            new Account
            {
                id = 1, name = "Marta", surname = "Puig", email = "family@example.com", password = "home1234",
                profile = new Profile { id = 2, name = "Home" }, language = new LanguageEntity { id = 1, acronym = "es" },
                premium = false, isSet = true,
                users = new List<User>
                {
                    new User { id = 11, name = "Ana", username = "ana", surname = "Puig", password = "1111", schoolYear = 3, educationalPlan = EducationalPlan.Primary(3), language = new Language { id = 1, acronym = "es", name = "Español" } },
                    new User { id = 12, name = "Pau", username = "pau", surname = "Puig", password = "2222", schoolYear = 0, educationalPlan = EducationalPlan.Infantil(1), language = new Language { id = 1, acronym = "es", name = "Español" } },
                },
            },
            new Account
            {
                id = 2, name = "Escola", surname = "Nova", email = "school@example.com", password = "school1234",
                profile = new Profile { id = 1, name = "School" }, language = new LanguageEntity { id = 2, acronym = "ca" },
                premium = false, isSet = true, users = new List<User>(),
            },
        };
        /// <summary>Bearer tokens given at sign-in: token -> the account (and user) signed in.</summary>
        public Dictionary<string, Session> Tokens = new Dictionary<string, Session>();
        /// <summary>Each user's city: user id -> the buildings placed.</summary>
        public Dictionary<int, List<CityBuilding>> Cities = new Dictionary<int, List<CityBuilding>>();

        public Account FindAccount(string email)
        {
            return Accounts.FirstOrDefault(a => string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase));
        }

        public Session SessionOfToken(string token)
        {
            return token != null && Tokens.TryGetValue(token, out var session) ? session : null;
        }

        public Account AccountOfToken(string token)
        {
            var session = SessionOfToken(token);
            return session == null ? null : Accounts.FirstOrDefault(a => a.id == session.AccountId);
        }

        /// <summary>The user signed in with the token, or null.</summary>
        public User UserOfToken(string token)
        {
            var session = SessionOfToken(token);
            return AccountOfToken(token)?.users.FirstOrDefault(u => u.id == session.UserId);
        }

        public string NewToken(Account account, User user = null)
        {
            var token = Guid.NewGuid().ToString("N");
            Tokens[token] = new Session { AccountId = account.id, UserId = user?.id ?? -1 };
            return token;
        }
    }

    public class Session
    {
        public int AccountId;
        public int UserId = -1;
    }

    public class SimpleText
    {
        public string id, audio = "", audioTet = "", audioSuperTet = "", audioSuperMegaTet = "", keySearch = "";
        public string catTraduction, castTraduction, engTraduction, baskTraduction;
        public string microCatText = "", microCastText = "", microEngText = "", microBaskText = "";
    }

    public class ComposedText
    {
        public string id, scene;
        public string catTraduction, castTraduction, engTraduction, baskTraduction;
        public string microCatText = "", microCastText = "", microEngText = "", microBaskText = "";
    }

    public class Profile
    {
        public int id;
        public string name;
    }

    public class LanguageEntity
    {
        public int id;
        public string acronym;
        public int icon;
    }

    public class Language
    {
        public int id;
        public string acronym;
        public string name;
    }

    public class Account
    {
        public int id;
        public string name, surname, email, password, postal_code = "";
        public LanguageEntity language;
        public Profile profile;
        public bool premium;
        /// <summary>Whether the account has finished its set-up.</summary>
        public bool isSet;
        /// <summary>How the account signs in: Email, or the social provider it was made with.</summary>
        public string loginOption = "Email";
        public List<User> users = new List<User>();
    }

    public class Course
    {
        public string id;
        public string translation;
        public int intValue;
    }

    public class EducationalPlan
    {
        public int id;
        public int integerValue;
        public string codename;
        public Course course;

        /// <summary>Infantil courses are P3..P5 (course values 0..2).</summary>
        public static EducationalPlan Infantil(int level)
        {
            return new EducationalPlan { id = level + 1, integerValue = level, codename = "infantil", course = new Course { id = "P" + (level + 3), translation = "P" + (level + 3), intValue = level } };
        }

        /// <summary>Primary years 1..6 (course values 3..8).</summary>
        public static EducationalPlan Primary(int year)
        {
            return new EducationalPlan { id = year + 3, integerValue = year + 2, codename = "primary", course = new Course { id = year + "EP", translation = year + "EP", intValue = year + 2 } };
        }
    }

    public class Subscription
    {
        public bool isPremium;
        public string expirationDate;
        public long expirationTimeMs;
    }

    public class User
    {
        public int id;
        public string name, username, surname, password;
        public int? icon = 1;
        public bool schoolLinked;
        public string birthdayDay = "";
        public EducationalPlan educationalPlan;
        public bool isLocked;
        public Language language;
        public int coins = 100, gems = 10, sessionNumber = 1, accomplishedContents, totalContents = 40, schoolYear;
    }
}
