/*
 * Reads JSON through JsonUtility into a BaseDeepLinkDTO and builds a BaseDeepLink of the type
 * named by deepLinkID.
 */
using System;
using Core.DeepLink.Data;
using Core.DeepLink.Data.DTO;
using Utils.Mapper;

namespace Core.DeepLink.Mappers
{
    using UnityEngine;

    public class BaseDeepLinkMapper : IMap<string, BaseDeepLink>
    {
        private BaseDeepLinkDTO _baseDeepLinkDto;

        public BaseDeepLink Map(string json)
        {
            var deepLinkdto = JsonUtility.FromJson<BaseDeepLinkDTO>(json);
            return GetDeepLink(deepLinkdto);
        }

        private BaseDeepLink GetDeepLink(BaseDeepLinkDTO baseDeepLinkDto)
        {
            // Enum.Parse is case-sensitive and throws on a missing or unknown name.
            return new BaseDeepLink((DeepLinkType)Enum.Parse(typeof(DeepLinkType), baseDeepLinkDto.deepLinkID));
        }
    }
}
