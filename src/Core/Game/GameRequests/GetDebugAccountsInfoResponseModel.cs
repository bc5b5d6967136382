/*
 * Response payload for the debug accounts request: an array of accounts plus school and home user
 * lists, alongside the inherited responseStatus.
 */
using Core.Game.Entities.UserManagement;

namespace Core.Game.GameRequests
{
    public class   GetDebugAccountsInfoResponseModel : ResponseModel
    {
        public Account[] debugAccounts;
        public DebugUsers debugUsers;
    
        [System.Serializable]
        public struct DebugUsers
        {
            public User[] School;
            public User[] Home;
        }
    }
}
