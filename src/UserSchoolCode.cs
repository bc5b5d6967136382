/*
 * Serializable pair of a user and a school code string.
 */
using Core.Game.Entities.UserManagement;
using Newtonsoft.Json;
using System;

using UnityEngine;

[Serializable]
public class UserSchoolCode
{
    public User user;
    public string schoolCode;
}
