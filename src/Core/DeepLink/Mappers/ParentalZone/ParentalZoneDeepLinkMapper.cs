/*
 * Builds a ParentalZoneDeepLink from JSON. Both string fields are parsed as enum names, and each
 * link gets a new ParentalZoneDeepLinkSceneValidator and a new ParentalZoneDeepLinkAction.
 */
using System;
using Core.DeepLink.Actions.ParentalZone;
using Core.DeepLink.Data;
using Core.DeepLink.Data.DTO;
using Core.DeepLink.Validators.ParentalZone;

namespace Core.DeepLink.Mappers.ParentalZone
{
    using UnityEngine;

    public class ParentalZoneDeepLinkMapper
    {
        public ParentalZoneDeepLink Map(string json)
        {
            var parentalZoneDto = JsonUtility.FromJson<ParentalZoneDTO>(json);
            return GetParentalDeepLink(parentalZoneDto);
        }

        private ParentalZoneDeepLink GetParentalDeepLink(ParentalZoneDTO parentalZoneDto)
        {
            var sceneValidator = new ParentalZoneDeepLinkSceneValidator();
            var parentalZoneDeepLinkAction = new ParentalZoneDeepLinkAction();
            // Each Enum.Parse throws when its field names no member, so one bad field fails the
            // whole mapping; for example, "Reports" in reaction gives
            // ParentalZoneReactionsType.Reports.
            var deepLink = new ParentalZoneDeepLink(
                (DeepLinkType)Enum.Parse(typeof(DeepLinkType), parentalZoneDto.deepLinkID), sceneValidator,
                parentalZoneDeepLinkAction, (ParentalZoneReactionsType)Enum.Parse(typeof(ParentalZoneReactionsType),parentalZoneDto.reaction));
            return deepLink;
        }
    }
}
