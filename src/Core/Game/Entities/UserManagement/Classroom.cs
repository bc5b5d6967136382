/*
 * Serializable classroom, course and educational plan records; a classroom holds its users and
 * teachers.
 */
using System;

namespace Core.Game.Entities.UserManagement
{
    /// <summary>
    /// Understant Classroom as an abstract entity that includes mainly users and teachers.
    /// </summary>
    [Serializable]
    public class Classroom
    {
        public int id;
        public string name;
        public bool active = true;
        public string course;
        public int? icon = null;
        public int? max_users = 0;
        public User[] users;
        /// <summary>
        /// Only -1 counts as unset, so a null icon, which is the default, reports true.
        /// </summary>
        public bool IsSet { get { return icon != -1; } }

        /// <summary>
        /// Copies field by field. The users and teachers arrays are shared with the original, not
        /// duplicated.
        /// </summary>
        public Classroom CreateCopy()
        {
            return new Classroom
            {
                id = this.id,
                name = this.name,
                course = this.course,
                active = this.active,
                icon = this.icon,
                users = this.users,
                teachers = this.teachers,
                max_users = this.max_users
            };
        }

        public Teacher[] teachers;
    }

    [Serializable]
    public class Course
    {
        public string id;
        public string translation;
        public int intValue;
    }

    [Serializable]
    public class EducationalPlan
    {
        public int id;
        public int integerValue;
        public string codename;
        public Course course;
    }
}
