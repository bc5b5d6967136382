/*
 * Serializable request body that carries only an email, for school code recovery.
 */
namespace Core.Game.Login.Allera.RequestData
{
    [System.Serializable]
    public struct RecoverySchoolCodeRequest
    {
        public string email;
    }
}
