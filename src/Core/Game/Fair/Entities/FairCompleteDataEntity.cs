/*
 * Serializable container that pairs the fair's static configuration with its dynamic status data.
 */
using System;

namespace Core.Game.Fair.Entities
{
    [Serializable]
    public class FairCompleteDataEntity
    {
        public FairStaticDataEntity FairStaticData;
        public FairDynamicDataEntity FairDynamicData;
    }
}
