/*
 * Serializable record for one pack group, holding an id, a codename, a cost and an enabled flag.
 */
using System;

namespace Core.Game.Fair.Entities
{
    [Serializable]
    public class FairGroupEntity
    {
        public int id;
        public string codename;
        public int cost;
        public bool isEnabled;
    }
}
