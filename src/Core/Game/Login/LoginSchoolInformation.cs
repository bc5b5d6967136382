/*
 * Holds the school account state during login: the SchoolInputs form, the school, its classrooms,
 * teachers, courses and license counts, and the classroom or user being edited. The counting
 * properties recompute from the classrooms array on every read, so they follow whatever array was
 * last assigned. A null array counts as zero, as does a classroom whose teachers, users or
 * max_users are missing.
 */
using Core.Game.Entities.UserManagement;
using UnityEngine;
using System.Collections.Generic;

namespace Core.Game.Login
{
    public class LoginSchoolInformation
    {
        private SchoolInputs _inputs = new SchoolInputs();
        private School _school;
        private Classroom[] _classrooms;
        private Login.Others.AbstractClassRoomContainer _editingClassroom;
        private User _editingUser;
        private int _studentsCount;
        private Teacher[] _teachers;
        private Course[] _courses;
        private Dictionary<string, int> _licensesByCourse;

        /// <summary>
        /// Form fields typed on the school screens. LoginController's Set*Help methods write
        /// currentHelpType here.
        /// </summary>
        public class SchoolInputs
        {
            public string charge, country, schoolName, schoolNumber, name, surname, email;
            public bool sendSchool, acceptedTerms;
            public string password;
            public string contactName;
            public string contactJob;
            public LoginController.HelpTypes currentHelpType;
        }

        public SchoolInputs CurrentInputs
        {
            get { return _inputs; }
        }

        /// <summary>
        /// Sums teacher array lengths across classrooms, so a teacher listed in two classrooms
        /// counts twice.
        /// </summary>
        public int TeachersCount
        {
            get
            {
                int count = 0;
                if(_classrooms != null)
                {
                    for (int i = 0; i < _classrooms.Length; i++)
                    {
                        count += _classrooms[i].teachers == null ? 0 : _classrooms[i].teachers.Length;
                    }
                }
                
                return count;
            }
        }

        public Classroom[] Classrooms
        {
            get { return _classrooms; }
            set { _classrooms = value; }
        }

        public Login.Others.AbstractClassRoomContainer EditingClassroom
        {
            get { return _editingClassroom; }
            set { _editingClassroom = value; }
        }

        public School School
        {
            get { return _school; }
            set { _school = value; }
        }

        public User EditingUser
        {
            get { return _editingUser; }
            set { _editingUser = value; }
        }

        /// <summary>
        /// Adds the length of each classroom's users array, so the total follows the classroom
        /// listings rather than distinct users.
        /// </summary>
        public int StudentsCount
        {
            get
            {
                int count = 0;
                if(_classrooms != null)
                {
                    for (int i = 0; i < _classrooms.Length; i++)
                    {
                        Classroom classroom = _classrooms[i];
                        count += classroom.users == null ? 0 : classroom.users.Length;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Adds each classroom's max_users, treating null as 0. Example: 25, null and 30 give 55.
        /// </summary>
        public int SchoolLicences
        {
            get
            {
                int count = 0;
                if(_classrooms != null)
                {
                    for (int i = 0; i < _classrooms.Length; i++)
                    {
                        count += _classrooms[i].max_users ?? 0;
                    }
                }
                
                return count;
            }
        }

        public Course[] Courses
        {
            get { return _courses; }
            set { _courses = value; }
        }

        public Teacher[] Teachers
        {
            get { return _teachers; }
            set { _teachers = value; }
        }

        public Dictionary<string, int> LicensesByCourse
        {
            get
            {
                return _licensesByCourse;
            }
            set
            {
                if (_licensesByCourse == null)
                {
                    _licensesByCourse = new Dictionary<string, int>();
                }

                _licensesByCourse = value;
            }
        }

        /// <summary>
        /// Expects Classrooms to be non-null. Returns whether the first classroom listing the user
        /// has a course string starting with 'P'. An unknown id logs an error and yields false.
        /// </summary>
        public bool IsUserClassroomInfantil(int userId)
        {
            foreach (var classroom in _classrooms)
            {
                if (classroom.users == null) continue;
                foreach (var user in classroom.users)
                {
                    if (user.id == userId)
                    {
                        return classroom.course[0] == 'P';
                    }
                }
            }
            
            Debug.LogError($"could not find user with id {userId}");
            return false;
        }
    }
}
