/*
 * Description of a city builder element: base and unlocked sprites with their flip flags, whether
 * it can be unlocked and at what level, and which kinds of building it can hold.
 */
using UnityEngine;

namespace Core.CityBuilder
{
    public interface ICBElement
    {
        Sprite BaseSprite { get; }
        bool IsBaseSpriteFlipped { get; }
        bool IsUnlockable { get; }
        int UnlockLevel { get; }
        Sprite UnlockedSprite { get; }
        bool IsUnlockedSpriteFlipped { get; }
        bool HoldsNormalBuildings { get; }
        bool HoldsSpecialBuildings { get; }
        bool HoldsBeachBuildings { get; }
    }
}
