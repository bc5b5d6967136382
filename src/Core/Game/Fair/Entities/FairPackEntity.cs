/*
 * Serializable record for one pack, holding its own id, a groupId, a pack number and an enabled
 * flag.
 */
using System;

namespace Core.Game.Fair.Entities
{
    [Serializable]
    public class FairPackEntity
    {
        public int id;
        public int groupId;
        public int pack;
        public bool isEnabled;
    }
}
