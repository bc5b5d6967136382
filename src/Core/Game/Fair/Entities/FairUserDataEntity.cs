/*
 * Serializable bundle of the dynamic pack statuses and a currencies entity from the city builder
 * entities namespace.
 */
using System;
using Core.CityBuilder.Entities;

namespace Core.Game.Fair.Entities
{
    [Serializable]
    public class FairUserDataEntity
    {
        public FairDynamicDataEntity FairDynamicData;
        public CurrenciesEntity CurrencyEntity;
    }
}
