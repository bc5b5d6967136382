/*
 * Serializable pair of lists, one of pack records and one of group records, with no link between
 * them enforced here.
 */
using System;
using System.Collections.Generic;

namespace Core.Game.Fair.Entities
{
    [Serializable]
    public class FairStaticDataEntity
    {
        public List<FairPackEntity> FairPacks;
        public List<FairGroupEntity> FairGroups;
    }
}
