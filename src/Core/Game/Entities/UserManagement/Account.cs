using System;

namespace Core.Game.Entities.UserManagement
{
    /// <summary>
    /// Understand Account as the user we are authenticated as.
    /// This entity has no classroom  associated.
    /// This account should have associated one or multiple users.
    /// This users will have the classrooms.
    /// This entity doesn't have to equal LoggedUser.
    /// </summary>
    [Serializable]
    public class Account
    {
        /// <summary>
        /// Matches the JSON field names, including postal_code.
        /// </summary>
        public int id;
        public string name;
        public string surname;
        public string email;
        public string password;
        public string postal_code;
        public LanguageEntity language;
        public Profile profile;
        public bool premium;
    }

    [Serializable]
    public class Profile
    {
        public int id;
        public string name;
    }

    [Serializable]
    public class LanguageEntity
    {
        public int id;
        public string acronym;
        public int icon;
    }
}
