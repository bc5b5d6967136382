/*
 * Serializable record of one applet session, covering identity, duration, metric text, motor and
 * validity flags, rewards, offline state and multiplier. Its public field names become the
 * serialized keys, so renaming a field changes the data format.
 */
using System;
using Contents.AppletControllers;

namespace Core.Game.Entities.SessionsModule
{
    [Serializable]
    public struct UserAppletMetrics
    {
        public int pack;
        public string codename;
        public string version;
        public string variation;
        public float duration;
        public bool duration_exceeded;
        public string metric;
        public bool is_motor;
        public string scene_name;
        public bool is_invalid;
        public float coins;
        public int gems;
        public bool offlineSession;
        public bool hasReachedMaxMultiplier;
        public int currentMultiplier;
    }
}
