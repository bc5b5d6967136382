/*
 * Collects the home registration form data: one HouseInputs per child, plus an index marking the
 * child being edited. It also keeps a user list with a default cap of five. AddChild and
 * RemoveLastChild move that index together with the list, so CurrentInputs reads the entry they
 * add or step back to.
 */
using System.Collections.Generic;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;

namespace Core.Game.Login
{
    public class LoginHouseInformation
    {
        /// <summary>
        /// Course ids 0, 1 and 2, matched against the logged-in account's course by
        /// IsUserClassroomInfantil.
        /// </summary>
        private static readonly List<int> INFANTIL_COURSE_IDS = INFANTIL_COURSE_IDS = new List<int>() { 0, 1, 2 };
        private List<HouseInputs> _inputs;
        private int _currentChild;
        private List<User> _users;
        private int _maxUsers;
    
        public List<User> Users
        {
            get { return _users; }
            set { _users = value; }
        }

        public enum Gender
        {
            girl,
            boy,
            other
        }

        public class HouseInputs
        {
            public string country = string.Empty;
            public string postalCode = string.Empty;
            public string schoolCode = string.Empty;
            public string birthDate = string.Empty;
            public string name = string.Empty;
            public string surname = string.Empty;
            public string email = string.Empty;
            public int course = -1;
            public bool useSchoolCode;
            public Gender gender;
            public EducationalPlan educationalPlan;
        }

        public HouseInputs CurrentInputs
        {
            get { return _inputs[_currentChild]; }
        }

        public int MaxUsers
        {
            get { return _maxUsers; }
            set { _maxUsers = value; }
        }

        public List<HouseInputs> AllInputs => _inputs;

        public int ChildCount => _inputs.Count;

        public void AddChild()
        {
            // The new child becomes current. With one child, the index moves from 0 to 1 and the
            // list grows to two.
            _currentChild++;
            _inputs.Add(new HouseInputs());
        }

        public void RemoveLastChild()
        {
            // Removes the entry at the current index and steps back one, undoing AddChild when the
            // current child is the last.
            _inputs.RemoveAt(_currentChild);
            _currentChild--;
        }

        public bool IsUserClassroomInfantil()
        {
            var course = AccountData.User.educationalPlan.course.intValue;
            return INFANTIL_COURSE_IDS.Contains(course);
        }

        public LoginHouseInformation ()
        {
            // Starts with one empty child at index 0, so CurrentInputs can be read at once.
            _inputs = new List<HouseInputs> { new HouseInputs() };
            _users = new List<User>();
            _maxUsers = 5;
        }
    }
}
