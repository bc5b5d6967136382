/*
 * Serializable session record holding an id, username, type and its list of activities.
 */
using System;

namespace Core.Game.Entities.SessionsModule
{
    [Serializable]
    public class Session
    {
        public int id;
        public string username;
        public string type;
        public Activity[] activities;
    }
}
