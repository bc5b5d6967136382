/*
 * Serializable wrapper that holds a list of per-pack status records.
 */
using System;
using System.Collections.Generic;

namespace Core.Game.Fair.Entities
{
    [Serializable]
    public class FairDynamicDataEntity
    {
        public List<FairPackStatusEntity> FairPackStatuses;
    }
}
