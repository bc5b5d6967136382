/*
 * Adds no fields to LoginUserDataResponse; LoginB2CUserDataResponse extends it.
 */
using System;
using Core.Game.Entities.UserManagement;

namespace CleanProject.Scripts.Core.Game.Login
{
    [Serializable]
    public class LoginB2BUserDataResponse : LoginUserDataResponse
    {

    }
}
