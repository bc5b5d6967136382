/*
 * Serializable teacher record linked to an account id and to classrooms by id. The surname
 * defaults to "bbb".
 */
using System;

namespace Core.Game.Entities.UserManagement
{
    [Serializable]
    public class Teacher
    {
        public int id;
        public string name;
        public string surname = "bbb";
        public string email;
        public bool active;
        public int[] classrooms;
        public int account;
    }
}
