/*
 * Serializable screen parameter that carries the login code, its user and account, an id and an
 * email between the Allera login screens, for example from verification to email linking.
 */
using Core.Game.Entities.UserManagement;
using UnityEngine;

namespace Core.Game.Login.AlleraLogin.DataModel
{
    [System.Serializable]
    public class AlleraLoginDataModel : LoginScreenParameter
    {
        public int id;
        public string code;
        public User user;
        public Account account;
        public string email;
        
        public AlleraLoginDataModel(int id, string code, User user, Account account, string email)
        {
            this.id = id;
            this.code = code;
            this.user = user;
            this.account = account;
            this.email = email;
        }
    }
}
