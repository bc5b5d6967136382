using System;
using Core.Game.Entities.Others;

namespace Core.Game.Entities.UserManagement
{
    /// <summary>
    /// Understand user as the player entity. Users will have many information about the progress.
    /// For now the progress of the session and pack is in the player prefs.
    /// </summary>
    [Serializable]
    public class User
    {
        public int id = -1; //id -1 = not logged;
        public string name;
        public string username;
        public string surname;
        public string password;
        public int? icon;
        public Classroom classroom = null;
        public bool schoolLinked = false;
        public string birthdayDay;
        public EducationalPlan educationalPlan;
        public bool isLocked;
        public Language language;
        public SchoolCode schoolCode;

        /// <summary>
        /// Shallow copy that leaves out schoolCode; classroom, educationalPlan and language are
        /// shared references.
        /// </summary>
        public User CreateUserCopy()
        {
            return new User
            {
                username = this.username,
                name = this.name,
                id = this.id,
                icon = this.icon,
                educationalPlan = this.educationalPlan,
                birthdayDay = this.birthdayDay,
                classroom = this.classroom,
                password = this.password,
                schoolLinked = this.schoolLinked,
                surname = this.surname,
                isLocked = this.isLocked,
                language = this.language
            };
        }
    }
}
