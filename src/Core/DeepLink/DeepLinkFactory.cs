/*
 * Turns a JSON string into a deep link: a base mapper first reads which deep link type the JSON
 * names, then the matching mapper builds the object, and every type other than ParentalZone falls
 * back to an empty BaseDeepLink.
 */
using Core.DeepLink.Data;
using Core.DeepLink.Data.Interfaces;
using Core.DeepLink.Mappers;
using Core.DeepLink.Mappers.ParentalZone;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Core.DeepLink
{
    public class DeepLinkFactory
    {
        private string rawData;
        public IDeepLink Create(string jsonData)
        {
            var deepLinkTypeMapper = new BaseDeepLinkMapper();
            var deepLinkType = deepLinkTypeMapper.Map(jsonData);
            switch (deepLinkType.DeepLinkType)
            {
                case DeepLinkType.None:
                    return new BaseDeepLink();
                case DeepLinkType.ParentalZone:
                    var parentalZoneMapper = new ParentalZoneDeepLinkMapper();
                    return parentalZoneMapper.Map(jsonData);
                default:
                    return new BaseDeepLink();
            }
        }
    }
}
