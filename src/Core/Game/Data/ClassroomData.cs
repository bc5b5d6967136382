/*
 * Holds one shared, lazily created object whose Classrooms array any caller can read or replace
 * through Instance.
 */
using Core.Game.Entities.UserManagement;

namespace Core.Game.Data
{
    public class ClassroomData
    {
        private static ClassroomData _instance;
        public static ClassroomData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ClassroomData();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Stays null until some caller assigns it.
        /// </summary>
        public Classroom[] Classrooms { get; set; }
    }
}
