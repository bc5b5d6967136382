/*
 * Serializable record pairing a numeric id with a version string.
 */
using System;

namespace Core.Game.Entities.Others
{
    [Serializable]
    public class JalleviaVersion
    {
        public int id;
        public string version;
    }
}
