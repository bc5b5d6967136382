/*
 * Plain serializable data object for the user data received at login, held in public fields with
 * no behaviour. The B2B and B2C responses extend it.
 */
using System;
using Core.Game.Entities.UserManagement;

namespace CleanProject.Scripts.Core.Game.Login
{
    [Serializable]
    public class LoginUserDataResponse
    {
        public string userToken;
        public string name;
        public string surname;
        /// <summary>
        /// accomplishedContents and totalContents are stored independently; nothing here keeps the
        /// first at or below the second.
        /// </summary>
        public int accomplishedContents;
        public int totalContents;
        public int schoolYear;
        public EducationalPlan educationalPlan;
        public int coins;
        public int gems;
        public int sessionNumber;
    }
}
