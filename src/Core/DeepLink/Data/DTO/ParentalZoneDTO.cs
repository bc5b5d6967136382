/*
 * Adds reaction, which must name a ParentalZoneReactionsType member when mapped.
 */
using System;

namespace Core.DeepLink.Data.DTO
{
    [Serializable]
    public class ParentalZoneDTO : BaseDeepLinkDTO
    {
        public string reaction;
    }
}
