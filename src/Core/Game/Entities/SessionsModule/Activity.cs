/*
 * Serializable description of one session activity: scene, pack, variation, duration bounds and
 * motor flag. It counts as set when its codename is non-empty.
 */
using System;

namespace Core.Game.Entities.SessionsModule
{
    [Serializable]
    public class Activity
    {
        public string codename;
        public string scene_name;
        public int pack;
        public int variation;
        public int min_duration;
        public int max_duration;
        public bool is_motor;

        public bool IsSet() => !string.IsNullOrEmpty(codename);
    }
}
