using System;

namespace Core.Game.Entities.UserManagement
{
    /// <summary>
    /// Understand school as the entity that the user signs in to.
    /// This entity includes teachers and classes and has no academic information like lessons or sessions.
    /// </summary>
    [Serializable]
    public class School
    {
        public int id;
        public string name;
        public string email;
        public string postalCode;
        public bool active;
        public bool verified;
        public string language;
        public bool isSet;
        public int countMovedForward;
    }

    /// <summary>
    /// Allows the connection between a school entity and user entity.
    /// </summary>
    public class SchoolCode
    {
        /// <summary>
        /// Fields start empty rather than null, so callers can compare without null checks.
        /// </summary>
        public SchoolCode()
        {
            id = 0;
            code = string.Empty;
            email = string.Empty;
        }

        public int id;
        public string code;
        public string email;
    }
}
